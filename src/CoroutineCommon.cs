using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs actions later, on a hidden object that is kept across scene loads.
/// </summary>
public class CoroutineCommon : MonoBehaviour
{
    private static CoroutineCommon runner;

    private static CoroutineCommon Runner
    {
        get
        {
            if (runner == null)
            {
                GameObject obj = new GameObject("CoroutineCommon");
                obj.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(obj);
                runner = obj.AddComponent<CoroutineCommon>();
            }
            return runner;
        }
    }

    /// <summary>
    /// Runs the action on the next frame.
    /// </summary>
    public static Coroutine Wait(Action action)
    {
        return Runner.StartCoroutine(IWait(null, action));
    }

    /// <summary>
    /// Runs the action after that many seconds.
    /// </summary>
    public static Coroutine Wait(float seconds, Action action)
    {
        return Runner.StartCoroutine(IWait(new WaitForSeconds(seconds), action));
    }

    private static IEnumerator IWait(YieldInstruction wait, Action action)
    {
        yield return wait;
        action();
    }
}
