/*
 * Plays stage 8, where a tune on the whistle brings down the gem. The builder gives "荒野" a bird
 * Animator whose "Event" bool maps to the state "宝石を運ぶ", and a hidden, non-colliding gem with a
 * fall tween from (0, 3) to (0, -2). It wires five whistle-hole taps to five manager handlers and
 * injects five pooled tone objects as "toneprefabs". The test reads the book and then plays one
 * tune on "公園". It expects the up screen to close and a text window to appear with no gem. A
 * longer tune on "荒野" is then expected to make the gem appear after the bird and fall sequence,
 * and the gem then opens the door.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;

public class Stage08Tests : IClassFixture<GameServerFixture>
{
    public Stage08Tests(GameServerFixture server) { }

    [Fact]
    public void TheTunePlayedOnTheWildernessBringsTheGemThatOpensTheDoor()
    {
        BgObjEvent door = null, gem = null;
        StageBuilder stage = StageScene.Load("Stage8", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage08>();
            var m = (GameStage08)s.Manager;
            door = s.Gate("浮島");
            foreach (string bg in new[] { "野原", "荒野", "公園" }) s.Background("浮島", bg);
            s.BgEvent("野原", "草", new Vector2(-1f, -2f), s.Method<Bg05Method>().OnGrass);
            s.Reference<Grass>();
            s.BgEvent("公園", "樽", new Vector2(1f, -2f), s.Method<Bg02Method>().OnBarrel);
            Animator bird = s.BgEvent("荒野", "鳥", new Vector2(0f, 3f)).gameObject.AddComponent<Animator>();
            bird.gameObject.AddComponent<AddEventSystem>();
            bird.boolStates["Event"] = "宝石を運ぶ";
            // Ties the end of "宝石を運ぶ" to "OnAnimationEvent", so the gem's appearance waits on this
            // state ending.
            bird.endEvents["宝石を運ぶ"] = "OnAnimationEvent";
            gem = s.BgEvent("荒野", "ジェム", new Vector2(0f, -2f), m.OnGetGem);
            TweenPosition fall = gem.gameObject.AddComponent<TweenPosition>();
            fall.from = new Vector3(0f, 3f);
            fall.to = new Vector3(0f, -2f);
            // Chained assignment: the tween, the gem's collision and its active state all start
            // false.
            fall.enabled = gem.IsColl = gem.IsActive = false;
            s.UpTap("入力装置", "ジェム").IsActive = false;
            s.UpTap("入力装置", "台座", m.OnSetGem);
            s.UpTap("草", "本", m.OnGetBook);
            s.UpTap("樽", "笛", m.OnGetWhistle);
            s.UpTap("本(アイテム)", "本", m.OnBook);
            s.UpTap("本拡大(アイテム)", "1ページ目", m.OnZoomBook);
            // The second page starts hidden; tapping the first page is expected to show it.
            s.UpTap("本拡大(アイテム)", "2ページ目", m.OnZoomBook).IsActive = false;
            s.UpTap("笛(アイテム)", "笛", m.OnWhistle);
            var holes = new UnityEngine.Events.UnityAction[] { m.OnZoomWhistle_01, m.OnZoomWhistle_02, m.OnZoomWhistle_03, m.OnZoomWhistle_04, m.OnZoomWhistle_05 };
            // Index i binds hole "0" + (i + 1) to holes[i], e.g. i = 2 gives "03" and
            // OnZoomWhistle_03.
            for (int i = 0; i < 5; i++) s.UpTap("笛拡大(アイテム)", "0" + (i + 1), holes[i]);
            s.Up("ジェム(アイテム)");
            var tones = new List<GameObject>();
            // Five tone objects "音0" to "音4" under the root, each with an AnimationPool, handed to
            // the manager through reflection.
            for (int i = 0; i < 5; i++) tones.Add(StageScenes.Child("音" + i, s.Root).AddComponent<AnimationPool>().gameObject);
            EngineHost.SetField(m, "toneprefabs", tones);
            return s;
        }, StageScenes.Texts("ステージ8/笛_別の場所/ここでは何も起きない"));
        UI.UIToolBar bar = StageScene.UI.ToolBar;
        Animator doorstate = door.GetComponent<Animator>();

        // Each OnRight/OnLeft switches the shown background; the taps that follow show which
        // background the test expects on screen.
        bar.OnRight();
        StageScene.Tap("野原", "草");
        StageScene.Tap("草", "本");
        StageScene.Tap("本(アイテム)", "本");
        StageScene.Tap("本拡大(アイテム)", "1ページ目");
        Assert.True(stage.UpScreen.GetUpObjEvent("本拡大(アイテム)", "2ページ目").IsActive);
        StageScene.Close();
        bar.OnLeft();
        bar.OnLeft();
        StageScene.Tap("公園", "樽");
        StageScene.Tap("樽", "笛");
        StageScene.Tap("笛(アイテム)", "笛");
        // The first tune is played on "公園". After 0.6 seconds the up screen is expected closed and
        // a text window shown instead of any gem.
        foreach (string hole in new[] { "01", "03", "04", "05", "02" }) StageScene.Tap("笛拡大(アイテム)", hole);
        EngineHost.RunSeconds(0.6f);
        Assert.False(stage.UpScreen.IsUp);
        Assert.True(StageScene.UI.GetTextWindow.IsActive);
        EngineHost.RunSeconds(3f);
        bar.OnLeft();
        // After a 3-second wait for the text, item slot 1 is selected so the whistle's up screen
        // can be opened again.
        bar.OnItem(1);
        StageScene.Tap("笛(アイテム)", "笛");
        // A seven-tap tune on "荒野": after 0.6 seconds the up screen is closed but the gem is still
        // hidden, and after another 2.2 seconds it is active, collidable and at the tween's end
        // (0, -2).
        foreach (string hole in new[] { "01", "04", "01", "03", "04", "05", "02" }) StageScene.Tap("笛拡大(アイテム)", hole);
        EngineHost.RunSeconds(0.6f);
        Assert.False(stage.UpScreen.IsUp);
        Assert.False(gem.IsActive);
        EngineHost.RunSeconds(2.2f);
        Assert.True(gem.IsActive && gem.IsColl);
        Assert.Equal(new Vector3(0f, -2f), gem.transform.localPosition);

        StageScene.Tap(gem);
        StageScene.Close();
        bar.OnRight();
        bar.OnRight();
        StageScene.Tap(door);
        // Tapping the door before the gem is set is expected to leave its Animator in the empty
        // state.
        Assert.Equal("", doorstate.CurrentState);
        StageScene.Tap("空の門", "入力装置");
        StageScene.Tap("入力装置", "台座");
        Assert.True(stage.UpScreen.GetUpObjEvent("入力装置", "ジェム").IsActive);
        // Waits 2 seconds after the gem is placed before the door tap opens it.
        EngineHost.RunSeconds(2f);
        StageScene.Tap(door);
        Assert.Equal("開く", doorstate.CurrentState);
    }
}
