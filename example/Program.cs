// The start: does what Unity does for the game's scripts. It registers the scenes it runs, loads the title, runs
// frames (the game's log lines print as they come), presses Game Start, plays the opening with its next button, taps
// stage 1's exit door, presses the clear screen's buttons and runs until the second stage has faded in.
// Requests go to GAME_SERVER (see run.sh), where the server stand-in prints what arrives.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using EscapeSystem;

public static class Program
{
    public static int Main()
    {
        HomeScene.Register();
        MenuScenes.Register();
        StageScenes.Register();

        SceneManager.LoadScene("Home");
        EngineHost.Frame();
        Home home = UnityEngine.Object.FindObjectOfType<Home>();
        GameObject title = home.transform.Find("Title").gameObject;
        if (!EngineHost.RunUntil(() => title.activeSelf && !CameraFade.IsActive, 30f)) return Fail("the title did not show");
        Console.WriteLine("== Title shown");
        EngineHost.RunSeconds(1f);

        Console.WriteLine("== Game Start");
        home.GameStart();
        if (!EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "OP", 30f)) return Fail("scene OP was not loaded");
        Console.WriteLine("== Scene OP loaded");

        UIOpening opening = null;
        if (!EngineHost.RunUntil(() => (opening = UnityEngine.Object.FindObjectOfType<UIOpening>()) != null, 5f)) return Fail("scene UI was not merged");
        GameObject next = opening.transform.Find("Body/NextButton").gameObject;
        for (int page = 1; page <= MenuScenes.OpeningPages; page++)
        {
            if (!EngineHost.RunUntil(() => next.activeSelf, 30f)) return Fail("page " + page + " of the opening did not show");
            Console.WriteLine("== Opening page " + page + ": Next");
            opening.OnNext();
        }
        if (!EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Stage1", 30f)) return Fail("scene Stage1 was not loaded");
        Console.WriteLine("== Scene Stage1 loaded");
        BaseGameManager stage = UnityEngine.Object.FindObjectOfType<BaseGameManager>();
        if (!EngineHost.RunUntil(() => stage.IsInit && !CameraFade.IsActive, 30f)) return Fail("stage 1 did not start");
        Console.WriteLine("== Stage 1 started: the exit door");
        BgObjEvent door = stage.GetComponentInChildren<EscapeSystem.BgObjManager>(true).GetBgObjEvent("空の門", "脱出ドア");
        EngineHost.TapWorld(stage.GetCameraCon.GetBgCamera.GetComponent<Camera>(), door.transform.position);
        UI.UIStageClear clear = UnityEngine.Object.FindObjectOfType<UI.UIStageClear>();
        Collider2D button = clear.transform.Find("Panel/ClearFade/ClearButton").GetComponent<Collider2D>();
        if (!EngineHost.RunUntil(() => clear.IsFadeScreen && button.enabled, 30f)) return Fail("the door did not hand over to the clear screen");
        Console.WriteLine("== Clear button");
        clear.OnClearButton();
        if (!EngineHost.RunUntil(() => clear.IsClearScreen, 30f)) return Fail("the clear screen did not show");
        Console.WriteLine("== Stage clear: Next");
        clear.OnNext();
        if (!EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Stage2", 30f)) return Fail("scene Stage2 was not loaded");
        stage = UnityEngine.Object.FindObjectOfType<BaseGameManager>();
        if (!EngineHost.RunUntil(() => stage.IsInit && !CameraFade.IsActive, 30f)) return Fail("stage 2 did not start");
        Console.WriteLine("== Stage 2 started");
        return 0;
    }

    private static int Fail(string what)
    {
        Console.WriteLine("== Failed: " + what);
        return 1;
    }
}
