/*
 * Keeps a Zucks interstitial entry. Init stores it and passes its media ID to the plugin. Show
 * only logs the entry's name, so it needs Init first or it reads a null entry.
 */
using UnityEngine;
using AdSettings.Zucks;

namespace Ad.Zucks
{
    /// <summary>
    /// Zucksのインタースティシャル
    /// </summary>
    public class ZucksAdInterstitial : MonoBehaviour
    {
        private AdZucksSettings.BannerInfo info;

        /// <summary>
        /// Call this before Show.
        /// </summary>
        public void Init(AdZucksSettings.BannerInfo info)
        {
            this.info = info;
            ZucksAdNetworkPlugin.SetMediaId(info.mediaid);
        }

        public void Show()
        {
            DebugEx.AdLog("Zucks------->Interstitial Show " + info.name);
        }
    }
}
