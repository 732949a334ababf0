/*
 * Plays stage 14, where a shovel digs up a pocket watch whose lid shows a hint for a two-button
 * code. The builder hides the hole and the watch under the ground up screen. It wires the watch
 * lid's open and close events to one handler, and sets the input's "okenable" and "addtype" enums
 * by name. Three text keys are registered so the text window can appear. The test checks that
 * digging without the shovel finds nothing and that the shovel is then used up. It checks that the
 * lid swaps its events and shows text, that a wrong four-key entry shows text, and that the right
 * one clears the stage.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage14Tests : IClassFixture<GameServerFixture>
{
    public Stage14Tests(GameServerFixture server) { }

    [Fact]
    public void TheShovelDigsUpTheWatchWhoseLidHintsTheCodeThatOpensTheDoor()
    {
        BgObjEvent door = null;
        StageBuilder stage = StageScene.Load("Stage14", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage14>();
            var m = (GameStage14)s.Manager;
            door = s.Gate("浮島");
            s.Background("浮島", "野原");
            s.BgEvent("空の門", "シャベル", new Vector2(1f, 0f), m.OnGetShovel);
            s.BgEvent("野原", "地面", new Vector2(0f, -2f), s.Method<Bg05Method>().OnGround);
            s.Reference<Ground>();
            s.Up("地面");
            s.UpEvent("地面", "掘る", new Vector2(0f, 0f), e => m.OnSoil());
            // The hole and the watch both start hidden; digging with the shovel is expected to
            // show the hole and make the watch tappable.
            s.UpEvent("地面", "穴", new Vector2(0f, 0f)).IsActive = false;
            s.UpEvent("地面", "懐中時計", new Vector2(1f, 0f), e => m.OnGetClock()).IsActive = false;
            s.Up("シャベル(アイテム)");
            s.Up("懐中時計(アイテム)");
            s.UpEvent("懐中時計(アイテム)", "開ける", new Vector2(0f, 0f), e => m.OnClockLid());
            // Only one of the lid events is active at a time; both call OnClockLid.
            s.UpEvent("懐中時計(アイテム)", "閉める", new Vector2(0f, 0f), e => m.OnClockLid()).IsActive = false;
            UpStoneInputButton input = s.StoneInput<UpStoneInputButton>("入力装置", 2, false, "00");
            StageBuilder.SetEnum(input, "okenable", "OFF");
            StageBuilder.SetEnum(input, "addtype", "Add");
            return s;
        }, StageScenes.Texts("共通/不正解/違うようだ", "ステージ14/地面_1/掘れそうだ", "ステージ14/懐中時計_開/文字盤に印"));
        UpScreenManager up = stage.UpScreen;
        UI.UITextWindow text = StageScene.UI.GetTextWindow;

        StageScene.Tap("野原", "地面");
        // The first look at the ground is expected to bring up the text window.
        Assert.True(text.IsActive);
        StageScene.Tap("地面", "掘る");
        // Digging without the shovel reveals no watch.
        Assert.False(up.GetUpObjEvent("地面", "懐中時計").IsActive);
        StageScene.Close();

        StageScene.Tap("空の門", "シャベル");
        Assert.True(up.GetUpObj("シャベル(アイテム)").IsActive);
        StageScene.Close();
        StageScene.Tap("野原", "地面");
        StageScene.Tap("地面", "掘る");
        // Digging with the shovel uses it up and shows the hole.
        Assert.False(Session.GetBoolean("シャベル(アイテム)"));
        Assert.True(up.GetUpObjEvent("地面", "穴").IsActive);
        StageScene.Tap("地面", "懐中時計");
        Assert.True(up.GetUpObj("懐中時計(アイテム)").IsActive);
        StageScene.Tap("懐中時計(アイテム)", "開ける");
        Assert.True(up.GetUpObjEvent("懐中時計(アイテム)", "閉める").IsActive);
        Assert.True(text.IsActive);
        StageScene.Close();
        // After closing the watch screen, "開ける" is expected active again.
        Assert.True(up.GetUpObjEvent("懐中時計(アイテム)", "開ける").IsActive);

        StageScene.Tap("空の門", "入力装置");
        // Order 01, 01, 02, 02 is not accepted and brings up text; the 3-second wait lets it pass
        // before the next try.
        foreach (string key in new[] { "01", "01", "02", "02" }) StageScene.Tap("入力装置", key);
        Assert.True(text.IsActive);
        EngineHost.RunSeconds(3f);
        // Order 01, 02, 02, 01, then 2 seconds: the up screen is closed, the stage is cleared and
        // the door fire is on.
        foreach (string key in new[] { "01", "02", "02", "01" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(2f);
        Assert.False(up.IsUp);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);

        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
