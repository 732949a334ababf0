/*
 * Drives a row of slider tabs operated by keys named "Key" plus a number. Releasing a key numbered
 * below 10 steps the matching tab to its next stop and moves the key there. Releasing any higher
 * key reports every tab's stop index to the registered callback. The lamps flash red or green with
 * a sound.
 */
using UnityEngine;
using System.Collections;
using EscapeSystem;
using System.Collections.Generic;

public class SliderTab : MonoBehaviour
{
    protected SliderTabCheck slidtab_delegate;

    [SerializeField]
    protected List<UpObjEvent> tenkeylamps;
    [SerializeField]
    protected List<Renderer> tabs;
    [SerializeField]
    protected List<Point> tabpoints;

    protected List<int> slidertabs = new List<int>();

    public enum Lamp
    {
        Red,
        Green,
    }

    private void OnEnable()
    {
        // The list is filled only while empty, so tab positions survive disabling and re-enabling
        // the object.
        if(slidertabs.Count == 0)
        {
            for (int i = 0; i < tabpoints.Count; i++)
            {
                slidertabs.Add(0);
            }
        }
    }

    public virtual void OnSliderTab(UpObjEvent key)
    {
        int number = 0;
        int.TryParse(key.ObjName.Replace("Key", string.Empty), out number);
        AudioController.Play("Tenkey_Btn");
        key.AnimationPlay(0, "押す");

    }
    public virtual void UpSliderTab(UpObjEvent key)
    {
        int number = 0;
        int.TryParse(key.ObjName.Replace("Key", string.Empty), out number);

        key.AnimationPlay(0, "離す");

        if(number < 10)
        {
            // Keys are one-based: "Key2" moves tab 1. With three stops the index goes 0, 1, 2, 0,
            // and the key jumps to that stop's world position.
            number--;

            slidertabs[number] = slidertabs[number] < tabpoints[number].points.Count - 1 ? slidertabs[number] + 1 : 0;
            key.Position = tabpoints[number].points[slidertabs[number]].position;
        }

        else if(slidtab_delegate != null)
        {
            slidtab_delegate(slidertabs);
        }
    }
    public void MovedSliderTab(UpObjEvent key)
    {
        key.AnimationPlay(0, "離す");
    }
    public void SetEvent(SliderTabCheck pushedevent)
    {
        slidtab_delegate = pushedevent;
    }

    public IEnumerator ITenkeyLampActive(Lamp index)
    {
        if (tenkeylamps.Count == 0)
            yield break;

        SetLampActive(index, true);
        yield return new WaitForSeconds(0.15f);
        SetLampActive(index, false);
    }

    public void SetLampActive(Lamp index, bool isactive)
    {
        if (tenkeylamps.Count == 0)
            return;

        // The enum value picks the lamp: Red uses element 0 and Green uses element 1.
        tenkeylamps[(int)index].IsActive = isactive;

        if (isactive)
        {
            string str = index == Lamp.Red ? "Tenkey_Error" : "Tenkey_Open";
            AudioController.Play(str);
        }
    }

    public delegate void SliderTabCheck(List<int> slidtabs);
    /// <summary>
    /// Holds the stop transforms for one tab, in the order the tab cycles through them.
    /// </summary>
    [System.Serializable]
    public class Point
    {
        public List<Transform> points;
    }
}
