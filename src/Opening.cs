/*
 * Runs the opening scene's startup the same way. It waits for SceneMerge.LoadScenes, finds the
 * UIOpening under "UI Root" in the "UI" scene and turns every toolbar off. It then clears the fade
 * lock and waits for the fade to finish before it shows the opening panel and starts its event.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Opening.
/// </summary>
public class Opening : MonoBehaviour
{
	/// <summary>
	/// Op.
	/// </summary>
	private UIOpening op = null;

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
				op = uimanager.GetComponentInChildren<UIOpening>();
				var toolbar = uimanager.GetComponentInChildren<UI.UIToolBar>();
				toolbar.IsToolBarActive(UI.ToolBarType.All, false);
			}
		}

		CameraFade.IsLoadingTextShow = true;
		CameraFade.IsFadeLock = false;
		yield return new WaitWhile(() => CameraFade.IsActive);

		// op stays null if the UI root or its manager is not found, and that skips the opening.
		if (op != null)
		{
			op.IsActive = true;
			op.EventStart();
		}
	}
}
