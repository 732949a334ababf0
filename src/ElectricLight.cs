/*
 * Moves cable objects between preset heights. DownCable advances one of three per-cable counters
 * and reports all counters to the height callback. It then animates the cable toward the chosen
 * height and fires the end callback once the move is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;

public class ElectricLight : MonoBehaviour
{
    LightHeightCheck lightheight_delegate;

    [SerializeField]
    List<float> heights;
    List<int> pointcounts = new List<int> { 0, 0, 0 };

    float tapcount;

    System.Action endevent;

    public void DownCable(UpObjEvent upobj)
    {
        AudioController.Play("St09_Pulls");
        // The collider stays off until ICableMove finishes, so taps during the move are ignored.
        upobj.GetColl.enabled = false;

        int index = 0;
        int.TryParse(upobj.ObjName, out index);

        int count = pointcounts[index];
        // Cycles through the height indices: with three heights, the counts go 0, 1, 2, 0.
        count = count < (heights.Count - 1) ? count + 1 : 0;
        pointcounts[index] = count;

        if (lightheight_delegate != null)
        {
            lightheight_delegate(pointcounts);
        }
         

        StartCoroutine(ICableMove(upobj, heights[count]));

    }

    public void MoveedCable()
    {

    }

    IEnumerator ICableMove(UpObjEvent upobj, float height)
    {
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 0.25f;
        while(diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            Vector3 temp = upobj.LocalPosition;
            // Lerping from the current y gives an ease-out. Once diff passes 0.25 s the factor
            // reaches 1 and the cable sits exactly on the target.
            temp.y = Mathf.Lerp(temp.y, height, diff / interval);
            upobj.LocalPosition = temp;
            yield return null;
        }
        upobj.GetColl.enabled = true;

        if(endevent != null)
        {
            endevent();
        }
     }

    public void SetEvent(LightHeightCheck callback)
    {
        lightheight_delegate = callback;
    }
    public void SetEndEvent(System.Action callback)
    {
        endevent = callback;
    }

    public delegate void LightHeightCheck(List<int> pointcounts);
}
