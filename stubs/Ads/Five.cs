// Stand-in for the Five ad plug-in (outside code, not rebuilt): an interstitial loads at once as loaded, tells
// its listener, and prints when it is shown.
using System.Collections.Generic;
using UnityEngine;

public enum FiveAdFormat { INTERSTITIAL_PORTRAIT }
public enum FiveAdState { NOT_LOADED, LOADED, SHOWING, ERROR }
public enum FiveAdErrorCode { NETWORK_ERROR, NO_CACHED_AD, NO_FILL, BAD_APP_ID, STORAGE_ERROR, INTERNAL_ERROR, UNSUPPORTED_OS_VERSION, INVALID_STATE, BAD_SLOT_ID, SUPPRESSED }

public interface FiveAdInterface { }

public interface FiveAdListener
{
    void OnFiveAdLoad(FiveAdInterface f);
}

public class FiveAdConfig
{
    public readonly string appId;
    public bool isTest;
    public List<FiveAdFormat> formats = new List<FiveAdFormat>();
    public FiveAdConfig(string appId) { this.appId = appId; }
}

public class FiveAdObject : MonoBehaviour
{
}

public static class FiveAd
{
    /// <summary>
    /// Initialize only prints the app id here: the callback object and the config's test flag and
    /// formats are ignored, and the SDK is not set up with them as in the Five plug-in.
    /// </summary>
    public static void Initialize(FiveAdConfig config, GameObject callbackObject) { Debug.Log("[Five] app " + config.appId + " initialised"); }
    public static void EnableLoading(bool enable) { }
}

public class FiveAdInterstitial : FiveAdInterface
{
    private readonly string slotId;
    private FiveAdListener listener;
    private FiveAdState state = FiveAdState.NOT_LOADED;

    public FiveAdInterstitial(string slotId) { this.slotId = slotId; }
    public void SetListener(FiveAdListener listener) { this.listener = listener; }
    public FiveAdState GetState() { return state; }

    public void LoadAd()
    {
        state = FiveAdState.LOADED;
        if (listener != null) listener.OnFiveAdLoad(this);
    }

    public bool Show()
    {
        if (state != FiveAdState.LOADED) return false;
        state = FiveAdState.SHOWING;
        Debug.Log("[Five] interstitial slot " + slotId + " shown");
        return true;
    }
}
