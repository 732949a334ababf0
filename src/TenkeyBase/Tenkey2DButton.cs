/*
 * Represents one keypad button as a normal object and a pushed object, with its number read from
 * the object name.
 */
using UnityEngine;

namespace TenkeyBase
{
    public class Tenkey2DButton : MonoBehaviour
    {
        [SerializeField]
        protected GameObject normal;
        [SerializeField]
        protected GameObject push;

        public int Number { get; protected set; }
        public bool IsNormal
        {
            get { return normal.activeSelf; }
            set { normal.SetActive(value); }
        }

        public bool IsPush
        {
            get { return push.activeSelf; }
            set { push.SetActive(value); }
        }

        public virtual void Init()
        {
            if (!normal.activeSelf)
                normal.SetActive(true);

            if (push.activeSelf)
                push.SetActive(false);

            int number = 0;
            // A name that does not parse gives Number 0.
            int.TryParse(this.gameObject.name, out number);
            Number = number;
        }

        public void ButtonSwitch(bool ispush)
        {
            AudioController.Play("Tenkey_Btn");
            // Exactly one of the two objects stays visible, and a sound plays on every switch,
            // whether press or release.
            IsNormal = !ispush;
            IsPush = ispush;
        }
    }
}
