/*
 * Runs the window-film stage. IInit looks up the stone input device, the mural film, the window
 * body and the window film, and sets the light. Taking the film from the mural puts it in the
 * inventory. Using it on the window shows the window film, which can then be dragged: press, drag
 * and release share isdrag and filmoffset and must come in that order, and the film is kept inside
 * the window's collider bounds. A correct code locks the toolbar and starts the stone input event;
 * when that event ends, the stage is cleared and EscapeDoorOpen can proceed.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using EscapeSystem.StoneInput;
using EscapeSystem.ObjReferenceInterface.Event;

/// <summary>
/// ステージ21
/// </summary>
public class GameStage21 : BaseGameManager
{
	private UpStoneInputButton input = null;
	/// <summary>
	/// Sequence AnswerCheck compares against; its four entries also set how many presses count as a
	/// finished wrong attempt.
	/// </summary>
	private List<string> answer = new List<string>() { "04", "06", "03", "07" };

	/// <summary>
	/// フィルム
	/// </summary>
	private EscapeSystem.IObjEvent itemfilm = null;
	/// <summary>
	/// 窓のフィルム
	/// </summary>
	private EscapeSystem.IObjEvent windowfilm = null;
	/// <summary>
	/// 窓
	/// </summary>
	private EscapeSystem.IObjEvent window = null;
	/// <summary>
	/// 窓の本体
	/// </summary>
	private Collider2D windowcoll = null;
	/// <summary>
	/// 窓のフィルム
	/// </summary>
	private Collider2D windowfilmcoll = null;
	private SpriteRenderer filmsprite = null;


	#region 標準処理

	/// <summary>
	/// ステージ独自の初期化処理
	/// </summary>
	protected override IEnumerator IInit()
	{
		// Base initialisation finishes first, before this stage looks up its own objects.
		yield return StartCoroutine(base.IInit());
		input = GetUpScreen.GetUpObjComponent<UpStoneInputButton>("入力装置");
		input.Init(AnswerCheck);
		// StoneInputEventEnd runs when the stone input tween started by a correct answer finishes.
		GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		//ライトカラーの変更
		GetAmbienteLight.SetLightColor("夜");
		GetAmbienteLight.LerpLightColor("暁", 0.25f);
		GetAmbienteLight.SetLightIntensity(1.1f);
		itemfilm = GetUpScreen.GetUpObjEvent("壁画", "フィルム");
		window = GetUpScreen.GetUpObjEvent("窓", "本体");
		windowcoll = window.GetObjComponent<Collider2D>();
		windowfilm = GetUpScreen.GetUpObjEvent("窓", "フィルム");
		filmsprite = windowfilm.GetObjComponent<SpriteRenderer>();
		windowfilmcoll = windowfilm.GetObjComponent<Collider2D>();

		GetUpScreen.GetUpObj("フィルム(アイテム)").AddShowEvent(() =>
		{
			TextWindowShow("ステージ21", "フィルム");
		});
	}

	/// <summary>
	/// フェード完了後の処理
	/// </summary>
	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine(base.IFadeEnd());
	}

	/// <summary>
	/// 脱出のドアを開く
	/// </summary>
	/// <param name="isfirst">初回接近ならTrue</param>
	protected override void EscapeDoorOpen(bool isfirst = true)
	{
		// The door stays shut until StoneInputEventEnd sets IsDoorFire; isfirst is passed on to the
		// base.
		if (GetBgEffect.IsDoorFire == false) return;
		base.EscapeDoorOpen(isfirst);
	}

	/// <summary>
	/// StoneInputの入力結果チェック用メソッド
	/// </summary>
	private void AnswerCheck(List<string> pushedkey)
	{
		// Four or more keys that don't match, e.g. 04,06,07,03, take the error branch; shorter
		// wrong sequences are left alone until more keys arrive.
		if (pushedkey.ListEqual(answer))
		{
			// The toolbar stays locked until StoneInputEventEnd unlocks it after the scroll tween.
			EventLock(UI.ToolBarType.All, true);
			input.IsAnswer = true;
			CoroutineCommon.Wait(0.5f, () =>
			{
				GetUpScreen.AllClose(false);
				GetObjStoneInput.EventStart();
			});
		}
		else if (pushedkey.Count >= answer.Count)
		{
			// All keys are marked pushed, then the wrong-answer text is shown, and input.Err runs
			// only after that text coroutine returns.
			input.AllPushed();
			StartCoroutine(IErr());
		}
	}

	/// <summary>
	/// 不正解の時の処理
	/// </summary>
	private IEnumerator IErr()
	{
		yield return TextWindowShow("共通", "不正解");
		input.Err();
	}

	/// <summary>
	/// StoneInputのスクロール終了時の処理
	/// </summary>
	private void StoneInputEventEnd()
	{
		IsCleared = true;
		GetBgEffect.IsDoorFire = true;
		EventLock(UI.ToolBarType.All, false);
	}

	#endregion
	// ****************************************************
	// ここから下は追記した処理

	/// <summary>
	/// フィルムを取る
	/// </summary>
	public void OnGetFilm()
	{
		itemfilm.IsActive = false;
		GetItem.ItemGet("item_21_film", "フィルム(アイテム)");
		GetUpScreen.Show("フィルム(アイテム)");
	}

	/// <summary>
	/// 窓を見る
	/// </summary>
	public void OnUpWindow()
	{
		GetUpScreen.Show("窓");
		TextWindowShow("ステージ21", "窓");
	}

	/// <summary>
	/// フィルムをステンドグラスにあてる
	/// </summary>
	public void OnWindow()
	{
		// Does nothing unless the session flag for the film item is true.
		if (Session.GetBoolean("フィルム(アイテム)") == false) return;
		GetItem.ItemUsed("フィルム(アイテム)");
		windowfilm.IsActive = true;
		// The film's collider is switched on only in the deferred callback, not during this same
		// tap.
		CoroutineCommon.Wait(() =>
		{
			windowfilm.IsColl = true;
		});
	}

	/// <summary>
	/// ドラッグしてるか
	/// </summary>
	private bool isdrag = false;
	/// <summary>
	/// フィルムのオフセット
	/// </summary>
	private Vector3 filmoffset = Vector3.zero;
	/// <summary>
	/// 窓フィルムのクリック開始位置
	/// </summary>
	public void OnWindowFilm()
	{
		// Keeps the grab point under the pointer so the film's centre does not jump to the tap
		// position.
		filmoffset = windowfilm.GetTransform.position - InputEventTrigger.UpTapPoint;
		isdrag = true;
	}

	/// <summary>
	/// 窓フィルム処理
	/// </summary>
	public void OnDragWindowFilm()
	{
		if (isdrag)
		{
			windowfilm.GetTransform.position = InputEventTrigger.UpTapPoint + filmoffset;
			//アタッチしている物の取得
			Bounds backgroundbounds = windowcoll.bounds;
			Bounds filmbounds = windowfilmcoll.bounds;
			//フィルムの位置を取得
			Vector3 position = windowfilm.GetTransform.position;
			// Clamps the centre so the film's edge rests on the window edge: window min.x 0 and
			// film width 2 give position.x 1. Per axis only one side is corrected.
			if (backgroundbounds.min.x >= filmbounds.min.x)
			{
				//backgroundの left >= filmの left ならmaxを合わせる
				position.x = backgroundbounds.min.x + (filmbounds.size.x / 2);
			}
			else if (backgroundbounds.max.x <= filmbounds.max.x)
			{
				//backgroundの right <= filmの right ならminを合わせる
				position.x = backgroundbounds.max.x - (filmbounds.size.x / 2);
			}
			if (backgroundbounds.min.y >= filmbounds.min.y)
			{
				//backgroundの top >= filmの top ならmaxを合わせる
				position.y = backgroundbounds.min.y + (filmbounds.size.y / 2);
			}
			else if (backgroundbounds.max.y <= filmbounds.max.y)
			{
				//backgroundの bottom <= filmの bottom ならminを合わせる
				position.y = backgroundbounds.max.y - (filmbounds.size.y / 2);
			}
			//位置を変更
			windowfilm.GetTransform.position = position;
		}
	}

	/// <summary>
	/// 窓フィルムのクリック終了位置
	/// </summary>
	public void OnDragEndWindowFilm()
	{
		// Only clears isdrag; the film stays where the last drag left it.
		if (isdrag == false) return;
		isdrag = false;
	}
}
