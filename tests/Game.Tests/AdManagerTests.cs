/*
 * Drives the ad manager through a scene named "Ad" that the constructor registers. The tests check
 * which ad objects each show and hide call reaches, how the mode keys in PlayerPrefs pick the ad
 * networks, and how layout margins are worked out. Each test starts from a reset engine host and a
 * cleared exclusion flag. It then either loads the default builder or registers "Ad" again with a
 * builder that adds its own settings before Load runs. The static manager field is filled by
 * whichever builder runs on the scene load, so Load must come before any helper that reads it.
 */
using System;
using System.Collections.Generic;
using AdSettings.Imobile;
using AdSettings.Nend;
using AdSettings.WebView;
using NendUnityPlugin.AD;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AdManagerTests
{
    /// <summary>
    /// Set by the scene builder during Load and null until then, so Ad and InterstitialsShown can
    /// only be used after a load.
    /// </summary>
    private static AdManager manager;

    /// <summary>Sets serialized fields by name, in pairs: name, value, name, value...</summary>
    public static T Set<T>(T target, params object[] fields)
    {
        // Walks the array two items at a time, so an odd count makes fields[i + 1] read past the
        // end and throw; returning the target lets a call build and fill a settings object inline.
        for (int i = 0; i < fields.Length; i += 2) EngineHost.SetField(target, (string)fields[i], fields[i + 1]);
        return target;
    }

    public AdManagerTests()
    {
        EngineHost.Reset();
        // The exclusion flag is static and outlives a test, so it is cleared here before
        // ExclusionSkipsOneFullScreenAd or any other test sets it.
        AdManager.IsExclusion = false;
        // Registering only records the builder and nothing is built until Load; tests that need
        // extra settings register "Ad" again to replace this builder.
        EngineHost.RegisterScene("Ad", () => manager = HomeScene.BuildAdManager());
    }

    private static void Load()
    {
        SceneManager.LoadScene("Ad");
        EngineHost.Frames(2);
    }

    private static T Ad<T>(string name) where T : Component
    {
        // Transform.Find with a plain name looks only at direct children of the manager and gives
        // null when none matches; AdsOffBuildsOnlyTheNendBanners relies on that null.
        Transform t = manager.transform.Find(name);
        return t == null ? null : t.GetComponent<T>();
    }

    /// <summary>
    /// Counts shows on the first NendAdInterstitial under the manager; the Five and ModeKeys tests
    /// use it to prove nend was not the network chosen.
    /// </summary>
    private static int InterstitialsShown { get { return manager.GetComponentInChildren<NendAdInterstitial>().ShownCount; } }

    [Fact]
    public void BannersAndTheRectangleShowByTagAndTheFullScreenAdShows()
    {
        Load();
        NendAdBanner top = Ad<NendAdBanner>("NendAdBanner00"), bottom = Ad<NendAdBanner>("NendAdBanner01");
        NendAdBanner rectangle = Ad<NendAdBanner>("NendAdRectangle00");

        // The call tag picks the banner: "上段バナー" reaches NendAdBanner00 only, and "下段バナー" reaches
        // NendAdBanner01.
        manager.BannerShow("上段バナー");
        Assert.True(top.IsShown);
        Assert.False(bottom.IsShown);
        manager.BannerShow("下段バナー");
        Assert.True(bottom.IsShown);
        // An empty tag hides every banner at once, which is why the next assert checks both of
        // them.
        manager.BannerHide(string.Empty);
        Assert.False(top.IsShown || bottom.IsShown);

        manager.RectangleShow("レクタングル");
        Assert.True(rectangle.IsShown);
        manager.RectangleHide(string.Empty);
        Assert.False(rectangle.IsShown);

        manager.FullScreenAdShow();
        Assert.Equal(1, InterstitialsShown);
    }

    [Fact]
    public void AResumeAfterAPauseInAStageShowsTheFiveInterstitialWhenItIsTheMode()
    {
        var shown = new List<string>();
        Action<LogType, string> record = (type, text) => { if (text.StartsWith("[Five] interstitial")) shown.Add(text); };
        // The mode key is written inside the builder, so it is already set when the stage scene
        // builds its ad manager.
        StageScene.Load("Stage1", () => { PlayerPrefs.SetString("interstitialmode", "five"); return StageScenes.BuildStage1(); });
        // Captures log lines that start with "[Five] interstitial"; the handler is removed in
        // finally so that a throwing pause or resume does not leave it attached for later tests.
        Debug.logged += record;
        try
        {
            EngineHost.Pause();
            EngineHost.Resume();
        }
        finally
        {
            Debug.logged -= record;
        }
        Assert.Equal(new[] { "[Five] interstitial slot five-slot shown" }, shown);
        // Only the Five network shows the ad, so the nend interstitial count stays at zero.
        Assert.Equal(0, AdManager.Instance.GetComponentInChildren<NendAdInterstitial>().ShownCount);
    }

    [Fact]
    public void ExclusionSkipsOneFullScreenAd()
    {
        Load();
        // The flag lasts for one call: the first show is skipped and clears the flag, so the
        // second show goes through.
        AdManager.IsExclusion = true;
        manager.FullScreenAdShow();
        Assert.Equal(0, InterstitialsShown);
        Assert.False(AdManager.IsExclusion);
        manager.FullScreenAdShow();
        Assert.Equal(1, InterstitialsShown);
    }

    [Fact]
    public void ModeKeysChooseTheNetworks()
    {
        PlayerPrefs.SetString("bannermode", "imobile");
        PlayerPrefs.SetString("rectanglemode", "webview");
        PlayerPrefs.SetString("interstitialmode", "goodad");
        // Registering "Ad" again replaces the constructor's builder, so the i-mobile and web-view
        // entries exist before Load builds the ads.
        EngineHost.RegisterScene("Ad", () =>
        {
            manager = HomeScene.BuildAdManager();
            AdSetting setting = manager.GetAdSettings;
            setting.GetImobileInfo.GetBannerInfo.Add(Set(new AdImobileSettings.AdInlineInfo(), "calltag", "上段バナー", "spotid", "top"));
            setting.GetImobileInfo.GetBannerInfo.Add(Set(new AdImobileSettings.AdInlineInfo(), "calltag", "下段バナー", "spotid", "bottom"));
            setting.GetWebViewInfo.GetRectangleInfo.Add(new AdWebViewSettings.BannerInfo { name = "レクタングル", url = "http://ad.example/rect" });
        });
        Load();
        // The GoodAd count is static and the constructor does not reset it, so the test compares
        // against the value it had before the show.
        int goodads = GoodAdPlugin.shownCount;

        manager.BannerShow("上段バナー");
        Assert.True(IMobileSdkAdsUnityPlugin.visible["top"]);
        // The bottom spot was never shown, so the visible map has no entry for it; hiding sets the
        // top entry to false rather than removing it.
        Assert.False(IMobileSdkAdsUnityPlugin.visible.ContainsKey("bottom"));
        manager.BannerHide(string.Empty);
        Assert.False(IMobileSdkAdsUnityPlugin.visible["top"]);

        manager.RectangleShow("レクタングル");
        UniWebView rectangle = Ad<UniWebView>("WebViewAdRectangle00");
        Assert.True(rectangle.IsShown);
        // These are the same distances as the nend rectangle margins in the margins test: top 1136
        // - 593 = 543, bottom 343, left 170, right 640 - 470 = 170.
        Assert.Equal("top 543, left 170, bottom 343, right 170", rectangle.insets.ToString());

        manager.FullScreenAdShow();
        Assert.Equal(goodads + 1, GoodAdPlugin.shownCount);
        Assert.Equal(0, InterstitialsShown);
    }

    [Fact]
    public void AdsOffBuildsOnlyTheNendBanners()
    {
        // With ads off, the webview banner mode is not followed: the banners stay nend, no
        // rectangle is built and the full-screen ad shows nothing.
        PlayerPrefs.SetString("adenable", "adoff");
        PlayerPrefs.SetString("bannermode", "webview");
        Load();
        Assert.False(AdManager.IsAd);
        manager.BannerShow("上段バナー");
        Assert.True(Ad<NendAdBanner>("NendAdBanner00").IsShown);
        Assert.Null(Ad<NendAdBanner>("NendAdRectangle00"));
        EngineHost.Frames(2);
        manager.FullScreenAdShow();
        Assert.Equal(0, InterstitialsShown);
    }

    [Fact]
    public void MarginsComeFromThePlaceholdersThroughTheCamera()
    {
        AdNendSettings.AdIconInfo icons = Set(new AdNendSettings.AdIconInfo(), "calltag", "アイコン");
        icons.GetIcons.Add(new AdNendSettings.Icon());
        EngineHost.RegisterScene("Ad", () =>
        {
            manager = HomeScene.BuildAdManager();
            manager.GetAdSettings.GetNendInfo.GetIconInfo.Add(icons);
            // Pointinit moves the icon's box to its reference point, the screen's centre.
            HomeScene.Placeholder(manager, "アイコン", new Vector3(200, 300, 0), 100, 100);
        });
        Load();

        // The 300x250 box at (0, -100) spans x 170..470 and y 343..593 on the 640x1136 screen: distances from each edge.
        Margin rectangle = manager.GetAdSettings.GetNendInfo.GetRectanInfo[0].GetMargin;
        Assert.Equal(new[] { 170f, 543f, 170f, 343f }, new[] { rectangle.left, rectangle.top, rectangle.right, rectangle.bottom });
        // The 100x100 box at the centre spans x 270..370 and y 518..618: screen coordinates in dp (320 dpi, half).
        Margin icon = icons.GetIcons[0].GetMargin;
        // Halved from screen pixels: left 270 → 135, right edge 370 → 185, top 1136 - 618 = 518 →
        // 259, bottom 518 → 259.
        Assert.Equal(new[] { 135f, 259f, 185f, 259f }, new[] { icon.left, icon.top, icon.right, icon.bottom });
        // The icon size is halved the same way, 100 → 50.
        Assert.Equal(50, EngineHost.GetField(icons.GetIcons[0], "size"));
    }
}
