/*
 * Keeps three ad-result callbacks in one static struct that all callers share; each setter
 * replaces only its own slot.
 */
using System;
using UnityEngine;
using UnityEngine.Events;



public class UnityAdsUtility
{
    /// <summary>
    /// UnityAds を利用時、コールバック関数に通知します.
    /// </summary>
    private struct UnityAdsCallback {
        public Action failed;
        public Action skipped;
        public Action finished;
    }

	/// <summary>
	/// Static, so callbacks set here apply across the whole program; each field stays null until
	/// its setter runs.
	/// </summary>
	private static UnityAdsCallback unityads_callback;



    public UnityAdsUtility() { }

    public static void Init() { }
    public static void UnityAdsShow() { }

    /// <summary>
    /// A later call replaces the earlier callback rather than adding to it.
    /// </summary>
    public static void SetUnityAdsEventFailed(Action failed) {
        unityads_callback.failed = failed;
    }

    public static void SetUnityAdsEventSkipped(Action skipped) {
        unityads_callback.skipped = skipped;
    }

    public static void SetUnityAdsEventFinished(Action finished) {
        unityads_callback.finished = finished;
    }
}
