// The start: does what Unity does for the game's scripts. It registers the scenes it runs, loads the title, runs
// frames (the game's log lines print as they come), presses Game Start and runs until the opening's scene is loaded.
// Requests go to GAME_SERVER (see run.sh), where the server stand-in prints what arrives.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        HomeScene.Register();
        // The opening's objects come with its own issue; until then scene "OP" is empty.
        if (!EngineHost.HasScene("OP")) EngineHost.RegisterScene("OP", () => { });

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
        return 0;
    }

    private static int Fail(string what)
    {
        Console.WriteLine("== Failed: " + what);
        return 1;
    }
}
