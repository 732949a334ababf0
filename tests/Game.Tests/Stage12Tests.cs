/*
 * Plays stage 12, where a bag weighted with a rock hangs on the pulley and brings the gem down.
 * The builder hides the bag on the pulley and gives the pulley's gem no collision. It adds an
 * Animator to the "滑車" up screen with an end event for "ロープ引く". It wires the rock and bag items to
 * the same combine handler. The test checks that the rock alone does not combine and that the rope
 * does nothing without the bag. Combining the bag with the rock uses up both. Pulling the rope
 * with the weighted bag shows the bag, and the gem can be taken 1.7 seconds later.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;

public class Stage12Tests : IClassFixture<GameServerFixture>
{
    public Stage12Tests(GameServerFixture server) { }

    [Fact]
    public void TheWeightedBagOnThePulleyBringsTheGemThatOpensTheDoor()
    {
        BgObjEvent door = null;
        StageBuilder stage = StageScene.Load("Stage12", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage12>();
            var m = (GameStage12)s.Manager;
            door = s.Gate("浮島");
            foreach (string bg in new[] { "野原", "遺跡" }) s.Background("浮島", bg);
            s.UpTap("入力装置", "ジェム").IsActive = false;
            s.UpTap("入力装置", "台座", m.OnSetGem);
            s.BgEvent("野原", "草", new Vector2(-1f, -2f), s.Method<Bg05Method>().OnGrass);
            s.BgEvent("野原", "フクロウ", new Vector2(1f, 0f), s.Method<Bg06Method>().OnOwl);
            s.BgEvent("遺跡", "滑車", new Vector2(0f, 1f), s.Method<Bg03Method>().OnPulley);
            s.Reference<Grass>();
            s.Reference<Owl>();
            s.Reference<Pulley>();
            s.UpTap("草", "麻袋", m.OnGetJuteBag);
            s.UpTap("フクロウ", "岩", m.OnGetRock);
            s.UpTap("滑車", "ロープ", s.Method<Bg03Method>().OnRope);
            // The bag on the pulley starts hidden; the rope is expected to show it only once the
            // weighted bag is held.
            s.UpTap("滑車", "麻袋").IsActive = false;
            // The pulley gem starts without collision, so tapping it before the rope is pulled
            // takes nothing.
            s.UpTap("滑車", "ジェム", m.OnGetGem).IsColl = false;
            Animator pulley = s.UpScreen.transform.Find("滑車").gameObject.AddComponent<Animator>();
            pulley.gameObject.AddComponent<AddEventSystem>();
            pulley.endEvents["ロープ引く"] = "OnAnimationEvent";
            s.UpTap("岩(アイテム)", "岩", m.OnJuteBag);
            // Both halves go to OnJuteBag; tapping the bag while holding the rock makes "岩入り麻袋".
            s.UpTap("麻袋(アイテム)", "麻袋", m.OnJuteBag);
            s.Up("岩入り麻袋(アイテム)");
            s.Up("ジェム(アイテム)");
            return s;
        });
        UI.UIToolBar bar = StageScene.UI.ToolBar;
        Animator doorstate = door.GetComponent<Animator>();

        bar.OnRight();
        StageScene.Tap("野原", "フクロウ");
        StageScene.Tap("フクロウ", "岩");
        StageScene.Tap("岩(アイテム)", "岩");
        // The rock alone must not produce the weighted bag.
        Assert.False(Session.GetBoolean("岩入り麻袋(アイテム)"));
        StageScene.Close();
        bar.OnRight();
        StageScene.Tap("遺跡", "滑車");
        StageScene.Tap("滑車", "ロープ");
        // Pulling the rope with no bag is expected to leave the bag hidden.
        Assert.False(stage.UpScreen.GetUpObjEvent("滑車", "麻袋").IsActive);
        StageScene.Close();
        bar.OnLeft();
        StageScene.Tap("野原", "草");
        StageScene.Tap("草", "麻袋");
        StageScene.Tap("麻袋(アイテム)", "麻袋");
        Assert.True(Session.GetBoolean("岩入り麻袋(アイテム)"));
        // Combining the items uses up both the rock and the bag.
        Assert.False(Session.GetBoolean("岩(アイテム)") || Session.GetBoolean("麻袋(アイテム)"));
        StageScene.Close();

        bar.OnRight();
        StageScene.Tap("遺跡", "滑車");
        StageScene.Tap("滑車", "ジェム");
        Assert.False(Session.GetBoolean("ジェム(アイテム)"));
        StageScene.Tap("滑車", "ロープ");
        Assert.True(stage.UpScreen.GetUpObjEvent("滑車", "麻袋").IsActive);
        // The gem becomes collectable within 1.7 seconds of the rope pull with the bag.
        EngineHost.RunSeconds(1.7f);
        StageScene.Tap("滑車", "ジェム");
        Assert.True(Session.GetBoolean("ジェム(アイテム)"));
        StageScene.Close();

        bar.OnRight();
        StageScene.Tap("空の門", "脱出ドア");
        // The door stays in the empty state until the gem is placed and 2 seconds pass.
        Assert.Equal("", doorstate.CurrentState);
        StageScene.Tap("空の門", "入力装置");
        StageScene.Tap("入力装置", "台座");
        EngineHost.RunSeconds(2f);
        StageScene.Tap("空の門", "脱出ドア");
        Assert.Equal("開く", doorstate.CurrentState);
    }
}
