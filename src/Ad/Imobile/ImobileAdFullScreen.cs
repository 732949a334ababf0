/*
 * Sets up and displays one full-screen ad spot. SetSettings picks the spot info that matches the
 * chosen AdType from the settings. It applies that spot's test mode, registers the spot as
 * full-screen under the partner and media IDs, and starts loading. SetSettings must run before
 * Show, because Show only passes along the spot ID stored there.
 */
using UnityEngine;
using AdSettings.Imobile;

namespace Ad.Imobile
{
    /// <summary>
    /// フルスクリーンの広告用
    /// </summary>
    public class ImobileAdFullScreen : MonoBehaviour
    {
        private string spotid = string.Empty;

        /// <summary>
        /// 各フルスクリーン型の広告タイプ
        /// </summary>
        public enum AdType
        {
            Interstitial,
            TextPopup,
            Wall,
        }


        public void SetSettings(AdType adtype, AdImobileSettings settings)
        {
            AdImobileSettings.AdFullScreenInfo info = null;

            // Each AdType value reads its own info block from the settings. For example, TextPopup
            // uses GetTextPopupInfo.
            if (adtype == AdType.Interstitial) info  = settings.GetInterstitialInfo;
            else if (adtype == AdType.TextPopup) info = settings.GetTextPopupInfo;
            else
            {
                if (adtype == AdType.Wall) info = settings.GetWallInfo;
            }

            this.spotid = info.GetSpotID;

            IMobileSdkAdsUnityPlugin.setTestMode(info.GetTestMode == AdImobileSettings.TestMode.ON);
            IMobileSdkAdsUnityPlugin.registerFullScreen(settings.GetPartnerID, 
                                                        settings.GetMediaID, 
                                                        this.spotid
                                                        );
            // Starts loading for the same spot ID that was registered just above.
            IMobileSdkAdsUnityPlugin.start(this.spotid);
        }

        public void Show()
        {
            IMobileSdkAdsUnityPlugin.show(this.spotid);
        }

    }
}
