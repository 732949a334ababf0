/*
 * Moves a TrailRenderer's transform through the local positions of pointobj's children in order,
 * so that it draws a trail. After the trail's lifetime it clears the trail and returns to the
 * first point. Init must run first to fill points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// LineRendererのアニメーションを行うクラス
/// </summary>
public class LineAnimetion : MonoBehaviour
{

    [SerializeField]
    TrailRenderer self;

    /// <summary>再生終了座標の親</summary>
    [SerializeField]
    Transform pointobj;

    [Range(0, 10)]
    [SerializeField]
    float movetime;

    /// <summary>ポイント</summary>
    List<Vector3> points = new List<Vector3>();

    [Button("EditorPlay", "Play")]
    public string play;

    [Button("Reset", "Reset")]
    public string reset;

    /// <summary>初期化</summary>
    public void Init()
    {
        self.enabled = false;
        self.startWidth = 0.1f;
        self.endWidth = 0.1f;
        self.time = 1.5f;

        // Each call appends to points, so calling Init twice repeats the path.
        List<Transform> temppoints = pointobj.GetAllChildren<Transform>(true);
        temppoints.ForEach(temp => points.Add(temp.localPosition));
    }

    /// <summary>再生</summary>
    public Coroutine Play()
    {
        return StartCoroutine(IPlay());
    }

    IEnumerator IPlay()
    {
        // enabled doubles as the "playing" flag, so Play does nothing while a run is in progress.
        if (self.enabled) yield break;

        self.enabled = true;
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;

        for (int i = 0; i < points.Count; i++)
        {
            while (diff <= movetime)
            {
                diff = Time.realtimeSinceStartup - starttime;
                Vector3 temp = self.transform.localPosition;
                // The step lerps from the current position with t = elapsed/movetime; for example,
                // with movetime 2, at 1 s it covers half the remaining distance.
                temp = Vector3.Lerp(temp, points[i], diff / movetime);
                self.transform.localPosition = temp;

                // Within 0.005 counts as arrived, and the next point starts without waiting a
                // frame.
                if (Vector3.Distance(self.transform.localPosition, points[i]) > 0.005f)
                {
                    yield return null;
                }
                else break;
            }

            // The timer restarts for each segment.
            starttime = Time.realtimeSinceStartup;
            diff = Time.realtimeSinceStartup - starttime;
        }
        // Waits out the trail's lifetime (1.5 s from Init) so the trail fades before Clear.
        yield return new WaitForSeconds(self.time);
        Reset();
        yield return null;
    }

    void EditorPlay()
    {
        Play();
    }

    /// <summary>LineRendererの初期化</summary>
    void Reset()
    {
        self.Clear();
        self.enabled = false;
        // points must hold at least one entry here.
        self.transform.localPosition = points[0];
    }
}
