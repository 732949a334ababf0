/*
 * Runs a stage whose exit opens with a four-symbol stone code, with a shovel, a patch of ground
 * and a pocket watch as side items. Init gets the input device, the hint texts and the ground
 * reference. Tapping the ground with the shovel in hand reveals a hole and the watch, and the
 * watch lid toggles between two events. A correct code plays the stone animation, and its finish
 * clears the stage and lets EscapeDoorOpen reach the base class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using EscapeSystem.StoneInput;

public class GameStage14 : BaseGameManager
{
	UpStoneInputBase input;
	/// <summary>
	/// Compared in order; four keys must be pressed before a wrong entry shows the error.
	/// </summary>
	List<string> answers = new List<string> { "01", "02", "02", "01" };
	IObjEvent itemshovel, itemclock;
	List<IObjEvent> clocks = new List<IObjEvent>();
	/// <summary>
	/// Tracks the watch lid; true means the 閉める event is the one showing.
	/// </summary>
	bool isclockopen;
	IObjEvent upsoil, upsoilhole;

	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());

		input = GetUpScreen.GetUpObjComponent<UpStoneInputBase>("入力装置");
		input.Init(AnswerCheck);
		GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		GetAmbienteLight.SetLightColor("昼");
		GetAmbienteLight.LerpLightColor("黄昏", 0.05f);

		itemshovel = GetBgObj.GetBgObjEvent("空の門", "シャベル");
		itemclock = GetUpScreen.GetUpObjEvent("地面", "懐中時計");
		GetUpScreen.GetUpObj("懐中時計(アイテム)").AddCloseEvent(ClockClose);
		clocks.Add(GetUpScreen.GetUpObjEvent("懐中時計(アイテム)", "開ける"));
		clocks.Add(GetUpScreen.GetUpObjEvent("懐中時計(アイテム)", "閉める"));
		upsoil = GetUpScreen.GetUpObjEvent("地面", "掘る");
		upsoilhole = GetUpScreen.GetUpObjEvent("地面", "穴");

		GetUpScreen.GetUpObj("シャベル(アイテム)").AddShowEvent(() => TextWindowShow("ステージ14", "スコップ"));
		GetUpScreen.GetUpObj("懐中時計(アイテム)").AddShowEvent(() => TextWindowShow("ステージ14", "懐中時計_閉"));

		GetObjReference.GetReference<EscapeSystem.ObjReference.Ground>().OnShow = () =>
		{
			// Before digging the hole is inactive, so 地面_1 shows; after digging, 地面_2 shows only
			// once the watch has been taken.
			if (!upsoilhole.IsActive)
			{
				TextWindowShow("ステージ14", "地面_1");
			}
			else
			{
				if (!itemclock.IsActive)
					TextWindowShow("ステージ14", "地面_2");
			}
		};
	}

	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine(base.IFadeEnd());
	}

	protected override void EscapeDoorOpen(bool isfirst = true)
	{
		if (!GetBgEffect.IsDoorFire)
			return;

		base.EscapeDoorOpen(isfirst);
	}

	void AnswerCheck(List<string> pushedkey)
	{
		if (MyExtention.ListEqual(pushedkey, answers))
		{
			// The toolbar is unlocked again in StoneInputEventEnd, after the stone animation.
			EventLock(UI.ToolBarType.All, true);
			CoroutineCommon.Wait(0.5f, () =>
			{
				GetUpScreen.AllClose(false);
				GetObjStoneInput.EventStart();
			});
		}
		else
		{
			if (pushedkey.Count >= answers.Count)
			{
				input.AllPushed();
				StartCoroutine(IErr());
			}
		}
	}

	IEnumerator IErr()
	{
		yield return TextWindowShow("共通", "不正解");
		input.Err();
	}

	void StoneInputEventEnd()
	{
		IsCleared = true;
		GetBgEffect.IsDoorFire = true;
		EventLock(UI.ToolBarType.All, false);
	}

	public void OnGetShovel()
	{
		itemshovel.IsActive = false;
		GetItem.ItemGet("item_14_scoop", "シャベル(アイテム)");
		GetUpScreen.Show("シャベル(アイテム)");
	}

	public void OnGetClock()
	{
		itemclock.IsActive = false;
		GetItem.ItemGet("item_14_clock", "懐中時計(アイテム)");
		GetUpScreen.Show("懐中時計(アイテム)");
	}

	public void OnClockLid()
	{
		isclockopen = !isclockopen;
		var searchtag = isclockopen ? "閉める" : "開ける";
		// Only the event whose SearchTag matches stays active; for example, the first tap sets
		// isclockopen to true, shows 閉める and picks the open text.
		clocks.ForEach(clock => clock.IsActive = clock.SearchTag == searchtag);
		var str = clocks[1].IsActive ? "懐中時計_開" : "懐中時計_閉";
		TextWindowShow("ステージ14", str);
	}

	void ClockClose()
	{
		// Reset so that the next opening starts from the closed state.
		isclockopen = false;
		clocks.ForEach(clock => clock.IsActive = clock.SearchTag == "開ける");
	}

	public void OnSoil()
	{
		// Without the shovel in the Session, the tap does nothing.
		if (!Session.GetBoolean("シャベル(アイテム)"))
			return;

		GetItem.ItemUsed("シャベル(アイテム)");
		upsoil.IsActive = false;
		upsoilhole.IsActive = true;
		itemclock.IsActive = true;
		GetUIManager.GetTextWindow.OnClose();
	}
}
