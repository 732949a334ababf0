/*
 * Runs a stage that is cleared by placing a repaired sword on a pedestal, not by the stone
 * animation. Tapping the grass three times reveals a hammer. Solving the stone code opens the box,
 * and the sword inside can only be taken after its tween finishes. Hitting the bent sword with the
 * hammer gives a straight one; placing it swaps the pedestal events, marks the stage cleared and
 * lights the door, so EscapeDoorOpen reaches the base class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using EscapeSystem.StoneInput;
using EscapeSystem.ObjReferenceInterface;

public class GameStage15 : BaseGameManager
{
	UpStoneInputBase input;
	/// <summary>
	/// The code that opens the box, matched as a whole in AnswerCheck.
	/// </summary>
	List<string> answers = new List<string> { "00", "03", "02", "01" };
	List<IObjEvent> itemhammers = new List<IObjEvent>();
	TweenPosition possword;
	IObjEvent itemsword;
	List<IObjEvent> upboxs = new List<IObjEvent>();
	IObjEvent grass;
	TweenPosition rotegrass;
	/// <summary>
	/// Counts grass taps; GrassTweenFinish uses it to pick which hammer event to show.
	/// </summary>
	int tapcount;
	/// <summary>
	/// Index 0 is the empty pedestal and index 1 is the one tagged 剣有り.
	/// </summary>
	List<IObjEvent> bgswords = new List<IObjEvent>();

	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());

		input = GetUpScreen.GetUpObjComponent<UpStoneInputBase>("入力装置");
		input.Init(AnswerCheck);
		GetAmbienteLight.SetLightColor("昼");
		GetAmbienteLight.LerpLightColor("黄昏", 0.15f);
		var upbox = GetUpScreen.GetUpObj("箱");
		upbox.AddCloseEvent(BoxClose);
		upboxs.Add(upbox.GetUpObjEvent("開ける"));
		upboxs.Add(upbox.GetUpObjEvent("閉める"));

		EscapeSystem.UpObj upgrass = GetUpScreen.GetUpObj("草");
		grass = upgrass.GetUpObjEvent("本体");
		rotegrass = upgrass.GetObjComponent<TweenPosition>();

		rotegrass.SetOnFinished(GrassTweenFinish);
		itemhammers.Add(GetUpScreen.GetUpObjEvent("草", "ハンマー1"));
		itemhammers.Add(GetUpScreen.GetUpObjEvent("草", "ハンマー2"));
		itemhammers.Add(GetUpScreen.GetUpObjEvent("草", "ハンマー3"));

		itemsword = GetUpScreen.GetUpObjEvent("箱", "剣");
		possword = itemsword.GetObjComponent<TweenPosition>();
		possword.SetOnFinished(SwordTweenFinish);

		bgswords.Add(GetBgObj.GetBgObjEvent("空の門", "台座"));
		bgswords.Add(GetBgObj.GetBgObjEvent("空の門", "台座(剣有り)"));

		GetUpScreen.GetUpObj("ハンマー(アイテム)").AddShowEvent(() => TextWindowShow("ステージ15", "金槌_通常"));
		GetUpScreen.GetUpObj("ハンマーズーム(アイテム)").AddShowEvent(() => TextWindowShow("ステージ15", "金槌_拡大"));
		GetUpScreen.GetUpObj("剣曲がってる(アイテム)").AddShowEvent(() => TextWindowShow("ステージ15", "曲がった剣"));
		GetUpScreen.GetUpObj("剣真っ直ぐ(アイテム)").AddShowEvent(() => TextWindowShow("ステージ15", "まっすぐ剣"));

		GetObjReference.GetReference<EscapeSystem.ObjReference.Wall>().OnShow = () => TextWindowShow("ステージ15", "模様");
		GetObjReference.GetReference<EscapeSystem.ObjReference.Owl>().OnShow = () => TextWindowShow("ステージ15", "模様");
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

	public void OnGrass()
	{
		rotegrass.Play();
		// The collider is off while the shake tween runs, so taps cannot stack; GrassTweenFinish
		// decides whether it comes back on.
		grass.IsColl = false;
		AudioController.Play("st_15_17_木揺れる");
		tapcount++;
	}

	void GrassTweenFinish()
	{
		// Each finished shake advances the hammer: tap 1 shows hammer 1, tap 2 swaps to hammer 2
		// and tap 3 to hammer 3. After that the grass stays untappable, because 3 < 3 is false.
		if (tapcount == 1)
		{
			itemhammers[0].IsActive = true;
		}
		else if (tapcount == 2)
		{
			itemhammers[0].IsActive = false;
			itemhammers[1].IsActive = true;
		}
		else if (tapcount == 3)
		{
			itemhammers[1].IsActive = false;
			itemhammers[2].IsActive = true;
		}

		rotegrass.ResetToBeginning();
		grass.IsColl = tapcount < 3;
	}

	public void OnGetHammer()
	{
		itemhammers[2].IsActive = false;
		ItemGet("item_15_hammer", "ハンマー(アイテム)");
		GetUpScreen.Show("ハンマー(アイテム)");
	}

	public void OnHammer()
	{
		GetUpScreen.Show("ハンマーズーム(アイテム)");
	}

	public void OnUpBox()
	{
		GetUpScreen.Show("箱");
		TextWindowShow("ステージ15", "石の箱");
	}

	public void OnBox()
	{
		var isanswer = input.IsAnswer;

		// Before the code is solved, tapping the box opens the input device; afterwards it
		// switches to the 閉める event and slides the sword out.
		if (!isanswer)
		{
			GetUpScreen.Show("入力装置");
		}
		else
		{
			upboxs.ForEach(upbox => upbox.IsActive = upbox.SearchTag == "閉める");
			possword.Play();
		}
	}

	void BoxClose()
	{
		upboxs.ForEach(upbox => upbox.IsActive = upbox.SearchTag == "開ける");
		possword.ResetToBeginning();
		// The sword cannot be taken until the tween plays again and SwordTweenFinish turns the
		// collider back on.
		itemsword.IsColl = false;
	}

	void SwordTweenFinish()
	{
		itemsword.IsColl = true;
	}

	void AnswerCheck(List<string> pushedkey)
	{
		if (MyExtention.ListEqual(pushedkey, answers))
		{
			// The lock spans the whole IBoxOpen sequence.
			EventLock(UI.ToolBarType.All, true);
			input.IsAnswer = true;
			StartCoroutine(IBoxOpen());
		}
	}

	IEnumerator IBoxOpen()
	{
		yield return new WaitForSeconds(1f);
		GetUpScreen.Show("箱");
		GetUpScreen.RemoveUpObj("入力装置");
		yield return new WaitForSeconds(0.5f);
		// IsAnswer is already true at this point, so OnBox takes its open branch.
		OnBox();
		EventLock(UI.ToolBarType.All, false);
	}

	public void OnGetSword()
	{
		itemsword.IsActive = false;
		ItemGet("item_15_sword_01", "剣曲がってる(アイテム)");
		GetUpScreen.Show("剣曲がってる(アイテム)");
	}

	public void OnSword()
	{
		// Needs the hammer; both the bent sword and the hammer are used up to make the straight
		// sword.
		if (!Session.GetBoolean("ハンマー(アイテム)"))
			return;

		GetItem.ItemUsed("剣曲がってる(アイテム)", "ハンマー(アイテム)");
		ItemGet("item_15_sword_02", "剣真っ直ぐ(アイテム)");
		GetUpScreen.Show("剣真っ直ぐ(アイテム)");
		GetUpScreen.RemoveUpObj("剣曲がってる(アイテム)");
	}

	public void OnSwordEvent()
	{
		// Without the straight sword, tapping the pedestal only shows its description.
		if (!Session.GetBoolean("剣真っ直ぐ(アイテム)"))
		{
			TextWindowShow("ステージ15", "白い台座");
			return;
		}

		EventLock(UI.ToolBarType.All, true);
		StartCoroutine(ISwordEvent());
	}

	IEnumerator ISwordEvent()
	{
		GetItem.ItemUsed("剣真っ直ぐ(アイテム)");
		// Activates only events whose SearchTag contains 剣有り, which swaps the empty pedestal for
		// the one holding the sword.
		bgswords.ForEach(bgsword => bgsword.IsActive = bgsword.SearchTag.Contains("剣有り"));
		yield return new WaitForSeconds(1f);
		IsCleared = true;
		GetBgEffect.IsDoorFire = true;
		EventLock(UI.ToolBarType.All, false);
	}
}
