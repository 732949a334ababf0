/*
 * Enums naming which ad network serves each kind of ad. Only the interstitial enum is a set of bit
 * flags that can be combined. The others pick a single network, and the movie choice can also be
 * None.
 */
using System;

/// <summary>
/// 広告の種類ごとに、どのネットワークで出すか
/// </summary>
public static class AdType
{
    public enum AdBannerType
    {
        Nend,
        WebView,
        Imobile,
        Zucks,
    }

    public enum AdRectangleType
    {
        Nend,
        WebView,
        Imobile,
        Zucks,
    }

    public enum AdIconType
    {
        Nend,
        WebView,
        Imobile,
    }

    public enum AdWallType
    {
        Imobile,
        UnityAds,
    }

    /// <summary>
    /// 複数のネットワークを同時に指定できます
    /// </summary>
    [Flags]
    public enum AdInterstitialType
    {
        /// <summary>
        /// Each member is its own bit, so Nend | Zucks is 1 + 32 = 33.
        /// </summary>
        Nend = 1 << 0,
        GoodAd = 1 << 1,
        Imobile = 1 << 2,
        ImobileText = 1 << 3,
        UnityAds = 1 << 4,
        Zucks = 1 << 5,
        Five = 1 << 6,
    }

    public enum AdMovieType
    {
        None,
        Imobile,
    }
}
