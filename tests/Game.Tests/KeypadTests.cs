/*
 * Tests four keypad components (Tenkey2D, Tenkey2DtoSprite, Tenkey2DtoToggle and TenkeyLever) on a
 * pad built in code. Each test calls Build, which parents the pad under a hidden close-up, sets
 * the component's private fields and loads the scene. It then calls Init with Report, so every
 * entry the component reports is copied into reports, shows the close-up and presses keys. It
 * checks the reported digits, the display, the error blink and the lamps. Build must run before
 * Key, KeysEnabled and the assertion helpers, because they read the pad, closeup and lamps fields
 * that it sets.
 */
using System.Collections.Generic;
using System.Linq;
using TenkeyBase;
using UnityEngine;
using Xunit;

public class KeypadTests
{
    /// <summary>
    /// Both are set inside the scene callback in Build; closeup is pad's parent, so toggling
    /// closeup hides or shows the whole keypad.
    /// </summary>
    private GameObject pad, closeup;
    private List<GameObject> lamps;
    /// <summary>
    /// Report stores a copy of each list, so a later change to the component's own list cannot
    /// alter an entry already recorded; reports[0] is the first entry, reports[1] the second.
    /// </summary>
    private readonly List<List<int>> reports = new List<List<int>>();

    public KeypadTests()
    {
        // xUnit makes a new instance for each test, so every test starts from a reset engine.
        EngineHost.Reset();
    }

    /// <summary>
    /// A keypad object as a close-up holds it: keys "0".."n-1" (and "OK") with colliders, and the error and success lamps.
    /// The close-up is hidden, as at the stage's start when the keypads are initialised.
    /// </summary>
    private T Build<T>(int keys, bool ok, string lampfield, System.Action<T> fields) where T : MonoBehaviour
    {
        // The callback runs only when the scene loads, so component stays null until LoadScene and
        // Frame below have run.
        T component = null;
        EngineHost.RegisterScene("Stage", () =>
        {
            closeup = new GameObject("UpObj");
            // The close-up is made inactive before the component is added, so the component is set
            // up while hidden.
            closeup.SetActive(false);
            pad = new GameObject("Tenkey");
            pad.transform.SetParent(closeup.transform);
            // For example, keys 3 with ok true gives children "0", "1", "2" and "OK"; keys 2 with
            // ok false gives only "0" and "1".
            foreach (string name in Enumerable.Range(0, keys).Select(i => i.ToString()).Concat(ok ? new[] { "OK" } : new string[0]))
            {
                var key = new GameObject(name);
                key.transform.SetParent(pad.transform);
                key.AddComponent<BoxCollider2D>();
                key.AddComponent<UI2DSprite>();
            }
            // The order matters: index 0 is the error lamp and index 1 the success lamp, as the
            // assertions read them.
            lamps = new List<GameObject> { new GameObject("Err"), new GameObject("Success") };
            lamps.ForEach(lamp => { lamp.transform.SetParent(pad.transform); lamp.SetActive(false); });
            component = pad.AddComponent<T>();
            // The field name differs by component: "tenkeysysteminfo" for Tenkey2D and
            // Tenkey2DtoSprite, "tenkeyinfos" for the toggle and lever pads. The list object
            // itself is what is handed over.
            EngineHost.SetField(component, lampfield, lamps);
            // The callback runs after the keys and lamps exist, so it can add more children under
            // pad and set further private fields.
            fields(component);
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Stage");
        EngineHost.Frame();
        return component;
    }

    private UI2DSprite Key(string name) { return pad.transform.Find(name).GetComponent<UI2DSprite>(); }
    private bool KeysEnabled { get { return pad.GetComponentsInChildren<Collider2D>().All(c => c.enabled); } }
    private void Report(List<int> keys) { reports.Add(keys.ToList()); }

    /// <summary>A wrong code: the error lamp blinks 0.5 s with the keys off.</summary>
    private void AssertErrorBlink(Coroutine blink)
    {
        // Right after TenkeyErr returns, the lamp is on and the keys are off; 0.6 s gives the 0.5
        // s blink a margin before both are checked again.
        Assert.True(lamps[0].activeSelf);
        Assert.False(KeysEnabled);
        EngineHost.RunSeconds(0.6f);
        Assert.False(lamps[0].activeSelf);
        Assert.True(KeysEnabled);
    }

    /// <summary>With the error lamp alone, a close-up hidden mid-blink and shown again ends the blink.</summary>
    private void AssertOneLampBlinkEndsOnShow(System.Func<Coroutine> blink)
    {
        // Dropping the success lamp leaves a pad with the error lamp alone. Hiding and reshowing
        // the close-up with no frames in between must end the blink at once.
        lamps.RemoveAt(1);
        blink();
        closeup.SetActive(false);
        closeup.SetActive(true);
        Assert.False(lamps[0].activeSelf);
        Assert.True(KeysEnabled);
    }

    [Fact]
    public void Tenkey2DShowsTheEntryReportsItAndStartsAfreshAfterAnError()
    {
        UILabel label = null;
        var tenkey = Build<Tenkey2D>(10, true, "tenkeysysteminfo", t =>
        {
            label = new GameObject("Label").AddComponent<UILabel>();
            label.transform.SetParent(pad.transform);
            EngineHost.SetField(t, "display_label", label);
            // Letters "A" to "J" stand for digits 0 to 9, so digit d shows the letter at index d.
            EngineHost.SetField(t, "labels", Enumerable.Range(0, 10).Select(i => "ABCDEFGHIJ"[i].ToString()).ToList());
            // With displaycount 3, pressing 1, 2, 3 and 4 keeps only the first three: the label
            // reads "BCD" and the report is [1, 2, 3].
            EngineHost.SetField(t, "displaycount", 3);
        });
        tenkey.Init(Report);
        closeup.SetActive(true);
        foreach (string k in new[] { "1", "2", "3", "4" }) tenkey.OnTenKey(Key(k));
        Assert.Equal("BCD", label.text);
        tenkey.OnEnterKey();
        Assert.Equal(new[] { 1, 2, 3 }, reports[0]);

        AssertErrorBlink(tenkey.TenkeyErr());
        // PushedKeyClear empties the entry, so the next press of 5 reports just [5] and shows "F".
        tenkey.PushedKeyClear();
        tenkey.OnTenKey(Key("5"));
        tenkey.OnEnterKey();
        Assert.Equal(new[] { 5 }, reports[1]);
        Assert.Equal("F", label.text);

        // Lighting the success lamp also turns the keys off and plays "Tenkey_Open".
        tenkey.SetLampActive(TenkeySystemInfo.Success, true);
        Assert.True(lamps[1].activeSelf);
        Assert.False(KeysEnabled);
        Assert.Equal("Tenkey_Open", AudioController.played.Last());

        AssertOneLampBlinkEndsOnShow(tenkey.TenkeyErr);
        Assert.True(label.gameObject.activeSelf);
    }

    [Fact]
    public void Tenkey2DtoSpriteShowsTheNewestDigitFirstAndStartsAfreshAfterAnError()
    {
        var sprites = Enumerable.Range(0, 10).Select(i => Sprite.Create(new Texture2D(8, 8) { name = "digit" + i }, new Rect(0, 0, 8, 8), Vector2.zero)).ToList();
        List<UI2DSprite> slots = null;
        var tenkey = Build<Tenkey2DtoSprite>(10, true, "tenkeysysteminfo", t =>
        {
            var display = new GameObject("Display");
            // There are two slots, so after 7, 3 and 9 the 9 is dropped. The slots show the newest
            // digit first ("digit3", "digit7"), while the report keeps press order [7, 3].
            slots = Enumerable.Range(0, 2).Select(i => new GameObject("slot" + i).AddComponent<UI2DSprite>()).ToList();
            slots.ForEach(slot => slot.transform.SetParent(display.transform));
            EngineHost.SetField(t, "display", display.transform);
            EngineHost.SetField(t, "sprites", sprites);
        });
        tenkey.Init(Report);
        closeup.SetActive(true);
        foreach (string k in new[] { "7", "3", "9" }) tenkey.OnTenKey(Key(k));
        Assert.Equal(new[] { "digit3", "digit7" }, slots.Select(slot => slot.sprite2D.name));
        tenkey.OnEnterKey();
        Assert.Equal(new[] { 7, 3 }, reports[0]);

        AssertErrorBlink(tenkey.TenkeyErr());
        tenkey.PushedKeyClear();
        tenkey.OnTenKey(Key("5"));
        tenkey.OnEnterKey();
        Assert.Equal(new[] { 5 }, reports[1]);
        Assert.Equal("digit5", slots[0].sprite2D.name);

        AssertOneLampBlinkEndsOnShow(tenkey.TenkeyErr);
        Assert.True(slots[0].gameObject.activeSelf);
    }

    [Fact]
    public void Tenkey2DtoToggleFlipsKeysReportsTheirStatesAndClearsAfterAnError()
    {
        var tenkey = Build<Tenkey2DtoToggle>(3, true, "tenkeyinfos", t =>
        {
            EngineHost.SetField(t, "changesprites", new List<Sprite>());
            // The second declared value of the field's own enum type is chosen by reflection. With
            // it, a key pressed once shows Flip.Vertically and a key pressed twice is back to
            // Flip.Nothing.
            EngineHost.SetField(t, "fliptype", EngineHost.GetField(t, "fliptype").GetType().GetEnumValues().GetValue(1));
        });
        tenkey.Init(Report);
        closeup.SetActive(true);
        tenkey.OnTenKey(Key("1"), Key("1"));
        tenkey.OnTenKey(Key("2"), Key("2"));
        tenkey.OnTenKey(Key("2"), Key("2"));
        Assert.Equal(UIBasicSprite.Flip.Vertically, Key("1").flip);
        Assert.Equal(UIBasicSprite.Flip.Nothing, Key("2").flip);
        tenkey.OnEnterKey();
        // There is one state per key, in key order: key 1 is on, and key 2, flipped twice, is off.
        Assert.Equal(new[] { 0, 1, 0 }, reports[0]);

        AssertErrorBlink(tenkey.TenkeyErr());
        tenkey.PushedKeyClear();
        Assert.Equal(UIBasicSprite.Flip.Nothing, Key("1").flip);
        // With IsPushedCheck set, pressing key 0 alone produces reports[1] without any OnEnterKey.
        tenkey.IsPushedCheck = true;
        tenkey.OnTenKey(Key("0"), Key("0"));
        Assert.Equal(new[] { 1, 0, 0 }, reports[1]);

        AssertOneLampBlinkEndsOnShow(tenkey.TenkeyErr);
    }

    [Fact]
    public void TenkeyLeverStepsEachLeverThroughItsPointsAndReports()
    {
        var tenkey = Build<TenkeyLever>(2, false, "tenkeyinfos", t =>
        {
            // Each lever has its own parent ("points0", "points1") with points p0 to p2 at (lever
            // index, y, 0).
            var parents = Enumerable.Range(0, 2).Select(i => new GameObject("points" + i).transform).ToList();
            parents.ForEach(parent => Enumerable.Range(0, 3).ToList().ForEach(y =>
            {
                var point = new GameObject("p" + y);
                point.transform.SetParent(parent);
                point.transform.position = new Vector3(parents.IndexOf(parent), y, 0);
            }));
            EngineHost.SetField(t, "target_parents", parents);
        });
        tenkey.Init(Report);
        closeup.SetActive(true);
        // Each press moves that lever one point and reports every lever's point: [0, 1], then [0,
        // 2], then [1, 2]. Key "1" ends on points1/p2 at (1, 2, 0).
        tenkey.OnLever(Key("1"));
        tenkey.OnLever(Key("1"));
        tenkey.OnLever(Key("0"));
        Assert.Equal(new Vector3(1, 2, 0), Key("1").transform.position);
        Assert.Equal(new[] { "01", "02", "12" }, reports.Select(r => string.Concat(r)));
        // Lever 1 is already on its last point, so the next press wraps it to point 0 and reports
        // [1, 0].
        tenkey.OnLever(Key("1"));
        Assert.Equal(new[] { 1, 0 }, reports[3]);
        AssertErrorBlink(tenkey.TenkeyErr());
        AssertOneLampBlinkEndsOnShow(tenkey.TenkeyErr);
    }
}
