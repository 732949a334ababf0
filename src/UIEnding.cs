using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIE nding.
/// </summary>
public class UIEnding : MonoBehaviour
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
	/// Bg.
	/// </summary>
	[SerializeField]
	private TweenAlpha bg = null;

	/// <summary>
	/// Question.
	/// </summary>
	[SerializeField]
	private TweenScale question = null;

	/// <summary>
	/// 質問ボード.
	/// </summary>
	[SerializeField]
	private List<GameObject> questions = null;

	/// <summary>
	/// Buttons.
	/// </summary>
	[SerializeField]
	private List<Collider2D> buttons = null;

	/// <summary>
	/// Result.
	/// </summary>
	[SerializeField]
	private TweenAlpha result = null;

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
	private bool isclose = false;

	/// <summary>
	/// bool.
	/// </summary>
	/// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
	public bool IsActive
	{
		// Active state follows the body object.
		get
		{
			return body.activeSelf;
		}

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
		// 終了ボタン全てのcollider2d停止　上で消されると種類関係なく消されてしまうので
		buttons.ForEach(button => button.enabled = false);

		// Finish callbacks are set here, so EventStart must run before any page or question tween
		// plays.
		question.SetOnFinished(QuestionTweenFinish);

		for (int i = 0; i < pages.Count; i++)
		{
			pages[i].SetOnFinished(PageTweenFinish);
		}

		isforward = true;
		// Page flow: a page fades in and shows the next button. OnNext fades it out and advances
		// pagecount, and when that fade-out finishes the next page fades in.
		pages[pagecount].PlayForward();
	}

	/// <summary>
	/// Pages the tween finish.
	/// </summary>
	public void PageTweenFinish()
	{
		// pagecount passes the last index only after OnNext on the last page. The background then
		// fades in after 1 s.
		if (pagecount > pages.Count - 1)
		{
            CoroutineCommon.Wait(1.0f, () =>
            {
				bg.PlayForward();
            });

			return;
		}

		if (!isforward)
		{
			// Hides the page whose fade-out just finished.
			pages[pagecount - 1].SetActive(false);

			isforward = true;
			pages[pagecount].PlayForward();
		}
		else
		{
			// After a fade-in the page waits for the next button instead of advancing on its own.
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
		// pagecount is advanced before the reverse tween finishes, and PageTweenFinish relies on
		// that.
		pagecount ++;
	}

	/// <summary>
	/// Bgs the tween finish.
	/// </summary>
	public void BgTweenFinish()
	{
        // The question board opens 3 s after the background tween ends.
        CoroutineCommon.Wait(3.0f, () =>
        {
            question.PlayForward();
        });
	}

	/// <summary>
	/// Questions the tween finish.
	/// </summary>
	private void QuestionTweenFinish()
	{
		// 終了アニメーションはここで終わる
		if (isclose)
		{
			// The first finish of the question tween opens the board. Any later finish closes it
			// and fades in the result.
			question.SetActive(false);
			result.PlayForward();
			return;
		}

		// ボードを表示したらボタンを全てのcollider2d押せるように
		isclose = true;
		StartCoroutine(IButtonCollActive());
	}

    /// <summary>
    /// Is the button coll active.
    /// </summary>
    private IEnumerator IButtonCollActive()
    {
        // Colliders are enabled on the next frame, not during the current one.
        yield return null;
        buttons.ForEach(button => button.enabled = true);
    }

	/// <summary>
	/// Ons the review.
	/// </summary>
	public void OnReview()
	{
		// 終了ボタン全てのcollider2d停止　上で消されると種類関係なく消されてしまうので
		buttons.ForEach(button => button.enabled = false);

		Application.OpenURL(PlayerPrefs.GetString("reviewurl"));
		// Review and mail both end on board 3.
		Question2No();
	}

	/// <summary>
	/// Ons the mail.
	/// </summary>
	public void OnMail()
	{
		Question2No();
	}

	/// <summary>
	/// Ons the question1 yes.
	/// </summary>
	public void OnQuestion1Yes()
	{
		// 終了ボタン全てのcollider2d停止　上で消されると種類関係なく消されてしまうので
		buttons.ForEach(button => button.enabled = false);

		AudioController.Play("UI_Btn");

		// Board flow: 0 goes to 1 on yes and to 2 on no, and both 1 and 2 lead to 3.
		questions[0].SetActive(false);
		questions[1].SetActive(true);

		StartCoroutine(IButtonCollActive());
	}

	/// <summary>
	/// Ons the question1 no.
	/// </summary>
	public void OnQuestion1No()
	{
		// 終了ボタン全てのcollider2d停止　上で消されると種類関係なく消されてしまうので
		buttons.ForEach(button => button.enabled = false);

		AudioController.Play("UI_Btn");

		questions[0].SetActive(false);
		questions[2].SetActive(true);

		StartCoroutine(IButtonCollActive());
	}

	/// <summary>
	/// Question2s the no.
	/// </summary>
	public void Question2No()
	{
		// 終了ボタン全てのcollider2d停止　上で消されると種類関係なく消されてしまうので
		buttons.ForEach(button => button.enabled = false);

		AudioController.Play("UI_Btn");

		questions[1].SetActive(false);
		questions[2].SetActive(false);
		questions[3].SetActive(true);

		StartCoroutine(IButtonCollActive());
	}

	/// <summary>
	/// Questions the close.
	/// </summary>
	public void QuestionClose()
	{
		AudioController.Play("UI_Btn");
		question.PlayForward();
	}

	/// <summary>
	/// Ons the title.
	/// </summary>
	public void OnTitle()
	{
		// 終了ボタン全てのcollider2d停止　上で消されると種類関係なく消されてしまうので
		buttons.ForEach(button => button.enabled = false);

		AudioController.Play("UI_Btn");
		CameraFade.IsFadeLock = true;
		// The fade lock is set before moving to Home.
		CameraFade.Trans(1, "Home", 0.1f);
	}
}
