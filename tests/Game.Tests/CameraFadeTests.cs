/*
 * Tests the static CameraFade driver against a fade object built in scene "A", with scene "B" as
 * the load target. IsFadeLock holds a fade at its covered point: a transition or fade-out does not
 * finish until the lock is released. The fade object is still found after the scene changes.
 */
using System;
using UnityEngine;
using Xunit;

public class CameraFadeTests
{
    private static CameraFade fade;

    private static void Load(string scene)
    {
        SceneManagerLoad(scene);
        EngineHost.Frame();
    }

    private static void SceneManagerLoad(string scene) { UnityEngine.SceneManagement.SceneManager.LoadScene(scene); }

    public CameraFadeTests()
    {
        EngineHost.Reset();
        EngineHost.RegisterScene("A", () => fade = StageScenes.BuildCameraFade());
        EngineHost.RegisterScene("B", () => new GameObject("B object"));
        Load("A");
    }

    [Fact]
    public void TransLoadsTheSceneAndUncoversOnlyAfterTheLockIsReleased()
    {
        // With the lock on, the scene still changes to B within two seconds, but the fade stays
        // active and the screen stays covered.
        CameraFade.IsFadeLock = true;
        CameraFade.Trans(0.5f, "B", 0.2f);
        Assert.True(CameraFade.IsActive);
        EngineHost.RunSeconds(2f);
        Assert.Equal("B", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("CameraFade"));
        Assert.True(CameraFade.IsActive);

        CameraFade.IsFadeLock = false;
        Assert.True(EngineHost.RunUntil(() => !CameraFade.IsActive, 2f));
        // Body is the covering object, and it is hidden once the fade has ended.
        Assert.False(fade.transform.Find("Body").gameObject.activeSelf);
    }

    [Fact]
    public void OneWayFadeOutWaitsForTheLockThenRunsItsAction()
    {
        bool done = false;
        CameraFade.IsFadeLock = true;
        CameraFade.Start(CameraFade.Mode.Out, 0.5f, "", () => done = true);
        EngineHost.RunSeconds(1f);
        Assert.False(done);
        CameraFade.IsFadeLock = false;
        EngineHost.RunSeconds(1f);
        Assert.True(done);
        Assert.False(CameraFade.IsActive);
    }

    [Fact]
    public void AFadeInWithNoSceneLeavesTheScreenCoveredUntilAFadeOut()
    {
        GameObject body = fade.transform.Find("Body").gameObject;
        // Here Mode.In is the direction that covers the screen: the fade ends with Body still
        // active, and only Mode.Out hides it.
        CameraFade.Start(CameraFade.Mode.In, 0.5f);
        EngineHost.RunSeconds(1f);
        Assert.False(CameraFade.IsActive);
        Assert.True(body.activeSelf);
        CameraFade.Start(CameraFade.Mode.Out, 0.5f);
        EngineHost.RunSeconds(1f);
        Assert.False(body.activeSelf);
    }
}
