/*
 * Runs the final stage: a book clears every fog object, a lever toggles day and night, a seven-key
 * code opens a stone box, and the gem from it, set on its stand, starts the ending. Day or night
 * lives in isnight and decides which mural and box-interior objects are shown, the lighting, and
 * which text appears. Each timed step hands off through tween-finished callbacks registered in
 * IInit: fog alpha to AllFogTweenFinish, lever rotation to LeverTweenFinish, stone input to
 * StoneInputEventEnd, door to DoorTweenFinish. The toolbar is locked when a step starts and
 * unlocked only at the end of its chain, so each lock must be paired with a later unlock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.Events;
using ActTransmission;
using EscapeSystem;
using EscapeSystem.StoneInput;
using EscapeSystem.ObjReference;

public class GameStage25 : BaseGameManager {
	[SerializeField] private TweenPosition door;

	[SerializeField] private List<MeshRenderer> ripples;

	[SerializeField] private TweenAlpha alphaallfog;

	private List<IObjEvent> allfogs = new List<IObjEvent>();

	private UpStoneInputBase input;

	private List<string> answers = new List<string>();

	private IObjEvent itembook;

	private IObjEvent itemgem;

	private IObjEvent upblock;

	private IObjEvent uplever;

	private IObjEvent upboxplate;

	private IObjEvent upstonegem;

	private List<IObjEvent> upmurals = new List<IObjEvent>();

	private List<IObjEvent> upboxs = new List<IObjEvent>();

	private List<IObjEvent> upoverboxs = new List<IObjEvent>();

	/// <summary>
	/// Lever rotation tween; LeverTweenFinish rewrites its from and to after every play so it
	/// swings back and forth.
	/// </summary>
	private TweenRotation rotalever;

	/// <summary>
	/// True at night; set to true in IInit and flipped only by LeverTweenFinish.
	/// </summary>
	private bool isnight;

	private bool isinit;

	private TweenPosition bgcamera;

	public GameStage25() {
		this.answers.Add("03");
		this.answers.Add("01");
		this.answers.Add("06");
		this.answers.Add("02");
		this.answers.Add("04");
		this.answers.Add("01");
		this.answers.Add("08");
	}

	protected override IEnumerator IInit() {
		yield return this.StartCoroutine(base.IInit());
		// The door tween's end is the only route into the ending sequence.
		this.door.SetOnFinished(this.DoorTweenFinish);

		this.bgcamera = this.GetCameraCon.GetBgCamera.GetComponent<TweenPosition>();

		// 入力系
		this.input = this.GetUpScreen.GetUpObjComponent<UpStoneInputBase>("入力装置");
		this.input.Init(this.AnswerCheck);
		this.GetObjStoneInput.SetTweenFinishedEvent(this.StoneInputEventEnd);

		// 環境
		this.LightInit();

		// 状態
		this.isnight = true;
		// The LAND brick is granted quietly (false) at start, so OnSetBlock can use it without the
		// player picking it up here.
		this.GetItem.ItemGet("item_24_bricks_land", "ブロックLAND(アイテム)", false);

		// オブジェクト系
		this.alphaallfog.SetOnFinished(this.AllFogTweenFinish);
		this.allfogs.Add(this.GetBgObj.GetBgObjEvent("荒野", "霧"));
		this.allfogs.Add(this.GetBgObj.GetBgObjEvent("公園", "霧"));
		this.allfogs.Add(this.GetBgObj.GetBgObjEvent("遺跡", "霧"));
		this.allfogs.Add(this.GetBgObj.GetBgObjEvent("空の門", "霧"));
		this.allfogs.Add(this.GetBgObj.GetBgObjEvent("野原", "霧"));
		this.allfogs.Add(this.GetBgObj.GetBgObjEvent("街道", "霧"));
		this.allfogs.Add(this.GetBgObj.GetBgObjEvent("街", "霧"));
		this.allfogs.Add(this.GetBgObj.GetBgObjEvent("空き家", "霧"));
		this.itembook = this.GetBgObj.GetBgObjEvent("野原", "本");
		this.itemgem = this.GetUpScreen.GetUpObjEvent("箱の中", "ジェム");
		this.upblock = this.GetUpScreen.GetUpObjEvent("壁画", "ブロック");
		this.uplever = this.GetUpScreen.GetUpObjEvent("台座", "レバー");
		this.upboxplate = this.GetUpScreen.GetUpObjEvent("箱の中", "プレート");
		this.upstonegem = this.GetUpScreen.GetUpObjEvent("宝石台", "ジェム");
		this.upmurals.Add(this.GetUpScreen.GetUpObjEvent("壁画", "昼"));
		this.upmurals.Add(this.GetUpScreen.GetUpObjEvent("壁画", "夜"));
		var upbox = this.GetUpScreen.GetUpObj("箱");
		// Whenever the box screen closes, only the '開ける' element stays active, so a box shown with
		// '閉める' falls back after closing.
		upbox.SetCloseEvent(() => {
			this.upboxs.ForEach(elemnt => {
				elemnt.IsActive = (elemnt.SearchTag == "開ける");
			});
		});
		this.upboxs.Add(upbox.GetUpObjEvent("開ける"));
		this.upboxs.Add(upbox.GetUpObjEvent("閉める"));
		this.upoverboxs.Add(this.GetUpScreen.GetUpObjEvent("箱の中", "昼"));
		this.upoverboxs.Add(this.GetUpScreen.GetUpObjEvent("箱の中", "夜"));
		this.rotalever = this.uplever.GetObjComponent<TweenRotation>();
		this.rotalever.SetOnFinished(this.LeverTweenFinish);
		// Routes the common '入力装置' event to the gem stand screen rather than the code device.
		this.GetCommonMethod.SetEvent("入力装置", () => {
			this.GetUpScreen.Show("宝石台");
		});
		this.GetUpScreen.GetUpObj("緑の魔術書(アイテム)").AddShowEvent(() => {
			this.TextWindowShow("ステージ25", "緑の本");
		});
		this.GetUpScreen.GetUpObj("ブロックLAND(アイテム)").AddShowEvent(() => {
			this.TextWindowShow("ステージ24", "レンガ_LAND");
		});

		// 参照
		this.GetObjReference.GetReference<Mural>().OnShow = () => {
			// By day the mural always gets its day text; at night the text depends on whether the
			// block has been set.
			if (!this.isnight) {
				this.TextWindowShow("ステージ25", "壁画_昼");
			} else {
				if (this.upblock.IsActive) {
					this.TextWindowShow("ステージ25", "ブロックセット");
				} else {
					this.TextWindowShow("ステージ25", "壁画_夜");
				}
			}
		};
		this.GetUpScreen.GetUpObj("ジェム(アイテム)").AddShowEvent(() => {
			this.TextWindowShow("ステージ25", "宝石");
		});
	}

	protected override IEnumerator IFadeEnd() {
		yield return this.StartCoroutine(base.IFadeEnd());
		// Input stays locked until the opening text window finishes and one more frame passes.
		this.EventLock(UI.ToolBarType.All, true);
		yield return this.TextWindowShow("ステージ25", "開始イベント");
		yield return null;
		this.EventLock(UI.ToolBarType.All, false);
		this.isinit = true;
	}

	/// <summary>
	/// Left empty so the shared door logic never opens an exit here; the stage ends through the
	/// door tween and IEndingStart instead.
	/// </summary>
	protected override void EscapeDoorOpen(bool isfirst = true) {
	}

	public void OnSetGem() {
		// Does nothing unless the gem is held; otherwise the toolbar stays locked from here
		// through the camera and door tweens into the ending.
		if (!this.Session.GetBoolean("ジェム(アイテム)")) return;
		this.EventLock(UI.ToolBarType.All, true);
		this.upstonegem.IsActive = true;
		CoroutineCommon.Wait(0.5f, () => {
			this.GetUpScreen.AllClose();
			this.GetObjStoneInput.EventStart();
		});
	}

	/// <summary>
	/// The background camera tween starts first, and 0.5 s later the door tween, whose end triggers
	/// DoorTweenFinish.
	/// </summary>
	private void StoneInputEventEnd() {
		this.bgcamera.PlayForward();
		CoroutineCommon.Wait(0.5f, () => {
			this.door.PlayForward();
		});
	}

	/// <summary>
	/// 扉が開いた後
	/// </summary>
	private void DoorTweenFinish() {
		this.StartCoroutine(this.IEndingStart());
	}

	private IEnumerator IEndingStart() {
		// データ送信
		var clearstage = new PostData("clearstage", 25);
		// The log upload runs as its own coroutine and is not waited on, so the ending goes on
		// whatever the server does.
		StartCoroutine(DataTransmission.LogToServer(false, clearstage));
		// クリアタグ
		var cleartag = PublicMethod.StringBuild("ステージ25_クリア");
		// The clear tag is written right away, before any of the waits below.
		PlayerPrefs.SetInt(cleartag, 1);
		yield return new WaitForSeconds(0.25f);
		this.bgcamera.enabled = false;
		yield return new WaitForSeconds(0.25f);
		// Timing uses realtimeSinceStartup, so the fade runs about one real second whatever
		// Time.timeScale is.
		var starttime = Time.realtimeSinceStartup;
		var diff = Time.realtimeSinceStartup - starttime;
		var interval = 1f;
		var color = this.ripples[0].material.color;
		var colorto = color;
		colorto.a = 1f;
		// Every ripple's color is driven from the first ripple's starting color, with alpha moving
		// toward 1 as diff/interval goes from 0 to 1.
		while (diff <= interval) {
			color = Color.Lerp(color, colorto, diff / interval);
			for (int i = 0; i < this.ripples.Count; i++) {
				this.ripples[i].material.SetColor("_Color", color);
			}
			yield return null;
			diff = Time.realtimeSinceStartup - starttime;
		}
		yield return new WaitForSeconds(0.25f);
		// IsCleared and IsDoorFire are set only after the ripple fade, and the fade is locked
		// before the move to 'ED'.
		this.IsCleared = true;
		this.GetBgEffect.IsDoorFire = true;
		yield return new WaitForSeconds(0.25f);
		CameraFade.IsLoadingTextShow = false;
		CameraFade.IsFadeLock = true;
		yield return new WaitForSeconds(0.5f);
		yield return CameraFade.Trans(1, "ED", 0.1f);
	}

	public void OnGetBook() {
		this.itembook.IsActive = false;
		this.GetItem.ItemGet("item_04_book_b", "緑の魔術書(アイテム)", true);
		this.GetUpScreen.Show("緑の魔術書(アイテム)");
	}

	public void OnUpBook() {
		AudioController.Play("st_04_08_09_16_25_本を開く");
		this.GetUpScreen.Show("本の中");
		this.TextWindowShow("ステージ25", "1ページ");
	}

	public void OnAllFog() {
		// Without the book the press only shows text when isinit is true, and nothing else
		// changes.
		if (!this.Session.GetBoolean("緑の魔術書(アイテム)")) {
			if (this.isinit) this.TextWindowShow("ステージ25", "霧があるとき");
			return;
		}
		this.GetItem.ItemUsedToFrame("緑の魔術書(アイテム)");
		// Every fog object is turned off at once; the alpha tween then plays after 0.5 s and its
		// end calls AllFogTweenFinish.
		this.allfogs.ForEach(allfog => {
			allfog.IsActive = false;
		});
		// This lock is released in IAllFogTweenFinish after the fog text closes.
		this.EventLock(UI.ToolBarType.All);
		CoroutineCommon.Wait(0.5f, () => { this.alphaallfog.Play(); });
	}

	private void AllFogTweenFinish() {
		this.StartCoroutine(this.IAllFogTweenFinish());
	}

	private IEnumerator IAllFogTweenFinish() {
		yield return new WaitForSeconds(0.5f);
		yield return this.TextWindowShow("ステージ25", "霧を晴らす");
		yield return null;
		this.EventLock(UI.ToolBarType.All, false);
		this.alphaallfog.SetActive(false);
	}

	public void OnSetBlock() {
		// Needs the LAND brick; it is used up and the wall block shown, which also changes the
		// night mural text.
		if (!this.Session.GetBoolean("ブロックLAND(アイテム)")) return;
		this.GetItem.ItemUsed("ブロックLAND(アイテム)");
		this.upblock.IsActive = true;
		this.TextWindowShow("ステージ25", "ブロックセット");
	}

	private void LightInit() {
		this.GetAmbienteLight.SetLightColor("夜");
		this.GetAmbienteLight.LerpLightColor("暁", 0.1f);
		this.GetAmbienteLight.SetLightIntensity(1.1f);
	}

	private void NoonLightInit() {
		this.GetAmbienteLight.SetLightColor("昼");
		this.GetAmbienteLight.SetLightIntensity(1f);
	}

	public void OnUpLever() {
		this.GetUpScreen.Show("台座");
		this.TextWindowShow("ステージ25", "スイッチレバー");
	}

	public void OnLever() {
		// The collider is off while the lever turns so it cannot be pressed mid-swing;
		// ILeverTweenFinish turns it back on.
		this.uplever.IsColl = false;
		this.GetUIManager.GetTextWindow.OnClose();
		this.EventLock(UI.ToolBarType.All);
		AudioController.Play("st_01_17_23_25_くち_puzle_lever動く");
		this.rotalever.Play();
	}

	private void LeverTweenFinish() {
		this.isnight = !this.isnight;
		// Rewinds the tween and sets the angle for the new state: night is -30 and day 30, and
		// from/to run from the current angle to the opposite one. Starting at night, the first
		// swing leaves isnight false, the lever at 30, and the next play going 30 to -30.
		this.rotalever.ResetToBeginning();
		this.rotalever.cachedTransform.localRotation = Quaternion.Euler(0, 0, this.isnight ? -30f : 30f);
		this.rotalever.from = new Vector3(0, 0, this.isnight ? -30f : 30f);
		this.rotalever.to = new Vector3(0, 0, !this.isnight ? -30f : 30f);
		this.StartCoroutine(this.ILeverTweenFinish());
	}

	private IEnumerator ILeverTweenFinish() {
		var texttag = this.isnight ? "夜になった時" : "昼になった時";
		var day = !this.isnight ? "昼" : "夜";
		CameraFade.IsLoadingTextShow = false;
		CameraFade.SetFadeTexture(0);
		// Fades to white, and mid-fade the mural and box-interior objects whose SearchTag holds
		// the new day word are shown and the lighting is swapped.
		yield return CameraFade.Trans(1, 0.05f, Color.white, () => {
			this.upmurals.ForEach(element => {
				element.IsActive = element.SearchTag.Contains(day);
			});
			this.upoverboxs.ForEach(element => {
				element.IsActive = element.SearchTag.Contains(day);
			});
			if (!this.isnight) this.NoonLightInit();
			else this.LightInit();
		});
		yield return this.TextWindowShow("ステージ25", texttag);
		yield return null;
		this.EventLock(UI.ToolBarType.All, false);
		// Unlocking and re-enabling the lever only after the text lets the next toggle start from
		// a settled state.
		this.uplever.IsColl = true;
	}

	public void OnUpBox() {
		this.GetUpScreen.Show("箱");
		this.TextWindowShow("ステージ25", "石の箱");
	}

	public void OnUpStoneInput() {
		// Before the code is solved this opens the device; afterwards it only sets the box to show
		// its '閉める' element.
		if (!this.input.IsAnswer) {
			this.GetUpScreen.Show("入力装置");
		} else {
			this.upboxs.ForEach(elemnt => { elemnt.IsActive = (elemnt.SearchTag == "閉める"); });
		}
	}

	private void AnswerCheck(List<string> pushedkey) {
		if (pushedkey.ListEqual(this.answers)) {
			this.EventLock(UI.ToolBarType.All);
			this.input.IsAnswer = true;
			this.StartCoroutine(this.IBoxOpen());
		} else {
			// Wrong entries count only at 7 or more keys, matching the answer length.
			if (pushedkey.Count >= this.answers.Count) {
				this.input.AllPushed();
				this.StartCoroutine(this.IErr());
			}
		}
	}

	/// <summary>
	/// Shows the box and removes the code device, so it cannot be opened again, before switching to
	/// '閉める' and unlocking.
	/// </summary>
	private IEnumerator IBoxOpen() {
		yield return new WaitForSeconds(0.5f);
		this.GetUpScreen.Show("箱");
		this.GetUpScreen.RemoveUpObj("入力装置");
		yield return new WaitForSeconds(0.5f);
		this.upboxs.ForEach(elemnt => { elemnt.IsActive = (elemnt.SearchTag == "閉める"); });
		yield return null;
		this.EventLock(UI.ToolBarType.All, false);
	}

	private IEnumerator IErr() {
		yield return this.TextWindowShow("共通", "不正解");
		this.input.Err();
	}

	public void OnOverBox() {
		this.GetUpScreen.Show("箱の中");
		var texttag = this.isnight ? "石の箱_中_夜_1" : "石の箱_中_昼";
		this.TextWindowShow("ステージ25", texttag);
	}

	public void OnBoxPlate() {
		// The plate can be removed only at night; by day the press is ignored.
		if (!this.isnight) return;
		this.upboxplate.IsActive = false;
	}

	public void OnGetGem() {
		this.itemgem.IsActive = false;
		this.GetItem.ItemGet("item_25_gem", "ジェム(アイテム)", true);
		this.GetUpScreen.Show("ジェム(アイテム)");
	}
}
