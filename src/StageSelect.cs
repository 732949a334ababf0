using System.Collections;
using UnityEngine;

/// <summary>
/// Stage select.
/// </summary>
public class StageSelect : MonoBehaviour
{
	/// <summary>
	/// bool.
	/// </summary>
	private bool istap = false;

	/// <summary>
	/// インスペクター実行.
	/// </summary>
	private void Start()
	{
		CameraFade.IsLoadingTextShow = true;
		CameraFade.IsFadeLock = false;
	}

	/// <summary>
	/// ステージボタン. ステージ1と、クリア画面で解放されたステージだけ始まる.
	/// </summary>
	public void OnStage(int stageid)
	{
		if (CameraFade.IsActive || istap || !IsRelease(stageid))
		{
			return;
		}

		istap = true;

		StartCoroutine(OnButton(PublicMethod.StringBuild("Stage", stageid)));
	}

	/// <summary>
	/// Is the release.
	/// </summary>
	private bool IsRelease(int stageid)
	{
		return stageid == 1 || PlayerPrefs.GetInt(PublicMethod.StringBuild("ステージ", stageid, "_解放")) == 1;
	}

	/// <summary>
	/// Ons the button.
	/// </summary>
	private IEnumerator OnButton(string scenename)
	{
		AudioObject audio = AudioController.Play("UI_Btn");
		yield return new WaitForSeconds(audio != null ? audio.clipLength : 0.2f);
		CameraFade.IsFadeLock = true;

		yield return CameraFade.Trans(Constans.FadeInterval, scenename);
	}
}
