/*
 * Holds the visual and input state of one stone button: two sprite renderers swapped by OnPush and
 * OnRelease, a lazily found Collider2D, and names read from the object and from its normal sprite
 * renderer. IsPushed reports which of the two renderers is shown.
 */
using UnityEngine;
using EscapeSystem;

namespace EscapeSystem.StoneInput
{
    public class UpStoneButton : MonoBehaviour
    {
        [SerializeField]
        SpriteRenderer normal;

        [SerializeField]
        SpriteRenderer pushed;

        Transform cachetransform;

        public Transform CacheTransform
        {
            get
            {
                if (cachetransform == null)
                    cachetransform = transform;
                return cachetransform;
            }
        }
        public Vector3 LocalScale
        {
            get { return CacheTransform.localScale; }
            set { CacheTransform.localScale = value; }
        }

        public bool IsPushed
        {
            get { return pushed.gameObject.activeSelf; }
        }
        public bool IsSwitch { get; set; }

        string pushedbutton;
        public string PushedButton
        {
            get
            {
                // The object name is read once and reused; UpStoneInputSprite parses it as a
                // one-based button number.
                if (string.IsNullOrEmpty(pushedbutton))
                    pushedbutton = this.gameObject.name;  
                return pushedbutton;
            }
        }

        string pushedsprite;
        public string PushedSprite
        {
            get
            {
                if (string.IsNullOrEmpty(pushedsprite))
                    pushedsprite = normal.name;
                return pushedsprite;
            }
        }

        Collider2D coll2d;
        public bool IsColl2D
        {
            get 
            {
                // The getter reads enabled straight from the component it finds, while the setter
                // below does nothing when the object has no Collider2D.
                if (coll2d == null)
                {
                    coll2d = gameObject.gameObject.GetComponent<Collider2D>();
                }
                return coll2d.enabled; 
            }
            set 
            {
                if (coll2d == null)
                {
                    coll2d = gameObject.gameObject.GetComponent<Collider2D>();
                }

                if (coll2d != null)
                    coll2d.enabled = value; 
            }
        }

        public void OnPush()
        {
            // After OnPush or OnRelease exactly one of the two renderers is active, which is what
            // IsPushed relies on.
            normal.SetActive(false);
            pushed.SetActive(true);
        }

        public void OnRelease()
        {
            normal.SetActive(true);
            pushed.SetActive(false);
        }
    }
}
