using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.StoneInput;

public class Stage02Tests : IClassFixture<GameServerFixture>
{
    public Stage02Tests(GameServerFixture server) { }

    [Fact]
    public void TheTorchLightsTheCandlesTheCircleShowsAndTheCodeOpensTheDoor()
    {
        BgObjEvent door = null;
        TweenAlpha circle = null;
        StageBuilder stage = StageScene.Load("Stage2", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage02>();
            var m = (GameStage02)s.Manager;
            door = s.Gate("浮島");
            s.Background("浮島", "遺跡");
            s.Background("浮島", "野原");
            s.BgEvent("遺跡", "松明", new Vector2(1f, 0f), m.OnGetTorch);
            s.BgEvent("遺跡", "箱", new Vector2(-1f, 0f), m.OnBox);
            s.BgEvent("野原", "ろうそく", new Vector2(1f, 0f), m.OnUpCandle);
            s.BgEvent("野原", "ろうそくの火", new Vector2(1f, 1f)).IsActive = false;
            s.BgEvent("野原", "魔法陣", new Vector2(-1f, 1f)).gameObject.AddComponent<TweenAlpha>().enabled = false;
            s.Up("松明(アイテム)");
            s.Up("ろうそく");
            s.UpEvent("ろうそく", "ろうそく(斜め)", new Vector2(0f, 0f), e => m.OnCandle());
            s.UpEvent("ろうそく", "ろうそく(真上)", new Vector2(0f, 0f), e => m.OnCandle()).IsActive = false;
            s.UpEvent("ろうそく", "ろうそくの火", new Vector2(0f, 1f)).IsActive = false;
            s.UpEvent("ろうそく", "ろうそくの火1", new Vector2(1f, 1f)).IsActive = false;
            circle = s.UpEvent("ろうそく", "魔法陣", new Vector2(-1f, -2f)).gameObject.AddComponent<TweenAlpha>();
            circle.enabled = false;
            StageBuilder.SetEnum(s.StoneInput<UpStoneInputButton>("入力装置", 4, true, "00", 0), "okenable", "ON");
            return s;
        }, StageScenes.Texts("共通/不正解/違うようだ", "ステージ2/ろうそく火有り/灯った"));
        UpScreenManager up = stage.UpScreen;

        StageScene.Tap("遺跡", "松明");
        Assert.True(Session.GetBoolean("松明(アイテム)"));
        Assert.True(up.GetUpObj("松明(アイテム)").IsActive);
        StageScene.Close();

        StageScene.Tap("野原", "ろうそく");
        StageScene.Tap("ろうそく", "ろうそく(斜め)", 1.6f);
        Assert.False(Session.GetBoolean("松明(アイテム)"));
        Assert.True(up.GetUpObjEvent("ろうそく", "ろうそくの火").IsActive && up.GetUpObjEvent("ろうそく", "ろうそく(真上)").IsActive);
        Assert.True(up.IsColl);
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(1f, circle.tweenFactor);
        Assert.True(StageScene.UI.GetTextWindow.IsActive);
        EngineHost.RunSeconds(3f);
        Assert.False(up.IsColl);
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        foreach (string key in new[] { "01", "02", "03", "00", "OK" }) StageScene.Tap("入力装置", key);
        Assert.True(StageScene.UI.GetTextWindow.IsActive);
        EngineHost.RunSeconds(3f);
        foreach (string key in new[] { "01", "02", "00", "03", "OK" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(2f);
        Assert.False(up.IsUp);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);

        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
