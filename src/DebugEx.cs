using UnityEngine;

/// <summary>
/// Logs of the ad code, marked as such.
/// </summary>
public static class DebugEx
{
    public static void AdLog(object message)
    {
        Debug.Log("[Ad] " + message);
    }

    public static void AdLogWarning(object message)
    {
        Debug.LogWarning("[Ad] " + message);
    }
}
