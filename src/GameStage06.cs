/*
 * Runs stage 6. Two gems are picked up, one from a barrel and one from a pulley. Placing both on
 * the input device starts the stone animation, and its end clears the stage and lets the exit door
 * open. Each gem-placing handler first checks the Session flag for its item, so it does nothing
 * until that gem has been collected.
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
/// ゲームステージ6用のGameManager
/// </summary>
public class GameStage06 : BaseGameManager
{
	private List<string> answer;

	/// <summary>
	/// Index 0 is the barrel gem and index 1 is the pulley gem. The pickup and rope handlers depend
	/// on the order set in IInit.
	/// </summary>
	private List<IObjEvent> itemgems;
	/// <summary>
	/// Index 0 is the left slot and index 1 is the right slot on the input device. A slot becomes
	/// active when its gem is placed.
	/// </summary>
	private List<IObjEvent> upstonegems;

	private Pulley rope;

	public GameStage06()
	{
		this.answer = new List<string> { "01", "03", "02", "02", "03" };
		this.itemgems = new List<IObjEvent>();
		this.upstonegems = new List<IObjEvent>();
	}


	#region フェイズ進行

	/// <summary>
	/// 初期化
	/// </summary>
	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());

		// Set during init, so the end of the stone animation always reaches StoneInputEventEnd.
		this.GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		this.GetAmbienteLight.SetLightColor("夜");
		this.GetAmbienteLight.AddColorValue(0.15f);

		this.itemgems.Add(this.GetUpScreen.GetUpObjEvent("樽", "ジェム"));
		this.itemgems.Add(this.GetUpScreen.GetUpObjEvent("滑車", "ジェム"));
		this.GetUpScreen.GetUpObj("ジェム左(アイテム)").AddShowEvent(() => 
			{
				TextWindowShow("ステージ6", "宝石");
			});
		this.GetUpScreen.GetUpObj("ジェム右(アイテム)").AddShowEvent(() =>
			{
				TextWindowShow("ステージ6", "宝石");
			});

		this.upstonegems.Add(this.GetUpScreen.GetUpObjEvent("入力装置", "ジェム左"));
		this.upstonegems.Add(this.GetUpScreen.GetUpObjEvent("入力装置", "ジェム右"));

		this.rope = this.GetObjReference.GetReference<Pulley>();
		this.rope.AddFinishEvent(RopeAnimaFinish);

		this.GetCommonMethod.SetEvent("ロープ", this.OnRope);
	}

	/// <summary>
	/// フェードイン終了時
	/// </summary>
	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine(base.IFadeEnd());
		this.EventLock(UI.ToolBarType.All, true);
		yield return this.TextWindowShow("ステージ6", "開始イベント");
		yield return null;
		this.EventLock(UI.ToolBarType.All, false);
	}

	protected override void EscapeDoorOpen(bool isfirst = true)
	{
		// IsDoorFire is set only in StoneInputEventEnd, so the door stays shut until the stone
		// animation has finished.
		if (!this.GetBgEffect.IsDoorFire)
			return ;

		base.EscapeDoorOpen(isfirst);
	}

	#endregion


	public void OnGetBarrelGem()
	{
		this.itemgems[0].IsActive = false;
		this.ItemGet("item_06_gem", "ジェム左(アイテム)");
	}

	public void OnGetPulleyGem()
	{
		this.itemgems[1].IsActive = false;
		this.ItemGet("item_06_gem", "ジェム右(アイテム)");
	}

	public void OnSetGemLeft()
	{
		if (!Session.GetBoolean("ジェム左(アイテム)", false))
			return ;
		
		this.upstonegems[0].IsActive = true;
		this.GetItem.ItemUsed("ジェム左(アイテム)");
		OnSetGem();
	}

	public void OnSetGemRight()
	{
		if (!Session.GetBoolean("ジェム右(アイテム)", false))
			return ;

		this.upstonegems[1].IsActive = true;
		this.GetItem.ItemUsed("ジェム右(アイテム)");
		OnSetGem();
	}


	private void OnSetGem()
	{
		// Counts active slots instead of tracking order, so whichever placement completes the pair
		// starts the event. The toolbar stays locked until StoneInputEventEnd.
		if (this.upstonegems.Count(upstonegem => upstonegem.IsActive) == 2)
		{
			EventLock(UI.ToolBarType.All, true);
			CoroutineCommon.Wait(0.5f, () => {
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


	private void OnRope()
	{
		// Turns off the pulley gem's collision while the rope animates. RopeAnimaFinish turns it
		// back on.
		this.itemgems[1].IsColl = false;
		this.rope.OnRope();
	}

	private void RopeAnimaFinish()
	{
		this.itemgems[1].IsColl = true;
	}

}
