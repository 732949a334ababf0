/*
 * Shows a banner page in a web view on this object, built from Constans.subbaseurl and
 * Constans.EscapeBannerURL. The view is created and loaded on the first Show only; later calls
 * show it again without reloading.
 */
using UnityEngine;

/// <summary>
/// 脱出ゲームのバナーをWebViewで出す
/// </summary>
public class AdEscapeBaner : MonoBehaviour
{
    private UniWebView webview;

    /// <summary>
    /// 出すときに読み込む
    /// </summary>
    public void Show()
    {
        if (webview == null)
        {
            webview = gameObject.AddComponent<UniWebView>();
            webview.Load(PublicMethod.StringBuild(Constans.subbaseurl, Constans.EscapeBannerURL));
        }
        webview.Show();
    }

    /// <summary>
    /// 消す(出していなければ何もしない)
    /// </summary>
    public void Hide()
    {
        if (webview != null)
        {
            webview.Hide();
        }
    }
}
