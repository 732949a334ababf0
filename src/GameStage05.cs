/*
 * Runs stage 5, which combines a five-button sequence puzzle with a planting chain on the ground.
 * The empty bottle is filled with water and the fruit is planted in the soil. Watering the planted
 * soil sets the "花咲いた" flag and plays the flower tween; when the tween finishes, the bloomed
 * flower is shown and the toolbars are unlocked. A correct sequence follows the same lock, close
 * and stone-input path as the other stages. That path ends in StoneInputEventEnd setting
 * IsDoorFire, which EscapeDoorOpen waits for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EscapeSystem;
using EscapeSystem.StoneInput;
using EscapeSystem.Sound;
using EscapeSystem.ObjReference;
using EscapeSystem.PlayerPart;
using EscapeSystem.ObjReferenceInterface;

/// <summary>
/// ステージ5の進行管理.
/// UpScreenに存在する単一のカメラを用いて多数の選択肢を表示するUIを使っている為全ての選択肢が同じタグになっている.
/// </summary>
public class GameStage05 : BaseGameManager
{
	private UpStoneInputButton input;
	private List<string> answer;
	private IObjEvent itemfruit;
	private IObjEvent itembottle;
	private IObjEvent soilinseed;
	private UpObj upflower;
	private TweenAlpha tweenerflower;

	#region init and reset

	public GameStage05 ()
	{
		// Five button numbers checked in push order. AnswerCheck also uses the list's length to
		// decide when a wrong entry is complete.
		answer = new List<string>(new string[]{"01", "03", "02", "02", "03"});
	}//constractor end

	protected override IEnumerator IInit ()
	{
		yield return StartCoroutine (base.IInit ());
		input = GetUpScreen.GetUpObjComponent<UpStoneInputButton>("入力装置", "");
		// If the input device component is not found, Init is skipped and the device is never
		// given the AnswerCheck callback.
		if (input != null) {
			input.Init (new StoneInputAnswerCheck(AnswerCheck));
		}//if end

		GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		GetAmbienteLight.SetLightColor("夜");
		GetAmbienteLight.AddColorValue(125f / 1000f);

		itemfruit = GetUpScreen.GetUpObjEvent("草", "果実");
		itembottle = GetBgObj.GetBgObjEvent ("遺跡", "空のボトル");
		GetObjReference.GetReference<Ground> ().OnShow = GroundTextShow;
		GetUpScreen.GetUpObj ("空のボトル(アイテム)").SetShowEvent (BottleTextShow);
		GetUpScreen.GetUpObj ("水入りボトル(アイテム)").SetShowEvent (BottleInWaterTextShow);
		GetUpScreen.GetUpObj ("果実(アイテム)").SetShowEvent (FruitTextShow);
		tweenerflower = GetUpScreen.GetUpObjComponent<TweenAlpha>("地面", "花");
		tweenerflower.SetOnFinished(FlowerTweenFinish);
		soilinseed = GetUpScreen.GetUpObjEvent("地面", "土(種有り)");
	}//IInit end

	protected override IEnumerator IFadeEnd ()
	{
		yield return StartCoroutine (base.IFadeEnd ());
	}//IFadeEnd end

	/// <summary>
	/// 脱出口を実装.
	/// </summary>
	/// <param name="isfirst">If set to <c>true</c> isfirst.</param>
	protected override void EscapeDoorOpen (bool isfirst = true)
	{
		if (!GetBgEffect.IsDoorFire) {
			return;
		}//if end

		base.EscapeDoorOpen (isfirst);
	}//EscapeDoorOpen end

	#endregion

	#region oningameevent

	/// <summary>
	/// 入力があった時のコールバック関数.
	/// </summary>
	/// <param name="pushedkey">入力されたボタン番号.</param>
	private void AnswerCheck (List<string> pushedkey)
	{
		if (pushedkey.ListEqual (answer)) {
			EventLock (UI.ToolBarType.All, true);
			input.IsAnswer = true;
			//正解時の演出に移行する.
			CoroutineCommon.Wait (0.5f, () => {
				GetUpScreen.AllClose (false);
				GetObjStoneInput.EventStart ();
			});

		} else if (pushedkey.Count >= answer.Count) {
			input.AllPushed ();
			StartCoroutine (IErr ());
		}//if end

	}//AnswerCheck end

	private IEnumerator IErr ()
	{
		// Waits for the wrong-answer text to finish before input.Err runs.
		yield return TextWindowShow ("共通", "不正解");
		input.Err ();
	}//IErr end

	private void StoneInputEventEnd ()
	{
		IsCleared = true;
		GetBgEffect.IsDoorFire = true;
		EventLock (UI.ToolBarType.All, false);
	}//StoneInputEventFinish end

	#endregion

	#region objevent

	public void OnGetFruit ()
	{
		itemfruit.IsActive = false;
		ItemGet ("item_05_fruit", "果実(アイテム)");
	}//OnGetFruit end


	public void OnGetBottle ()
	{
		itembottle.IsActive = false;
		ItemGet ("item_05_bottle_01", "空のボトル(アイテム)");
	}//OnGetBottle end

	public void OnGetBottleInWater ()
	{
		// Filling the bottle requires the empty-bottle flag. The empty bottle is consumed and
		// replaced by the water bottle.
		if (!Session.GetBoolean ("空のボトル(アイテム)", false)) {
			return;
		}//if end
        AudioController.Play("st_05_10_19_水");
		GetItem.ItemUsed ("空のボトル(アイテム)");
		ItemGet ("item_05_bottle_02", "水入りボトル(アイテム)");
	}//OnGetBottleInWater end

	public void OnPond ()
	{
	}//OnPond end

	public void OnSoil ()
	{
		if (Session.GetBoolean ("花咲いた", false)) {
			GetUpScreen.Show ("花");
			return;
		}//if end

		// Fruit is checked before water, so a player holding both plants the seed first. Watering
		// proceeds only once soilinseed is active.
		if (Session.GetBoolean ("果実(アイテム)", false)) {
			GetItem.ItemUsed ("果実(アイテム)");
			soilinseed.IsActive = true;
		} else if (Session.GetBoolean ("水入りボトル(アイテム)", false)) {
			if (!soilinseed.IsActive) {
				return;
			}//if end
            AudioController.Play("st_05_10_19_水");
            GetUIManager.GetTextWindow.OnClose ();
			// The bloom flag is set before the tween plays. Further taps then go straight to the
			// flower view, and GroundTextShow switches to the bloomed text.
			Session.SetBoolean ("花咲いた", true);
			GetItem.ItemUsed ("水入りボトル(アイテム)");
			EventLock(UI.ToolBarType.All, true);
			tweenerflower.Play ();
		}//if~else end
	}//OnSoil end

	private void GroundTextShow ()
	{
		if (Session.GetBoolean ("花咲いた", false)) {
			TextWindowShow ("ステージ5", "花が咲いた植物");
		} else {
			TextWindowShow ("ステージ5", "地面の穴");
		}//if~else end
	}//GroundTextShow end

	private void BottleTextShow ()
	{
		TextWindowShow ("ステージ5", "空の瓶");
	}//BottleTextShow end

	private void BottleInWaterTextShow ()
	{
		TextWindowShow ("ステージ5", "水の入った瓶");
	}//BottleInWaterTextShow end

	private void FruitTextShow ()
	{
		TextWindowShow ("ステージ5", "木の実");
	}//FruitTextShow end

	private void SeedTextShow ()
	{
		TextWindowShow ("ステージ5", "種");
	}//SeedTextShow end

	private void FlowerTweenFinish ()
	{
		StartCoroutine (IFlowerTweenFinish ());
	}//FlowerTweenFinish

	private IEnumerator IFlowerTweenFinish ()
	{
		// Pauses 0.1 seconds after the tween, then shows the flower view and its text. The
		// toolbars locked in OnSoil are unlocked only after that text completes.
		yield return new WaitForSeconds(0.1f);
		GetUpScreen.Show ("花");
		yield return TextWindowShow ("ステージ5", "花が咲いた植物");
		EventLock (UI.ToolBarType.All, false);
	}//IFlowerTweenFinish end
	#endregion
}//class end
