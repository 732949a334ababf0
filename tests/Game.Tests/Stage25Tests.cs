/*
 * Builds stage 25 by hand and plays it through to scene ED. Build supplies the stage's door tween,
 * ripple renderers and full-screen fog tween through EngineHost.SetField. It also gives every
 * fogged background a fog event and connects the book, mural, lever pedestal, box and gem stand to
 * GameStage25 handlers. The test clears the fog, sets the block in the mural, flips day and night,
 * enters the box code, takes the gem and places it. It then waits for scene ED, the clear flag and
 * the clearstage=25 request.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage25Tests : IClassFixture<GameServerFixture>
{
    private readonly GameServerFixture server;

    public Stage25Tests(GameServerFixture server) { this.server = server; }

    /// <summary>
    /// Every background that carries a fog event; the first is the gate's, which Gate itself
    /// creates, so Build skips it when adding backgrounds.
    /// </summary>
    private static readonly string[] Fogged = { "空の門", "荒野", "公園", "遺跡", "野原", "街道", "街", "空き家" };

    private static StageBuilder Build()
    {
        StageBuilder s = StageBuilder.Create<GameStage25>();
        var stage = (GameStage25)s.Manager;
        BgObjEvent door = s.Gate("浮島");
        TweenPosition opening = StageBuilder.Tween<TweenPosition>(door);
        opening.from = door.transform.localPosition;
        opening.to = door.transform.localPosition + Vector3.up;
        // The stage's door field gets a tween that raises the gate door one unit from where it
        // stands.
        EngineHost.SetField(stage, "door", opening);
        MeshRenderer ripple = StageScenes.Child("Ripple", door.gameObject).AddComponent<MeshRenderer>();
        ripple.material.color = Color.clear;
        EngineHost.SetField(stage, "ripples", new[] { ripple }.ToList());
        // alphaallfog gets an alpha tween on a new AllFog child of the stage root; the test later
        // expects that child to be switched off once the fog is gone.
        EngineHost.SetField(stage, "alphaallfog", StageBuilder.Tween<TweenAlpha>(StageScenes.Child("AllFog", s.Root).transform));
        var input = s.StoneInput<UpStoneInputButton>("入力装置", 8, false, "00");
        StageBuilder.SetEnum(input, "okenable", "OFF");
        StageBuilder.SetEnum(input, "addtype", "Add");
        // 街 and 空き家 are areas of their own; every other background belongs to 浮島.
        foreach (string bgtag in Fogged.Skip(1)) s.Background(bgtag == "街" || bgtag == "空き家" ? bgtag : "浮島", bgtag);
        foreach (string bgtag in Fogged) s.BgEvent(bgtag, "霧", new Vector2(-2f, 2f), stage.OnAllFog);
        s.BgEvent("野原", "本", Vector2.zero, stage.OnGetBook);
        s.BgEvent("遺跡", "壁画", Vector2.zero, s.Method<Bg03Method>().OnMural);
        s.BgEvent("荒野", "台座", Vector2.zero, stage.OnUpLever);
        s.BgEvent("公園", "箱", Vector2.zero, stage.OnUpBox);
        s.Reference<Mural>();
        foreach (string uptag in new[] { "本の中", "ブロックLAND(アイテム)", "ジェム(アイテム)", "壁画", "台座", "箱", "箱の中", "宝石台" }) s.Up(uptag);
        s.Up("緑の魔術書(アイテム)");
        s.UpEvent("緑の魔術書(アイテム)", "本", Vector2.zero, e => stage.OnUpBook());
        s.UpEvent("壁画", "昼", Vector2.zero).IsActive = false;
        s.UpEvent("壁画", "夜", Vector2.zero);
        s.UpEvent("壁画", "くぼみ", new Vector2(0f, -2f), e => stage.OnSetBlock());
        s.UpEvent("壁画", "ブロック", new Vector2(0f, -2f)).IsActive = false;
        StageBuilder.Tween<TweenRotation>(s.UpEvent("台座", "レバー", Vector2.zero, e => stage.OnLever())).to = new Vector3(0f, 0f, 30f);
        s.UpEvent("箱", "開ける", Vector2.zero, e => stage.OnUpStoneInput());
        s.UpEvent("箱", "閉める", Vector2.zero, e => stage.OnOverBox()).IsActive = false;
        s.UpEvent("箱の中", "昼", new Vector2(0f, 2f)).IsActive = false;
        s.UpEvent("箱の中", "夜", new Vector2(0f, 2f));
        s.UpEvent("箱の中", "ジェム", Vector2.zero, e => stage.OnGetGem());
        // The plate shares the gem's x and y and differs only by sitting at z -1; the test taps
        // the plate before the gem.
        s.UpEvent("箱の中", "プレート", Vector2.zero, e => stage.OnBoxPlate()).transform.localPosition = new Vector3(0f, 0f, -1f);
        s.UpEvent("宝石台", "台", new Vector2(0f, -2f), e => stage.OnSetGem());
        s.UpEvent("宝石台", "ジェム", Vector2.zero).IsActive = false;
        return s;
    }

    [Fact]
    public void FogBlockLeverBoxCodeAndTheGemOnItsStandLeadToTheEnding()
    {
        // Supplies the one text entry that the first fog tap opens in the text window.
        StageBuilder stage = StageScene.Load("Stage25", Build, StageScenes.Texts("ステージ25/霧があるとき/霧が深い"));
        EngineHost.RegisterScene("ED", () => new GameObject("ED"));
        UpScreenManager up = stage.UpScreen;
        EngineHost.Frames(3);
        StageScene.Tap("空の門", "霧");
        Assert.True(StageScene.UI.GetTextWindow.IsActive);
        StageScene.Tap("野原", "本");
        StageScene.Tap("緑の魔術書(アイテム)", "本");
        Assert.True(up.GetUpObj("本の中").IsActive);
        StageScene.Close();
        // After the book has been opened, a fog tap with a 2.5 s wait clears fog everywhere. Every
        // fog event goes inactive, AllFog is switched off, and BgObj.IsColl is false, as after an
        // EventLock is released.
        StageScene.Tap("野原", "霧", 2.5f);
        Assert.All(Fogged, bgtag => Assert.False(stage.BgObj.GetBgObjEvent(bgtag, "霧").IsActive));
        Assert.False(stage.Root.transform.Find("AllFog").gameObject.activeSelf);
        Assert.False(stage.BgObj.IsColl);

        StageScene.Tap("遺跡", "壁画");
        StageScene.Tap("壁画", "くぼみ");
        Assert.True(up.GetUpObjEvent("壁画", "ブロック").IsActive);
        StageScene.Close();
        StageScene.Tap("荒野", "台座");
        // Each lever pull flips day and night on both the mural and the box interior; the second
        // pull returns them to night before the box is opened.
        StageScene.Tap("台座", "レバー", 3.5f);
        Assert.True(up.GetUpObjEvent("壁画", "昼").IsActive && up.GetUpObjEvent("箱の中", "昼").IsActive);
        StageScene.Tap("台座", "レバー", 3.5f);
        Assert.True(up.GetUpObjEvent("壁画", "夜").IsActive && up.GetUpObjEvent("箱の中", "夜").IsActive);
        StageScene.Close();

        StageScene.Tap("公園", "箱");
        StageScene.Tap("箱", "開ける");
        // Fourteen two-digit keys are tapped on the box's code device, followed by 1.5 s before
        // the box is closed.
        foreach (string key in new[] { "03", "01", "06", "02", "04", "01", "07", "03", "01", "06", "02", "04", "01", "08" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(1.5f);
        StageScene.Tap("箱", "閉める");
        StageScene.Tap("箱の中", "プレート");
        StageScene.Tap("箱の中", "ジェム");
        StageScene.Close();
        // Tapping 入力装置 on the gate opens the 宝石台 close-up, whose 台 event takes the gem.
        StageScene.Tap("空の門", "入力装置");
        StageScene.Tap("宝石台", "台");
        Assert.True(up.GetUpObjEvent("宝石台", "ジェム").IsActive);
        // Placing the gem leads to scene ED within ten seconds. It also sets the stage's clear
        // flag in PlayerPrefs and sends a clearstage=25 request to the fixture server.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "ED", 10f));
        Assert.Equal(1, PlayerPrefs.GetInt("ステージ25_クリア"));
        Assert.Contains(server.Requests, line => line.Contains("clearstage=25"));
    }
}
