// Stand-in for the nend ad plug-in (outside code, not rebuilt): banners, icons and the interstitial keep what is
// shown and hidden, print it, and answer every load as loaded on their first frame. The plug-in's own
// NendAdErrorEventArgs is the one in src/NendUnityPlugin/Common, compiled here with the plug-in.
using System;
using UnityEngine;

namespace NendUnityPlugin.Common
{
    public enum NendErrorCode { FAILED_AD_REQUEST }
}

namespace NendUnityPlugin.AD
{
    using NendUnityPlugin.Common;

    /// <summary>A nend ad view: loads on its first frame, then shows and hides.</summary>
    public abstract class NendAdView : MonoBehaviour
    {
        /// <summary>The game's settings entry (ids, size, gravity, margin) the view was set up with.</summary>
        public object Settings { get; private set; }
        public bool IsShown { get; private set; }
        public event EventHandler AdLoaded;
        public event EventHandler AdReceived;
        public event EventHandler<NendAdErrorEventArgs> AdFailedToReceive;
        public event EventHandler AdClicked;

        public void SetSettings(object settings) { Settings = settings; }

        void Start()
        {
            Debug.Log("[nend] " + name + " loaded");
            if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
            if (AdReceived != null) AdReceived(this, EventArgs.Empty);
        }

        public void Show() { IsShown = true; Debug.Log("[nend] " + name + " shown"); }
        public void Hide() { IsShown = false; Debug.Log("[nend] " + name + " hidden"); }
    }

    public class NendAdBanner : NendAdView
    {
        public event EventHandler AdBacked;
    }

    public class NendAdIcon : NendAdView
    {
    }

    public enum NendAdInterstitialStatusCode { SUCCESS, INVALID_RESPONSE_TYPE, FAILED_AD_REQUEST, FAILED_AD_DOWNLOAD }
    public enum NendAdInterstitialClickType { DOWNLOAD }
    public enum NendAdInterstitialShowResult { AD_SHOW_SUCCESS }

    public class NendAdInterstitialLoadEventArgs : EventArgs
    {
        public NendAdInterstitialStatusCode StatusCode { get; set; }
    }
    public class NendAdInterstitialClickEventArgs : EventArgs
    {
        public NendAdInterstitialClickType ClickType { get; }
    }
    public class NendAdInterstitialShowEventArgs : EventArgs
    {
        public NendAdInterstitialShowResult ShowResult { get; set; }
    }

    /// <summary>The interstitial: a load answers on the next frame; each show is counted.</summary>
    public class NendAdInterstitial : MonoBehaviour
    {
        public static NendAdInterstitial Instance { get; private set; }
        public int ShownCount { get; private set; }
        private bool loading;
        public event EventHandler<NendAdInterstitialLoadEventArgs> AdLoaded;
        public event EventHandler<NendAdInterstitialShowEventArgs> AdShown;
        public event EventHandler<NendAdInterstitialClickEventArgs> AdClicked;

        public void Init() { Instance = this; }

        public void Load(string apiKey, string spotId)
        {
            Debug.Log("[nend] interstitial load spot " + spotId);
            loading = true;
        }

        void Update()
        {
            if (!loading) return;
            loading = false;
            if (AdLoaded != null) AdLoaded(this, new NendAdInterstitialLoadEventArgs { StatusCode = NendAdInterstitialStatusCode.SUCCESS });
        }

        public void Show(string spotId)
        {
            ShownCount++;
            Debug.Log("[nend] interstitial shown spot " + spotId);
            if (AdShown != null) AdShown(this, new NendAdInterstitialShowEventArgs { ShowResult = NendAdInterstitialShowResult.AD_SHOW_SUCCESS });
        }
    }
}
