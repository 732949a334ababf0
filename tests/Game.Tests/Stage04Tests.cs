/*
 * Builds stage 4 in code and plays it. The gate gets an ice tween, a fire particle effect with a
 * finish event, and steam, all set into private fields of GameStage04. The door is first tapped
 * while frozen. Then the barrel's key opens the chest lock, the grimoire gives three books and the
 * green one is read. Last, code 1, 4, 9 thaws and clears the door. The timing checks show the ice
 * tween starts before the stage counts as cleared.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using EscapeSystem;
using EscapeSystem.StoneInput;

public class Stage04Tests : IClassFixture<GameServerFixture>
{
    public Stage04Tests(GameServerFixture server) { }

    [Fact]
    public void TheKeyOpensTheChestTheBooksGiveTheCodeAndTheFireThawsTheDoor()
    {
        BgObjEvent door = null;
        TweenAlpha ice = null;
        StageBuilder stage = StageScene.Load("Stage4", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage04>();
            var m = (GameStage04)s.Manager;
            door = s.Gate("浮島");
            GameObject gate = s.GetBackground("空の門");
            ice = StageScenes.Child("氷", gate).AddComponent<TweenAlpha>();
            // The ice tween is off until the code starts the thaw.
            ice.enabled = false;
            var fire = StageScenes.Child("炎", gate).AddComponent<ParticleFinishEvent>();
            EngineHost.SetField(fire, "self", fire.gameObject.AddComponent<ParticleSystem>());
            EngineHost.SetField(fire, "finishevent", new UnityEvent());
            // FireEffectFinish is added to the fire's finish event, so the manager is called when
            // the effect ends.
            fire.AddFinishEvent(m.FireEffectFinish);
            EngineHost.SetField(m, "tweenerice", ice);
            EngineHost.SetField(m, "fire", fire);
            EngineHost.SetField(m, "steam", StageScenes.Child("湯気", gate).AddComponent<ParticleSystem>());
            s.Background("浮島", "遺跡");
            s.BgEvent("遺跡", "樽", new Vector2(-1f, -2f), s.Method<Bg02Method>().OnBarrel);
            s.BgEvent("遺跡", "宝箱", new Vector2(1f, -2f), m.OnUpChest);
            foreach (string uptag in new[] { "樽", "St04_宝箱", "宝箱の鍵(アイテム)", "緑の魔術書(アイテム)", "赤の魔術書(アイテム)", "黃の魔術書(アイテム)", "3冊の魔術書", "緑の魔術書の中", "赤の魔術書の中", "黃の魔術書の中" })
                s.Up(uptag);
            s.UpEvent("樽", "鍵", Vector2.zero, e => m.OnGetKey());
            s.UpEvent("St04_宝箱", "錠前", new Vector2(0f, -1f), e => m.OnChestLid());
            s.UpEvent("St04_宝箱", "開ける", new Vector2(0f, 1f), e => m.OnChestLid());
            // The closing event starts hidden; the opening and closing taps share OnChestLid.
            s.UpEvent("St04_宝箱", "閉める", new Vector2(0f, 1f), e => m.OnChestLid()).IsActive = false;
            TweenPosition slide = s.UpEvent("St04_宝箱", "魔道書", new Vector2(1f, 0f), e => m.OnGetGrimoire()).gameObject.AddComponent<TweenPosition>();
            // The grimoire slides from (1, 0) to (1, -2) when played; it is disabled until then.
            slide.from = new Vector3(1f, 0f);
            slide.to = new Vector3(1f, -2f);
            slide.enabled = false;
            s.UpEvent("3冊の魔術書", "緑", Vector2.zero, e => m.OnUpGreenGrimoire());
            s.StoneInput<UpStoneInputSwitch>("入力装置", 9);
            return s;
        }, StageScenes.Texts("ステージ4/凍った扉/凍っている"));
        UpScreenManager up = stage.UpScreen;

        StageScene.Tap(door);
        Assert.True(StageScene.UI.GetTextWindow.IsActive);
        // An empty state means the frozen door played no animation.
        Assert.Equal("", door.GetComponent<Animator>().CurrentState);
        GameObject bottombar = StageScene.UI.transform.Find("ToolBar/BottomBar").gameObject;
        // The message hides the bottom bar; it comes back one frame after the message closes.
        Assert.False(bottombar.activeSelf);
        Assert.True(EngineHost.RunUntil(() => !StageScene.UI.GetTextWindow.IsActive, 5f));
        EngineHost.Frame();
        Assert.True(bottombar.activeSelf);

        StageScene.Tap("遺跡", "樽");
        StageScene.Tap("樽", "鍵");
        StageScene.Close();
        StageScene.Tap("遺跡", "宝箱");
        StageScene.Tap("St04_宝箱", "錠前");
        // Using the key removes the lock and the key item.
        Assert.False(up.GetUpObjEvent("St04_宝箱", "錠前").IsActive || Session.GetBoolean("宝箱の鍵(アイテム)"));
        StageScene.Tap("St04_宝箱", "開ける", 0.3f);
        StageScene.Tap("St04_宝箱", "魔道書");
        Assert.True(up.GetUpObj("3冊の魔術書").IsActive);
        Assert.True(Session.GetBoolean("赤の魔術書(アイテム)"));
        // Taking the grimoire removes the chest close-up and adds the red book item.
        Assert.Null(up.GetUpObj("St04_宝箱"));
        StageScene.Tap("3冊の魔術書", "緑");
        Assert.True(up.GetUpObj("緑の魔術書の中").IsActive);
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        foreach (string key in new[] { "1", "4", "9" }) StageScene.Tap("入力装置", key);
        // After 2.6 s the thaw has begun but the stage is not yet cleared; after 1.1 s more it is.
        EngineHost.RunSeconds(2.6f);
        Assert.True(ice.enabled);
        Assert.False(stage.Manager.IsCleared);
        EngineHost.RunSeconds(1.1f);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);
        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
