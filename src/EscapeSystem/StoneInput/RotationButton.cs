/*
 * Wraps a rotation tween and a 2D collider for one rotating button, exposing its rotation, its
 * collider state and a numeric index taken from the object name.
 */
using UnityEngine;
using EscapeSystem;

namespace EscapeSystem.StoneInput
{
    public class RotationButton : MonoBehaviour
    {
        [SerializeField]
        TweenRotation self;
        public TweenRotation Tweener
        {
            get { return self; }
        }

        [SerializeField]
        Collider2D coll2D;
        public bool IsColl
        {
            get { return coll2D.enabled; }
            set { coll2D.enabled = value; }
        }

        Transform cache;
        public Transform Cache
        {
            get
            {
                if (cache == null)
                    cache = transform;
                return cache;
            }
        }

        public Quaternion LocalRota
        {
            get { return Cache.localRotation; }
            set { Cache.localRotation = value; }
        }

        int index = -1;
        public int Index
        {
            get
            {
                // -1 marks an unparsed index. A failed parse stores 0, so the name is not read
                // again.
                if (index == -1)
                    int.TryParse(gameObject.name, out index);
                return index;
            }
        }

        public void Play()
        {
            self.Play();
        }

        public void Reset()
        {
            self.ResetToBeginning();
        }

        public void SetFinishEvent(RotaFinishEvent callback)
        {
            // The finish callback receives this button; with a null callback the tween ends
            // silently.
            self.SetOnFinished(() => {
                if(callback != null)
                {
                    callback(this);
                }
            });
        }
    }
}
