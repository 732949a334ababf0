/*
 * Shows a web-view icon ad from its settings entry. Init adds a web view, sets its insets from the
 * margin and loads the URL, and must run before Show or Hide, which use the view.
 */
using UnityEngine;
using AdSettings.WebView;

namespace Ad.WebView
{
    /// <summary>
    /// WebViewで出すアイコン広告
    /// </summary>
    public class AdWebViewIcon : MonoBehaviour
    {
        private UniWebView webview;

        /// <summary>
        /// Call this before Show.
        /// </summary>
        public void Init(AdWebViewSettings.IconInfo info)
        {
            webview = gameObject.AddComponent<UniWebView>();
            Margin m = info.margin;
            // Margins are cut to whole numbers, so 8.9 becomes 8, in top, left, bottom, right
            // order.
            webview.insets = new UniWebViewEdgeInsets((int)m.top, (int)m.left, (int)m.bottom, (int)m.right);
            webview.Load(info.url);
        }

        /// <summary>
        /// アイコンを出します(表示)
        /// </summary>
        public void Show()
        {
            webview.Show();
        }

        /// <summary>
        /// アイコンを消します(非表示)
        /// </summary>
        public void Hide()
        {
            webview.Hide();
        }
    }
}
