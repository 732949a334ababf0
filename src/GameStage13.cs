/*
 * Runs one escape stage that spans two areas. Init wires up the stone input device, the text
 * pop-ups for the cards and the key, and the chest parts; after that, player taps drive the chest,
 * the key, the cards and the moves between areas. Entering the code in answer plays the
 * stone-input animation, and its finish marks the stage cleared and lights the door. Only after
 * that does EscapeDoorOpen reach the base class. Each scripted sequence locks the whole toolbar at
 * its start and unlocks it at its end, so every such path must reach its unlock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using EscapeSystem;
using EscapeSystem.StoneInput;

public class GameStage13 : BaseGameManager
{
	UpStoneInputButton input;
	/// <summary>
	/// Order matters: the pressed keys are compared against this list as a whole, and a wrong entry
	/// shows the error once four keys have been pressed.
	/// </summary>
	List<string> answer = new List<string> { "09", "07", "01", "05" };
	/// <summary>
	/// Index 0 holds the 開ける event and index 1 the 閉める event; OnChestLid and ChestClose keep
	/// exactly one of them active.
	/// </summary>
	List<IObjEvent> chestlids = new List<IObjEvent>();
	IObjEvent chestlock;
	TweenPosition cardspos;
	IObjEvent itemcards;
	IObjEvent itemkey;

	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());

		input = GetUpScreen.GetUpObjComponent<UpStoneInputButton>("入力装置");
		// AnswerCheck receives the keys pressed so far, which is why it checks the length before
		// reporting an error.
		input.Init(AnswerCheck);
		// The stage is actually cleared in StoneInputEventEnd, once the animation started by
		// AnswerCheck finishes.
		GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		GetUpScreen.GetUpObj("青のカード(アイテム)").SetShowEvent(BlueCardTextShow);
		GetUpScreen.GetUpObj("赤のカード(アイテム)").SetShowEvent(RedCardTextShow);
		GetUpScreen.GetUpObj("黃のカード(アイテム)").SetShowEvent(YellowCardTextShow);
		LightInit();

		var upchest = GetUpScreen.GetUpObj("St13_宝箱");
		upchest.AddCloseEvent(ChestClose);
		chestlids.Add(upchest.GetUpObjEvent("開ける"));
		chestlids.Add(upchest.GetUpObjEvent("閉める"));
		chestlock = upchest.GetUpObjEvent("錠前");
		itemcards = upchest.GetUpObjEvent("カード");
		itemkey = GetUpScreen.GetUpObjEvent("樽", "鍵");
		cardspos = itemcards.GetObjComponent<TweenPosition>();

		GetUpScreen.GetUpObj("宝箱の鍵(アイテム)").AddShowEvent(() => TextWindowShow("ステージ13", "鍵"));
	}

	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine(base.IFadeEnd());
	}

	protected override void EscapeDoorOpen(bool isfirst = true)
	{
		// In this class IsDoorFire is set by StoneInputEventEnd, so the door stays shut until the
		// code is solved; the base call gets isfirst as it came.
		if (!GetBgEffect.IsDoorFire)
			return;

		base.EscapeDoorOpen(isfirst);
	}

	void AnswerCheck(List<string> pushedkey)
	{
		if (MyExtention.ListEqual(pushedkey, answer))
		{
			// The toolbar stays locked through the 0.5 s wait and the stone animation, and is
			// released in StoneInputEventEnd.
			EventLock(UI.ToolBarType.All, true);
			input.IsAnswer = true;
			CoroutineCommon.Wait(0.5f, () =>
			{
				GetUpScreen.AllClose(false);
				GetObjStoneInput.EventStart();
			});
		}
		else
		{
			// Shorter wrong sequences are left alone so the player can keep pressing; for example,
			// 09,07,01,04 reaches four keys, fails the match and shows the error text.
			if (pushedkey.Count >= answer.Count)
			{
				input.AllPushed();
				StartCoroutine(IErr());
			}
		}
	}

	IEnumerator IErr()
	{
		// The input resets only after the text window coroutine has ended.
		yield return TextWindowShow("共通", "不正解");
		input.Err();
	}

	void StoneInputEventEnd()
	{
		IsCleared = true;
		GetBgEffect.IsDoorFire = true;
		EventLock(UI.ToolBarType.All, false);
	}

	void LightInit()
	{
		GetAmbienteLight.SetLightColor("昼");
	}

	void St02LightInit()
	{
		GetAmbienteLight.SetLightColor("夜");
		GetAmbienteLight.AddColorValue(0.05f);
	}

	public void OnMovedSt02()
	{
		EventLock(UI.ToolBarType.All, true);
		StartCoroutine(IStageMove(St02LightInit, "St02浮島", "野原"));
	}

	public void OnMovedSt13()
	{
		EventLock(UI.ToolBarType.All, true);
		StartCoroutine(IStageMove(LightInit, "浮島", "野原"));
	}

	IEnumerator IStageMove(Action action, string location, string stagetag)
	{
		CameraFade.IsLoadingTextShow = false;
		CameraFade.SetFadeTexture(0);
		AudioController.Play("st_13_st2move");
		// The callback runs while the screen is covered, so the light change, the stage switch and
		// the toolbar location update happen out of view.
		yield return CameraFade.Trans(0.5f, 0.5f, Color.white, () =>
		{
			if (action != null)
				action();

			GetBgObj.ActiveStage(location, stagetag);
			GetUIManager.ToolBar.MovedLocation(location);
		});

		// The Session flag 初回 makes this text show only on the first arrival at St02浮島; later
		// moves just yield one frame before unlocking.
		if (location == "St02浮島" && !Session.GetBoolean("初回"))
		{
			Session.SetBoolean("初回", true);
			yield return TextWindowShow("ステージ13", "st_2に来た時(１回のみ)");
		}
		else
		{
			yield return null;
		}

		EventLock(UI.ToolBarType.All, false);
	}

	public void St02EscapeDoor()
	{
	}

	public void St02StoneInput()
	{
	}

	public void OnChestLid()
	{
		// While the lock is active, a tap either does nothing (no key in the Session) or uses up
		// the key and removes the lock; the lid only toggles on a later tap.
		if (chestlock.IsActive)
		{
			if (!Session.GetBoolean("宝箱の鍵(アイテム)"))
				return;

			AudioController.Play("st_13_鍵");
			chestlock.IsActive = false;
			GetItem.ItemUsed("宝箱の鍵(アイテム)");
			TextWindowShow("共通", "鍵で何かを開けた時");
			return;
		}

		chestlids[0].IsActive = !chestlids[0].IsActive;
		// Index 1 is set from the already toggled index 0, which keeps the pair opposite.
		chestlids[1].IsActive = !chestlids[0].IsActive;

		// The card tween runs only while the card object is active; when the lid closes, the tween
		// rewinds and the card collider is turned off.
		if (chestlids[1].IsActive)
		{
			if (cardspos.gameObject.activeSelf)
				cardspos.Play();
		}
		else
		{
			if (cardspos.gameObject.activeSelf)
			{
				cardspos.ResetToBeginning();
				itemcards.IsColl = false;
			}
		}
	}

	void ChestClose()
	{
		// Closing the pop-up while the chest is open puts the lid back to its 開ける state and
		// rewinds the cards.
		if (chestlids[1].IsActive)
		{
			chestlids[0].IsActive = true;
			chestlids[1].IsActive = false;
		}

		if (cardspos.gameObject.activeSelf)
		{
			cardspos.ResetToBeginning();
		}
	}

	public void OnGetKey()
	{
		itemkey.IsActive = false;
		GetItem.ItemGet("item_04_key", "宝箱の鍵(アイテム)");
		GetUpScreen.Show("宝箱の鍵(アイテム)");
	}

	public void OnGetCards()
	{
		itemcards.IsActive = false;
		GetItem.ItemGet("item_13_card_01", "赤のカード(アイテム)");
		GetItem.ItemGet("item_13_card_02", "黃のカード(アイテム)");
		GetItem.ItemGet("item_13_card_03", "青のカード(アイテム)");
		GetUpScreen.Show(false, "カード(アイテム)");
		// The chest pop-up is removed once the cards have been taken.
		GetUpScreen.RemoveUpObj("St13_宝箱");
	}

	public void OnSt02Wall()
	{
		GetUpScreen.Show("St02_壁");
		TextWindowShow("ステージ13", "壁画");
	}

	public void OnSt02Chest()
	{
		GetUpScreen.Show("St13_宝箱");

		if (chestlock.IsActive)
			TextWindowShow("共通", "鍵がかかった物");
	}

	void BlueCardTextShow()
	{
		TextWindowShow("ステージ13", "青のカード");
	}

	void RedCardTextShow()
	{
		TextWindowShow("ステージ13", "赤のカード");
	}

	void YellowCardTextShow()
	{
		TextWindowShow("ステージ13", "黄のカード");
	}
}
