/*
 * Plays Stage18 from load to clear. The builder sets up a shelf with a knife, a barrel whose rope
 * must be cut and whose lid hides a hook, and three pulley backgrounds. Only the first pulley
 * background is active at the start. The test gathers the knife, rope and hook, works the pulley
 * to raise the bag, and opens the bag for the gem that goes in the gate. The asserts track the
 * pulley backgrounds switching on in turn. The knife is still held after the rope cut, but the
 * knife and bag are gone once the gem is taken.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;

public class Stage18Tests : IClassFixture<GameServerFixture>
{
    public Stage18Tests(GameServerFixture server) { }

    [Fact]
    public void TheKnifeFreesTheRopeThePulleyWithTheHookLiftsTheBagAndItsGemOpensTheDoor()
    {
        BgObjEvent door = null;
        StageBuilder stage = StageScene.Load("Stage18", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage18>();
            var m = (GameStage18)s.Manager;
            door = s.Gate("浮島");
            s.Background("浮島", "街");
            s.Background("浮島", "遺跡");
            s.BgEvent("街", "空家前の棚", new Vector2(-1f, 0f), s.Method<Bg07Method>().OnVacantHouseShelf);
            s.BgEvent("街", "樽", new Vector2(1f, 0f), s.Method<Bg02Method>().OnBarrel);
            // Only 滑車1 starts active; 滑車2 and 滑車3 are switched on by the pulley steps, as the
            // asserts check.
            for (int i = 1; i <= 3; i++) s.BgEvent("遺跡", "滑車" + i, new Vector2(0f, 0f), s.Method<Bg03Method>().OnPulley).IsActive = i == 1;
            s.Reference<Pulley>();
            s.Up("空家前の棚");
            s.UpEvent("空家前の棚", "ナイフ", new Vector2(0f, 0f), e => m.OnGetKnif());
            s.Up("樽");
            s.UpEvent("樽", "巻き付きロープ", new Vector2(0f, 0f), e => m.OnBarrelRope());
            s.UpEvent("樽", "ロープ", new Vector2(0f, 0f), e => m.OnGetRope()).IsActive = false;
            s.UpEvent("樽", "蓋", new Vector2(1f, 0f), e => m.OnBarrelLid()).IsActive = false;
            s.Up("樽の中");
            s.UpEvent("樽の中", "フック", new Vector2(0f, 0f), e => m.OnGetFook());
            Animator pulley = s.Up("滑車").gameObject.AddComponent<Animator>();
            pulley.gameObject.AddComponent<AddEventSystem>();
            // Sets the endEvents entry for ロープ引く to OnAnimationEvent on the pulley's animator.
            pulley.endEvents["ロープ引く"] = "OnAnimationEvent";
            s.UpEvent("滑車", "本体", new Vector2(0f, 0f), e => m.OnSetRope());
            s.UpEvent("滑車", "ロープセット", new Vector2(0f, 0f)).IsActive = false;
            // The hook's renderer starts disabled; the assert after the hook tap requires it to be
            // rendered.
            s.UpEvent("滑車", "フック", new Vector2(0f, 1f), e => m.OnSetFook()).gameObject.AddComponent<SpriteRenderer>().enabled = false;
            s.UpEvent("滑車", "ロープ", new Vector2(1f, 0f), e => s.Method<Bg03Method>().OnRope());
            s.UpEvent("滑車", "麻袋", new Vector2(-1f, 0f), e => m.OnGetJuteBag()).IsActive = false;
            foreach (string item in new[] { "ナイフ(アイテム)", "ロープ(アイテム)", "フック(アイテム)", "ジェム(アイテム)", "麻袋(アイテム)", "入力装置" }) s.Up(item);
            s.UpEvent("麻袋(アイテム)", "本体", new Vector2(0f, 0f), e => m.OnGetGem());
            s.UpEvent("入力装置", "くぼみ", new Vector2(0f, 0f), e => m.OnSetGem());
            s.UpEvent("入力装置", "ジェム", new Vector2(0f, 1f)).IsActive = false;
            return s;
        });
        UpScreenManager up = stage.UpScreen;
        // The close-up collider is on right after load, so the test waits 0.5 s before the first
        // tap.
        Assert.True(up.IsColl);
        EngineHost.RunSeconds(0.5f);

        StageScene.Tap("街", "空家前の棚");
        StageScene.Tap("空家前の棚", "ナイフ");
        StageScene.Close();
        StageScene.Tap("街", "樽");
        StageScene.Tap("樽", "巻き付きロープ");
        // Cutting the rope leaves the knife in hand; it is only gone after the bag is opened.
        Assert.True(Session.GetBoolean("ナイフ(アイテム)"));
        StageScene.Tap("樽", "ロープ");
        StageScene.Close();
        StageScene.Tap("街", "樽");
        StageScene.Tap("樽", "蓋");
        StageScene.Tap("樽の中", "フック");
        StageScene.Close();

        StageScene.Tap("遺跡", "滑車1");
        StageScene.Tap("滑車", "本体");
        StageScene.Tap("滑車", "フック");
        Assert.True(up.GetUpObjEvent("滑車", "フック").IsRender);
        Assert.True(stage.BgObj.GetBgObjEvent("遺跡", "滑車2").IsActive);
        // The 1.5 s wait covers pulling the rope, after which 滑車3 must be active.
        StageScene.Tap("滑車", "ロープ", 1.5f);
        Assert.True(stage.BgObj.GetBgObjEvent("遺跡", "滑車3").IsActive);
        StageScene.Tap("滑車", "麻袋");
        StageScene.Tap("麻袋(アイテム)", "本体");
        // Opening the bag uses up both the knife and the bag item.
        Assert.False(Session.GetBoolean("ナイフ(アイテム)") || Session.GetBoolean("麻袋(アイテム)"));
        Assert.True(up.GetUpObj("ジェム(アイテム)").IsActive);
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        StageScene.Tap("入力装置", "くぼみ", 2f);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);
        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
