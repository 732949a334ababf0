/*
 * Exercises the escape-game parts of a stage scene built from StageScenes.BuildStage1 plus the
 * parts each test adds. These parts are stone-input puzzles, backgrounds, tap routing, close-up
 * screens, items and the stage's common objects. Load passes a callback that adds to the builder
 * before the stage is built, along with the item sprite names. Key and Press find buttons inside a
 * close-up by name and tap them through StageScene. Input callbacks store their latest report in
 * the static entry list, so each assert reads what the most recent tap produced.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class EscapePartsTests
{
    /// <summary>
    /// Holds the last list an input puzzle reported; because it is static, a value from an earlier
    /// test stays until something overwrites it.
    /// </summary>
    private static List<string> entry;

    private static StageBuilder Load(System.Action<StageBuilder> add, params string[] itemsprites)
    {
        // The callback runs inside the builder, so the added parts exist by the time the scene
        // finishes loading.
        return StageScene.Load("Stage1", () => { StageBuilder s = StageScenes.BuildStage1(); add(s); return s; }, null, itemsprites);
    }

    private static UpObjEvent Key(string uptag, string name)
    {
        // Searches inactive children too; First throws if no key has the given name.
        return StageScene.Stage.UpScreen.GetUpObj(uptag).GetComponentsInChildren<UpObjEvent>(true).First(k => k.ObjName == name);
    }

    private static void Press(string uptag, params string[] names)
    {
        // Gives each press 0.2 s of simulated time before the next tap.
        foreach (string name in names) { StageScene.Tap(Key(uptag, name)); EngineHost.RunSeconds(0.2f); }
    }

    [Fact]
    public void ButtonStonesReportTheirEntryAndErrClearsTheWrongOne()
    {
        UpStoneInputButton input = null;
        StageBuilder stage = Load(s => input = s.StoneInput<UpStoneInputButton>("ボタン", 3));
        StageBuilder.SetEnum(input, "okenable", "OFF");
        input.Init(pushed => entry = pushed.ToList());
        stage.Manager.GetUpScreen.Show("ボタン");

        // Pressing 2 a second time adds nothing, so the report stays 2, 3.
        Press("ボタン", "2", "3", "2");
        Assert.Equal(new[] { "2", "3" }, entry);

        input.AllPushed();
        StageScene.Tap(Key("ボタン", "1"));
        // After AllPushed the keys stop taking taps, so key 1 stays uncollidable; Err clears the
        // entry, and the next press starts a fresh one.
        Assert.False(Key("ボタン", "1").IsColl);
        input.Err();
        Press("ボタン", "1");
        Assert.Equal(new[] { "1" }, entry);
    }

    [Fact]
    public void SwitchAndColourStonesKeepWorkingAfterAWrongAnswer()
    {
        UpStoneInputSwitch switches = null;
        UpStoneInputColor colours = null;
        var symbols = new List<SpriteRenderer>();
        StageBuilder stage = Load(s =>
        {
            switches = s.StoneInput<UpStoneInputSwitch>("スイッチ", 2);
            colours = s.StoneInput<UpStoneInputColor>("色", 2);
            // Each colour stone gets a SpriteRenderer whose colour shows the stone's current
            // state.
            symbols = colours.GetComponentsInChildren<UpStoneButton>(true).Select(b => b.gameObject.AddComponent<SpriteRenderer>()).ToList();
            EngineHost.SetField(colours, "buttonsymbols", symbols);
            EngineHost.SetField(colours, "colors", new List<Color> { Color.white, Color.red, Color.blue });
        });
        switches.Init(pushed => entry = pushed.ToList());
        colours.Init(pushed => entry = pushed.ToList());

        stage.Manager.GetUpScreen.Show("スイッチ");
        Press("スイッチ", "2");
        // Each switch reports 00 or 01; pressing switch 2 turns it to 01 and leaves switch 1 at
        // 00.
        Assert.Equal(new[] { "00", "01" }, entry);
        switches.AllPushed();
        switches.Err();
        Press("スイッチ", "1");
        // Err returns switch 2 to 00, so pressing switch 1 alone gives 01, 00.
        Assert.Equal(new[] { "01", "00" }, entry);

        stage.Manager.GetUpScreen.Show("色");
        Press("色", "1", "1", "2");
        // Each tap steps a stone through the colour list: two taps on stone 1 reach index 2, and
        // one tap on stone 2 reaches index 1.
        Assert.Equal(new[] { "02", "01" }, entry);
        // Symbol 0 takes colors[2], which is blue.
        Assert.Equal(Color.blue, symbols[0].color);
        colours.AllPushed();
        colours.Err();
        // Err puts the symbols back to colors[0], and the next press counts up from there.
        Assert.Equal(Color.white, symbols[0].color);
        Press("色", "2");
        Assert.Equal(new[] { "00", "01" }, entry);
    }

    [Fact]
    public void DialsTurnAnEighthATapAndReportTheirPositions()
    {
        UpStoneInputRotation dials = null;
        List<int> positions = null;
        StageBuilder stage = Load(s => dials = s.Dials("ダイヤル", 2));
        dials.Init(counts => positions = counts.ToList());
        stage.Manager.GetUpScreen.Show("ダイヤル");

        Press("ダイヤル", "2", "2");
        // Two taps on dial 2 give position 2 and an angle of 2 × 45 = 90 degrees, checked to one
        // decimal place.
        Assert.Equal(new[] { 0, 2 }, positions);
        Assert.Equal(90f, Key("ダイヤル", "2").transform.localEulerAngles.z, 1);
    }

    [Fact]
    public void BackgroundsStartOnTheGateWithTheirLocationsAndEvents()
    {
        StageBuilder stage = Load(s => s.Background("空き家", "空き家"));
        BgObjManager bgobj = stage.BgObj;
        // A new stage opens on the first location, id 0, with only the first of the four groups
        // active.
        Assert.Equal("浮島", bgobj.GetLocationName);
        Assert.Equal(new[] { 0, 1, 2 }, bgobj.GetLocations());
        Assert.Equal(0, bgobj.NowStageID());
        Assert.Equal(new[] { true, false, false, false }, bgobj.GroupList.Select(g => g.IsActive));
        Assert.Equal("草", bgobj.GetBgObjEvent("野原", "草").GetEventTag);
        // Events are looked up by background and tag, and a tag that is not on that background
        // gives null.
        Assert.Null(bgobj.GetBgObjEvent("野原", "池"));
        // ActiveStage switches groups: afterwards only the added fourth group is active, and the
        // name joins the two 空き家 parts with の.
        bgobj.ActiveStage("空き家");
        Assert.Equal(new[] { false, false, false, true }, bgobj.GroupList.Select(g => g.IsActive));
        Assert.Equal("空き家の空き家", bgobj.GetBgName);
    }

    [Fact]
    public void ATapReachesTheEventRegisteredUnderItsTagUnlessTheLayerIsLocked()
    {
        StageBuilder stage = StageScene.Load("Stage1", StageScenes.BuildStage1);
        BaseGameManager manager = stage.Manager;
        BgObjEvent grass = stage.BgObj.GetBgObjEvent("野原", "草");
        StageScene.UI.ToolBar.OnRight();

        // Setting IsColl true on the backgrounds blocks taps on them, so no close-up opens.
        stage.BgObj.IsColl = true;
        StageScene.Tap(grass);
        Assert.False(manager.GetUpScreen.IsUp);
        stage.BgObj.IsColl = false;
        StageScene.Tap(grass);
        Assert.True(stage.UpScreen.GetUpObj("草").IsActive);

        UpObjEvent close = stage.UpScreen.GetComponentsInChildren<UpObjEvent>().First(e => e.eventtag == "閉じる");
        // The close-up screen has its own IsColl; while it is true, the close button is ignored.
        manager.GetUpScreen.IsColl = true;
        StageScene.Tap(close);
        Assert.True(manager.GetUpScreen.IsUp);
        manager.GetUpScreen.IsColl = false;
        StageScene.Tap(close);
        Assert.False(manager.GetUpScreen.IsUp);

        int taps = 0;
        // An event registered under the tag 草 runs in place of opening the close-up, so the tap is
        // counted and nothing opens.
        manager.GetCommonMethod.SetEvent("草", () => taps++);
        StageScene.Tap(grass);
        Assert.Equal(1, taps);
        Assert.False(manager.GetUpScreen.IsUp);

        // IsCollLock keeps taps blocked even with IsColl false, so the count stays at one.
        stage.BgObj.IsCollLock = true;
        stage.BgObj.IsColl = false;
        StageScene.Tap(grass);
        Assert.Equal(1, taps);
    }

    [Fact]
    public void CloseUpsRunTheirEventsAndItemsKeepTheirSessionFlag()
    {
        StageBuilder stage = Load(s => { s.Up("松明(アイテム)"); s.Up("箱"); }, "item_02_torch");
        BaseGameManager manager = stage.Manager;
        UpScreenManager up = manager.GetUpScreen;
        var calls = new List<string>();
        up.GetUpObj("箱").AddShowEvent(() => calls.Add("箱を表示"));
        up.GetUpObj("箱").AddCloseEvent(() => calls.Add("箱を閉じた"));

        up.Show("箱");
        up.Show("箱");
        up.Show(false, "草");
        up.Show("箱");
        up.NoEventShow("池");
        // Of the five calls, only three fire the box's events: two shows and one close.
        Assert.Equal(new[] { "箱を表示", "箱を表示", "箱を閉じた" }, calls);

        // ItemGet sets the session flag under the close-up's tag, opens that close-up and puts the
        // sprite in the first tool-bar slot, leaving the next slot hidden.
        manager.ItemGet("item_02_torch", "松明(アイテム)");
        Assert.True(Session.GetBoolean("松明(アイテム)"));
        Assert.True(up.GetUpObj("松明(アイテム)").IsActive);
        UI2DSprite[] slots = StageScene.UI.ToolBar.GetComponentsInChildren<UI2DSprite>(true);
        Assert.Equal("item_02_torch", slots[0].sprite2D.name);
        Assert.False(slots[1].gameObject.activeSelf);
        up.Close();
        // ItemUsedToFrame keeps the flag and the item; only ItemUsed below clears the flag and
        // hides the slot.
        manager.GetItem.ItemUsedToFrame("松明(アイテム)");
        Assert.True(Session.GetBoolean("松明(アイテム)"));
        // Tapping slot 0 opens the item's close-up again.
        StageScene.UI.ToolBar.OnItem(0);
        Assert.True(up.GetUpObj("松明(アイテム)").IsActive);
        manager.GetItem.ItemUsed("松明(アイテム)");
        Assert.False(Session.GetBoolean("松明(アイテム)"));
        Assert.False(slots[0].gameObject.activeSelf);

        up.Show("箱");
        // Removing an open close-up closes it, and later shows of that tag open nothing.
        up.RemoveUpObj("箱");
        Assert.False(up.IsUp);
        up.Show("箱");
        Assert.False(up.IsUp);
    }

    [Fact]
    public void CommonObjectsOpenTheirCloseUpsAndDoWhatTheirTapsName()
    {
        Animator pulley = null;
        StageBuilder stage = Load(s =>
        {
            s.Background("街", "街");
            s.Background("空き家", "空き家");
            // Every tag tapped below needs a close-up; 草 and 池 come from the default stage, so
            // they are not added here.
            foreach (string uptag in new[] { "壁", "滑車", "壁画", "地面", "フクロウ", "宝箱", "木箱", "壁の表面", "樽", "空家前の棚", "空家の棚", "空家の机", "空家の倉庫", "空家の倉庫ドア" })
                s.Up(uptag);
            // Lid events ending in 閉める start inactive and the others start active.
            foreach (string lid in new[] { "宝箱/開ける", "宝箱/閉める", "木箱/開ける", "木箱/閉める", "滑車/ロープ", "空家前の棚/上の蓋を開ける", "空家前の棚/上の蓋を閉める" })
                s.UpEvent(lid.Split('/')[0], lid.Split('/')[1], Vector2.zero).IsActive = !lid.EndsWith("閉める");
            pulley = s.UpScreen.transform.Find("滑車").gameObject.AddComponent<Animator>();
            pulley.gameObject.AddComponent<AddEventSystem>();
            // The end of the ロープ引く state sends OnAnimationEvent, which the rope check further down
            // waits for.
            pulley.endEvents["ロープ引く"] = "OnAnimationEvent";
            s.Reference<Wall>(); s.Reference<Pulley>(); s.Reference<Mural>(); s.Reference<Ground>();
            s.Reference<Owl>(); s.Reference<TreasureChest>(); s.Reference<WoodenBox>();
        });
        BaseGameManager manager = stage.Manager;
        var taps = new Dictionary<string, System.Action>
        {
            { "壁", stage.Method<Bg01Method>().OnWall }, { "壁の表面", stage.Method<Bg01Method>().OnWallSurface },
            { "樽", stage.Method<Bg02Method>().OnBarrel }, { "池", stage.Method<Bg02Method>().OnPond },
            { "滑車", stage.Method<Bg03Method>().OnPulley }, { "壁画", stage.Method<Bg03Method>().OnMural },
            { "草", stage.Method<Bg05Method>().OnGrass }, { "地面", stage.Method<Bg05Method>().OnGround },
            { "フクロウ", stage.Method<Bg06Method>().OnOwl }, { "宝箱", stage.Method<Bg06Method>().OnTreasureChest },
            { "空家前の棚", stage.Method<Bg07Method>().OnVacantHouseShelf }, { "木箱", stage.Method<Bg07Method>().OnWoodenBox },
            { "空家の棚", stage.Method<Bg08Method>().OnShelf }, { "空家の机", stage.Method<Bg08Method>().OnTable },
            { "空家の倉庫", stage.Method<Bg08Method>().OnWarehouse }, { "空家の倉庫ドア", stage.Method<Bg08Method>().OnWarehouseDoor },
        };
        // Each tap method must open the close-up named by its key; closing it afterwards keeps
        // each check separate from the next.
        foreach (var tap in taps)
        {
            tap.Value();
            Assert.True(manager.GetUpScreen.GetUpObj(tap.Key).IsActive, tap.Key);
            manager.UpScreenClose();
        }

        TreasureChest chest = stage.Root.GetComponentInChildren<TreasureChest>();
        bool closed = false;
        chest.OnClose = () => closed = true;
        // Opening the close-up and then its switch opens the chest and swaps the active lid event
        // to 閉める.
        stage.Method<Bg06Method>().OnTreasureChest();
        stage.Method<Bg06Method>().OnTreasureChestSwitch();
        Assert.True(chest.IsOpen);
        Assert.True(manager.GetUpScreen.GetUpObjEvent("宝箱", "閉める").IsActive);
        // Closing the close-up also closes the chest, runs OnClose and brings back the 開ける lid
        // event.
        manager.UpScreenClose();
        Assert.True(closed);
        Assert.True(manager.GetUpScreen.GetUpObjEvent("宝箱", "開ける").IsActive);
        Assert.False(chest.IsOpen);

        WoodenBox box = stage.Root.GetComponentInChildren<WoodenBox>();
        stage.Method<Bg07Method>().OnWoodenBox();
        stage.Method<Bg07Method>().OnWoodenBoxSwitch();
        Assert.True(box.IsOpen);
        manager.UpScreenClose();
        Assert.False(box.IsOpen);

        // The top lid switches at once: its open event turns off and its close event turns on.
        stage.Method<Bg07Method>().OnShelfLidTop();
        Assert.False(manager.GetUpScreen.GetUpObjEvent("空家前の棚", "上の蓋を開ける").IsActive);
        Assert.True(manager.GetUpScreen.GetUpObjEvent("空家前の棚", "上の蓋を閉める").IsActive);

        Pulley rope = manager.GetComponentInChildren<Pulley>();
        bool pulled = false;
        rope.OnFinishEvent = () => pulled = true;
        stage.Method<Bg03Method>().OnPulley();
        // Pulling the rope starts ロープ引く and makes the rope event untappable until the animation's
        // end event, within 1.2 s, runs OnFinishEvent and makes it tappable again.
        stage.Method<Bg03Method>().OnRope();
        Assert.Equal("ロープ引く", pulley.CurrentState);
        Assert.False(manager.GetUpScreen.GetUpObjEvent("滑車", "ロープ").IsColl);
        EngineHost.RunSeconds(1.2f);
        Assert.True(pulled);
        Assert.True(manager.GetUpScreen.GetUpObjEvent("滑車", "ロープ").IsColl);
        manager.UpScreenClose();

        // Starting from 街, the door opens 空き家, and OnBack returns to 街 with 空き家 hidden.
        stage.BgObj.ActiveStage("街", "街");
        stage.Method<Bg07Method>().OnVacantHouseDoor();
        Assert.True(stage.GetBackground("空き家").activeSelf);
        stage.Method<Bg08Method>().OnBack();
        Assert.True(stage.GetBackground("街").activeSelf);
        Assert.False(stage.GetBackground("空き家").activeSelf);
    }
}
