/*
 * Collects digits from a numeric keypad whose keys are named "Key" plus a number. Keys 0 to 9
 * append their digit. Any key numbered 10 or higher submits the collected list to the callback
 * without clearing it, so only Init starts a new entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;

public class Tenkey : MonoBehaviour
{
    protected PushedKeyCheck pushedkey_delegate;

    [SerializeField]
    protected List<UpObjEvent> tenkeylamps;


    protected List<int> pushkeys = new List<int>();
    public enum TenkeyLamp
    {
        Red,
        Green,
    }

    public virtual void Init()
    {
        pushkeys.Clear();
    }

    public virtual void OnTenKey(UpObjEvent key)
    {
        int number = 0;
        // A name that does not parse leaves number at 0, which is recorded as the digit 0.
        int.TryParse(key.ObjName.Replace("Key", string.Empty), out number);
        AudioController.Play("Tenkey_Btn");
        key.AnimationPlay(0, "押す");

        if (number < 10)
        {
            pushkeys.Add(number);
        }

        else if (pushedkey_delegate != null)
        {
            pushedkey_delegate(pushkeys);
        }
    }

    public virtual void UpTenKey(UpObjEvent key)
    {
        key.AnimationPlay(0, "離す");
    }

    public void SetEvent(PushedKeyCheck pushedevent)
    {
        pushedkey_delegate = pushedevent;
    }

    public IEnumerator ITenkeyLampActive(TenkeyLamp index)
    {
        if (tenkeylamps.Count == 0)
            yield break;

        SetLampActive(index, true);
        yield return new WaitForSeconds(0.15f);
        SetLampActive(index, false);
    }

    public void SetLampActive(TenkeyLamp index, bool isactive)
    {
        if (tenkeylamps.Count == 0)
            return;

        // Red uses element 0 of tenkeylamps and Green uses element 1; turning a lamp on also plays
        // its sound.
        tenkeylamps[(int)index].IsActive = isactive;

        if (isactive)
        {
            string str = index == TenkeyLamp.Red ? "Tenkey_Error" : "Tenkey_Open";
            AudioController.Play(str);
        }
    }

    public delegate void PushedKeyCheck(List<int> pushedkeys);
}
