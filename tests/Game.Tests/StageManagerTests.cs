/*
 * Exercises the shared stage machinery on stage 1 as StageScenes builds it: clearing and moving
 * on, EventLock, toolbar moves and the gate's door fire, the text window, ads, and the clear
 * screen's buttons. Each test loads a fresh stage through StageScene.Load and drives the manager,
 * UI and ad objects directly. It then checks PlayerPrefs, scene changes and the requests the
 * fixture server records.
 */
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
    public void Stage1RunsFromStartToTheClearScreenAndNext()
    {
        StageBuilder stage = StageScene.Load("Stage1", StageScenes.BuildStage1);
        EngineHost.RegisterScene("Stage2", () => new GameObject("Stage2"));
        Assert.True(stage.Manager.GetCameraCon.GetBgCamera.IsImageEffect);
        Assert.True(stage.BgObj.GetBg("浮島", "空の門").activeSelf);

        // Tapping the escape door clears stage 1 and the clear UI fades in. A second later its
        // button brings up the clear screen, by which time stage 2 is unlocked, stage 1 is marked
        // cleared and clearstage=1 has been sent.
        StageScene.Tap(stage.BgObj.GetBgObjEvent("空の門", "脱出ドア"));
        UIStageClear clear = StageScene.UI.GetComponentInChildren<UIStageClear>(true);
        Assert.True(EngineHost.RunUntil(() => clear.IsFadeScreen, 3f));
        EngineHost.RunSeconds(1f);
        clear.OnClearButton();
        Assert.True(EngineHost.RunUntil(() => clear.IsClearScreen, 3f));
        Assert.Equal(1, PlayerPrefs.GetInt("ステージ2_解放"));
        Assert.Equal(1, PlayerPrefs.GetInt("ステージ1_クリア"));
        Assert.Contains(server.Requests, line => line.Contains("clearstage=1"));
        // On the clear screen the rectangle ad shows and the banner is hidden; OnNext hides the
        // rectangle again before Stage2 loads.
        Transform ads = AdManager.Instance.transform;
        Assert.True(ads.Find("NendAdRectangle00").GetComponent<NendUnityPlugin.AD.NendAdBanner>().IsShown);
        Assert.False(ads.Find("NendAdBanner00").GetComponent<NendUnityPlugin.AD.NendAdBanner>().IsShown);

        clear.OnNext();
        Assert.False(ads.Find("NendAdRectangle00").GetComponent<NendUnityPlugin.AD.NendAdBanner>().IsShown);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Stage2", 5f));
    }

    [Fact]
    public void EventLockLocksEveryInputLayerAndUnlocksIt()
    {
        StageBuilder stage = StageScene.Load("Stage1", StageScenes.BuildStage1);
        UIManager ui = StageScene.UI;
        // Gives the torch so the toolbar has an item in slot 0, and closes the close-up so that
        // IsUp below reflects only the OnItem calls.
        stage.Manager.GetItem.ItemGet("item_02_torch", "草");
        stage.Manager.UpScreenClose();

        // Locking All sets IsColl on both the background and close-up layers, locks the text
        // window and hides both toolbar parts, and an item tap then opens nothing. Unlocking
        // reverses all of it, after which the same item tap opens the close-up.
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

        // A Bottom lock hides only BottomBar; background taps and the left side stay available.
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

        // From 空の門, left goes to 公園 and right goes to 野原. The displayed name joins area and
        // background, as in 浮島の空の門.
        toolbar.OnLeft();
        Assert.True(stage.GetBackground("公園").activeSelf);
        Assert.False(stage.GetBackground("空の門").activeSelf);
        toolbar.OnRight();
        Assert.Equal("浮島の空の門", stage.BgObj.GetBgName);
        Assert.False(stage.Manager.GetBgEffect.IsDoorFire);

        // Marks the stage cleared by writing the field behind IsCleared directly. The door fire
        // then appears when the gate is entered, not while the player is elsewhere.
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
        // Text 共通/テスト, with speaker 少女 and two lines, matching the Name and Text labels asserted
        // below.
        TextDataAsset texts = StageScenes.Texts("共通/テスト/少女：一行目/二行目");
        StageBuilder stage = StageScene.Load("Stage1", StageScenes.BuildStage1, texts);
        UITextWindow window = StageScene.UI.GetTextWindow;
        UILabel text = window.GetComponentsInChildren<UILabel>(true).First(l => l.name == "Text");

        Coroutine shown = stage.Manager.TextWindowShow("共通", "テスト");
        Assert.Equal("一行目", text.text);
        Assert.Equal("少女", window.GetComponentsInChildren<UILabel>(true).First(l => l.name == "Name").text);
        // A locked window ignores the send button. Unlocked, each press advances one line, and the
        // press after the last line closes the window.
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

        // With a wait of 0.5 s the lines advance by themselves: at 0.6 s the second line shows,
        // and 0.5 s later the window is closed.
        stage.Manager.TextWindowShow("共通", "テスト", 0.5f);
        EngineHost.RunSeconds(0.6f);
        Assert.Equal("二行目", text.text);
        EngineHost.RunSeconds(0.5f);
        Assert.False(window.IsActive);

        // With false, neither the send button nor a second's wait moves past the first line; only
        // OnClose ends it.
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
        // The bottom banner is shown once the stage has loaded. A Resume with no Pause before it
        // shows no interstitial, and two Pauses followed by two Resumes show exactly one.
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

    [Theory]
    [InlineData("OnHome", "Home")]
    [InlineData("OnSelect", "Select")]
    [InlineData("OnRetry", "Stage1")]
    public void TheClearScreenButtonsGoHomeToSelectOrRetry(string button, string scene)
    {
        StageBuilder stage = StageScene.Load("Stage1", StageScenes.BuildStage1);
        EngineHost.RegisterScene(scene, () => new GameObject(scene));
        UIStageClear clear = StageScene.UI.GetComponentInChildren<UIStageClear>(true);
        StageScene.Tap(stage.BgObj.GetBgObjEvent("空の門", "脱出ドア"));
        // The test waits two seconds after the door tap, then 1.5 s after the clear button, so the
        // clear screen is up before its buttons are pressed.
        EngineHost.RunSeconds(2f);
        clear.OnClearButton();
        EngineHost.RunSeconds(1.5f);

        // Invokes the chosen button by name, then OnNext. The button's scene must load, and
        // Stage2, which OnNext alone would load, must never appear.
        typeof(UIStageClear).GetMethod(button).Invoke(clear, null);
        clear.OnNext();
        Assert.True(EngineHost.RunUntil(() => GameObject.Find(scene) != null, 5f));
        Assert.Null(GameObject.Find("Stage2"));
    }
}
