/*
 * Plays Stage15 from load to clear. The lambda passed to StageScene.Load builds the backgrounds,
 * tappable objects and close-up views, and wires each tap to a GameStage15 or Bg05Method handler.
 * The test then taps through three legs in order: the hammer from the grass, the sword from the
 * code box, and the mended sword on the pedestal. Each leg ends with StageScene.Close, so the next
 * tap starts from a background. Passing requires the clear flag, the door fire effect and the door
 * animator in state 開く.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage15Tests : IClassFixture<GameServerFixture>
{
    public Stage15Tests(GameServerFixture server) { }

    [Fact]
    public void TheGrassGivesTheHammerTheCodeOpensTheBoxAndTheMendedSwordOnThePedestalOpensTheDoor()
    {
        // Set inside the builder lambda so the final door tap and animator check can reach the
        // gate object it creates.
        BgObjEvent door = null;
        StageBuilder stage = StageScene.Load("Stage15", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage15>();
            var m = (GameStage15)s.Manager;
            door = s.Gate("浮島");
            s.Background("浮島", "遺跡");
            s.Background("浮島", "野原");
            s.BgEvent("空の門", "台座", new Vector2(1f, 0f), m.OnSwordEvent);
            // Starts inactive; the assert after the pedestal tap shows the sword handler switches
            // it on.
            s.BgEvent("空の門", "台座(剣有り)", new Vector2(1f, 0f)).IsActive = false;
            s.BgEvent("遺跡", "箱", new Vector2(0f, 0f), m.OnUpBox);
            s.BgEvent("野原", "草", new Vector2(0f, 0f), s.Method<Bg05Method>().OnGrass);
            s.Reference<Grass>(); s.Reference<Wall>(); s.Reference<Owl>();
            StageBuilder.Tween<TweenPosition>(s.Up("草"));
            s.UpEvent("草", "本体", new Vector2(0f, 0f), e => m.OnGrass());
            // Three hammer events start inactive; only ハンマー3 is tapped later, once three grass
            // taps have run.
            for (int i = 1; i <= 3; i++) s.UpEvent("草", "ハンマー" + i, new Vector2(1f, 0f), e => m.OnGetHammer()).IsActive = false;
            s.Up("箱");
            s.UpEvent("箱", "開ける", new Vector2(0f, 0f), e => m.OnBox());
            s.UpEvent("箱", "閉める", new Vector2(0f, 0f)).IsActive = false;
            UpObjEvent sword = s.UpEvent("箱", "剣", new Vector2(1f, 0f), e => m.OnGetSword());
            StageBuilder.Tween<TweenPosition>(sword);
            sword.IsColl = false;
            foreach (string item in new[] { "ハンマー(アイテム)", "ハンマーズーム(アイテム)", "剣曲がってる(アイテム)", "剣真っ直ぐ(アイテム)" }) s.Up(item);
            s.UpEvent("剣曲がってる(アイテム)", "本体", new Vector2(0f, 0f), e => m.OnSword());
            UpStoneInputSprite input = s.StoneInput<UpStoneInputSprite>("入力装置", 4);
            // Private sprites and buttonsymbols fields get four blank sprites and one new
            // SpriteRenderer per button child, including inactive children.
            EngineHost.SetField(input, "sprites", Enumerable.Range(0, 4).Select(i => StageScenes.BlankSprite("模様" + i)).ToList());
            EngineHost.SetField(input, "buttonsymbols", input.GetComponentsInChildren<UpStoneButton>(true).Select(b => b.gameObject.AddComponent<SpriteRenderer>()).ToList());
            return s;
        });
        UpScreenManager up = stage.UpScreen;

        StageScene.Tap("野原", "草");
        // Three taps with 1.1 s waits; the assert then requires the grass body's collider to be
        // off.
        for (int i = 0; i < 3; i++) StageScene.Tap("草", "本体", 1.1f);
        Assert.False(up.GetUpObjEvent("草", "本体").IsColl);
        StageScene.Tap("草", "ハンマー3");
        Assert.True(Session.GetBoolean("ハンマー(アイテム)"));
        StageScene.Close();

        StageScene.Tap("遺跡", "箱");
        StageScene.Tap("箱", "開ける");
        foreach (string key in new[] { "2", "2", "2", "3", "3", "4" }) StageScene.Tap("入力装置", key);
        // Waits 3 s after the six key taps; the box's 閉める event must then be active.
        EngineHost.RunSeconds(3f);
        Assert.True(up.GetUpObjEvent("箱", "閉める").IsActive);
        StageScene.Tap("箱", "剣");
        StageScene.Tap("剣曲がってる(アイテム)", "本体");
        // Straightening the bent sword uses up the hammer item.
        Assert.False(Session.GetBoolean("ハンマー(アイテム)"));
        Assert.True(up.GetUpObj("剣真っ直ぐ(アイテム)").IsActive);
        StageScene.Close();

        StageScene.Tap("空の門", "台座", 1.5f);
        Assert.True(stage.BgObj.GetBgObjEvent("空の門", "台座(剣有り)").IsActive);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);
        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
