/*
 * Runs stage 16 as a chain of item puzzles ending at the exit door. Setting the three rotation
 * buttons to an accepted pattern opens the chest and slides out the books. The green book lowers
 * the background and yields the ore, the red book burns it, the yellow book then turns the burnt
 * ore into the gem, and setting the gem starts the stone input event. That event's end marks the
 * stage cleared and lets EscapeDoorOpen proceed. Each EventLock(…, true) here is released by the
 * handler or coroutine that ends the same step.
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
/// ステージ16
/// </summary>
public class GameStage16 : BaseGameManager {
	// 背景01
	[SerializeField]
	Transform bg01;
	// 入力装置
	UpStoneInputRotation input;
	// 魔術書
	EscapeSystem.IObjEvent itemgrimoire;
	// 宝石鉱石
	EscapeSystem.IObjEvent itemgemore;
	// 魔術書表示
	TweenPosition posgrimoire;
	// 宝石鉱石表示
	TweenPosition posgemore;
	// 入力装置宝石
	EscapeSystem.IObjEvent upstonegem;
	// 宝箱参照
	TreasureChest tbox;
	// 宝箱入力装置
	EscapeSystem.IObjEvent tboxinput;
	// 炎
	ParticleFinishEvent fire;
	// 原石表示(通常, 赤熱)
	List<EscapeSystem.IObjEvent> upgemores = new List<EscapeSystem.IObjEvent>();
	// 魔術書TweenFinish
	bool isgrimoire_finish;

	/// <summary>
	/// IInit
	/// </summary>
	protected override IEnumerator IInit () {
		yield return StartCoroutine(base.IInit());
		
		input = GetUpScreen.GetUpObjComponent<UpStoneInputRotation>("宝箱入力装置", string.Empty);
		// AnswerCheck receives the buttons' tap counts after every finished turn, while the stone
		// input tween's end later runs StoneInputEventEnd.
		input.Init(AnswerCheck);
		GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		
		GetAmbienteLight.SetLightColor("昼");
		GetAmbienteLight.LerpLightColor("黄昏", 0.25f);

		itemgrimoire = GetUpScreen.GetUpObjEvent("宝箱", "魔術書");
		posgrimoire = itemgrimoire.GetObjComponent<TweenPosition>();
		posgrimoire.SetOnFinished(GrimoireTweenFinish);
		upstonegem = GetUpScreen.GetUpObjEvent("入力装置", "ジェム");
		tbox = GetObjReference.GetReference<TreasureChest>();
		tbox.OnClose = TreasureChestClose;
		GetCommonMethod.SetEvent("宝箱の蓋", OnTreasureChestSwitch);
		tboxinput = GetUpScreen.GetUpObjEvent("宝箱", "入力装置");
		
		GetUpScreen.GetUpObj("緑の魔術書(アイテム)").SetShowEvent(GreenGrimoireTextShow);
		GetUpScreen.GetUpObj("赤の魔術書(アイテム)").SetShowEvent(RedGrimoireTextShow);
		GetUpScreen.GetUpObj("黃の魔術書(アイテム)").SetShowEvent(YellowGrimoireTextShow);

		itemgemore = GetBgObj.GetBgObjEvent("荒野", "ジェム鉱石");
		posgemore = itemgemore.GetObjComponent<TweenPosition>();
		fire = GetUpScreen.GetUpObjComponent<ParticleFinishEvent>("ジェム鉱石(アイテム)", "炎");
		fire.AddFinishEvent(GrimoireFireFinish);
		GetUpScreen.GetUpObj("ジェム鉱石(アイテム)").SetShowEvent(GemOreTextShow);
		upgemores.Add(GetUpScreen.GetUpObjEvent("ジェム鉱石(アイテム)", "通常"));
		upgemores.Add(GetUpScreen.GetUpObjEvent("ジェム鉱石(アイテム)", "赤熱"));
		GetUpScreen.GetUpObj("ジェム(アイテム)").SetShowEvent(GemTextShow);

		// The text depends on which ore display is active, so it changes after the red book has
		// burned the ore.
		GetUpScreen.GetUpObj("ジェム鉱石(アイテム)").AddShowEvent(()=>{
			string str = upgemores[0].IsActive ? "原石" : "焼けた原石";
			TextWindowShow("ステージ16", str);
		});
		GetUpScreen.GetUpObj("ジェム(アイテム)").AddShowEvent(()=>{
			TextWindowShow("ステージ16", "宝石");
		});
	}

	/// <summary>
	/// IFadeEnd
	/// </summary>
	protected override IEnumerator IFadeEnd () {
		yield return StartCoroutine(base.IFadeEnd());
	}

	/// <summary>
	/// EscapeDoorOpen
	/// </summary>
	protected override void EscapeDoorOpen (bool isfirst = true)
	{
		// Does nothing until StoneInputEventEnd has set IsDoorFire.
		if (!GetBgEffect.IsDoorFire) {
			return;
		}
		base.EscapeDoorOpen(isfirst);
	}

	/// <summary>
	/// 入力装置宝石設置
	/// </summary>
	public void OnSetGem ()
	{
		// Does nothing unless the gem item is held.
		if (!Session.GetBoolean("ジェム(アイテム)", false)) {
			return;
		}
		GetItem.ItemUsed("ジェム(アイテム)");
		upstonegem.IsActive = true;
		EventLock(ToolBarType.All, true);
		// After 0.5 s the up screens close and the stone input starts; the toolbar stays locked
		// until StoneInputEventEnd releases it.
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
	/// 入力装置アップ
	/// </summary>
	public void OnUpTboxInput ()
	{
		GetUpScreen.Show("宝箱入力装置");
	}

	/// <summary>
	/// 宝箱蓋開閉_EventCommonMethod
	/// </summary>
	public void OnTreasureChestSwitch ()
	{
		tbox.OnTreasureChestSwitch();
		// Once the grimoire has been taken only the lid moves. While it is still there, opening
		// slides it out with posgrimoire and closing rewinds it.
		if (!itemgrimoire.IsActive) {
			return;
		}
		if (tbox.IsOpen) {
			posgrimoire.Play();
		} else {
			TreasureChestClose();
		}
	}

	/// <summary>
	/// TreasureChestClose
	/// </summary>
	void TreasureChestClose ()
	{
		// Rewinds the slide and turns off the book's collision, so it cannot be taken while the
		// lid is shut.
		posgrimoire.ResetToBeginning();
		itemgrimoire.IsColl = false;
	}

	/// <summary>
	/// AnswerCheck
	/// </summary>
	void AnswerCheck (List<int> pushedkey)
	{
		// A tap count stands for an angle of count * 45 degrees, so each slot accepts two counts
		// four taps apart. The first button must sit at 45 or 225 degrees, and the other two at 90
		// or 270.
		if (pushedkey[0] == 1 || pushedkey[0] == 5) {	// 1(red),5(yellow)
			if (pushedkey[1] == 2 || pushedkey[1] == 6) {	// 2(l.green),6(d.yellowgreen)
				if (pushedkey[2] == 2 || pushedkey[2] == 6) {	// 2(l.green),6(d.yellowgreen)
					// IsAnswer stops further button taps. The lock set here is released by the
					// first GrimoireTweenFinish, which follows when OnTreasureChestSwitch opens
					// the lid and plays posgrimoire.
					input.IsAnswer = true;
					tboxinput.IsActive = false;
					EventLock(ToolBarType.All, true);
					CoroutineCommon.Wait(0.5f, ()=>{
						GetUpScreen.AllClose(false);
						GetUpScreen.Show("宝箱");
						CoroutineCommon.Wait(0.25f, OnTreasureChestSwitch);
					});
				}
			}
		}
	}

	/// <summary>
	/// GrimoireTweenFinish
	/// </summary>
	void GrimoireTweenFinish ()
	{
		// Only the first finish unlocks, pairing with the lock from AnswerCheck. Later slides,
		// from opening the lid by hand, only re-enable the book's collision.
		if (!isgrimoire_finish) {
			isgrimoire_finish = true;
			EventLock(ToolBarType.All, false);
		}
		itemgrimoire.IsColl = true;
	}

	/// <summary>
	/// 魔術書入手_EventCommonMethod
	/// </summary>
	public void OnGetGimoire ()
	{
		// Deactivating the book makes later lid toggles skip the slide handling.
		itemgrimoire.IsActive = false;
		GetItem.ItemGet("item_04_book_a", "黃の魔術書(アイテム)");
		GetItem.ItemGet("item_04_book_b", "緑の魔術書(アイテム)");
		GetItem.ItemGet("item_04_book_c", "赤の魔術書(アイテム)");
		GetUpScreen.Show(false, "3冊の魔術書");
		TextWindowShow("ステージ16", "本３つ");
	}

	/// <summary>
	/// GreenGrimoireTextShow
	/// </summary>
	void GreenGrimoireTextShow ()
	{
		TextWindowShow("ステージ16", "緑の本");
	}

	/// <summary>
	/// RedGrimoireTextShow
	/// </summary>
	void RedGrimoireTextShow ()
	{
		TextWindowShow("ステージ16", "赤の本");
	}

	/// <summary>
	/// YellowGrimoireTextShow
	/// </summary>
	void YellowGrimoireTextShow ()
	{
		TextWindowShow("ステージ16", "黄の本");
	}

	/// <summary>
	/// 緑の魔術書開示_EventCommonMethod
	/// </summary>
	public void OnUpGreenGrimoire ()
	{
		UpGrimoire("緑の魔術書の中");
	}

	/// <summary>
	/// 赤の魔術書開示_EventCommonMethod
	/// </summary>
	public void OnUpRedGrimoire ()
	{
		UpGrimoire("赤の魔術書の中");
	}

	/// <summary>
	/// 黃の魔術書開示_EventCommonMethod
	/// </summary>
	public void OnUpYellowGrimoire ()
	{
		UpGrimoire("黃の魔術書の中");
	}

	/// <summary>
	/// UpGrimoire
	/// </summary>
	void UpGrimoire (string uptag)
	{
		AudioController.Play("st_04_08_09_16_25_本を開く");
		GetUpScreen.Show(false, uptag);
		TextWindowShow("ステージ16", "本_1ページ");
	}

	/// <summary>
	/// 宝石鉱石入手_EventCommonMethod
	/// </summary>
	public void OnGetGemOre ()
	{
		// Without the green book the ore only shows a hint text.
		if (!Session.GetBoolean("緑の魔術書(アイテム)", false)) {
			TextWindowShow("ステージ16", "浮かんだ原石");
		} else {
			EventLock(ToolBarType.All, true);
			posgemore.enabled = false;
			StartCoroutine(IGetGemOreEvent());
		}
	}

	/// <summary>
	/// IGetGemOreEvent
	/// </summary>
	IEnumerator IGetGemOreEvent ()
	{
		// Uses real time, so both 2-second background moves ignore Time.timeScale.
		float starttimne = Time.realtimeSinceStartup;
		float diff = Time.realtimeSinceStartup - starttimne;
		float interval = 2f;
		Vector3 initpos = bg01.localPosition;
		var target = initpos - Vector3.up * 1.2f;
		while (diff <= interval) {
			// Each frame closes part of the remaining gap, using a factor diff/interval that rises
			// from 0 toward 1. This brings bg01 to target, 1.2 units below initpos, as the
			// interval runs out.
			bg01.localPosition = Vector3.Lerp(bg01.localPosition, target, diff/interval);
			yield return null;
			diff = Time.realtimeSinceStartup - starttimne;
		}
		// The green book is consumed only after the move, together with swapping the floating ore
		// for the ore item.
		GetItem.ItemUsed("緑の魔術書(アイテム)");
		itemgemore.IsActive = false;
		GetItem.ItemGet("item_16_gemstone_1", "ジェム鉱石(アイテム)");
		GetUpScreen.NoEventShow("ジェム鉱石(アイテム)");
		yield return TextWindowShow("ステージ16", "浮かんだ原石_風の本使用");
		// ツールバー
		GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, false);
		GetUpScreen.Close();
		starttimne = Time.realtimeSinceStartup;
		diff = Time.realtimeSinceStartup - starttimne;
		// Moves the background back to initpos the same way before the toolbar is unlocked.
		while (diff <= interval) {
			bg01.localPosition = Vector3.Lerp(bg01.localPosition, initpos, diff/interval);
			yield return null;
			diff = Time.realtimeSinceStartup - starttimne;
		}
		yield return null;
		EventLock(ToolBarType.All, false);
	}

	/// <summary>
	/// 宝石鉱石開示_EventCommonMethod
	/// </summary>
	public void OnGemOre ()
	{
		// 赤の魔術書使用
		if (upgemores[0].IsActive) {
			// The red book is checked before the yellow one. On unburnt ore the yellow book only
			// shows a hint and is not used.
			if (Session.GetBoolean("赤の魔術書(アイテム)", false)) {
				GetUIManager.GetTextWindow.OnClose();
				EventLock(ToolBarType.All, true);
				GetItem.ItemUsed("赤の魔術書(アイテム)");
				GetUpScreen.RemoveUpObj("赤の魔術書(アイテム)");
				GetItem.ItemTexChange("item_16_gemstone_2", "ジェム鉱石(アイテム)");
				AudioController.Play("炎");
				// The particle's finish runs GrimoireFireFinish, which releases the lock taken
				// here.
				fire.Play();
				// After 0.1 s the normal ore display is swapped for the red-hot one, which also
				// changes this method's branch on the next tap.
				CoroutineCommon.Wait(0.1f, ()=>{
					upgemores[0].IsActive = false;
					upgemores[1].IsActive = true;
				});
			// 黄の魔術書
			} else if (Session.GetBoolean("黃の魔術書(アイテム)", false)) {
				TextWindowShow("ステージ16", "原石_雷の本使用");
			}
		// 黄の魔術書使用
		} else if (Session.GetBoolean("黃の魔術書(アイテム)", false)) {
			// Reached once the normal ore display is off after burning. Here the yellow book is
			// used up and ILightningEvent turns the burnt ore into the gem.
			GetUIManager.GetTextWindow.OnClose();
			EventLock(ToolBarType.All, true);
			GetItem.ItemUsed("黃の魔術書(アイテム)");
			GetUpScreen.RemoveUpObj("黃の魔術書(アイテム)");
			StartCoroutine(ILightningEvent());
		}
	}
	
	/// <summary>
	/// GrimoireFireFinish
	/// </summary>
	void GrimoireFireFinish ()
	{
		StartCoroutine(IGrimoireFireFinish());
	}
	
	/// <summary>
	/// IGrimoireFireFinish
	/// </summary>
	IEnumerator IGrimoireFireFinish ()
	{
		// Waits a quarter second after the fire ends, shows the text, then releases the lock taken
		// in OnGemOre.
		yield return new WaitForSeconds(0.25f);
		yield return TextWindowShow("ステージ16", "焼けた原石");
		EventLock(ToolBarType.All, false);
	}
	
	/// <summary>
	/// ILightningEvent
	/// </summary>
	IEnumerator ILightningEvent ()
	{
		yield return new WaitForSeconds(0.5f);
		AudioController.Play("st_16_雷", 1f, 0f, 0.5f);
		CameraFade.IsLoadingTextShow = false;
		CameraFade.SetFadeTexture(1);
		// The ore item is replaced by the gem inside the callback passed to the white
		// CameraFade.Trans, and the text follows one second after the fade.
		yield return CameraFade.Trans(0.1f, 0.05f, Color.white, ()=>{
			GetItem.ItemUsed("ジェム鉱石(アイテム)");
			GetItem.ItemGet("item_06_gem", "ジェム(アイテム)");
			GetUpScreen.NoEventShow("ジェム(アイテム)");
			GetUpScreen.RemoveUpObj("ジェム鉱石(アイテム)");
		});
		yield return new WaitForSeconds(1f);
		yield return TextWindowShow("ステージ16", "焼けた原石_雷の本使用");
		EventLock(ToolBarType.All, false);
	}
	
	/// <summary>
	/// GemOreTextShow
	/// </summary>
	void GemOreTextShow ()
	{
	}
	
	/// <summary>
	/// GemTextShow
	/// </summary>
	void GemTextShow ()
	{
	}
}
