/*
 * Plays stage 9, where a burning arrow melts ice to free the gem. The builder gives the ice a
 * SpriteRenderer, a disabled fade-out TweenAlpha and a ping-pong float between (1, 1) and (1,
 * 1.5). It hides the gem behind a disabled fall tween, and starts the bow-and-arrow item's "炎"
 * hidden. The test checks each step in turn. The bow alone does not combine, and the bow and arrow
 * together make "弓矢". An unlit shot plays a sound but frees nothing. Reading the red book consumes
 * it and shows the flame. A lit shot shows the gem at once and consumes "弓矢".
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;

public class Stage09Tests : IClassFixture<GameServerFixture>
{
    public Stage09Tests(GameServerFixture server) { }

    [Fact]
    public void TheBurningArrowMeltsTheIceForTheGemThatOpensTheDoor()
    {
        BgObjEvent door = null, gem = null, ice = null;
        StageBuilder stage = StageScene.Load("Stage9", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage09>();
            var m = (GameStage09)s.Manager;
            door = s.Gate("浮島");
            foreach (string bg in new[] { "野原", "荒野", "公園" }) s.Background("浮島", bg);
            s.BgEvent("野原", "草", new Vector2(-1f, -2f), s.Method<Bg05Method>().OnGrass);
            s.Reference<Grass>();
            s.BgEvent("荒野", "壁", new Vector2(-1f, 0f), s.Method<Bg01Method>().OnWall);
            s.Reference<Wall>();
            s.BgEvent("荒野", "弓", new Vector2(1f, 2f));
            s.BgEvent("公園", "樽", new Vector2(1f, -2f), s.Method<Bg02Method>().OnBarrel);
            ice = s.BgEvent("野原", "氷", new Vector2(1f, 1f), m.OnIce);
            ice.gameObject.AddComponent<SpriteRenderer>();
            TweenAlpha melt = ice.gameObject.AddComponent<TweenAlpha>();
            melt.to = 0f;
            // The fade-out to alpha 0 starts disabled; the lit shot is expected to run it, and the
            // ice is inactive 2.2 seconds later.
            melt.enabled = false;
            TweenPosition floating = ice.gameObject.AddComponent<TweenPosition>();
            floating.from = new Vector3(1f, 1f);
            floating.to = new Vector3(1f, 1.5f);
            floating.style = UITweener.Style.PingPong;
            gem = s.BgEvent("野原", "ジェム", new Vector2(1f, -2f), m.OnGetGem);
            TweenPosition fall = gem.gameObject.AddComponent<TweenPosition>();
            fall.to = new Vector3(1f, -2f);
            // Chained assignment: the fall tween, the gem's collision and its active state all
            // start false.
            fall.enabled = gem.IsColl = gem.IsActive = false;
            s.UpTap("入力装置", "ジェム").IsActive = false;
            s.UpTap("入力装置", "台座", m.OnSetGem);
            s.UpTap("壁", "弓", m.OnGetBow);
            s.UpTap("草", "矢", m.OnGetArrow);
            s.UpTap("樽", "本", m.OnGetBook);
            s.UpTap("弓(アイテム)", "弓", m.OnCombinationBowArrow);
            s.UpTap("矢(アイテム)", "矢", m.OnCombinationBowArrow);
            // The flame on the combined item starts hidden until the red book is read.
            s.UpTap("弓矢(アイテム)", "炎").IsActive = false;
            s.UpTap("弓矢(アイテム)", "弓矢", m.OnBowArrow);
            s.UpTap("赤の魔術書(アイテム)", "本", m.OnBook);
            s.UpTap("赤の魔術書の中", "ページ", m.OnBookPage);
            s.Up("ジェム(アイテム)");
            return s;
        });
        UI.UIToolBar bar = StageScene.UI.ToolBar;
        Animator doorstate = door.GetComponent<Animator>();

        bar.OnRight();
        bar.OnRight();
        StageScene.Tap("荒野", "壁");
        StageScene.Tap("壁", "弓");
        StageScene.Tap("弓(アイテム)", "弓");
        // Taking and tapping only the bow must not produce "弓矢", but it removes the bow from "荒野".
        Assert.False(Session.GetBoolean("弓矢(アイテム)"));
        Assert.False(stage.BgObj.GetBgObjEvent("荒野", "弓").IsActive);
        StageScene.Close();
        bar.OnLeft();
        StageScene.Tap("野原", "草");
        StageScene.Tap("草", "矢");
        StageScene.Tap("矢(アイテム)", "矢");
        // Tapping the arrow while holding the bow combines them into "弓矢".
        Assert.True(Session.GetBoolean("弓矢(アイテム)"));
        StageScene.Close();
        // Shooting the ice without the flame plays "st_09_矢を放つ" but leaves the gem hidden.
        StageScene.Tap("野原", "氷");
        Assert.False(gem.IsActive);
        Assert.Contains("st_09_矢を放つ", AudioController.played);

        bar.OnLeft();
        bar.OnLeft();
        StageScene.Tap("公園", "樽");
        StageScene.Tap("樽", "本");
        StageScene.Tap("赤の魔術書(アイテム)", "本");
        Assert.True(stage.UpScreen.GetUpObjEvent("弓矢(アイテム)", "炎").IsActive);
        // Reading the book shows the flame and uses up the book.
        Assert.False(Session.GetBoolean("赤の魔術書(アイテム)"));
        StageScene.Close();
        bar.OnRight();
        bar.OnRight();
        StageScene.Tap("野原", "氷");
        // A lit shot shows the gem at once and uses up "弓矢"; collision and the final position (1,
        // -2) come only after the 2.2-second wait.
        Assert.True(gem.IsActive);
        Assert.False(Session.GetBoolean("弓矢(アイテム)"));
        EngineHost.RunSeconds(2.2f);
        Assert.False(ice.IsActive);
        Assert.True(gem.IsColl);
        Assert.Equal(new Vector3(1f, -2f), gem.transform.localPosition);

        StageScene.Tap("野原", "ジェム");
        StageScene.Close();
        bar.OnLeft();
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
