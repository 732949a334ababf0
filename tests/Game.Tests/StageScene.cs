using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using EscapeSystem;
using UI;

/// <summary>
/// Runs a stage scene in a test: a fresh engine, scene "UI" (example/StageScenes.cs, with the AdManager of
/// AdManagerTests) and the stage scene made by the
/// given builder; the stage is loaded and run until its manager has finished its fade-in (IsInit).
/// Usage: <c>var stage = StageScene.Load("Stage5", () => { var s = StageBuilder.Create&lt;GameStage05&gt;(); ...; return s; });</c>
/// </summary>
public static class StageScene
{
    public static StageBuilder Stage { get; private set; }

    public static UIManager UI { get { return Stage.Manager.GetUIManager; } }

    public static StageBuilder Load(string scene, Func<StageBuilder> build, TextDataAsset texts = null, params string[] itemsprites)
    {
        EngineHost.Reset();
        EngineHost.RegisterScene("UI", () => { StageScenes.BuildUI(texts ?? StageScenes.Texts(), itemsprites); AdManagerTests.BuildAdManager(); });
        EngineHost.RegisterScene(scene, () => Stage = build());
        SceneManager.LoadScene(scene);
        EngineHost.Frame();
        if (!EngineHost.RunUntil(() => Stage.Manager.IsInit, 10f)) throw new InvalidOperationException(scene + " did not start");
        return Stage;
    }

    /// <summary>Taps a background object through the background camera.</summary>
    public static void Tap(BgObjEvent bgevent) { EngineHost.TapWorld(Stage.BgCamera, bgevent.transform.position); }

    /// <summary>Taps a close-up object through the close-up camera.</summary>
    public static void Tap(UpObjEvent upevent) { EngineHost.TapWorld(Stage.UpCamera, upevent.transform.position); }

    /// <summary>Taps the event <paramref name="eventtag"/> of close-up <paramref name="uptag"/> and runs a frame.</summary>
    public static void TapUp(string uptag, string eventtag) { Tap(Stage.UpScreen.GetUpObjEvent(uptag, eventtag)); EngineHost.Frame(); }

    /// <summary>Taps the event <paramref name="eventtag"/> of background <paramref name="bgtag"/> and runs a frame.</summary>
    public static void TapBg(string bgtag, string eventtag) { Tap(Stage.BgObj.GetBgObjEvent(bgtag, eventtag)); EngineHost.Frame(); }

    /// <summary>Taps the close-up screen's close button (閉じる).</summary>
    public static void CloseUp() { Tap(Stage.UpScreen.GetComponentsInChildren<UpObjEvent>().First(e => e.eventtag == "閉じる")); }
}
