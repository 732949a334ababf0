/*
 * Zucks settings: lists of banner and rectangle entries and a single interstitial entry, each made
 * of a name and a media ID that the Zucks components pass to the plugin on init.
 */
using System;
using System.Collections.Generic;

namespace AdSettings.Zucks
{
    /// <summary>
    /// Zucksの設定
    /// </summary>
    [Serializable]
    public class AdZucksSettings
    {
        /// <summary>
        /// nameは呼び出しタグ
        /// </summary>
        [Serializable]
        public class BannerInfo
        {
            public string name;
            public string mediaid;
        }

        public List<BannerInfo> BannerList = new List<BannerInfo>();
        public List<BannerInfo> RectangleList = new List<BannerInfo>();
        public BannerInfo インターステイシャル = new BannerInfo();
    }
}
