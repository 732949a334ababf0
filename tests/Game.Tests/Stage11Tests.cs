/*
 * Plays stage 11, where a tablet in a roped chest and a joined scrap give a code for a two-button
 * input. The builder sets the input's "okenable" and "addtype" enums by name. It places the rope
 * one unit nearer on z over the chest lid. The tablet gets a disabled slide tween one unit down
 * that turns its collision back on when it finishes. The test checks that the chest stays shut
 * without the knife and that the knife is used on the rope. It checks that the tablet is
 * collectable only after a 0.3-second wait, and that joining the scraps consumes both halves. It
 * then enters 18 button presses and expects the door to open.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage11Tests : IClassFixture<GameServerFixture>
{
    public Stage11Tests(GameServerFixture server) { }

    [Fact]
    public void TheTabletInTheRopedChestAndTheJoinedScrapGiveTheCodeThatOpensTheDoor()
    {
        BgObjEvent door = null;
        UpObjEvent tablet = null;
        StageBuilder stage = StageScene.Load("Stage11", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage11>();
            var m = (GameStage11)s.Manager;
            door = s.Gate("浮島");
            foreach (string bg in new[] { "野原", "公園" }) s.Background("浮島", bg);
            var input = s.StoneInput<UpStoneInputButton>("入力装置", 2, false, "00");
            StageBuilder.SetEnum(input, "okenable", "OFF");
            StageBuilder.SetEnum(input, "addtype", "Add");
            s.BgEvent("野原", "切れ端", new Vector2(-2f, -2f), m.OnGetSnippetRight);
            s.BgEvent("野原", "フクロウ", new Vector2(1f, 0f), s.Method<Bg06Method>().OnOwl);
            s.BgEvent("公園", "樽", new Vector2(1f, -2f), s.Method<Bg02Method>().OnBarrel);
            s.BgEvent("公園", "宝箱", new Vector2(-1f, -2f), s.Method<Bg06Method>().OnTreasureChest);
            s.Reference<Owl>();
            s.Reference<TreasureChest>();
            s.UpTap("樽", "ナイフ", m.OnGetKnife);
            s.UpTap("フクロウ", "切れ端", m.OnGetSnippetLeft);
            UpObjEvent lid = s.UpTap("宝箱", "開ける", s.Method<Bg06Method>().OnTreasureChestSwitch);
            s.UpTap("宝箱", "閉める", s.Method<Bg06Method>().OnTreasureChestSwitch).IsActive = false;
            // Placed at the lid's local position plus Vector3.back, so the rope sits over the lid,
            // one unit nearer on z.
            s.UpTap("宝箱", "ロープ", m.OnRopeCut).transform.localPosition = lid.transform.localPosition + Vector3.back;
            tablet = s.UpTap("宝箱", "石版", m.OnGetLithograph);
            TweenPosition slide = tablet.gameObject.AddComponent<TweenPosition>();
            slide.from = tablet.transform.localPosition;
            slide.to = slide.from + Vector3.down;
            slide.enabled = tablet.IsColl = false;
            // The tablet becomes collidable only when the slide finishes, which is why the first
            // tap on it below takes nothing.
            slide.onFinished.Add(new EventDelegate(() => tablet.IsColl = true));
            s.UpTap("切れ端右(アイテム)", "切れ端", m.OnCombinationSnippet);
            foreach (string item in new[] { "ナイフ", "石版", "切れ端左", "切れ端" }) s.Up(item + "(アイテム)");
            return s;
        });
        UI.UIToolBar bar = StageScene.UI.ToolBar;
        Animator doorstate = door.GetComponent<Animator>();

        // Lets 0.1 seconds pass before any input.
        EngineHost.RunSeconds(0.1f);
        bar.OnLeft();
        StageScene.Tap("公園", "宝箱");
        StageScene.Tap("宝箱", "開ける");
        // Without the knife, tapping "開ける" is expected to leave the chest up screen and its open
        // event as they were.
        Assert.True(stage.UpScreen.GetUpObj("宝箱").IsActive && stage.UpScreen.GetUpObjEvent("宝箱", "開ける").IsActive);
        StageScene.Close();
        StageScene.Tap("公園", "樽");
        StageScene.Tap("樽", "ナイフ");
        StageScene.Close();
        StageScene.Tap("公園", "宝箱");
        StageScene.Tap("宝箱", "開ける");
        // With the knife held, the same tap uses it up.
        Assert.False(Session.GetBoolean("ナイフ(アイテム)"));
        // A zero-second wait on the second tap, since the test expects the slide to start from it.
        StageScene.Tap("宝箱", "開ける", 0f);
        StageScene.Tap("宝箱", "石版");
        Assert.False(Session.GetBoolean("石版(アイテム)"));
        // 0.3 seconds lets the slide finish so the tablet's collision is back on.
        EngineHost.RunSeconds(0.3f);
        StageScene.Tap("宝箱", "石版");
        Assert.True(Session.GetBoolean("石版(アイテム)"));
        StageScene.Close();

        bar.OnLeft();
        StageScene.Tap("野原", "フクロウ");
        StageScene.Tap("フクロウ", "切れ端");
        StageScene.Close();
        StageScene.Tap("野原", "切れ端");
        StageScene.Tap("切れ端右(アイテム)", "切れ端");
        Assert.True(Session.GetBoolean("切れ端(アイテム)"));
        // Joining the scrap removes both halves from the session.
        Assert.False(Session.GetBoolean("切れ端左(アイテム)") || Session.GetBoolean("切れ端右(アイテム)"));
        StageScene.Close();

        bar.OnLeft();
        StageScene.Tap("空の門", "脱出ドア");
        Assert.Equal("", doorstate.CurrentState);
        StageScene.Tap("空の門", "入力装置");
        // 18 presses, each character mapped to key "01" or "02".
        foreach (char key in "111111111112212121") StageScene.Tap("入力装置", "0" + key);
        EngineHost.RunSeconds(0.5f);
        // The up screen is expected closed after 0.5 seconds, and the door opens after one more
        // second.
        Assert.False(stage.UpScreen.IsUp);
        EngineHost.RunSeconds(1f);
        StageScene.Tap("空の門", "脱出ドア");
        Assert.Equal("開く", doorstate.CurrentState);
    }
}
