/*
 * Shows a web-view banner or rectangle ad from its settings entry. Either init method adds a web
 * view, sets its insets from the entry's margin and starts loading the URL. Show and Hide need an
 * init first, because the view field is null until then.
 */
using UnityEngine;
using AdSettings.WebView;

namespace Ad.WebView
{
    /// <summary>
    /// WebViewで出すバナー・レクタングル広告
    /// </summary>
    public class AdWebViewBanner : MonoBehaviour
    {
        private UniWebView webview;

        /// <summary>
        /// Call this or RectangleInit before Show.
        /// </summary>
        public void BannerInit(AdWebViewSettings.BannerInfo info)
        {
            Init(info);
        }

        public void RectangleInit(AdWebViewSettings.BannerInfo info)
        {
            Init(info);
        }

        private void Init(AdWebViewSettings.BannerInfo info)
        {
            // Each init adds another web view component, so a second init leaves the first view on
            // the object.
            webview = gameObject.AddComponent<UniWebView>();
            Margin m = info.margin;
            //マージンは画面の各端からの距離
            webview.insets = new UniWebViewEdgeInsets((int)m.top, (int)m.left, (int)m.bottom, (int)m.right);
            webview.Load(info.url);
        }

        /// <summary>
        /// 広告を出します(表示)
        /// </summary>
        public void Show()
        {
            webview.Show();
        }

        /// <summary>
        /// 広告を消します(非表示)
        /// </summary>
        public void Hide()
        {
            webview.Hide();
        }
    }
}
