using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Merges the shared "UI" scene beside the current scene.
/// </summary>
public static class SceneMerge
{
    private const string UIScene = "UI";

    /// <summary>
    /// Loads "UI" additively, once, and waits until it is there.
    /// </summary>
    public static IEnumerator LoadScenes()
    {
        if (!SceneManager.GetSceneByName(UIScene).isLoaded)
        {
            yield return SceneManager.LoadSceneAsync(UIScene, LoadSceneMode.Additive);
        }
    }

    public static Scene GetScene(string name)
    {
        return SceneManager.GetSceneByName(name);
    }

    /// <summary>
    /// The stage scene's name; the merged UI scene never becomes the active scene.
    /// </summary>
    public static string GetActiveSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// "Stage{N+1}" in scene "StageN".
    /// </summary>
    public static string NextStageSceneName()
    {
        Match match = Regex.Match(GetActiveSceneName(), @"^(\D*)(\d+)$");
        return match.Groups[1].Value + (int.Parse(match.Groups[2].Value) + 1);
    }
}
