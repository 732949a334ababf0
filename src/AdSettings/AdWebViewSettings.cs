/*
 * Settings for ads shown as web pages. Banners, rectangles and icons are lists of entries, each
 * with a name, a URL to load and a margin; banners and rectangles also have a gravity. The
 * web-view ad components take one entry in their init and set the view's insets from its margin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdSettings.WebView
{
    /// <summary>
    /// WebView広告の設定(広告ページをWebViewで出す)
    /// </summary>
    [Serializable]
    public class AdWebViewSettings
    {
        /// <summary>
        /// CUSTOM is the first member, so a new entry starts with custom placement.
        /// </summary>
        public enum Gravity
        {
            CUSTOM,
            CENTER,
        }

        /// <summary>
        /// バナー・レクタングル: nameは呼び出しタグ、marginは画面の各端からの距離(px)
        /// </summary>
        [Serializable]
        public class BannerInfo
        {
            public string name;
            public string url;
            public Gravity gravity;
            public Margin margin = new Margin();
        }

        /// <summary>
        /// アイコン
        /// </summary>
        [Serializable]
        public class IconInfo
        {
            /// <summary>
            /// Icons have no gravity, only a margin.
            /// </summary>
            public string name;
            public string url;
            public Margin margin = new Margin();
        }

        [SerializeField]
        List<BannerInfo> banners = new List<BannerInfo>();
        [SerializeField]
        List<BannerInfo> rectangles = new List<BannerInfo>();
        [SerializeField]
        List<IconInfo> icons = new List<IconInfo>();

        public List<BannerInfo> GetBannerInfo { get { return banners; } }
        public List<BannerInfo> GetRectangleInfo { get { return rectangles; } }
        public List<IconInfo> GetIconInfo { get { return icons; } }
    }
}
