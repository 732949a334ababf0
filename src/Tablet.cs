/*
 * Records taps on a tablet's keys and shows a marker on the key being held. Each new key press
 * appends its number to pushkeys and hands the whole list to the callback; the list is emptied
 * only in Init. IAlertActive hides the marker, flashes the alert effect for half a second and then
 * runs the caller's callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;

public class Tablet : MonoBehaviour
{
    [SerializeField]
    List<GameObject> effects;

    [SerializeField]
    Transform pusheffect;

    UpObjEvent pushedkey;

    public enum Effect
    {
        Alert,
        Answer,
    }

    protected PushedKeyCheck pushedkey_delegate;
    protected List<int> pushkeys = new List<int>();

    public virtual void Init()
    {
        pushkeys.Clear();
    }

    public virtual void OnKey(UpObjEvent key)
    {
        // A second press of the key already held is ignored, so holding one key records it once.
        if(this.pushedkey == key)
        {
            return;
        }
        pushedkey = key;
        // The marker is reparented under the pressed key and centred on it.
        pusheffect.parent = key.CacheTransform;
        pusheffect.localPosition = Vector3.zero;

        int number = 0;
        int.TryParse(key.ObjName.Replace("Key", string.Empty), out number);
        AudioController.Play("St07_Tap");

        pusheffect.SetActive(true);

        pushkeys.Add(number);
        
        if(pushedkey_delegate != null)
        {
            pushedkey_delegate(pushkeys);
        }
    }

    public virtual void UpKey(UpObjEvent key)
    {
        // Only the release of the held key clears the marker.
        if (this.pushedkey != key)
            return;

        pushedkey = null;

        pusheffect.SetActive(false);
    }

    public void SetEvent(PushedKeyCheck pushedevent)
    {
        pushedkey_delegate = pushedevent;
    }

    public IEnumerator IAlertActive(System.Action callback)
    {
        if (effects.Count == 0)
            yield break;

        if (pusheffect.gameObject.activeSelf)
        {
            pusheffect.SetActive(false);
        }

        SetEffectActive(Effect.Alert, true);
        yield return new WaitForSeconds(0.5f);
        SetEffectActive(Effect.Alert, false);

        if (callback != null)
            callback();
    }

    public void SetEffectActive(Effect index, bool isactive)
    {
        if (effects.Count == 0)
            return;

        // Alert uses element 0 of effects and Answer uses element 1.
        effects[(int)index].SetActive(isactive);

        if (isactive)
        {
            string str = index == Effect.Alert ? "Tenkey_Error" : "Tenkey_Open";
            AudioController.Play(str);
        }
    }


    public delegate void PushedKeyCheck(List<int> pushedkeys);
}
