// The host's side of scene "Home": it makes the objects that the title scene file would hold, with the names and
// serialized fields that the game's code looks up (scene files are not written): the CameraFade object, the
// AdManager with its 2D camera, nend interstitial and the two banners, an AudioController, and Home with its
// background effects, package view, escape banner, title and light. The example program registers this scene;
// tests/Game.Tests compiles this file too.
using AdSettings.Nend;
using EscapeSystem;
using NendUnityPlugin.AD;
using UnityEngine;
using UnityEngine.UI;

public static class HomeScene
{
    /// <summary>The scene's own ambient colour, dark until the title lights it.</summary>
    public static readonly Color SceneLight = new Color(0.35f, 0.4f, 0.65f);

    /// <summary>Registers scene "Home"; with <paramref name="package"/> the package view is due instead of the banners.</summary>
    public static void Register(bool package = false)
    {
        EngineHost.RegisterScene("Home", () => Build(package));
    }

    public static Home Build(bool package)
    {
        RenderSettings.ambientLight = SceneLight;
        StageScenes.BuildCameraFade();
        BuildAdManager();
        new GameObject("AudioController").AddComponent<AudioController>();

        var home = new GameObject("Home").AddComponent<Home>();
        Child<BgEffectManager>(home, "BgEffectManager");
        var actpackage = Child<ActPackage>(home, "ActPackage");
        EngineHost.SetField(actpackage, "isdisplay", package);
        EngineHost.SetField(home, "actpackage", actpackage);
        EngineHost.SetField(home, "escape", Child<AdEscapeBaner>(home, "AdEscapeBaner"));
        var title = new GameObject("Title");
        title.transform.SetParent(home.transform);
        title.SetActive(false);
        EngineHost.SetField(home, "title", title);
        title.AddComponent<SpriteRenderer>();
        var titlesprite = title.AddComponent<GameExtention.SpriteAssetChange>();
        EngineHost.SetField(titlesprite, "filename", "title");
        EngineHost.SetField(home, "spriteloader", titlesprite);
        BuildAssetBundleUtility();
        EngineHost.SetField(home, "light", Child<AmbienteLight>(home, "AmbienteLight"));
        return home;
    }

    /// <summary>The asset-bundle loader with its progress bar and the bundles of the title and stage sprites.</summary>
    public static GameExtention.AssetBundleUtility BuildAssetBundleUtility()
    {
        var data = ScriptableObject.CreateInstance<AssetBundleData>();
        data.abtags = new System.Collections.Generic.List<string> { "title_sprite", "bgm_audio", "stage_sprite" };
        data.asset_filenames = new System.Collections.Generic.List<string> { "title", "bgm", "stage01" };
        var utility = new GameObject("AssetBundle").AddComponent<GameExtention.AssetBundleUtility>();
        var progress = Child<DLProgressBar>(utility, "DLProgressBar");
        var body = new GameObject("Bar");
        body.transform.SetParent(progress.transform);
        body.SetActive(false);
        EngineHost.SetField(progress, "body", body);
        EngineHost.SetField(progress, "bar", body.AddComponent<Image>());
        EngineHost.SetField(utility, "dlprogressbar", progress);
        EngineHost.SetField(utility, "data", data);
        return utility;
    }

    private static T Child<T>(Component parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child.AddComponent<T>();
    }

    /// <summary>The AdManager object: its tk2dCamera with a Camera, the nend interstitial, and nend banners "上段バナー" and "下段バナー".</summary>
    public static AdManager BuildAdManager()
    {
        var adman = new GameObject("AdManager").AddComponent<AdManager>();
        var camera = Child<Camera>(adman, "Camera2D");
        camera.gameObject.AddComponent<tk2dCamera>();
        camera.orthographicSize = Screen.height / 2f;
        camera.transform.position = new Vector3(0, 0, -10);
        Child<NendAdInterstitial>(adman, "NendAdInterstitial");
        var setting = ScriptableObject.CreateInstance<AdSetting>();
        foreach (string tag in new[] { "上段バナー", "下段バナー" })
        {
            var banner = new AdNendSettings.AdBannerInfo();
            EngineHost.SetField(banner, "calltag", tag);
            setting.GetNendInfo.GetBannerInfo.Add(banner);
        }
        EngineHost.SetField(adman, "setting", setting);
        return adman;
    }
}
