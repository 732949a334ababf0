// Stand-in for the i-mobile ad plug-in (outside code, not rebuilt): it keeps the registered spots and which
// inline views and full-screen ads are shown, and prints each call. Its own utility files that src holds
// (src/ImobileSdkAdsUnityPluginUtility) are not written again.
using System.Collections.Generic;
using UnityEngine;

public static class IMobileSdkAdsUnityPlugin
{
    public enum AdType { BANNER, MEDIUM_RECTANGLE }
    public enum AdAlignPosition { LEFT }
    public enum AdValignPosition { TOP }

    /// <summary>The spot id of each inline view, by view id.</summary>
    private static readonly List<string> views = new List<string>();
    /// <summary>Spot id to whether its inline view is shown.</summary>
    public static readonly Dictionary<string, bool> visible = new Dictionary<string, bool>();
    /// <summary>Every full-screen spot shown, in order.</summary>
    public static readonly List<string> shownFullScreen = new List<string>();
    public static bool testMode { get; private set; }

    public static void setTestMode(bool test) { testMode = test; }
    public static void registerInline(string partnerId, string mediaId, string spotId) { Debug.Log("[i-mobile] inline spot " + spotId + " registered"); }
    public static void registerFullScreen(string partnerId, string mediaId, string spotId) { Debug.Log("[i-mobile] full-screen spot " + spotId + " registered"); }
    public static void start(string spotId) { Debug.Log("[i-mobile] spot " + spotId + " loaded"); }

    public static int show(string spotId, AdType adType, AdAlignPosition align, AdValignPosition valign)
    {
        views.Add(spotId);
        visible[spotId] = true;
        Debug.Log("[i-mobile] " + adType + " spot " + spotId + " shown at " + align + " " + valign);
        return views.Count - 1;
    }

    public static void show(string spotId)
    {
        shownFullScreen.Add(spotId);
        Debug.Log("[i-mobile] full-screen spot " + spotId + " shown");
    }

    public static void setVisibility(int adViewId, bool isVisible)
    {
        if (adViewId < 0 || adViewId >= views.Count) return;
        visible[views[adViewId]] = isVisible;
        Debug.Log("[i-mobile] spot " + views[adViewId] + (isVisible ? " shown" : " hidden"));
    }
}
