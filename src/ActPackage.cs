/*
 * Shows the package page in a web view on this object, at Constans.baseurl joined with
 * Constans.ActPackageURL. LoadUniWebView adds the view on its first call only, then reloads and
 * shows it on every call; Close only hides it, so the next load reuses the same view.
 */
using UnityEngine;

/// <summary>
/// パッケージ(おすすめアプリ)のページをWebViewで出す
/// </summary>
public class ActPackage : MonoBehaviour
{
    /// <summary>
    /// タイトルとバナーの代わりにパッケージを出すか
    /// </summary>
    [SerializeField]
    private bool isdisplay = false;

    private UniWebView webview;

    /// <summary>
    /// パッケージを出すか
    /// </summary>
    public bool EnableDisplay()
    {
        return isdisplay;
    }

    /// <summary>
    /// パッケージのページを読み込んで出す
    /// </summary>
    public void LoadUniWebView()
    {
        if (webview == null)
        {
            webview = gameObject.AddComponent<UniWebView>();
        }
        webview.Load(PublicMethod.StringBuild(Constans.baseurl, Constans.ActPackageURL));
        webview.Show();
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        // Does nothing if LoadUniWebView has never run.
        if (webview != null)
        {
            webview.Hide();
        }
    }
}
