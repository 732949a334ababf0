/*
 * Base for a 2D keypad: it collects key numbers up to displaycount, removes the last one on clear,
 * and passes the list to the callback on enter. Init registers the callback and gathers every
 * Collider2D under the keypad, including inactive ones, so the error flash and the success lamp
 * can switch all keys off together. tenkeysysteminfo holds the lamp objects, indexed by
 * TenkeySystemInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TenkeyBase
{
    public class Tenkey2DBase : MonoBehaviour
    {
        protected PushedKeyCheck pushedkey_delegate;

        [SerializeField]
        protected List<GameObject> tenkeysysteminfo;

        [SerializeField]
        protected int displaycount = 8;


        protected List<int> pushedkeys = new List<int>();
        protected List<Collider2D> coll2ds = new List<Collider2D>(); 

        public virtual void Init(PushedKeyCheck pushedevent = null)
        {
            SetEvent(pushedevent);
            // Each call appends to coll2ds rather than replacing its contents.
            this.gameObject.GetComponentsInChildren<Collider2D>(true).ToList().ForEach(temp => {
                coll2ds.Add(temp);    
            });
        }

        public virtual void PushedKeyClear()
        {
            pushedkeys.Clear();
        }

        public virtual void OnTenKey(UIBasicSprite key)
        {
            int num;
            // A name that does not parse adds 0.
            int.TryParse(key.cachedGameObject.name, out num);

            // With the default displaycount of 8, the ninth and later digits are dropped.
            if (pushedkeys.Count >= displaycount)
            {
                return;
            }

            pushedkeys.Add(num);
        }

        public virtual void OnEnterKey()
        {
            if(pushedkey_delegate != null)
            {
                // The list is passed as it is and kept; only PushedKeyClear empties it.
                pushedkey_delegate(pushedkeys);
            }
        }

        public virtual void OnClearKey()
        {
            // Does nothing on an empty list.
            if (pushedkeys.Count >= 1)
            {
                pushedkeys.RemoveAt(pushedkeys.Count - 1);
            }  
        }

        public virtual void UpTenKey(Tenkey2DButton key)
        {
            key.ButtonSwitch(false);
        }

        public void SetEvent(PushedKeyCheck pushedevent)
        {
            pushedkey_delegate = pushedevent;
        }

        /// <summary>
        /// Returns the coroutine so a caller can yield on it until the flash ends.
        /// </summary>
        public Coroutine TenkeyErr()
        {
             return StartCoroutine(ITenkeyErrActive());
        }

        protected virtual IEnumerator ITenkeyErrActive()
        {
            // This runs only with one or two lamp objects; otherwise it just waits a frame. The
            // keys are locked for the 0.5 s that the error lamp is lit.
            if (tenkeysysteminfo.Count > 0 && tenkeysysteminfo.Count <= 2)
            {
                SetLampActive(TenkeySystemInfo.Err, true);
                SetColl2DEnable(false);
                yield return new WaitForSeconds(0.5f);
                SetLampActive(TenkeySystemInfo.Err, false);
                SetColl2DEnable(true);
            }
            else
            {
                yield return null;
            }
        }

        public virtual void SetLampActive(TenkeySystemInfo index, bool isactive)
        {
            if (tenkeysysteminfo.Count == 0)
                return;

            tenkeysysteminfo[(int)index].SetActive(isactive);

            if (isactive)
            {
                string str = index == TenkeySystemInfo.Err ? "Tenkey_Error" : "Tenkey_Open";
                AudioController.Play(str);

                if(index == TenkeySystemInfo.Success)
                {
                    // Keys stay locked after success; SetColl2DEnable(true) is called only by the
                    // error flash and by OnEnable.
                    SetColl2DEnable(false);
                }
            }
        }

        public void SetColl2DEnable(bool isenable)
        {
            coll2ds.ForEach(coll2d => {
                coll2d.enabled = isenable;
            });
        }

        protected virtual void OnEnable()
        {
            // With a single info object there is no success state, so the keys always come back.
            if (tenkeysysteminfo.Count < 2 || !tenkeysysteminfo[1].activeSelf)
            {
                SetLampActive(TenkeySystemInfo.Err, false);
                SetColl2DEnable(true);
            }
        }
    }
}
