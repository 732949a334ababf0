// The host's side of scene "Home": it makes the objects that the title scene file would hold, with the names and
// serialized fields that the game's code looks up (scene files are not written): the CameraFade object, the
// AdManager with its 2D camera, ads and AudioController (scene "UI" holds it too), and Home with its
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

    /// <summary>
    /// The AdManager object as a scene holds it, with the scene's AudioController: a tk2dCamera with its Camera (one unit
    /// a pixel), the nend interstitial, the rectangle's placeholder, and an AdSetting with the nend banners "上段バナー"
    /// and "下段バナー", the custom-placed 300x250 rectangle "レクタングル" and the Five ids. Scenes "Home" and "UI" hold it.
    /// </summary>
    public static AdManager BuildAdManager()
    {
        new GameObject("AudioController").AddComponent<AudioController>();
        var adman = new GameObject("AdManager").AddComponent<AdManager>();
        var camera = Child<Camera>(adman, "Camera2D");
        camera.gameObject.AddComponent<tk2dCamera>();
        camera.orthographicSize = Screen.height / 2f;
        camera.transform.position = new Vector3(0, 0, -10);
        Child<NendAdInterstitial>(adman, "NendAdInterstitial");
        Placeholder(adman, "レクタングル", new Vector3(0, -100, 0), 300, 250);
        var setting = ScriptableObject.CreateInstance<AdSetting>();
        foreach (string tag in new[] { "上段バナー", "下段バナー" })
        {
            var banner = new AdNendSettings.AdBannerInfo();
            EngineHost.SetField(banner, "calltag", tag);
            setting.GetNendInfo.GetBannerInfo.Add(banner);
        }
        var rectangle = new AdNendSettings.AdBannerInfo();
        EngineHost.SetField(rectangle, "calltag", "レクタングル");
        EngineHost.SetField(rectangle, "size", AdNendSettings.BannerSize.SIZE_300x250);
        EngineHost.SetField(rectangle, "bitgravity", 0x40);
        setting.GetNendInfo.GetRectanInfo.Add(rectangle);
        EngineHost.SetField(setting.GetFiveInfo.GetAndroid, "appid", "five-app");
        EngineHost.SetField(setting.GetFiveInfo.GetAndroid.GetInterInfo, "slotid", "five-slot");
        EngineHost.SetField(adman, "setting", setting);
        return adman;
    }

    /// <summary>A placeholder child of the AdManager: an AdSpriteBase whose one base object is a w x h pixel sprite.</summary>
    public static AdSpriteBase Placeholder(AdManager owner, string tag, Vector3 position, int w, int h)
    {
        var placeholder = Child<AdSpriteBase>(owner, tag);
        placeholder.basetag = tag;
        var box = Child<SpriteRenderer>(placeholder, "Box");
        box.sprite = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 1f);
        box.transform.position = position;
        placeholder.BaseObjList.Add(new AdSpriteBase.BaseObj { point = AdSpriteBaseoObj.Point.CENTER, obj = box.transform });
        return placeholder;
    }
}
