using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI Opening.
/// </summary>
public class UIOpening : MonoBehaviour
{
	/// <summary>
	/// Body.
	/// </summary>
	[SerializeField]
	private GameObject body = null;

	/// <summary>
	/// The next button.
	/// </summary>
	[SerializeField]
	private GameObject nextbutton = null;

	/// <summary>
	/// Pages.
	/// </summary>
	[SerializeField]
	private List<TweenAlpha> pages = null;

	/// <summary>
	/// Pagecount.
	/// </summary>
	private int pagecount = 0;

	/// <summary>
	/// bool.
	/// </summary>
	private bool isforward = false;

	/// <summary>
	/// bool.
	/// </summary>
	/// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
	public bool IsActive
	{
		set
		{
			body.SetActive(value);
		}
	}

	/// <summary>
	/// Events the start.
	/// </summary>
	public void EventStart()
	{
		for (int i = 0; i < pages.Count; i++)
		{
			pages[i].SetOnFinished(PageTweenFinish);
		}

		isforward = true;
		pages[pagecount].PlayForward();
	}

	/// <summary>
	/// Pages the tween finish.
	/// </summary>
	public void PageTweenFinish()
	{
		// 最後のページが消えたら最初のステージへ
		if (pagecount > pages.Count - 1)
		{
			CameraFade.IsFadeLock = true;
			CameraFade.Trans(1, "Stage1", 0.1f);
			return;
		}

		if (!isforward)
		{
			pages[pagecount - 1].SetActive(false);

			isforward = true;
			pages[pagecount].PlayForward();
		}
		else
		{
			nextbutton.SetActive(true);
		}
	}

	/// <summary>
	/// Ons the next.
	/// </summary>
	public void OnNext()
	{
		nextbutton.SetActive(false);
		isforward = false;
		pages[pagecount].PlayReverse();
		pagecount ++;
	}
}
