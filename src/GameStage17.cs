/*
 * Runs stage 17: take the fruit from the wooden box, shake the grass three times to bring out the
 * squirrel, trade the fruit for the cane, then use the cane on the sliding puzzle. The puzzle's
 * completion starts the stone input event, which clears the stage and opens the door. The
 * squirrel's TweenAlpha finish drives a small state machine on squirrecount, and each step
 * increments the count before the next fade. Toolbar locks taken in OnGrass, OnSquirrel, OnPuzzle
 * and AnswerCheck are released by the coroutine or callback that closes that step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using UI;
using EscapeSystem.ObjReferenceInterface;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;
using Puzzle;

/// <summary>
/// ステージ17
/// </summary>
public class GameStage17 : BaseGameManager {

	// パズル
	PuzzleBoard puzzle;
	// 木の実
	EscapeSystem.IObjEvent itemfruit;
	// 草本体
	EscapeSystem.IObjEvent grassbody;
	// リス
	EscapeSystem.IObjEvent squirrel;
	// 魔法
	EscapeSystem.IObjEvent puzzlemagic;
	// 杖
	EscapeSystem.IObjEvent caneimg;
	// 草座標
	TweenPosition posupgrass;
	// 木の実座標
	TweenPosition posfruit;
	// リス座標
	TweenPosition possquirrel;
	// リスアルファ
	TweenAlpha alphasquirrel;
	// 背景リスアルファ
	TweenAlpha bgalphasquirrel;
	// 杖アルファ
	TweenAlpha alphacaneimg;
	// 木箱参照
	WoodenBox wbox;
	// 草を叩いた回数
	int tapcount;
	// リスと話した回数
	int squirrecount;

	/// <summary>
	/// IInit
	/// </summary>
	protected override IEnumerator IInit ()
	{
		yield return StartCoroutine(base.IInit());
		puzzle = GetUpScreen.GetUpObjComponent<PuzzleBoard>("入力装置", string.Empty);
		// The board calls AnswerCheck once every piece is back in its own slot.
		puzzle.Init(AnswerCheck);
		GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		GetAmbienteLight.SetLightColor("昼");
		GetAmbienteLight.LerpLightColor("黄昏", 0.4f);
		itemfruit = GetUpScreen.GetUpObjEvent("木箱", "木の実");
		grassbody = GetUpScreen.GetUpObjEvent("草", "本体");
		squirrel = GetUpScreen.GetUpObjEvent("草", "リス");
		posupgrass = grassbody.GetObjComponent<TweenPosition>();
		posfruit = itemfruit.GetObjComponent<TweenPosition>();
		posfruit.SetOnFinished(FruitTweenFinish);
		possquirrel = GetUpScreen.GetUpObjComponent<TweenPosition>("草", "背景リス");
		possquirrel.SetOnFinished(SquirrelPosTweenFinish);
		bgalphasquirrel = possquirrel.GetComponent<TweenAlpha>();
		alphasquirrel = squirrel.GetObjComponent<TweenAlpha>();
		alphasquirrel.SetOnFinished(SquirrelTweenFinish);
		wbox = GetObjReference.GetReference<WoodenBox>();
		wbox.OnClose = WoodenBoxClose;
		GetCommonMethod.SetEvent("木箱の蓋", OnWoodBoxLidSwitch);
		puzzlemagic = GetUpScreen.GetUpObjEvent("入力装置", "魔法");
		GetUpScreen.GetUpObj("木の実(アイテム)").AddShowEvent(()=>{
			TextWindowShow("ステージ17", "木の実");
		});
		GetUpScreen.GetUpObj("杖(アイテム)").AddShowEvent(()=>{
			TextWindowShow("ステージ17", "杖");
		});
		// The grass text depends on whether the squirrel is currently rendered.
		GetObjReference.GetReference<Grass>().OnShow = ()=>{
			if (squirrel.IsRender) {
				TextWindowShow("ステージ17", "リス通常");
			} else {
				TextWindowShow("共通", "野原の草アップ(通常)");
			}
		};
		caneimg = GetUpScreen.GetUpObjEvent("入力装置", "杖");
		alphacaneimg = caneimg.GetObjComponent<TweenAlpha>();
		GetCommonMethod.SetEvent("入力装置", ()=>{
			GetUpScreen.Show("入力装置");
			// caneimg stays active until PieceTweenFinish, so this hint appears only before the
			// cane is used.
			if (caneimg.IsActive) {
				TextWindowShow("ステージ17", "黒いパズル");
			}
		});
	}

	/// <summary>
	/// IFadeEnd
	/// </summary>
	protected override IEnumerator IFadeEnd ()
	{
		yield return StartCoroutine(base.IFadeEnd());
	}
	
	/// <summary>
	/// EscapeDoorOpen
	/// </summary>
	protected override void EscapeDoorOpen (bool isfirst = true) {
		if (!GetBgEffect.IsDoorFire) {
			return;
		}
		base.EscapeDoorOpen(isfirst);
	}

	/// <summary>
	/// AnswerCheck
	/// </summary>
	void AnswerCheck ()
	{
		EventLock(ToolBarType.All, true);
		CoroutineCommon.Wait(0.5f, ()=>{
			GetUpScreen.AllClose(false);
			GetObjStoneInput.EventStart();
		});
	}

	/// <summary>
	/// StoneInputEventEnd
	/// </summary>
	void StoneInputEventEnd ()
	{
		IsCleared = true;
		GetBgEffect.IsDoorFire = true;
		EventLock(ToolBarType.All, false);
	}

	/// <summary>
	/// 木の実入手_EventCommonMethod
	/// </summary>
	public void OnGetFruit ()
	{
		itemfruit.IsActive = false;
		GetItem.ItemGet("item_17_fruit", "木の実(アイテム)");
		GetUpScreen.Show("木の実(アイテム)");
	}
	
	/// <summary>
	/// 草_EventCommonMethod
	/// </summary>
	public void OnGrass ()
	{
		// Collision returns in SquirrelPosTweenFinish, so a shake cannot be retriggered mid-tween.
		grassbody.IsColl = false;
		++tapcount;
		possquirrel.Play();
		AudioController.Play("st_15_17_木揺れる");
		// From the third shake the toolbar stays locked until ISquirrelApppEvent releases it.
		if (tapcount >= 3) {
			GetUIManager.GetTextWindow.OnClose();
			EventLock(ToolBarType.All, true);
		}
	}

	/// <summary>
	/// SquirrelPosTweenFinish
	/// </summary>
	void SquirrelPosTweenFinish ()
	{
		possquirrel.ResetToBeginning();
		grassbody.IsColl = true;
		// On the third shake the grass stays untouchable, so tapcount cannot pass 3 this way. The
		// squirrel fades in, and that fade's finish enters SquirrelTweenFinish with squirrecount
		// at 0.
		if (tapcount == 3) {
			grassbody.IsColl = false;
			squirrel.IsRender = true;
			alphasquirrel.Play();
			bgalphasquirrel.Play();
			posupgrass.ResetToBeginning();
			posupgrass.enabled = false;
		}
	}

	/// <summary>
	/// SquirrelTweenFinish
	/// </summary>
	void SquirrelTweenFinish ()
	{
		// リス出現
		if (squirrecount == 0) {
			// The sequence runs as follows. The fade-in at 0 shows the squirrel. OnSquirrel sets 1
			// and fades out. Branch 1 sets 2 and fades in. Branch 2 gives the cane, sets 3 and
			// fades out. Branch 3 removes the squirrel.
			StartCoroutine(ISquirrelApppEvent());
		// 木の実渡した後
		} else if (squirrecount == 1) {
			CoroutineCommon.Wait(0.5f, ()=>{
				// The count is raised inside the delay, before the fade-in, so that fade's finish
				// lands in the cane branch.
				squirrecount++;
				alphasquirrel.Play();
			});
		// 杖入手
		} else if (squirrecount == 2) {
			StartCoroutine(ISquirrelGetCane());
		// リス去る
		} else if (squirrecount == 3) {
			StartCoroutine(ISquirrelGetout());
		}
	}
	
	/// <summary>
	/// ISquirrelApppEvent
	/// </summary>
	IEnumerator ISquirrelApppEvent ()
	{
		yield return new WaitForSeconds(0.5f);
		yield return TextWindowShow("ステージ17", "リス出現");
		yield return null;
		EventLock(ToolBarType.All, false);
		// The squirrel becomes tappable only after its appearance text has closed.
		squirrel.IsColl = true;
	}

	/// <summary>
	/// リス_EventCommonMethod
	/// </summary>
	public void OnSquirrel ()
	{
		// 木の実持ってない時
		if (!Session.GetBoolean("木の実(アイテム)", false)) {
			TextWindowShow("ステージ17", "リス通常");
		// 木の実持ってる時
		} else {
			squirrel.IsColl = false;
			GetUIManager.GetTextWindow.OnClose();
			EventLock(ToolBarType.All, true);
			GetItem.ItemUsed("木の実(アイテム)");
			// Moves the state to 1 before the fade-out that ISquirreltoFruit plays.
			++squirrecount;
			StartCoroutine(ISquirreltoFruit());
		}
	}

	/// <summary>
	/// ISquirreltoFruit
	/// </summary>
	IEnumerator ISquirreltoFruit ()
	{
		yield return TextWindowShow("ステージ17", "リスに木の実");
		alphasquirrel.PlayReverse();
	}

	/// <summary>
	/// ISquirrelGetCane
	/// </summary>
	/// <returns>The squirrel get cane.</returns>
	IEnumerator ISquirrelGetCane ()
	{
		yield return TextWindowShow("ステージ17", "リスから杖");
		yield return new WaitForSeconds(0.25f);
		GetItem.ItemGet("item_07_cane", "杖(アイテム)");
		GetUpScreen.NoEventShow("杖(アイテム)");
		yield return TextWindowShow("ステージ17", "杖");
		GetUpScreen.Close();
		// Set to 3 before fading out, so that fade's finish runs ISquirrelGetout.
		squirrecount++;
		alphasquirrel.PlayReverse();
	}
	
	/// <summary>
	/// ISquirrelGetout
	/// </summary>
	/// <returns>The squirrel getout.</returns>
	IEnumerator ISquirrelGetout ()
	{
		yield return TextWindowShow("ステージ17", "リス去る");
		yield return null;
		EventLock(ToolBarType.All, false);
		// Hiding the squirrel also switches the grass text back to the plain one.
		squirrel.IsRender = false;
	}

	/// <summary>
	/// 木箱蓋開閉_EventCommonMethod
	/// </summary>
	void OnWoodBoxLidSwitch ()
	{
		wbox.OnLidSwitch();
		// Once the fruit is taken only the lid moves.
		if (!itemfruit.IsActive) {
			return;
		}
		if (wbox.IsOpen) {
			posfruit.Play();
		} else {
			WoodenBoxClose();
		}
	}

	/// <summary>
	/// FruitTweenFinish
	/// </summary>
	void FruitTweenFinish ()
	{
		itemfruit.IsColl = true;
	}

	/// <summary>
	/// WoodenBoxClose
	/// </summary>
	void WoodenBoxClose ()
	{
		posfruit.ResetToBeginning();
		itemfruit.IsColl = false;
	}

	/// <summary>
	/// 魔法_EventCommonMethod
	/// </summary>
	public void OnPuzzle ()
	{
		// 杖入手済みかどうか
		if (!Session.GetBoolean("杖(アイテム)", false)) {
			// Does nothing until the cane is held.
			return;
		}
		GetUIManager.GetTextWindow.OnClose();
		puzzlemagic.IsActive = false;
		EventLock(ToolBarType.All, true);
		alphacaneimg.Play();
		// The board hooks PieceTweenFinish to one piece's colour tween, so it runs once for the
		// whole fade.
		puzzle.TweenAlphaStart(PieceTweenFinish);
	}

	void PieceTweenFinish ()
	{
		TextWindowShow("ステージ17", "パズル");
		caneimg.IsActive = false;
		CoroutineCommon.Wait(()=>{EventLock(ToolBarType.All, false);});
	}
}
