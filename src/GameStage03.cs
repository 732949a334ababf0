/*
 * Runs stage 3, where the player cleans a mural with the cloth, places the panel on it and enters
 * a sequence on the up-screen input device. IInit wires the input device, the item views and the
 * mural text. A correct sequence locks the toolbars, closes the up screens after half a second and
 * starts the stone-input event. That event's tween-finished callback, StoneInputEventEnd, marks
 * the stage cleared and sets IsDoorFire. EscapeDoorOpen does nothing until that flag is set, so
 * the door opens only after the puzzle is solved.
 */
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
/// ステージ3の進行管理.
/// UpScreenに存在する単一のカメラを用いて多数の選択肢を表示するUIを使っている為全ての選択肢が同じタグになっている.
/// </summary>
public class GameStage03 : BaseGameManager
{
	private SpriteRenderer updirt;
	private UpStoneInputSwitch input;
	private int dirt_tapcount;
	private List<string> answer;
	private IObjEvent itempanel;
	private IObjEvent itemcloth;
	private IObjEvent uppanel;

	#region init and reset

	public GameStage03 ()
	{
		// Nine-entry sequence that AnswerCheck compares with the pushed keys. The parameter doc
		// says keys are stored in push order, so the order of entries matters.
		answer = new List<string>(new string[]{ "01", "01", "01", "00", "01", "00", "00", "01", "00" });
	}//constractor end

	protected override IEnumerator IInit ()
	{
		yield return StartCoroutine (base.IInit ());
		input = GetUpScreen.GetUpObjComponent<UpStoneInputSwitch>("入力装置", "");
		input.Init (new StoneInputAnswerCheck(AnswerCheck));

		// Registers the callback that ends the solve sequence. In this class only
		// StoneInputEventEnd sets IsDoorFire, and EscapeDoorOpen waits for that flag.
		GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		GetAmbienteLight.SetLightColor("夜");
		GetAmbienteLight.AddColorValue(75f / 1000f);

		updirt = GetUpScreen.GetUpObjComponent<SpriteRenderer> ("壁画", "汚れ");
		uppanel = GetUpScreen.GetUpObjEvent ("壁画", "パネル");
		itempanel = GetUpScreen.GetUpObjEvent ("地面", "パネル");
		itemcloth = GetUpScreen.GetUpObjEvent ("草", "布巾");
		GetUpScreen.GetUpObj ("パネル(アイテム)").SetShowEvent (PanelTextShow);
		GetUpScreen.GetUpObj ("布巾(アイテム)").SetShowEvent (ClothTextShow);
		GetObjReference.GetReference<Mural> ().OnShow = MuralTextShow;
	}//IInit end

	protected override IEnumerator IFadeEnd ()
	{
		yield return StartCoroutine (base.IFadeEnd ());
	}//IFadeEnd end

	/// <summary>
	/// 脱出口を実装.Bghandlerで炎を点けてない状態の時はtrueにする.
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
	/// <param name="pushedkey">入力された値(入力された順番で格納しているので入力値を順番で判定する必要がある).</param>
	private void AnswerCheck(List<string> pushedkey)
	{
		// A sequence that does not match is ignored here; nothing resets it or reports it.
		if (pushedkey.ListEqual(answer)) {
			EventLock (UI.ToolBarType.All, true);
			input.IsAnswer = true;
			//正解時の演出に移行する.
			CoroutineCommon.Wait (0.5f, () => {
				GetUpScreen.AllClose (false);
				GetObjStoneInput.EventStart ();
			});

		}//if end

	}//AnswerCheck end

	private void StoneInputEventEnd ()
	{
		IsCleared = true;
		GetBgEffect.IsDoorFire = true;
		EventLock (UI.ToolBarType.All, false);
	}//StoneInputEventFinish end

	private void MuralTextShow()
	{
		if (updirt.gameObject.activeSelf) {
			TextWindowShow ("ステージ3", "汚れた壁画");
		} else {
			TextWindowShow ("ステージ3", "綺麗な壁画");
		}//if~else end
	}//MuralTextShow end

	private void PanelTextShow()
	{
		TextWindowShow ("ステージ3", "パネル");
	}//PanelTextShow end

	private void ClothTextShow()
	{
		TextWindowShow ("ステージ3", "布巾");
	}//ClothTextShow end

	#endregion

	#region objevent

	public void OnGetPanel()
	{
		itempanel.IsActive = false;
		GetItem.ItemGet ("item_03_pane", "パネル(アイテム)");
		GetUpScreen.Show ("パネル(アイテム)");
	}//OnGetPanel end

	public void OnGetDishcloth()
	{
		itemcloth.IsActive = false;
		GetItem.ItemGet ("item_03_dishcloth", "布巾(アイテム)");
		GetUpScreen.Show ("布巾(アイテム)");
	}//OnGetDishcloth end

	public void OnBirdMural()
	{
		if (updirt.gameObject.activeSelf) {
			if (!Session.GetBoolean ("布巾(アイテム)", false)) {
				return;
			}//if end
			AudioController.Play ("st_03_布巾拭く");
			// Each tap with the cloth flag set removes a third of the alpha. Starting from 1, the
			// alpha goes to 0.67, 0.33 and then 0. On the third tap the cloth is consumed and the
			// dirt is hidden, which sends later taps to the panel branch.
			dirt_tapcount++;
			updirt.SetColor (updirt.color.a - (1f / 3f));
			if (dirt_tapcount >= 3) {
				GetItem.ItemUsed ("布巾(アイテム)");
				updirt.SetActive (false);
				TextWindowShow ("ステージ3", "綺麗な壁画");
			}//if end
		} else {
			// Once the dirt is gone the mural accepts the panel: the panel is consumed and the
			// mural's panel object is activated.
			if (!Session.GetBoolean ("パネル(アイテム)", false)) {
				return;
			}//if end
			GetItem.ItemUsed ("パネル(アイテム)");
			uppanel.IsActive = true;
		}
	}//OnBirdMural end

	#endregion
}//class end
