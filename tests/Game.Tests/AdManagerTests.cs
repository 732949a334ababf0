using AdSettings.Nend;
using NendUnityPlugin.AD;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AdManagerTests
{
    private static AdManager manager;

    /// <summary>Sets serialized fields by name, in pairs: name, value, name, value...</summary>
    public static T Set<T>(T target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2) EngineHost.SetField(target, (string)fields[i], fields[i + 1]);
        return target;
    }

    /// <summary>A placeholder child of the AdManager: an AdSpriteBase whose one base object is a w x h pixel sprite.</summary>
    public static AdSpriteBase Placeholder(AdManager owner, string tag, Vector3 position, int w, int h, AdSpriteBaseoObj.Point point = AdSpriteBaseoObj.Point.CENTER)
    {
        var placeholder = new GameObject(tag).AddComponent<AdSpriteBase>();
        placeholder.transform.SetParent(owner.transform);
        placeholder.basetag = tag;
        var box = new GameObject("Box").AddComponent<SpriteRenderer>();
        box.sprite = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 1f);
        box.transform.SetParent(placeholder.transform);
        box.transform.position = position;
        placeholder.BaseObjList.Add(new AdSpriteBase.BaseObj { point = point, obj = box.transform });
        return placeholder;
    }

    /// <summary>
    /// The AdManager object as a scene holds it: a tk2dCamera with its Camera (one unit a pixel), the nend
    /// interstitial, the rectangle's placeholder, and an AdSetting with the nend banners "上段バナー" and
    /// "下段バナー" and the custom-placed 300x250 rectangle "レクタングル". Call it inside a scene builder.
    /// </summary>
    public static AdManager BuildAdManager()
    {
        var adman = new GameObject("AdManager").AddComponent<AdManager>();
        var camera = new GameObject("Camera2D").AddComponent<Camera>();
        camera.gameObject.AddComponent<tk2dCamera>();
        camera.orthographicSize = Screen.height / 2f;
        camera.transform.SetParent(adman.transform);
        camera.transform.position = new Vector3(0, 0, -10);
        new GameObject("NendAdInterstitial").AddComponent<NendAdInterstitial>().transform.SetParent(adman.transform);
        Placeholder(adman, "レクタングル", new Vector3(0, -100, 0), 300, 250);

        var setting = ScriptableObject.CreateInstance<AdSetting>();
        AdNendSettings nend = setting.GetNendInfo;
        nend.GetBannerInfo.Add(Set(new AdNendSettings.AdBannerInfo(), "calltag", "上段バナー"));
        nend.GetBannerInfo.Add(Set(new AdNendSettings.AdBannerInfo(), "calltag", "下段バナー"));
        nend.GetRectanInfo.Add(Set(new AdNendSettings.AdBannerInfo(), "calltag", "レクタングル", "size", AdNendSettings.BannerSize.SIZE_300x250, "bitgravity", 0x40));
        EngineHost.SetField(adman, "setting", setting);
        return adman;
    }

    public AdManagerTests()
    {
        EngineHost.Reset();
        AdManager.IsExclusion = false;
        EngineHost.RegisterScene("Ad", () => manager = BuildAdManager());
    }

    private static void Load()
    {
        SceneManager.LoadScene("Ad");
        EngineHost.Frames(2);
    }

    private static T Ad<T>(string name) where T : Component
    {
        Transform t = manager.transform.Find(name);
        return t == null ? null : t.GetComponent<T>();
    }

    private static int InterstitialsShown { get { return manager.GetComponentInChildren<NendAdInterstitial>().ShownCount; } }

    [Fact]
    public void BannersAndTheRectangleShowByTagAndTheFullScreenAdShows()
    {
        Load();
        NendAdBanner top = Ad<NendAdBanner>("NendAdBanner00"), bottom = Ad<NendAdBanner>("NendAdBanner01");
        NendAdBanner rectangle = Ad<NendAdBanner>("NendAdRectangle00");

        manager.BannerShow("上段バナー");
        Assert.True(top.IsShown);
        Assert.False(bottom.IsShown);
        manager.BannerShow("下段バナー");
        Assert.True(bottom.IsShown);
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
    public void ExclusionSkipsOneFullScreenAd()
    {
        Load();
        AdManager.IsExclusion = true;
        manager.FullScreenAdShow();
        Assert.Equal(0, InterstitialsShown);
        Assert.False(AdManager.IsExclusion);
        manager.FullScreenAdShow();
        Assert.Equal(1, InterstitialsShown);
    }
}
