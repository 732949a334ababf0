// Stand-in for the web-view plug-in (outside code, not rebuilt): a web view that loads a URL (answered at once as
// loaded), is shown and hidden within its insets, and prints each of these.
using UnityEngine;

/// <summary>Distances of the view from the screen edges, in pixels.</summary>
public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;
    public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
    {
        this.top = top; this.left = left; this.bottom = bottom; this.right = right;
    }
    public override string ToString() { return "top " + top + ", left " + left + ", bottom " + bottom + ", right " + right; }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public event LoadCompleteDelegate OnLoadComplete;

    public string url;
    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    public bool IsShown { get; private set; }

    public void Load(string url)
    {
        this.url = url;
        Debug.Log("[WebView] " + name + " loaded " + url);
        if (OnLoadComplete != null) OnLoadComplete(this, true, null);
    }

    public void Show() { IsShown = true; Debug.Log("[WebView] " + name + " shown at " + insets); }
    public void Hide() { IsShown = false; Debug.Log("[WebView] " + name + " hidden"); }
}
