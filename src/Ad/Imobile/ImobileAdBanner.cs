/*
 * Manages one inline ad slot from the i-mobile plugin. One of two public setters picks the banner
 * or medium-rectangle format, applies the slot's test mode, registers the spot with the partner
 * and media IDs, and starts fetching ads. Show creates the native view on its first call and
 * stores the view id it gets back; later Show and Hide calls only toggle that view's visibility. A
 * setter must run before Show, because Show reads the stored slot info and format.
 */
using UnityEngine;
using ImobileSdkAdsUnityPluginUtility;
using AdSettings.Imobile;

namespace Ad.Imobile
{
    public class ImobileAdBanner : MonoBehaviour
    {
        private AdImobileSettings.AdInlineInfo inlineinfo;
        private IMobileSdkAdsUnityPlugin.AdType adtype;
        /// <summary>
        /// Holds -1 until Show creates a view. After that it holds the id the plugin returned, and
        /// visibility calls target that id.
        /// </summary>
        private int adviewid = -1;

        public void SetBannerSettings(AdImobileSettings settings, AdImobileSettings.AdInlineInfo info)
        {
            SetSettings(IMobileSdkAdsUnityPlugin.AdType.BANNER, settings, info);
        }

        public void SetRectanSettings(AdImobileSettings settings, AdImobileSettings.AdInlineInfo info)
        {
            SetSettings(IMobileSdkAdsUnityPlugin.AdType.MEDIUM_RECTANGLE, settings, info);
        }

        /// <summary>
        /// Registration comes before start because start acts on the spot ID that was just
        /// registered.
        /// </summary>
        private void SetSettings(IMobileSdkAdsUnityPlugin.AdType _adtype, AdImobileSettings settings, AdImobileSettings.AdInlineInfo info)
        {
            this.inlineinfo = info;
            this.adtype = _adtype;

            IMobileSdkAdsUnityPlugin.setTestMode(this.inlineinfo.GetTestMode == AdImobileSettings.TestMode.ON);
            //広告枠登録
            IMobileSdkAdsUnityPlugin.registerInline(settings.GetPartnerID,
                                                  settings.GetMediaID,
                                                  this.inlineinfo.GetSpotID);
            //広告の取得
            IMobileSdkAdsUnityPlugin.start(this.inlineinfo.GetSpotID);
        }

        /// <summary>
        /// バナーを出します(表示)
        /// </summary>
        public void Show()
        {
            // Only the first call creates a view. Calling show again would make a second view, so
            // later calls reuse the stored id.
            if (this.adviewid == -1) {
                this.adviewid = IMobileSdkAdsUnityPlugin.show
                ( this.inlineinfo.GetSpotID, 
                  this.adtype,
                  this.inlineinfo.GetAdAlign,
                  this.inlineinfo.GetAdValign
                );
            }
            else {
                this.SetVisibility(true);
            }
        }

        /// <summary>
        /// バナーを消します(非表示)
        /// </summary>
        public void Hide()
        {
            this.SetVisibility(false);
        }

        private void SetVisibility(bool isvisibility)
        {
            IMobileSdkAdsUnityPlugin.setVisibility(this.adviewid, isvisibility);
        }

    }
}
