/*
 * Asset holding one serialized settings object for each of Nend, i-mobile, web view, Zucks and
 * Five, edited in the inspector. The getters return the stored objects themselves, so callers
 * share the asset's instances rather than copies.
 */
using UnityEngine;

/// <summary>
/// 広告の設定(ネットワークごと)
/// </summary>
public class AdSetting : ScriptableObject
{
    /// <summary>
    /// Each field is created up front, so a fresh asset already has an empty entry for every
    /// network.
    /// </summary>
    [SerializeField]
    AdSettings.Nend.AdNendSettings nend = new AdSettings.Nend.AdNendSettings();
    [SerializeField]
    AdSettings.Imobile.AdImobileSettings imobile = new AdSettings.Imobile.AdImobileSettings();
    [SerializeField]
    AdSettings.WebView.AdWebViewSettings webview = new AdSettings.WebView.AdWebViewSettings();
    [SerializeField]
    AdSettings.Zucks.AdZucksSettings zucks = new AdSettings.Zucks.AdZucksSettings();
    [SerializeField]
    AdSettings.Five.AdFiveSettings five = new AdSettings.Five.AdFiveSettings();

    public AdSettings.Nend.AdNendSettings GetNendInfo { get { return nend; } }
    public AdSettings.Imobile.AdImobileSettings GetImobileInfo { get { return imobile; } }
    public AdSettings.WebView.AdWebViewSettings GetWebViewInfo { get { return webview; } }
    public AdSettings.Zucks.AdZucksSettings GetZucksInfo { get { return zucks; } }
    public AdSettings.Five.AdFiveSettings GetFiveInfo { get { return five; } }
}
