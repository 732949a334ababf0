/*
 * Plays stage 2, built by StageScenes.BuildStage2, from start to door. The steps are: take the
 * torch, light the candles so the magic-circle tween completes, enter a wrong and then the right
 * code on the stone input, and open the door. The order matters, because the candle event uses up
 * the torch item and the door opens only once the stage is cleared.
 */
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
        StageBuilder stage = StageScene.Load("Stage2", StageScenes.BuildStage2, StageScenes.Texts("共通/不正解/違うようだ", "ステージ2/ろうそく火有り/灯った"));
        UpScreenManager up = stage.UpScreen;
        BgObjEvent door = stage.BgObj.GetBgObjEvent("空の門", "脱出ドア");
        TweenAlpha circle = up.GetUpObjEvent("ろうそく", "魔法陣").GetObjComponent<TweenAlpha>();

        StageScene.Tap("遺跡", "松明");
        Assert.True(Session.GetBoolean("松明(アイテム)"));
        Assert.True(up.GetUpObj("松明(アイテム)").IsActive);
        StageScene.Close();

        StageScene.Tap("野原", "ろうそく");
        StageScene.Tap("ろうそく", "ろうそく(斜め)", 1.6f);
        Assert.False(Session.GetBoolean("松明(アイテム)"));
        // Both the flame and the top-down candle view appear, and the torch item is gone.
        Assert.True(up.GetUpObjEvent("ろうそく", "ろうそくの火").IsActive && up.GetUpObjEvent("ろうそく", "ろうそく(真上)").IsActive);
        // Taps stay blocked during the candle sequence: still on after 1.1 s, off after another 3
        // s.
        Assert.True(up.IsColl);
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(1f, circle.tweenFactor);
        Assert.True(StageScene.UI.GetTextWindow.IsActive);
        EngineHost.RunSeconds(3f);
        Assert.False(up.IsColl);
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        // The wrong order 01 02 03 00 shows the message; 3 s lets it close before the right order
        // 01 02 00 03 is tried.
        foreach (string key in new[] { "01", "02", "03", "00", "OK" }) StageScene.Tap("入力装置", key);
        Assert.True(StageScene.UI.GetTextWindow.IsActive);
        EngineHost.RunSeconds(3f);
        foreach (string key in new[] { "01", "02", "00", "03", "OK" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(2f);
        // The correct code closes the close-up and clears the stage.
        Assert.False(up.IsUp);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);

        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
