/*
 * Nend settings, serialized into the ad setting asset. Banners and rectangles are lists of
 * entries, each with a call tag, a size, a gravity value and a margin. The interstitial is one
 * entry with a test mode and its own API key and spot ID. Icons are a list of groups, each with a
 * call tag and a list of single icons that carry their own margin and size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdSettings.Nend
{
    /// <summary>
    /// Nendの設定
    /// </summary>
    [Serializable]
    public class AdNendSettings
    {
        /// <summary>
        /// Only these two sizes can be chosen; each name gives the width by the height, such as 320
        /// by 50.
        /// </summary>
        public enum BannerSize
        {
            SIZE_320x50,
            SIZE_300x250,
        }

        /// <summary>
        /// OFF is the first member, so a new interstitial entry starts with test mode off.
        /// </summary>
        public enum TestMode
        {
            OFF,
            ON,
        }

        /// <summary>
        /// APIキーとスポットID
        /// </summary>
        [Serializable]
        public class OSInfo
        {
            /// <summary>
            /// Unlike the i-mobile settings, Nend keeps its key and spot ID per ad entry here, not
            /// once for the network.
            /// </summary>
            [SerializeField]
            string apikey;
            /// <summary>
            /// The spot ID is stored as an int, while the API key is text.
            /// </summary>
            [SerializeField]
            int spotid;

            public string GetApiKey { get { return apikey; } }
            public int GetSpotID { get { return spotid; } }
        }

        /// <summary>
        /// バナー・レクタングル
        /// </summary>
        [Serializable]
        public class AdBannerInfo
        {
            [SerializeField]
            string calltag;
            [SerializeField]
            BannerSize size;
            // 0x40以上はカスタム(マージンを配置用のスプライトから取る)
            [SerializeField]
            int bitgravity;
            [SerializeField]
            Margin margin = new Margin();

            public string GetCallTag { get { return calltag; } }
            public BannerSize GetBannerSize { get { return size; } }
            public int GetBitGravity { get { return bitgravity; } }
            public Margin GetMargin { get { return margin; } }
        }

        /// <summary>
        /// インタースティシャル
        /// </summary>
        [Serializable]
        public class AdFullScreenInfo
        {
            [SerializeField]
            TestMode testmode;
            [SerializeField]
            OSInfo osinfo = new OSInfo();

            public TestMode GetTestMode { get { return testmode; } }
            public OSInfo GetOSInfo { get { return osinfo; } }
        }

        /// <summary>
        /// アイコン1つ分
        /// </summary>
        [Serializable]
        public class Icon
        {
            /// <summary>
            /// Each icon has its own margin, so the icons of one group can sit in different places.
            /// </summary>
            [SerializeField]
            Margin margin = new Margin();
            [SerializeField]
            int size;

            public Margin GetMargin { get { return margin; } }
            /// <summary>
            /// Size has only a setter, so code can assign it but cannot read it back through this
            /// class.
            /// </summary>
            public int SetSize { set { size = value; } }
        }

        /// <summary>
        /// アイコン(まとめて表示)
        /// </summary>
        [Serializable]
        public class AdIconInfo
        {
            [SerializeField]
            string calltag;
            [SerializeField]
            List<Icon> icons = new List<Icon>();

            public string GetCallTag { get { return calltag; } }
            public List<Icon> GetIcons { get { return icons; } }
        }

        /// <summary>
        /// The lists and the interstitial are created up front, so every getter returns an object
        /// on a new asset.
        /// </summary>
        [SerializeField]
        List<AdBannerInfo> banners = new List<AdBannerInfo>();
        [SerializeField]
        List<AdBannerInfo> rectangles = new List<AdBannerInfo>();
        [SerializeField]
        AdFullScreenInfo interstitial = new AdFullScreenInfo();
        [SerializeField]
        List<AdIconInfo> icons = new List<AdIconInfo>();

        public List<AdBannerInfo> GetBannerInfo { get { return banners; } }
        public List<AdBannerInfo> GetRectanInfo { get { return rectangles; } }
        public AdFullScreenInfo GetInterstitialInfo { get { return interstitial; } }
        public List<AdIconInfo> GetIconInfo { get { return icons; } }
    }
}
