/*
 * Checks that asset bundles are fetched over HTTP from the shared test server, and that a sprite
 * loader then puts a fetched sprite on its renderer. The constructor resets the engine host and
 * clears the static loaded flag, so each test begins as if the app had just started.
 */
using System.Collections.Generic;
using System.Linq;
using GameExtention;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AssetBundleTests : IClassFixture<GameServerFixture>
{
    private readonly GameServerFixture server;

    public AssetBundleTests(GameServerFixture server)
    {
        this.server = server;
        EngineHost.Reset();
        FreshStart();
    }

    /// <summary>A fresh start of the app: nothing loaded yet (the flag is static, as it lives for the whole app).</summary>
    public static void FreshStart()
    {
        // The flag is private, so it is cleared through reflection; if the field is renamed,
        // GetField returns null and this line throws.
        typeof(AssetBundleUtility).GetField("_isLoaded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
    }

    [Fact]
    public void SpriteBundlesAreFetchedFromTheServerAndPutOnTheirRenderers()
    {
        GameObject bar = null;
        SpriteRenderer render = null;
        SpriteAssetChange loader = null;
        EngineHost.RegisterScene("Home", () =>
        {
            bar = HomeScene.BuildAssetBundleUtility().transform.Find("DLProgressBar/Bar").gameObject;
            var title = new GameObject("title");
            render = title.AddComponent<SpriteRenderer>();
            loader = title.AddComponent<SpriteAssetChange>();
            EngineHost.SetField(loader, "filename", "stage01");
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Home");
        EngineHost.Frame();

        // The first load runs while the server cannot be reached and must leave IsLoaded false, so
        // that a failed fetch is not taken as loaded.
        GameServerFixture.Unreachable(() =>
        {
            AssetBundleUtility.AysncLoad(); // the load fails
            EngineHost.Frames(3);
        });
        Assert.False(AssetBundleUtility.IsLoaded);

        float? firstfill = null;
        AssetBundleUtility.AysncLoad();
        // Records the bar's fill on the first frame it is visible, then waits up to five seconds
        // for the load to finish and the bar to hide again.
        Assert.True(EngineHost.RunUntil(() =>
        {
            if (bar.activeSelf && firstfill == null) firstfill = bar.GetComponent<Image>().fillAmount;
            return firstfill != null && AssetBundleUtility.IsLoaded && !bar.activeSelf;
        }, 5f));
        Assert.Equal(0f, firstfill);
        Assert.Equal("stage_sprite", AssetBundleUtility.GetAssetBundleTag("stage01"));
        // No audio bundle is fetched by this load, so this lookup gives null.
        Assert.Null(AssetBundleUtility.GetAsset("bgm_audio"));
        loader.SpriteAssetLoad();
        Assert.Equal("stage01", render.sprite.name);

        var paths = server.Requests.Where(r => r.StartsWith("GET ")).ToList();
        // The failed attempt leaves no GET on record, so exactly three are expected: the Android
        // manifest bundle first, then the two sprite bundles.
        Assert.Equal(new[] { "Android/Android", "Android/title_sprite", "Android/stage_sprite" }, paths.Select(p => p.Substring(p.IndexOf("Android/"))));
        Assert.All(paths, p => Assert.StartsWith("GET /tenku/import/AssetBundles/", p));
    }
}
