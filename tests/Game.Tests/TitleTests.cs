/*
 * Drives the Home scene from a cold start against the fixture server. It covers the title
 * appearing after the init and log requests, the banners, scene loads being ignored while the
 * screen is still covered, and the package web view that can take the banners' place. The
 * constructor resets the engine and stored data. It registers OP and Select as counters, so each
 * test can count how often they are loaded.
 */
using System.Linq;
using NendUnityPlugin.AD;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests : IClassFixture<GameServerFixture>
{
    private readonly GameServerFixture server;
    private int opened, selected;
    private Home home;
    private GameObject title;

    public TitleTests(GameServerFixture server)
    {
        this.server = server;
        EngineHost.Reset();
        AssetBundleTests.FreshStart();
        EngineHost.RegisterScene("OP", () => opened++);
        EngineHost.RegisterScene("Select", () => selected++);
    }

    /// <summary>Loads scene Home and runs its first frame: the screen is covered.</summary>
    private void LoadHome(bool package = false)
    {
        HomeScene.Register(package);
        CameraFade.IsFadeLock = false; // a cold start: no transition holds the lock
        SceneManager.LoadScene("Home");
        EngineHost.Frame();
        home = Object.FindObjectOfType<Home>();
        title = home.transform.Find("Title").gameObject;
        Assert.True(CameraFade.IsActive);
    }

    private static bool BannersShown { get { return Object.FindObjectsOfType<NendAdBanner>().Count(b => b.IsShown) == 2; } }

    private UniWebView WebView(string name) { return home.transform.Find(name).GetComponent<UniWebView>(); }

    [Fact]
    public void TheTitleShowsAfterTheLogThenTheBannersAndGameStartGoesToTheOpening()
    {
        LoadHome();
        // A GameStart while the screen is still covered does nothing. OP is loaded only once
        // below, by the second GameStart, and the StageSelect right after it is ignored.
        home.GameStart();
        Assert.True(EngineHost.RunUntil(() => title.activeSelf, 5f));
        // The first start stores a sixteen-digit hash and sends it, with os and device type, in
        // the log request that follows the init request.
        string hash = PlayerPrefs.GetString("hash");
        Assert.Matches("^[0-9]{16}$", hash);
        Assert.Contains("GET /tenku/init_and.php ?version=102", server.Requests);
        Assert.Contains("POST /tenku/appli_log.php form: hash=" + hash + " os=android device_type=Host Device.26", server.Requests);
        Assert.Equal("title", title.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(EngineHost.RunUntil(() => BannersShown, 2f));
        Assert.False(CameraFade.IsActive);
        EngineHost.RunSeconds(5f);
        Assert.Equal(Color.white, RenderSettings.ambientLight);

        home.GameStart();
        home.StageSelect();
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "OP", 3f));
        Assert.Equal(1, opened);
        Assert.Equal(0, selected);

        LoadHome(); // a second start keeps the hash
        Assert.True(EngineHost.RunUntil(() => title.activeSelf, 5f));
        // Both starts log with the same hash, so there are exactly two such requests.
        Assert.Equal(2, server.Requests.Count(r => r.Contains("hash=" + hash + " os=android device_type=")));
    }

    [Fact]
    public void StageSelectLoadsSelectOncePerVisitAndNotDuringAFade()
    {
        LoadHome();
        // StageSelect before the fade ends is ignored. Afterwards, repeated StageSelect calls and
        // a GameStart still load Select only once, and OP never.
        home.StageSelect();
        Assert.True(EngineHost.RunUntil(() => BannersShown, 5f));
        Assert.Equal(0, selected);
        home.StageSelect();
        home.StageSelect();
        home.GameStart();
        EngineHost.RunSeconds(2f);
        Assert.Equal("Select", SceneManager.GetActiveScene().name);
        Assert.Equal(1, selected);
        Assert.Equal(0, opened);
    }

    [Fact]
    public void ThePackageViewComesInsteadOfTheBannersAndClosingItShowsTheEscapeBannerAndTitle()
    {
        LoadHome(true);
        UniWebView package = null;
        // Waits up to five seconds for the package view to appear; the assignment inside the
        // condition keeps the view that was found.
        Assert.True(EngineHost.RunUntil(() => (package = WebView("ActPackage")) != null, 5f));
        Assert.True(package.IsShown);
        Assert.Equal(Constans.baseurl + Constans.ActPackageURL, package.url);
        Assert.False(title.activeSelf);
        Assert.False(BannersShown);

        // Closing the package view shows the escape banner view and the title; GameStart then
        // hides that view on its way to OP.
        home.OnActPackageClose();
        Assert.False(package.IsShown);
        UniWebView escape = WebView("AdEscapeBaner");
        Assert.True(escape.IsShown);
        Assert.Equal(Constans.subbaseurl + Constans.EscapeBannerURL, escape.url);
        Assert.True(title.activeSelf);

        home.GameStart();
        Assert.False(escape.IsShown);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "OP", 3f));
    }
}
