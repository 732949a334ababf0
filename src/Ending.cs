/*
 * Runs the epilogue scene's startup. It first waits for SceneMerge.LoadScenes, then finds the "UI
 * Root" object in the scene named "UI", takes the UIEnding under it and switches every toolbar
 * off. After that it releases the fade lock and waits until CameraFade is no longer active before
 * it shows the ending panel and starts its sequence.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Epilogue.
/// </summary>
public class Ending : MonoBehaviour
{
    /// <summary>
    /// Ed.
    /// </summary>
    private UIEnding ed = null;

    /// <summary>
    /// インスペクター実行.
    /// </summary>
    private IEnumerator Start()
    {
        yield return SceneMerge.LoadScenes();

        var ui_scene = SceneMerge.GetScene("UI");

        GameObject uiobj = ui_scene.GetRootGameObjects().Where(obj => obj.name == "UI Root").FirstOrDefault();

        if (uiobj != null)
        {
            UI.UIManager uimanager = uiobj.GetComponent<UI.UIManager>();
            if (uimanager != null)
            {
                ed = uimanager.GetComponentInChildren<UIEnding>();
                var toolbar = uimanager.GetComponentInChildren<UI.UIToolBar>();
                toolbar.IsToolBarActive(UI.ToolBarType.All, false);
            }
        }

        CameraFade.IsLoadingTextShow = true;
        CameraFade.IsFadeLock = false;
        yield return new WaitWhile(() => CameraFade.IsActive);

        // ed stays null when the root object or its UIManager is missing, and then no ending
        // sequence starts.
        if (ed != null)
        {
            ed.IsActive = true;
            ed.EventStart();
        }
    }

    /// <summary>
    /// Demo results.
    /// </summary>
    private void ResultShow()
    {
    }
}
