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
            foreach (string bg in new[] { "空の門", "野原", "公園" }) s.Background("浮島", bg);
            door = s.ExitGate("空の門");
            UpStoneInputButton input = s.StoneInput<UpStoneInputButton>("入力装置", 2);
            foreach (UpStoneButton stone in input.GetComponentsInChildren<UpStoneButton>(true)) stone.name = "0" + stone.name;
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
            s.UpTap("宝箱", "ロープ", m.OnRopeCut).transform.localPosition = lid.transform.localPosition + Vector3.back;
            tablet = s.UpTap("宝箱", "石版", m.OnGetLithograph);
            TweenPosition slide = tablet.gameObject.AddComponent<TweenPosition>();
            slide.from = tablet.transform.localPosition;
            slide.to = slide.from + Vector3.down;
            slide.enabled = tablet.IsColl = false;
            slide.onFinished.Add(new EventDelegate(() => tablet.IsColl = true));
            s.UpTap("切れ端右(アイテム)", "切れ端", m.OnCombinationSnippet);
            foreach (string item in new[] { "ナイフ", "石版", "切れ端左", "切れ端" }) s.Up(item + "(アイテム)");
            return s;
        });
        UI.UIToolBar bar = StageScene.UI.ToolBar;
        Animator doorstate = door.GetComponent<Animator>();

        bar.OnLeft();
        StageScene.TapBg("公園", "宝箱");
        StageScene.TapUp("宝箱", "開ける");
        Assert.True(stage.UpScreen.GetUpObjEvent("宝箱", "ロープ").IsActive);
        StageScene.CloseUp();
        StageScene.TapBg("公園", "樽");
        StageScene.TapUp("樽", "ナイフ");
        StageScene.CloseUp();
        StageScene.TapBg("公園", "宝箱");
        StageScene.TapUp("宝箱", "開ける");
        Assert.False(Session.GetBoolean("ナイフ(アイテム)"));
        StageScene.TapUp("宝箱", "開ける");
        StageScene.TapUp("宝箱", "石版");
        Assert.False(Session.GetBoolean("石版(アイテム)"));
        EngineHost.RunSeconds(0.3f);
        StageScene.TapUp("宝箱", "石版");
        Assert.True(Session.GetBoolean("石版(アイテム)"));
        StageScene.CloseUp();

        bar.OnLeft();
        StageScene.TapBg("野原", "フクロウ");
        StageScene.TapUp("フクロウ", "切れ端");
        StageScene.CloseUp();
        StageScene.TapBg("野原", "切れ端");
        StageScene.TapUp("切れ端右(アイテム)", "切れ端");
        Assert.True(Session.GetBoolean("切れ端(アイテム)"));
        Assert.False(Session.GetBoolean("切れ端左(アイテム)") || Session.GetBoolean("切れ端右(アイテム)"));
        StageScene.CloseUp();

        bar.OnLeft();
        StageScene.TapBg("空の門", "脱出ドア");
        Assert.Equal("", doorstate.CurrentState);
        StageScene.TapBg("空の門", "入力装置");
        foreach (string code in new[] { "111111111", "112212121" })
            foreach (char key in code) { StageScene.TapUp("入力装置", key.ToString()); EngineHost.RunSeconds(0.2f); }
        EngineHost.RunSeconds(0.5f);
        Assert.False(stage.UpScreen.IsUp);
        EngineHost.RunSeconds(1f);
        StageScene.TapBg("空の門", "脱出ドア");
        Assert.Equal("開く", doorstate.CurrentState);
    }
}
