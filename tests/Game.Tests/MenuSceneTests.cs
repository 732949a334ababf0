/*
 * Tests the opening, stage select and ending menu scenes by entering each through a locked
 * CameraFade transition. It checks the fade lock, the toolbar, the page and board buttons, and
 * which scene ends up active. The constructor resets EngineHost and registers the menu scenes, a
 * built UI scene and three stage scenes whose builders only count loads in stages. That count lets
 * a test prove exactly one stage was entered.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuSceneTests : IClassFixture<GameServerFixture>
{
    /// <summary>
    /// Each test gets a fresh instance, so the count starts at 0.
    /// </summary>
    private int stages;

    public MenuSceneTests(GameServerFixture server)
    {
        EngineHost.Reset();
        MenuScenes.Register();
        EngineHost.RegisterScene("UI", () => StageScenes.BuildUI(StageScenes.Texts()));
        foreach (string stage in new[] { "Stage1", "Stage2", "Stage3" }) EngineHost.RegisterScene(stage, () => stages++);
    }

    /// <summary>Goes to the scene as the game does: from a scene holding the CameraFade, a transition with the lock.</summary>
    private static void Load(string scene)
    {
        // Trans needs a CameraFade in the current scene, so a scene holding one is loaded and
        // given a frame first.
        EngineHost.RegisterScene("Boot", () => StageScenes.BuildCameraFade());
        SceneManager.LoadScene("Boot");
        EngineHost.Frame();
        // The lock is set before the transition, so each test can check that the target scene
        // releases it (IsFadeLock false after arrival).
        CameraFade.IsFadeLock = true;
        CameraFade.Trans(0.25f, scene);
        // This allows 2 s of engine time for a 0.25 s transition.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == scene, 2f));
    }

    /// <summary>
    /// The Body child stays active while the fade covers the screen.
    /// </summary>
    private static GameObject Cover { get { return GameObject.Find("CameraFade").transform.Find("Body").gameObject; } }

    private static GameObject Find(string path) { return GameObject.Find("UI Root").transform.Find(path).gameObject; }

    /// <summary>
    /// The alpha must be exactly 1, so this is true only once a fade-in has fully finished.
    /// </summary>
    private static bool Shown(string path) { return Find(path).GetComponent<UI2DSprite>().alpha == 1f; }

    /// <summary>Waits for the next button and presses it.</summary>
    private static void Next(string ui, System.Action onnext)
    {
        // The next button appears only after the page animation, so each press first waits up to 5
        // s for it.
        Assert.True(EngineHost.RunUntil(() => Find(ui + "/Body/NextButton").activeSelf, 5f));
        onnext();
    }

    [Fact]
    public void TheOpeningHidesTheToolbarShowsItsPagesAndGoesOnToTheFirstStageWithTheLock()
    {
        Load("OP");
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("UI Root") != null, 1f));
        Assert.False(CameraFade.IsFadeLock);
        Assert.False(Find("ToolBar/Left").activeSelf || Find("ToolBar/BottomBar").activeSelf);
        Assert.True(EngineHost.RunUntil(() => Find("Opening/Body/Page0").GetComponent<TweenAlpha>().enabled, 3f));
        Assert.False(Cover.activeSelf);
        UIOpening opening = Object.FindObjectOfType<UIOpening>();
        // Each press of Next leaves the page with that index fully shown; after the last page the
        // opening moves on to Stage1 by itself.
        for (int page = 0; page < MenuScenes.OpeningPages; page++)
        {
            Next("Opening", opening.OnNext);
            Assert.True(Shown("Opening/Body/Page" + page));
        }
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Stage1", 5f));
        Assert.Equal(1, stages);
        // Entering a stage leaves the lock set and the fade running, unlike arriving at a menu
        // scene.
        Assert.True(CameraFade.IsFadeLock && CameraFade.IsActive);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    public void SelectStartsAnUnlockedStageAndRefusesALockedOne(int stage)
    {
        // Only stage 3 is marked unlocked, so stage 2 is refused. Stage 1 starts here with no mark
        // set.
        PlayerPrefs.SetInt("ステージ3_解放", 1);
        Load("Select");
        Assert.False(CameraFade.IsFadeLock);
        StageSelect select = Object.FindObjectOfType<StageSelect>();

        select.OnStage(2);
        // Two seconds with no scene change and no active fade show that the refusal started
        // nothing.
        EngineHost.RunSeconds(2f);
        Assert.Equal("Select", SceneManager.GetActiveScene().name);
        Assert.False(CameraFade.IsActive);

        select.OnStage(stage);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Stage" + stage, 3f));
        Assert.Equal(1, stages);
        Assert.True(CameraFade.IsFadeLock && CameraFade.IsActive);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheEndingPlaysItsPagesAndBoardsThenGoesBackToTheTitle(bool yes)
    {
        HomeScene.Register();
        PlayerPrefs.SetString("reviewurl", "market://details?id=review");
        // The list is cleared so the assertions see only what this test opened.
        Application.openedURLs.Clear();
        Load("ED");
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("UI Root") != null, 1f));
        Assert.False(Find("ToolBar/Left").activeSelf);
        UIEnding ending = Object.FindObjectOfType<UIEnding>();
        for (int page = 0; page < MenuScenes.EndingPages; page++) Next("Ending", ending.OnNext);

        // The close collider is taken now so that it can be checked on the frame Board3 appears
        // and on the frame after.
        Collider2D close = Find("Ending/Body/Question/Board3/Close").GetComponent<Collider2D>();
        Assert.True(EngineHost.RunUntil(() => Find("Ending/Body/Question/Board0/Yes").GetComponent<Collider2D>().enabled, 10f));
        Assert.True(Shown("Ending/Body/Bg"));
        if (yes)
        {
            // Yes leads to Board1, where OnReview opens the stored review address; No leads to
            // Board2, where OnMail opens nothing.
            ending.OnQuestion1Yes();
            Assert.True(Find("Ending/Body/Question/Board1").activeSelf);
            EngineHost.Frame();
            ending.OnReview();
            Assert.Equal(new[] { "market://details?id=review" }, Application.openedURLs);
        }
        else
        {
            ending.OnQuestion1No();
            Assert.True(Find("Ending/Body/Question/Board2").activeSelf);
            EngineHost.Frame();
            ending.OnMail();
            Assert.Empty(Application.openedURLs);
        }
        // Whichever path is taken, the first three boards are gone and Board3 is shown.
        Assert.False(Find("Ending/Body/Question/Board0").activeSelf || Find("Ending/Body/Question/Board1").activeSelf || Find("Ending/Body/Question/Board2").activeSelf);
        Assert.True(Find("Ending/Body/Question/Board3").activeSelf);
        // The close collider is off on the frame Board3 appears and is on one frame later.
        Assert.False(close.enabled);
        EngineHost.Frame();
        Assert.True(close.enabled);

        // Closing hides the whole Question group and fades in the Result.
        ending.QuestionClose();
        Assert.True(EngineHost.RunUntil(() => Shown("Ending/Body/Result"), 3f));
        Assert.False(Find("Ending/Body/Question").activeSelf);
        ending.OnTitle();
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 3f));
        Home home = Object.FindObjectOfType<Home>();
        // Home was registered at the start of the test, so OnTitle can reach it; the title must
        // show and the fade must end.
        Assert.True(EngineHost.RunUntil(() => home.transform.Find("Title").gameObject.activeSelf && !CameraFade.IsActive, 5f));
        Assert.False(Cover.activeSelf);

        // A new game at once: its transition covers the screen until the opening releases the lock.
        home.GameStart();
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "OP", 3f));
        Assert.True(CameraFade.IsActive && Cover.activeSelf);
    }
}
