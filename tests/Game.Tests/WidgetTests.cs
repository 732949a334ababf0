/*
 * Tests the keypad-style input widgets and the background clouds, each in its own one-off scene.
 * Each test builds its objects inside Scene and fills fields through EngineHost.SetField. It
 * connects the UpObjEvent press, release and drag events to the widget's handlers. Whatever the
 * widget reports arrives through Report and is collected in reports as a copied list, in order.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using UnityEngine;
using Xunit;

public class WidgetTests
{
    private readonly List<List<int>> reports = new List<List<int>>();

    public WidgetTests()
    {
        EngineHost.Reset();
    }

    /// <summary>Builds a close-up in a scene: the builder makes the objects and sets the fields.</summary>
    private static void Scene(System.Action builder)
    {
        // The builder runs as the content of scene Stage when it loads, and then one frame is run.
        EngineHost.RegisterScene("Stage", builder);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Stage");
        EngineHost.Frame();
    }

    /// <summary>An up-screen object named <paramref name="name"/> with a collider and an animator.</summary>
    private static UpObjEvent Obj(string name, Transform parent = null)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent);
        obj.AddComponent<BoxCollider2D>();
        obj.AddComponent<Animator>();
        return obj.AddComponent<UpObjEvent>();
    }

    private static List<UpObjEvent> Lamps() { return new[] { "Red", "Green" }.Select(n => { var l = Obj(n); l.IsActive = false; return l; }).ToList(); }
    private static string Anim(UpObjEvent key) { return key.GetComponent<Animator>().CurrentState; }

    [Fact]
    public void TenkeySubmitsItsDigitsAndFlashesTheLampItIsAskedFor()
    {
        Tenkey tenkey = null;
        List<UpObjEvent> lamps = null, keys = null;
        Scene(() =>
        {
            tenkey = new GameObject("Tenkey").AddComponent<Tenkey>();
            lamps = Lamps();
            EngineHost.SetField(tenkey, "tenkeylamps", lamps);
            // Keys take their number from the name: Key4 and Key2 enter 4 and 2, and Key11 submits
            // what was entered, reported as [4, 2].
            keys = new[] { "Key4", "Key2", "Key11" }.Select(n => Obj(n)).ToList();
            keys.ForEach(k => { k.onpress.AddListener(tenkey.OnTenKey); k.onrelease.AddListener(tenkey.UpTenKey); });
        });
        tenkey.SetEvent(Report);
        keys[0].OnPress();
        Assert.Equal("押す", Anim(keys[0]));
        keys[0].OnRelease();
        Assert.Equal("離す", Anim(keys[0]));
        keys[1].OnPress();
        keys[2].OnPress();
        Assert.Equal(new[] { 4, 2 }, reports.Single());

        // A red flash turns on the first lamp with Tenkey_Error and is off again after 0.2 s; a
        // green flash lights the second lamp with Tenkey_Open.
        tenkey.StartCoroutine(tenkey.ITenkeyLampActive(Tenkey.TenkeyLamp.Red));
        Assert.True(lamps[0].IsActive);
        Assert.Equal("Tenkey_Error", AudioController.played.Last());
        EngineHost.RunSeconds(0.2f);
        Assert.False(lamps[0].IsActive);
        tenkey.StartCoroutine(tenkey.ITenkeyLampActive(Tenkey.TenkeyLamp.Green));
        Assert.True(lamps[1].IsActive && !lamps[0].IsActive);
        Assert.Equal("Tenkey_Open", AudioController.played.Last());
        // Init clears the entered digits, so the next submit reports an empty list.
        tenkey.Init();
        keys[2].OnPress();
        Assert.Empty(reports[1]);
    }

    [Fact]
    public void TextureTenkeyCyclesKeyTexturesAndSubmitsTheCounts()
    {
        TextureTenkey tenkey = null;
        List<UpObjEvent> keys = null;
        List<Renderer> renders = null;
        var fonts = new List<Texture2D> { new Texture2D(8, 8), new Texture2D(8, 8), new Texture2D(8, 8) };
        Scene(() =>
        {
            tenkey = new GameObject("Tenkey").AddComponent<TextureTenkey>();
            renders = new[] { "1", "2" }.Select(n => (Renderer)new GameObject(n).AddComponent<SpriteRenderer>()).ToList();
            EngineHost.SetField(tenkey, "keys", renders);
            EngineHost.SetField(tenkey, "fonts", fonts);
            EngineHost.SetField(tenkey, "tenkeylamps", new List<UpObjEvent>());
            keys = new[] { "Key1", "Key2", "Key10" }.Select(n => Obj(n)).ToList();
            keys.ForEach(k => { k.onpress.AddListener(tenkey.OnTenKey); k.onrelease.AddListener(tenkey.UpTenKey); });
        });
        tenkey.SetEvent(Report);
        // Each press and release steps that key's texture. Key2 pressed twice shows fonts[2], Key1
        // pressed once shows fonts[1], and Key10 submits the counts [1, 2].
        foreach (int k in new[] { 1, 1, 0 }) { keys[k].OnPress(); keys[k].OnRelease(); }
        Assert.Same(fonts[1], renders[0].material.mainTexture);
        Assert.Same(fonts[2], renders[1].material.mainTexture);
        keys[2].OnPress();
        Assert.Equal(new[] { 1, 2 }, reports.Single());
    }

    [Fact]
    public void ToggleTenkeyTogglesTintsAndReportsEveryRelease()
    {
        ToggleTenkey tenkey = null;
        List<UpObjEvent> keys = null;
        List<Renderer> renders = null;
        Scene(() =>
        {
            tenkey = new GameObject("Tenkey").AddComponent<ToggleTenkey>();
            renders = new[] { "a", "b", "c" }.Select(n => (Renderer)new GameObject(n).AddComponent<SpriteRenderer>()).ToList();
            EngineHost.SetField(tenkey, "keys", renders);
            keys = new[] { "Key1", "Key2", "Key3" }.Select(n => Obj(n)).ToList();
            keys.ForEach(k => { k.onpress.AddListener(tenkey.OnTenKey); k.onrelease.AddListener(tenkey.UpTenKey); k.ondrag.AddListener(tenkey.MovedTenKey); });
        });
        tenkey.SetEvent(Report);
        // Only releases toggle. Press and drag leave Key2 as it was, and its release sets it
        // (010). Key3's release sets Key3 (011), and Key2's second release clears Key2 (001). Each
        // release reports all three states.
        keys[1].OnPress();
        keys[1].OnDrag();
        keys[1].OnRelease();
        keys[2].OnRelease();
        keys[1].OnRelease();
        Assert.Equal(new[] { "010", "011", "001" }, reports.Select(r => string.Concat(r)));
        // A cleared key is white and a set key is gray.
        Assert.Equal(Color.white, renders[1].material.color);
        Assert.Equal(Color.gray, renders[2].material.color);

        // With IsKeyActive false a release is not reported; InitColor turns the gray key back to
        // white.
        tenkey.IsKeyActive = false;
        keys[0].OnRelease();
        Assert.Equal(3, reports.Count);
        tenkey.InitColor();
        Assert.Equal(Color.white, renders[2].material.color);
    }

    [Fact]
    public void SliderTabStepsTabsAlongTheirPointsAndSubmitsThem()
    {
        SliderTab slider = null;
        List<UpObjEvent> keys = null, lamps = null;
        Scene(() =>
        {
            slider = new GameObject("Slider").AddComponent<SliderTab>();
            // Two tabs with three points each; point p of tab t sits at (t, p, 0).
            var tabpoints = Enumerable.Range(0, 2).Select(t => new SliderTab.Point
            {
                points = Enumerable.Range(0, 3).Select(p => { var o = new GameObject("p"); o.transform.position = new Vector3(t, p, 0); return o.transform; }).ToList()
            }).ToList();
            EngineHost.SetField(slider, "tabpoints", tabpoints);
            lamps = Lamps();
            EngineHost.SetField(slider, "tenkeylamps", lamps);
            keys = new[] { "Key1", "Key2", "Key10" }.Select(n => Obj(n)).ToList();
            keys.ForEach(k => { k.onpress.AddListener(slider.OnSliderTab); k.onrelease.AddListener(slider.UpSliderTab); });
        });
        slider.SetEvent(tabs => reports.Add(tabs.ToList()));
        // Key2 pressed three times steps tab 1 through all its points and wraps to point 0 at (1,
        // 0, 0). Key1 pressed once puts tab 0 on point 1 at (0, 1, 0). Key10 then submits each
        // tab's point index, [1, 0].
        foreach (int k in new[] { 1, 1, 1, 0 }) { keys[k].OnPress(); keys[k].OnRelease(); }
        Assert.Equal(new Vector3(1, 0, 0), keys[1].Position);
        Assert.Equal(new Vector3(0, 1, 0), keys[0].Position);
        keys[2].OnPress();
        keys[2].OnRelease();
        Assert.Equal(new[] { 1, 0 }, reports.Single());

        slider.StartCoroutine(slider.ITenkeyLampActive(SliderTab.Lamp.Green));
        Assert.True(lamps[1].IsActive);
        EngineHost.RunSeconds(0.2f);
        Assert.False(lamps[1].IsActive);
    }

    [Fact]
    public void TabletReportsTheTapSequenceAndShowsTheAlert()
    {
        Tablet tablet = null;
        List<UpObjEvent> keys = null;
        List<GameObject> effects = null;
        Transform tap = null;
        Scene(() =>
        {
            tablet = new GameObject("Tablet").AddComponent<Tablet>();
            tap = new GameObject("tap").transform;
            tap.gameObject.SetActive(false);
            effects = new List<GameObject> { new GameObject("Alert"), new GameObject("Answer") };
            effects.ForEach(e => e.SetActive(false));
            EngineHost.SetField(tablet, "pusheffect", tap);
            EngineHost.SetField(tablet, "effects", effects);
            keys = new[] { "Key3", "Key5" }.Select(n => Obj(n)).ToList();
            keys.ForEach(k => { k.onpress.AddListener(tablet.OnKey); k.onrelease.AddListener(tablet.UpKey); });
        });
        tablet.SetEvent(Report);
        // A second press of Key3 without a release in between adds nothing. The tap marker follows
        // the held key and hides on release. Each accepted press reports the whole sequence so
        // far: 3, then 35.
        keys[0].OnPress();
        keys[0].OnPress();
        Assert.True(tap.gameObject.activeSelf);
        Assert.Same(keys[0].transform, tap.parent);
        keys[0].OnRelease();
        Assert.False(tap.gameObject.activeSelf);
        keys[1].OnPress();
        Assert.Equal(new[] { "3", "35" }, reports.Select(r => string.Concat(r)));

        bool alerted = false;
        // The alert shows effects[0] and hides the tap marker; after 0.6 s it hides the alert
        // again and calls the callback.
        tablet.StartCoroutine(tablet.IAlertActive(() => alerted = true));
        Assert.True(effects[0].activeSelf);
        Assert.False(tap.gameObject.activeSelf);
        EngineHost.RunSeconds(0.6f);
        Assert.False(effects[0].activeSelf);
        Assert.True(alerted);
    }

    [Fact]
    public void ElectricLightStepsTheCableReportsAndEasesItToItsHeight()
    {
        ElectricLight light = null;
        UpObjEvent cable = null;
        Scene(() =>
        {
            light = new GameObject("Light").AddComponent<ElectricLight>();
            EngineHost.SetField(light, "heights", new List<float> { 0f, -1f });
            cable = Obj("2");
            cable.onpress.AddListener(light.DownCable);
        });
        bool ended = false;
        light.SetEvent(Report);
        light.SetEndEvent(() => ended = true);
        // Cable 2 steps its state from 0 to 1, reported as [0, 0, 1]. Its collider is off while it
        // eases to heights[1], which is -1, and back on when the end event fires. A second press
        // returns the state to 0.
        cable.OnPress();
        Assert.Equal(new[] { 0, 0, 1 }, reports.Single());
        Assert.False(cable.GetColl.enabled);
        Assert.True(EngineHost.RunUntil(() => ended, 1f));
        Assert.True(cable.GetColl.enabled);
        Assert.Equal(-1f, cable.LocalPosition.y, 2);
        cable.OnPress();
        Assert.Equal(new[] { 0, 0, 0 }, reports[1]);
    }

    [Fact]
    public void CloudsStartedByTheBackgroundEffectsDriftLeftAndComeBackFromTheRight()
    {
        BgEffectManager effects = null;
        EffectCloud cloud = null;
        Scene(() =>
        {
            effects = new GameObject("BgEffect").AddComponent<BgEffectManager>();
            var obj = new GameObject("cloud");
            var render = obj.AddComponent<SpriteRenderer>();
            // At Sprite.Create's default of 100 pixels per unit, 200 by 100 pixels makes the cloud
            // 2 units wide.
            render.sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), Vector2.zero);
            cloud = obj.AddComponent<EffectCloud>();
            EngineHost.SetField(cloud, "renderer", render);
            EngineHost.SetField(effects, "clouds", new List<EffectCloud> { cloud });
            EngineHost.SetField(effects, "cloudrange", new Rect(-6, -2, 12, 4));
        });
        // Init reparents the cloud under the manager and puts it between x -5 and 5. After a
        // second the cloud has moved left. Once it passes the left end it restarts from the right,
        // which is when x exceeds its start again.
        effects.StartCoroutine(effects.Init());
        Assert.Same(effects.transform, cloud.transform.parent);
        float start = cloud.LocalPosition.x;
        Assert.InRange(start, -5f, 5f);
        EngineHost.RunSeconds(1f);
        Assert.True(cloud.LocalPosition.x < start);
        var tween = cloud.GetComponent<TweenPosition>();
        Assert.True(EngineHost.RunUntil(() => cloud.LocalPosition.x > start, 600f));
        // The wrap tween runs from x 8 to x -7, while cloudrange spans x -6 to 6.
        Assert.Equal(-7f, tween.to.x, 2);
        Assert.Equal(8f, tween.from.x, 2);
        // 15 units at 10 to 20 seconds a unit, times 1.2 for a sprite 2 units wide.
        Assert.InRange(tween.duration, 180f, 360f);
    }

    /// <summary>
    /// Copies the reported list into reports, one entry per report.
    /// </summary>
    private void Report(List<int> keys) { reports.Add(keys.ToList()); }
}
