// The host's side of scenes "OP", "Select" and "ED", and of the opening and ending UI that scene "UI" holds under
// "UI Root": it makes the objects that the scene files would hold, with the names and serialized fields that the
// game's code looks up (scene files are not written). Each of the three scenes holds the CameraFade object, as the
// title and stage scenes do. The example program registers these scenes; tests/Game.Tests compiles this file too.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MenuScenes
{
    public const int OpeningPages = 3;
    public const int EndingPages = 2;

    /// <summary>Registers scenes "OP" (Opening), "Select" (StageSelect) and "ED" (Ending).</summary>
    public static void Register()
    {
        EngineHost.RegisterScene("OP", () => Build<Opening>("Opening"));
        EngineHost.RegisterScene("Select", () => Build<StageSelect>("StageSelect"));
        EngineHost.RegisterScene("ED", () => Build<Ending>("Ending"));
    }

    private static T Build<T>(string name) where T : Component
    {
        StageScenes.BuildCameraFade();
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// The opening and the ending under UI Root, each with a hidden body: pages that fade in and out and the next
    /// button; the ending also has the background, the question board (boards 0 to 3 with their buttons) and the
    /// result with the title button.
    /// </summary>
    public static void BuildUI(GameObject root)
    {
        UIOpening opening = StageScenes.Child("Opening", root).AddComponent<UIOpening>();
        GameObject body = StageScenes.Child("Body", opening.gameObject, false);
        EngineHost.SetField(opening, "body", body);
        EngineHost.SetField(opening, "nextbutton", StageScenes.Child("NextButton", body, false));
        EngineHost.SetField(opening, "pages", Enumerable.Range(0, OpeningPages).Select(i => Fade("Page" + i, body)).ToList());

        UIEnding ending = StageScenes.Child("Ending", root).AddComponent<UIEnding>();
        body = StageScenes.Child("Body", ending.gameObject, false);
        EngineHost.SetField(ending, "body", body);
        EngineHost.SetField(ending, "nextbutton", StageScenes.Child("NextButton", body, false));
        EngineHost.SetField(ending, "pages", Enumerable.Range(0, EndingPages).Select(i => Fade("Page" + i, body)).ToList());
        TweenAlpha bg = Fade("Bg", body);
        bg.onFinished.Add(new EventDelegate(ending.BgTweenFinish));
        EngineHost.SetField(ending, "bg", bg);

        GameObject questionobj = StageScenes.Child("Question", body);
        questionobj.transform.localScale = Vector3.zero;
        TweenScale question = questionobj.AddComponent<TweenScale>();
        question.from = Vector3.zero;
        question.duration = 0.5f;
        question.enabled = false;
        EngineHost.SetField(ending, "question", question);
        var buttons = new List<Collider2D>();
        string[][] boards = { new[] { "Yes", "No" }, new[] { "Review", "No" }, new[] { "Mail", "No" }, new[] { "Close" } };
        var questions = new List<GameObject>();
        for (int i = 0; i < boards.Length; i++)
        {
            GameObject board = StageScenes.Child("Board" + i, questionobj, i == 0);
            buttons.AddRange(boards[i].Select(name => StageScenes.Child(name, board).AddComponent<BoxCollider2D>()));
            questions.Add(board);
        }
        EngineHost.SetField(ending, "questions", questions);
        TweenAlpha result = Fade("Result", body);
        buttons.Add(StageScenes.Child("Title", result.gameObject).AddComponent<BoxCollider2D>());
        EngineHost.SetField(ending, "buttons", buttons);
        EngineHost.SetField(ending, "result", result);
    }

    /// <summary>A transparent sprite whose alpha tween (0 to 1 in 1 s) waits to be played.</summary>
    private static TweenAlpha Fade(string name, GameObject parent)
    {
        GameObject obj = StageScenes.Child(name, parent);
        obj.AddComponent<UI2DSprite>().alpha = 0f;
        TweenAlpha tween = obj.AddComponent<TweenAlpha>();
        tween.from = 0f;
        tween.enabled = false;
        return tween;
    }
}
