/*
 * Adds a text display to Tenkey2DBase. Each digit key appends the label string at that key's index
 * to the display, and the clear key removes the last character. The display is hidden while any
 * lamp is set or while the error flash runs, and it is shown again on enable unless the success
 * state is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TenkeyBase
{
    public class Tenkey2D : Tenkey2DBase
    {
        [SerializeField]
        UILabel display_label;

        [SerializeField]
        List<string> labels;

        string label;

        public override void OnTenKey(UIBasicSprite key)
        {
            // Input stops once the display already has displaycount characters; with the default
            // of 8, a ninth key press is ignored.
            if (displaycount == display_label.text.Length)
            {
                return;
            }
            AudioController.Play("Tenkey_Btn");
            base.OnTenKey(key);
            int num;
            int.TryParse(key.cachedGameObject.name, out num);

            // A key named "4" appends labels[4].
            label = PublicMethod.StringBuild(label, labels[num]);
            display_label.text = label;
        }

        protected override IEnumerator ITenkeyErrActive()
        {
            AudioController.Play("Tenkey_Btn");
            display_label.SetActive(false);
            // Waiting on the base coroutine keeps the label hidden for the whole flash.
            yield return StartCoroutine(base.ITenkeyErrActive());
            display_label.SetActive(true);
        }

        public override void PushedKeyClear()
        {
            base.PushedKeyClear();
            label = string.Empty;
            display_label.text = label;
        }

        public override void OnClearKey()
        {
            AudioController.Play("Tenkey_Btn");
            base.OnClearKey();

            if (string.IsNullOrEmpty(label))
                return;

            if (label.Length >= 1)
            {
                label = label.Remove(label.Length - 1);
            }

            display_label.text = label;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Element 1 of tenkeysysteminfo is the success state; the label is shown unless it is
            // on.
            if (tenkeysysteminfo.Count < 2 || !tenkeysysteminfo[1].activeSelf)
            {
                display_label.SetActive(true);
            }
        }

        public override void SetLampActive(TenkeySystemInfo index, bool isactive)
        {
            base.SetLampActive(index, isactive);
            // This runs whether the lamp is turned on or off, so clearing a lamp also hides the
            // label.
            display_label.SetActive(false);
        }
    }
}
