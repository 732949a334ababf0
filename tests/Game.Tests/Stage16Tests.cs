/*
 * Plays Stage16 from load to clear. The builder sets up a chest with a three-dial lock and a
 * grimoire, gem ore on the 荒野 background, and a gem hollow at the gate, binding taps to
 * GameStage16 and Bg06Method handlers. The test opens the chest, enters the dials and takes the
 * books. It then takes the ore, picks toolbar slot 2, heats and strikes the ore into a gem, and
 * sets the gem in the gate. The book check shows yellow and red arrive together and are still held
 * after the ore step, which removes green.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;

public class Stage16Tests : IClassFixture<GameServerFixture>
{
    public Stage16Tests(GameServerFixture server) { }

    [Fact]
    public void TheDialOpensTheChestAndTheBooksLiftBurnAndStrikeTheOreIntoTheGemThatOpensTheDoor()
    {
        BgObjEvent door = null;
        StageBuilder stage = StageScene.Load("Stage16", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage16>();
            var m = (GameStage16)s.Manager;
            door = s.Gate("浮島");
            s.Background("浮島", "街道");
            // bg01 is a private manager field; it is filled with the 荒野 background's transform
            // because the builder does not set it.
            EngineHost.SetField(m, "bg01", s.Background("浮島", "荒野").transform);
            s.BgEvent("街道", "宝箱", new Vector2(0f, 0f), s.Method<Bg06Method>().OnTreasureChest);
            s.Reference<TreasureChest>();
            s.Up("宝箱");
            s.UpEvent("宝箱", "開ける", new Vector2(0f, 0f), e => s.Method<Bg06Method>().OnTreasureChestSwitch());
            s.UpEvent("宝箱", "閉める", new Vector2(0f, 0f), e => s.Method<Bg06Method>().OnTreasureChestSwitch()).IsActive = false;
            UpObjEvent chestlock = s.UpEvent("宝箱", "入力装置", new Vector2(0f, 0f), e => m.OnUpTboxInput());
            // A z of -1 gives the lock a different depth from the chest events that share its
            // position.
            chestlock.transform.localPosition = new Vector3(0f, 0f, -1f);
            UpObjEvent book = s.UpEvent("宝箱", "魔術書", new Vector2(1f, 0f), e => m.OnGetGimoire());
            StageBuilder.Tween<TweenPosition>(book);
            book.IsColl = false;
            s.Dials("宝箱入力装置", 3);
            StageBuilder.Tween<TweenPosition>(s.BgEvent("荒野", "ジェム鉱石", new Vector2(0f, 1f), m.OnGetGemOre));
            foreach (string item in new[] { "緑の魔術書(アイテム)", "赤の魔術書(アイテム)", "黃の魔術書(アイテム)", "3冊の魔術書", "ジェム鉱石(アイテム)", "ジェム(アイテム)" }) s.Up(item);
            // The fire child gets a ParticleSystem and an empty UnityEvent in the private self and
            // finishevent fields, so ParticleFinishEvent has a system to follow and an event to
            // raise.
            ParticleFinishEvent fire = s.UpEvent("ジェム鉱石(アイテム)", "炎", new Vector2(2f, 2f)).gameObject.AddComponent<ParticleFinishEvent>();
            EngineHost.SetField(fire, "self", fire.gameObject.AddComponent<ParticleSystem>());
            EngineHost.SetField(fire, "finishevent", new UnityEvent());
            s.UpEvent("ジェム鉱石(アイテム)", "通常", new Vector2(0f, 0f), e => m.OnGemOre());
            s.UpEvent("ジェム鉱石(アイテム)", "赤熱", new Vector2(0f, 0f), e => m.OnGemOre()).IsActive = false;
            s.Up("入力装置");
            s.UpEvent("入力装置", "くぼみ", new Vector2(0f, 0f), e => m.OnSetGem());
            s.UpEvent("入力装置", "ジェム", new Vector2(0f, 1f)).IsActive = false;
            return s;
        });
        UpScreenManager up = stage.UpScreen;

        StageScene.Tap("街道", "宝箱");
        StageScene.Tap("宝箱", "開ける");
        Assert.True(up.GetUpObj("宝箱入力装置").IsActive);
        // Five dial taps with 0.3 s waits, then a 2 s wait before the chest's 閉める event must be
        // active.
        foreach (string dial in new[] { "1", "2", "2", "3", "3" }) StageScene.Tap("宝箱入力装置", dial, 0.3f);
        EngineHost.RunSeconds(2f);
        Assert.True(up.GetUpObjEvent("宝箱", "閉める").IsActive);
        // The close-up collider must be off before the grimoire is tapped.
        Assert.False(up.IsColl);
        StageScene.Tap("宝箱", "魔術書");
        Assert.True(Session.GetBoolean("黃の魔術書(アイテム)") && Session.GetBoolean("赤の魔術書(アイテム)"));
        StageScene.Close();

        // The 4.5 s wait covers the ore tween; afterwards the green grimoire is gone.
        StageScene.Tap("荒野", "ジェム鉱石", 4.5f);
        Assert.False(Session.GetBoolean("緑の魔術書(アイテム)"));
        Assert.False(up.IsColl);
        // Selects the item in toolbar slot 2 directly instead of tapping it.
        StageScene.UI.ToolBar.OnItem(2);
        StageScene.Tap("ジェム鉱石(アイテム)", "通常", 1.5f);
        // The first tap turns on the 赤熱 state, and the second yields the gem item and its view.
        Assert.True(up.GetUpObjEvent("ジェム鉱石(アイテム)", "赤熱").IsActive);
        StageScene.Tap("ジェム鉱石(アイテム)", "赤熱", 2f);
        Assert.True(up.GetUpObj("ジェム(アイテム)").IsActive);
        Assert.True(Session.GetBoolean("ジェム(アイテム)"));
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        StageScene.Tap("入力装置", "くぼみ", 2f);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);
        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
