/*
 * Runs stage 7. A mallet from the grass breaks the stone box and reveals a cane, and using the
 * cane on the wall plays a line animation. A nine-press sequence on the input device starts the
 * stone animation that clears the stage and enables the exit door. Presses reach AnswerCheck
 * through the callback passed to the input's Init, and the toolbar is locked for each scripted
 * sequence and unlocked when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;
using EscapeSystem;
using EscapeSystem.ObjReference;
using ObjReferenceInterface = EscapeSystem.ObjReferenceInterface;
using EscapeSystem.StoneInput;
using TweenInterface=EscapeSystem.Tweens;

/// <summary>
/// ゲームステージ7用のGameManager
/// </summary>
public class GameStage07 : BaseGameManager
{
	private UpStoneInputBase input;
	private List<string> answer;

	private LineAnimetion liner;

	/// <summary>
	/// Holds the normal and holed box both as background objects and as up-screen objects, in the
	/// order added in IInit. The last entry is the up-screen holed box.
	/// </summary>
	private List<IObjEvent> boxs;
	private IObjEvent itemmallet;
	private IObjEvent itemcane;

	public GameStage07()
	{
		this.answer = new List<string> { "00", "01", "01", "00", "01", "00", "01", "01", "00" };
		this.boxs = new List<IObjEvent>();
	}


	#region フェイズ進行

	/// <summary>
	/// 初期化
	/// </summary>
	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());

		this.input = this.GetUpScreen.GetUpObjComponent<UpStoneInputBase>("入力装置");
		if (this.input != null)
		{
			this.input.Init(AnswerCheck);
		}

		this.GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		this.GetAmbienteLight.SetLightColor("暁");

		this.liner = this.GetUpScreen.GetUpObjComponent<LineAnimetion>("壁");
		this.liner.Init();
		this.itemmallet = this.GetUpScreen.GetUpObjEvent("草", "木槌");
		this.itemcane = this.GetUpScreen.GetUpObjEvent("St07_箱", "杖");

		this.boxs.Add(this.GetBgObj.GetBgObjEvent("公園", "箱(通常)"));
		this.boxs.Add(this.GetBgObj.GetBgObjEvent("公園", "箱(穴)"));
		this.boxs.Add(this.GetUpScreen.GetUpObjEvent("St07_箱", "通常"));
		this.boxs.Add(this.GetUpScreen.GetUpObjEvent("St07_箱", "穴"));

		this.GetUpScreen.GetUpObj("木槌(アイテム)").AddShowEvent(() => 
			{
				TextWindowShow("ステージ7", "木槌");
			});
		this.GetUpScreen.GetUpObj("杖(アイテム)").AddShowEvent(()=> 
			{
				TextWindowShow("ステージ7", "杖");
			});

		this.GetObjReference.GetReference<Wall>().OnShow = () => 
		{
			TextWindowShow("ステージ7", "ブロックの壁");
		};


	}

	/// <summary>
	/// フェードイン終了時
	/// </summary>
	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine(base.IFadeEnd());
	}

	protected override void EscapeDoorOpen(bool isfirst = true)
	{
		if (!this.GetBgEffect.IsDoorFire)
			return ;

		base.EscapeDoorOpen(isfirst);
	}

	#endregion

	private void AnswerCheck(List<string> pushedkey)
	{
		// Compares the whole pressed list with answer. On a mismatch it returns without changing
		// anything.
		if (MyExtention.ListEqual(pushedkey, this.answer))
		{
			EventLock(UI.ToolBarType.All, true);
			input.IsAnswer = true;
			// After half a second the up screens close and the stone animation starts.
			// StoneInputEventEnd releases the lock taken above.
			CoroutineCommon.Wait(0.5f, () =>{
				this.GetUpScreen.AllClose(false);
				this.GetObjStoneInput.EventStart();
			});
		}
	}

	private void StoneInputEventEnd()
	{
		this.IsCleared = true;
		this.GetBgEffect.IsDoorFire = true;
		EventLock(UI.ToolBarType.All, false);
	}

	public void OnGetMallet()
	{
		this.itemmallet.IsActive = false;
		this.ItemGet("item_07_mallet", "木槌(アイテム)");
	}

	public void OnGetCane()
	{
		this.itemcane.IsActive = false;
		this.ItemGet("item_07_cane", "杖(アイテム)");
	}


	public void OnUpBox()
	{
		GetUpScreen.Show("St07_箱");

		// If the up-screen holed box is still inactive, the box is unbroken, so the closed-box
		// text is shown.
		if (!this.boxs[this.boxs.Count - 1].IsActive)
			TextWindowShow("ステージ7", "石の箱_閉");
	}

	public void OnBox()
	{
		if (!Session.GetBoolean("木槌(アイテム)", false))
			return ;
		AudioController.Play("st_07_20_壊す");
		TextWindowShow("ステージ7", "石の箱_開");
		this.GetItem.ItemUsed("木槌(アイテム)");
		// Activates exactly the entries whose SearchTag contains "穴". This switches both the
		// background and the up-screen box from normal to holed in one pass.
		this.boxs.ForEach(box => box.IsActive = box.SearchTag.Contains("穴"));
	}

	public void OnSlate()
	{
		if ( !Session.GetBoolean("杖(アイテム)", false))
			return ;

		// Closes any open text window before the cane is used and the lock is taken.
		GetUIManager.GetTextWindow.OnClose();
		this.GetItem.ItemUsedToFrame("杖(アイテム)");
		EventLock(UI.ToolBarType.All, true);
		StartCoroutine(this.ISlateEvent());
	}

	private IEnumerator ISlateEvent()
	{
		// Waits for the line animation to finish before unlocking the toolbar.
		yield return liner.Play();

		yield return null;

		EventLock(UI.ToolBarType.All, false);
	}
}
