/*
 * Runs the glowing-insect stage. The torch is picked up from the background and used on the
 * insects to reveal the code on the mural. Using it locks the toolbar, stops the mural insect
 * particles after 0.5 s and fades in the code sprite. When that fade finishes, both insect objects
 * are hidden, and after another delay and a text the toolbar is unlocked. The mural's OnShow text
 * depends on whether any insect is still active. The correct five-key code starts the stone input
 * event, and when it ends the stage is cleared and the door is enabled.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;
using EscapeSystem.ObjReferenceInterface.Event;

/// <summary>
/// ステージ22
/// </summary>
public class GameStage22 : BaseGameManager
{
	private UpStoneInputButton input = null;
	private List<string> answer = new List<string>() { "02", "03", "01", "02", "03" };

	/// <summary>
	/// 松明
	/// </summary>
	private EscapeSystem.IObjEvent itemtorch = null;
	/// <summary>
	/// Index 0 is the background insect and index 1 the mural insect, whose particle effect is
	/// effectinsect.
	/// </summary>
	private List<EscapeSystem.IObjEvent> insects = new List<EscapeSystem.IObjEvent>();
	private ParticleFinishEvent effectinsect = null;

	private EscapeSystem.ObjReference.Mural mural = null;
	private TweenAlpha muralsprite = null;

	#region 標準処理

	/// <summary>
	/// ステージ独自の初期化処理
	/// </summary>
	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());
		input = GetUpScreen.GetUpObjComponent<UpStoneInputButton>("入力装置");
		input.Init(AnswerCheck);
		GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		//ライトカラーの変更
		GetAmbienteLight.SetLightColor("夜");
		GetAmbienteLight.LerpLightColor("暁", 0.15f);
		GetAmbienteLight.SetLightIntensity(1.15f);
		itemtorch = GetBgObj.GetBgObjEvent("街道", "松明");
		insects.Add(GetBgObj.GetBgObjEvent("遺跡", "光虫"));
		insects.Add(GetUpScreen.GetUpObjEvent("壁画", "光虫"));
		effectinsect = insects[1].GetObjComponent<ParticleFinishEvent>();
		muralsprite = GetUpScreen.GetUpObjEvent("壁画", "暗号").GetObjComponent<TweenAlpha>();
		// EffectInsectFinish runs when the code sprite's fade finishes; OnInsect starts that fade.
		muralsprite.SetOnFinished(EffectInsectFinish);

		GetUpScreen.GetUpObj("松明(アイテム)").SetShowEvent(() =>
		{
			TextWindowShow("ステージ22", "松明");
		});
		mural = GetObjReference.GetReference<Mural>();
		mural.OnShow = () =>
		{
			// Once EffectInsectFinish has hidden both insects the count is 0 and 壁画_光 is shown,
			// otherwise 壁画_虫.
			string texttag = insects.Count(insect => insect.IsActive) < 1 ? "壁画_光" : "壁画_虫";
			TextWindowShow("ステージ22", texttag);
		};
		// Routes the mural's event to OnUpMural.
		GetCommonMethod.SetEvent("壁画", OnUpMural);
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
		// Door opening waits for IsDoorFire from StoneInputEventEnd; isfirst is passed on.
		if (GetBgEffect.IsDoorFire == false) return;
		base.EscapeDoorOpen(isfirst);
	}

	/// <summary>
	/// StoneInputの入力結果チェック用メソッド
	/// </summary>
	private void AnswerCheck(List<string> pushedkey)
	{
		if (pushedkey.ListEqual(answer))
		{
			EventLock(UI.ToolBarType.All, true);
			input.IsAnswer = true;
			CoroutineCommon.Wait(0.5f, () =>
			{
				GetUpScreen.AllClose(false);
				GetObjStoneInput.EventStart();
			});
		}
		else if (pushedkey.Count >= answer.Count)
		{
			// A full five-key wrong attempt marks all keys pushed, then the error text and
			// input.Err follow.
			input.AllPushed();
			StartCoroutine(IErr());
		}
	}

	/// <summary>
	/// 不正解の時の処理
	/// </summary>
	private IEnumerator IErr()
	{
		yield return TextWindowShow("共通", "不正解");
		input.Err();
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

	#endregion
	// ****************************************************
	// ここから下は追記した処理

	/// <summary>
	/// 松明を取る
	/// </summary>
	public void OnGetTorch()
	{
		itemtorch.IsActive = false;
		GetItem.ItemGet("item_02_torch", "松明(アイテム)");
		GetUpScreen.Show("松明(アイテム)");
	}

	/// <summary>
	/// 窓を見る
	/// </summary>
	public void OnUpWindow()
	{
		GetUpScreen.Show("窓");
		TextWindowShow("ステージ22", "窓");
	}

	/// <summary>
	/// コンパスを見る
	/// </summary>
	public void OnUpCompass()
	{
		GetUpScreen.Show("コンパス");
		TextWindowShow("ステージ22", "コンパス");
	}

	/// <summary>
	/// 光虫に松明を当てる
	/// </summary>
	public void OnInsect()
	{
		if (Session.GetBoolean("松明(アイテム)") == false) return;
		AudioController.Play("炎");
		GetUIManager.GetTextWindow.OnClose();
		GetItem.ItemUsed("松明(アイテム)");

		//リセット防止
		EventLock(UI.ToolBarType.All, true);

		// The lock taken above is released only in IEffectInsectFinish, after the fade has ended.
		CoroutineCommon.Wait(0.5f, () =>
		{
			effectinsect.Stop();
			// Playing the fade leads to EffectInsectFinish through the callback set in IInit.
			muralsprite.Play();
		});
	}

	/// <summary>
	/// 壁画を調べる
	/// </summary>
	private void OnUpMural()
	{
		mural.OnUp();
		//壁画が調べられた後に光虫を調べるとTween終了時に光虫が出てきてしまう
		effectinsect.Play();
	}

	/// <summary>
	/// 光虫消失
	/// </summary>
	private void EffectInsectFinish()
	{
		// Both insects go, so the mural's OnShow switches to the revealed text.
		insects.ForEach(insect => insect.IsActive = false);
		StartCoroutine(IEffectInsectFinish());
	}

	/// <summary>
	/// 光虫消失遅延
	/// </summary>
	private IEnumerator IEffectInsectFinish()
	{
		yield return new WaitForSeconds(0.5f);
		yield return TextWindowShow("ステージ22", "壁画_光");
		// One extra frame passes after the text before the toolbar unlocks.
		yield return null;
		EventLock(UI.ToolBarType.All, false);
	}
}
