using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using EscapeSystem;
using UI;

/// <summary>
/// Runs a stage scene in a test: a fresh engine, scene "UI" (example/StageScenes.cs) and the stage scene made by the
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
        Session.AllDelete(); // a fresh play: no item flags left by an earlier test's stage
        EngineHost.RegisterScene("UI", () => StageScenes.BuildUI(texts ?? StageScenes.Texts(), itemsprites));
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

    /// <summary>
    /// Taps event <paramref name="eventtag"/> of close-up <paramref name="place"/> while one is shown, else of background
    /// <paramref name="place"/> (moving there first with the toolbar's right button), then runs <paramref name="seconds"/>.
    /// </summary>
    public static void Tap(string place, string eventtag, float seconds = 0.2f)
    {
        if (Stage.UpScreen.IsUp) Tap(Stage.UpScreen.GetUpObjEvent(place, eventtag));
        else
        {
            for (int i = 0; i < 10 && !Stage.GetBackground(place).activeSelf; i++) UI.ToolBar.OnRight();
            Tap(Stage.BgObj.GetBgObjEvent(place, eventtag));
        }
        EngineHost.RunSeconds(seconds);
    }

    /// <summary>Taps the close-up's close button.</summary>
    public static void Close() { Tap(Stage.UpScreen.transform.Find("閉じる").GetComponent<UpObjEvent>()); }
}
