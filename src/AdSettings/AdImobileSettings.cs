/*
 * i-mobile settings, serialized into the ad setting asset. One partner ID and one media ID apply
 * to the whole network, and each ad has its own spot ID and test mode. Banners and rectangles are
 * lists of inline entries that also carry a call tag and a screen alignment; the interstitial,
 * text popup and wall each have a single full-screen entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdSettings.Imobile
{
    /// <summary>
    /// i-mobileの設定
    /// </summary>
    [Serializable]
    public class AdImobileSettings
    {
        /// <summary>
        /// OFF is the first member, so a newly created entry starts with test mode off.
        /// </summary>
        public enum TestMode
        {
            OFF,
            ON,
        }

        /// <summary>
        /// インライン広告(バナー・レクタングル)
        /// </summary>
        [Serializable]
        public class AdInlineInfo
        {
            [SerializeField]
            string calltag;
            [SerializeField]
            TestMode testmode;
            [SerializeField]
            string spotid;
            /// <summary>
            /// Horizontal and vertical placement are stored as the plugin's own enums, so they can
            /// be handed to it unchanged.
            /// </summary>
            [SerializeField]
            IMobileSdkAdsUnityPlugin.AdAlignPosition align;
            [SerializeField]
            IMobileSdkAdsUnityPlugin.AdValignPosition valign;

            public string GetCallTag { get { return calltag; } }
            public TestMode GetTestMode { get { return testmode; } }
            public string GetSpotID { get { return spotid; } }
            public IMobileSdkAdsUnityPlugin.AdAlignPosition GetAdAlign { get { return align; } }
            public IMobileSdkAdsUnityPlugin.AdValignPosition GetAdValign { get { return valign; } }
        }

        /// <summary>
        /// フルスクリーン広告(インタースティシャル・テキストポップアップ・ウォール)
        /// </summary>
        [Serializable]
        public class AdFullScreenInfo
        {
            [SerializeField]
            TestMode testmode;
            [SerializeField]
            string spotid;

            public TestMode GetTestMode { get { return testmode; } }
            public string GetSpotID { get { return spotid; } }
        }

        /// <summary>
        /// These two IDs are shared by every banner, rectangle and full-screen entry below.
        /// </summary>
        [SerializeField]
        string partnerid;
        [SerializeField]
        string mediaid;
        /// <summary>
        /// Both lists start empty, so a lookup by call tag may find no entry.
        /// </summary>
        [SerializeField]
        List<AdInlineInfo> banners = new List<AdInlineInfo>();
        [SerializeField]
        List<AdInlineInfo> rectangles = new List<AdInlineInfo>();
        /// <summary>
        /// Full-screen entries are single objects, created up front so their getters never return
        /// null on a new asset.
        /// </summary>
        [SerializeField]
        AdFullScreenInfo interstitial = new AdFullScreenInfo();
        [SerializeField]
        AdFullScreenInfo textpopup = new AdFullScreenInfo();
        [SerializeField]
        AdFullScreenInfo wall = new AdFullScreenInfo();

        public string GetPartnerID { get { return partnerid; } }
        public string GetMediaID { get { return mediaid; } }
        public List<AdInlineInfo> GetBannerInfo { get { return banners; } }
        public List<AdInlineInfo> GetRectanInfo { get { return rectangles; } }
        public AdFullScreenInfo GetInterstitialInfo { get { return interstitial; } }
        public AdFullScreenInfo GetTextPopupInfo { get { return textpopup; } }
        public AdFullScreenInfo GetWallInfo { get { return wall; } }
    }
}
