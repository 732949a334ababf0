using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using EscapeSystem;
using UI;

public class StageManagerTests : IClassFixture<GameServerFixture>
{
    private readonly GameServerFixture server;

    public StageManagerTests(GameServerFixture server)
    {
        this.server = server;
    }

    [Fact]
    public void EventLockLocksEveryInputLayerAndUnlocksIt()
    {
        StageBuilder stage = StageScene.Load("Stage1", StageScenes.BuildStage1);
        UIManager ui = StageScene.UI;
        stage.Manager.GetItem.ItemGet("item_02_torch", "草");
        stage.Manager.UpScreenClose();

        stage.Manager.EventLock(ToolBarType.All, true);
        Assert.True(stage.BgObj.IsColl);
        Assert.True(stage.UpScreen.IsColl);
        Assert.True(ui.GetTextWindow.IsLock);
        Assert.False(ui.ToolBar.transform.Find("Left").gameObject.activeSelf);
        Assert.False(ui.ToolBar.transform.Find("BottomBar").gameObject.activeSelf);
        ui.ToolBar.OnItem(0);
        Assert.False(stage.UpScreen.IsUp);

        stage.Manager.EventLock(ToolBarType.All, false);
        Assert.False(stage.BgObj.IsColl || stage.UpScreen.IsColl || ui.GetTextWindow.IsLock);
        Assert.True(ui.ToolBar.transform.Find("Left").gameObject.activeSelf);
        ui.ToolBar.OnItem(0);
        Assert.True(stage.UpScreen.IsUp);

        stage.Manager.EventLock(ToolBarType.Bottom, true);
        Assert.False(stage.BgObj.IsColl);
        Assert.True(ui.ToolBar.transform.Find("Left").gameObject.activeSelf);
        Assert.False(ui.ToolBar.transform.Find("BottomBar").gameObject.activeSelf);
    }

    [Fact]
    public void ToolbarMovesRoundTheLocationAndTheGateShowsTheDoorFireOnceCleared()
    {
        StageBuilder stage = StageScene.Load("Stage1", StageScenes.BuildStage1);
        UIToolBar toolbar = StageScene.UI.ToolBar;
        GameObject fire = stage.GetBackground("空の門").transform.Find("DoorFire").gameObject;

        toolbar.OnLeft();
        Assert.True(stage.GetBackground("公園").activeSelf);
        Assert.False(stage.GetBackground("空の門").activeSelf);
        toolbar.OnRight();
        Assert.Equal("浮島の空の門", stage.BgObj.GetBgName);
        Assert.False(stage.Manager.GetBgEffect.IsDoorFire);

        EngineHost.SetField(stage.Manager, "<IsCleared>k__BackingField", true);
        toolbar.OnRight();
        Assert.True(stage.GetBackground("野原").activeSelf);
        Assert.False(fire.activeSelf);
        toolbar.OnLeft();
        Assert.True(stage.Manager.GetBgEffect.IsDoorFire);
        Assert.True(fire.activeSelf);
    }

    [Fact]
    public void TheTextWindowShowsItsLinesOnTheSendButtonOrAfterTheWait()
    {
        TextDataAsset texts = StageScenes.Texts("共通/テスト/少女：一行目/二行目");
        StageBuilder stage = StageScene.Load("Stage1", StageScenes.BuildStage1, texts);
        UITextWindow window = StageScene.UI.GetTextWindow;
        UILabel text = window.GetComponentsInChildren<UILabel>(true).First(l => l.name == "Text");

        Coroutine shown = stage.Manager.TextWindowShow("共通", "テスト");
        Assert.Equal("一行目", text.text);
        Assert.Equal("少女", window.GetComponentsInChildren<UILabel>(true).First(l => l.name == "Name").text);
        window.IsLock = true;
        window.OnSendButton();
        EngineHost.Frame();
        Assert.Equal("一行目", text.text);
        window.IsLock = false;
        window.OnSendButton();
        EngineHost.Frame();
        Assert.Equal("二行目", text.text);
        window.OnSendButton();
        EngineHost.Frame();
        Assert.False(window.IsActive);

        stage.Manager.TextWindowShow("共通", "テスト", 0.5f);
        EngineHost.RunSeconds(0.6f);
        Assert.Equal("二行目", text.text);
        EngineHost.RunSeconds(0.5f);
        Assert.False(window.IsActive);

        stage.Manager.TextWindowShow("共通", "テスト", false);
        window.OnSendButton();
        EngineHost.RunSeconds(1f);
        Assert.Equal("一行目", text.text);
        window.OnClose();
        Assert.False(window.IsActive);
    }

    [Fact]
    public void BannersShowAfterTheFadeAndAResumeAfterAPauseShowsOneFullScreenAd()
    {
        StageScene.Load("Stage1", StageScenes.BuildStage1);
        AdManager ads = AdManager.Instance;
        Assert.True(ads.transform.Find("NendAdBanner00").GetComponent<NendUnityPlugin.AD.NendAdBanner>().IsShown);
        NendUnityPlugin.AD.NendAdInterstitial interstitial = ads.GetComponentInChildren<NendUnityPlugin.AD.NendAdInterstitial>();

        EngineHost.Resume();
        Assert.Equal(0, interstitial.ShownCount);
        EngineHost.Pause();
        EngineHost.Pause();
        EngineHost.Resume();
        EngineHost.Resume();
        Assert.Equal(1, interstitial.ShownCount);
    }
}
