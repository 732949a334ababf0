/*
 * Shows download progress as an image fill; ProgressEnd shows it full for one frame, then hides
 * it, and callers can yield on the returned Coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// ダウンロードプログレスバー
/// </summary>
public class DLProgressBar : MonoBehaviour
{
	[SerializeField]	// バー全体
	private GameObject body = null;

	[SerializeField]	// 進捗を示すバー
	private Image bar = null;

	/// <summary>表示切替: 表示するとバーは空から</summary>
	public bool IsActive
	{
		set
		{
			body.SetActive(value);
			if (value)
				bar.fillAmount = 0f;
		}
	}

	/// <summary>index番目まで読み込んだ進捗を表示</summary>
	public void ProgressUpdate(int index, int max)
	{
		// index is zero-based, so index 1 of max 4 fills 2/4 = 0.5 and the last index fills 1.
		bar.fillAmount = (float)(index + 1) / max;
	}

	/// <summary>バーを満たしてから閉じる</summary>
	public Coroutine ProgressEnd()
	{
		return StartCoroutine(IProgressEnd());
	}

	IEnumerator IProgressEnd()
	{
		bar.fillAmount = 1f;
		yield return null;
		IsActive = false;
	}
}
