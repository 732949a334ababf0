/*
 * Keeps a Zucks banner or rectangle entry. Init stores it and passes its media ID to the plugin.
 * ShowRelative and Hide only log, and both read the stored entry's name, so Init must run first.
 */
using UnityEngine;
using AdSettings.Zucks;

namespace Ad.Zucks
{
    /// <summary>
    /// Zucksのバナー・レクタングル(画面に対する相対配置)
    /// </summary>
    public class ZucksAdRelativeBanner : MonoBehaviour
    {
        private AdZucksSettings.BannerInfo info;

        /// <summary>
        /// Call this before ShowRelative.
        /// </summary>
        public void Init(AdZucksSettings.BannerInfo info)
        {
            this.info = info;
            ZucksAdNetworkPlugin.SetMediaId(info.mediaid);
        }

        /// <summary>
        /// 指定サイズで出します(表示)
        /// </summary>
        public void ShowRelative(int width, int height)
        {
            // With an entry named "top" and a size of 320 by 50, this logs "Zucks------->Show top
            // 320x50".
            DebugEx.AdLog("Zucks------->Show " + info.name + " " + width + "x" + height);
        }

        /// <summary>
        /// 消します(非表示)
        /// </summary>
        public void Hide()
        {
            DebugEx.AdLog("Zucks------->Hide " + info.name);
        }
    }
}
