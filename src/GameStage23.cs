/*
 * Runs the day and night stage. The lever becomes reachable once the knife has cut the vines. Each
 * pull flips isnight, reverses the lever's tween, and during a white camera fade shows only the
 * flower, cat eye and box objects tagged for the new time and resets the light. The colour code
 * opens the box: the screen returns to the box, the open state is shown and the glowing stone
 * slides out, becoming collectable when its tween ends. Closing the box at night puts it back.
 * Placing the stone at night starts the stone input event, and when it ends the stage is cleared
 * and the door is enabled.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using EscapeSystem.StoneInput;
using EscapeSystem.ObjReference;

/// <summary>
/// ステージ23
/// </summary>
public class GameStage23 : BaseGameManager
{
	private UpStoneInputColor input = null;
	/// <summary>
	/// Only an exact match does anything; wrong sequences get no error path here.
	/// </summary>
	private List<string> answers = new List<string>() { "05", "03", "00", "04", "00" };

	// 夜間
	private EscapeSystem.IObjEvent itemknif = null;
	private EscapeSystem.IObjEvent itemstone = null;

	/// <summary>
	/// 昼夜で出現するオブジェクトリスト
	/// [0]は昼、[1]は夜
	/// </summary>
	private List<EscapeSystem.IObjEvent> upflower = new List<EscapeSystem.IObjEvent>();
	private List<EscapeSystem.IObjEvent> upcatlefteyes = new List<EscapeSystem.IObjEvent>();
	/// <summary>
	/// Holds the day, night and open box states; OnBox and BoxClose address indices 1 and 2
	/// directly.
	/// </summary>
	private List<EscapeSystem.IObjEvent> upboxs = new List<EscapeSystem.IObjEvent>();

	private EscapeSystem.IObjEvent catgrass = null;
	private EscapeSystem.IObjEvent bgcatgrass = null;
	private EscapeSystem.IObjEvent catstone = null;

	// レバー+α
	private EscapeSystem.IObjEvent uplever = null;
	private EscapeSystem.IObjEvent bgcat = null;
	private TweenPosition poslightstone = null;
	private TweenRotation rotalever = null;
	/// <summary>
	/// Starts true to match LightInit in IInit; only LeverTweenFinish flips it.
	/// </summary>
	private bool isnight = true;

	#region 標準処理

	/// <summary>
	/// ステージ独自の初期化処理
	/// </summary>
	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());
		input = GetUpScreen.GetUpObjComponent<UpStoneInputColor>("入力装置");
		input.Init(AnswerCheck);
		GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		//ライトカラーの変更
		LightInit();

		// 夜間
		isnight = true;
		itemknif = GetUpScreen.GetUpObjEvent("草", "ナイフ");
		itemstone = GetUpScreen.GetUpObjEvent("箱", "光る石");

		upflower.Add(GetUpScreen.GetUpObjEvent("草", "昼"));
		upflower.Add(GetUpScreen.GetUpObjEvent("草", "夜"));
		upcatlefteyes.Add(GetUpScreen.GetUpObjEvent("猫", "昼の左目"));
		upcatlefteyes.Add(GetUpScreen.GetUpObjEvent("猫", "夜の左目"));
		bgcat = GetBgObj.GetBgObjEvent("空の門", "猫");

		//箱
		EscapeSystem.UpObj upbox = GetUpScreen.GetUpObj("箱");
		// BoxClose runs whenever the box screen closes.
		upbox.AddCloseEvent(BoxClose);
		upboxs.Add(upbox.GetUpObjEvent("昼"));
		upboxs.Add(upbox.GetUpObjEvent("夜"));
		upboxs.Add(upbox.GetUpObjEvent("開く"));

		catgrass = GetUpScreen.GetUpObjEvent("猫", "草");
		bgcatgrass = GetBgObj.GetBgObjEvent("空の門", "草");
		catstone = GetUpScreen.GetUpObjEvent("猫", "光る石");

		// レバー
		uplever = GetUpScreen.GetUpObjEvent("猫", "レバー");
		rotalever = uplever.GetObjComponent<TweenRotation>();
		rotalever.SetOnFinished(LeverTweenFinish);
		poslightstone = itemstone.GetObjComponent<TweenPosition>();
		// LightStoneTweenFinish enables the stone's collider once it has slid out.
		poslightstone.SetOnFinished(LightStoneTweenFinish);

		//リファレンス
		GetObjReference.GetReference<Grass>().OnShow = () =>
		{
			string texttag = isnight ? "蕾" : "花";
			TextWindowShow("ステージ23", texttag);
		};

		GetUpScreen.GetUpObj("ナイフ(アイテム)").AddShowEvent(() =>
		{
			TextWindowShow("ステージ23", "ナイフ");
		});
		GetUpScreen.GetUpObj("光る石(アイテム)").AddShowEvent(() =>
		{
			TextWindowShow("ステージ23", "光った玉");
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
		if (GetBgEffect.IsDoorFire == false) return;
		base.EscapeDoorOpen(isfirst);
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

	/// <summary>
	/// ライトを夜向けに少しだけ変更
	/// </summary>
	private void LightInit()
	{
		GetAmbienteLight.SetLightColor("夜");
		GetAmbienteLight.SetLightIntensity(1.25f);
	}

	/// <summary>
	/// ライトを昼向けに変更
	/// </summary>
	private void NoonLightInit()
	{
		GetAmbienteLight.SetLightColor("昼");
		GetAmbienteLight.SetLightIntensity(1f);
	}

	#endregion
	// ****************************************************
	// ここから下は追記した処理

	/// <summary>
	/// ナイフを拾う
	/// </summary>
	public void OnGetKnif()
	{
		itemknif.IsActive = false;
		GetItem.ItemGet("item_11_knife", "ナイフ(アイテム)");
		GetUpScreen.Show("ナイフ(アイテム)");
	}

	/// <summary>
	/// 猫の像を見る
	/// </summary>
	public void OnUpCat()
	{
		GetUpScreen.Show("猫");
		// Shows the vine text until OnCatGrass hides catgrass, and the lever text after that.
		string texttag = catgrass.IsActive == false ? "スイッチレバー" : "蔦";
		TextWindowShow("ステージ23", texttag);
	}

	/// <summary>
	/// 蔦を調べる
	/// </summary>
	public void OnCatGrass()
	{
		if (Session.GetBoolean("ナイフ(アイテム)") == false) return;
		AudioController.Play("st_11_18_23_ナイフ");
		TextWindowShow("ステージ23", "スイッチレバー");
		GetItem.ItemUsed("ナイフ(アイテム)");
		catgrass.IsActive = false;
		bgcatgrass.IsActive = false;
		// The lever becomes clickable only in the deferred callback, after the vines are hidden.
		CoroutineCommon.Wait(() =>
		{
			uplever.IsColl = true;
		});
	}

	//昼夜切り替わり↓

	/// <summary>
	/// 猫の左目
	/// </summary>
	public void OnRightEye()
	{
		// Requires the stone item and night; during the day the call returns without using the
		// item.
		if (Session.GetBoolean("光る石(アイテム)") == false || isnight == false) return;
		GetUIManager.GetTextWindow.OnClose();
		GetItem.ItemUsed("光る石(アイテム)");
		catstone.IsActive = true;
		// The lock is released by StoneInputEventEnd when the stone input tween ends.
		EventLock(UI.ToolBarType.All, true);
		CoroutineCommon.Wait(0.5f, () =>
		{
			GetUpScreen.AllClose(false);
			GetObjStoneInput.EventStart();
			bgcat.IsActive = false;
		});
	}

	/// <summary>
	/// レバー
	/// </summary>
	public void OnLever()
	{
		// The lever's collider stays off from here until the end of ILeverTweenFinish.
		uplever.IsColl = false;
		GetUIManager.GetTextWindow.OnClose();
		EventLock(UI.ToolBarType.All, true);
		AudioController.Play("st_01_17_23_25_くち_puzle_lever動く");
		rotalever.Play();
	}

	/// <summary>
	/// 昼夜切り替え
	/// </summary>
	private void LeverTweenFinish()
	{
		isnight = !isnight;
		rotalever.ResetToBeginning();
		//左右どっちに回転しても正しい位置に戻る為に作ったTween
		rotalever.cachedTransform.localRotation = Quaternion.Euler(0, 0, (isnight == true) ? -30 : 30);
		// The next play runs from the current end to the opposite one. After switching to day the
		// rotation is 30 and the tween runs 30 to -30; back at night it runs -30 to 30.
		rotalever.from = new Vector3(0, 0, isnight == true ? -30 : 30);
		rotalever.to = new Vector3(0, 0, isnight == false ? -30 : 30); ;
		StartCoroutine(ILeverTweenFinish());
	}

	/// <summary>
	/// 画像切り替え、演出
	/// </summary>
	private IEnumerator ILeverTweenFinish()
	{
		string texttag = isnight == true ? "夜になった時" : "昼になった時";
		string day = isnight == false ? "昼" : "夜";
		CameraFade.IsLoadingTextShow = false;
		CameraFade.SetFadeTexture(0);
		// Objects and light are swapped inside the fade callback.
		yield return CameraFade.Trans(1, 0.05f, Color.white, () =>
		{
			upflower.ForEach(element =>
			{
				// An element stays shown only when its SearchTag contains the current 昼 or 夜
				// string.
				element.IsActive = element.SearchTag.Contains(day);
			});
			upcatlefteyes.ForEach(element =>
			{
				element.IsActive = element.SearchTag.Contains(day);
			});
			upboxs.ForEach(element =>
			{
				element.IsActive = element.SearchTag.Contains(day);
			});
			//ライト処理
			if (isnight == false)
			{
				NoonLightInit();
			}
			else
			{
				LightInit();
			}
		});
		yield return TextWindowShow("ステージ23", texttag);
		yield return null;
		EventLock(UI.ToolBarType.All, false);
		// The toolbar is unlocked and the lever re-enabled only after the text coroutine returns.
		uplever.IsColl = true;
	}

	//昼夜切り替わり↑

	/// <summary>
	/// 箱
	/// </summary>
	public void OnUpBox()
	{
		GetUpScreen.Show("箱");
		// Day-only text; at night the box is simply shown.
		if (isnight == false)
		{
			TextWindowShow("ステージ23", "石の箱_昼");
		}
	}

	/// <summary>
	/// 入力装置
	/// </summary>
	public void OnStoneInput()
	{
		GetUpScreen.Show("入力装置");
	}

	/// <summary>
	/// 入力処理
	/// </summary>
	private void AnswerCheck(List<string> pushedkey)
	{
		if (pushedkey.ListEqual(answers))
		{
			EventLock(UI.ToolBarType.All, true);
			input.IsAnswer = true;
			StartCoroutine(IBoxOpen());
		}
	}

	/// <summary>
	/// 箱の開閉処理
	/// </summary>
	private IEnumerator IBoxOpen()
	{
		yield return new WaitForSeconds(1f);
		GetUpScreen.Show("箱");
		// Removes the input device screen after showing the box, so that OnBox then runs with
		// IsAnswer already true and opens the box instead of redirecting.
		GetUpScreen.RemoveUpObj("入力装置");
		yield return new WaitForSeconds(0.5f);
		OnBox();
		EventLock(UI.ToolBarType.All, false);
	}

	/// <summary>
	/// 箱の場所を移動する処理
	/// </summary>
	public void OnBox()
	{
		// Before the code is solved, tapping the box leads to the input device instead.
		if (input.IsAnswer == false)
		{
			GetUpScreen.Show("入力装置");
			return;
		}
		// Swaps the closed night box for the open one and slides the stone out.
		upboxs[1].IsActive = false;
		upboxs[2].IsActive = true;
		poslightstone.Play();
	}

	/// <summary>
	/// 箱を閉じたら開く
	/// </summary>
	private void BoxClose()
	{
		//開いてたら開くと順番がおかしくなる
		if (isnight == true)
		{
			// Restores the closed night box and rewinds the stone with its collider off, so OnBox
			// must play the tween again before the stone can be taken.
			upboxs[1].IsActive = true;
			upboxs[2].IsActive = false;
			poslightstone.ResetToBeginning();
			itemstone.IsColl = false;
		}
	}

	/// <summary>
	/// 箱を開くアニメーション終了
	/// </summary>
	private void LightStoneTweenFinish()
	{
		itemstone.IsColl = true;
	}

	/// <summary>
	/// 光る石を取る
	/// </summary>
	public void OnGetLightStone()
	{
		// Hides the stone in the box once taken; OnRightEye then uses up the item.
		itemstone.IsActive = false;
		GetItem.ItemGet("item_23_ball_02", "光る石(アイテム)");
		GetUpScreen.Show("光る石(アイテム)");
	}
}
