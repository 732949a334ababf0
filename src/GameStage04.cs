/*
 * Runs stage 4, which chains a key, a chest, three grimoires, a sequence puzzle and a frozen door.
 * The key unlocks the chest, opening the chest slides out the grimoire, and taking the grimoire
 * grants three books that each open an inner page. A correct sequence sets the "炎" session flag
 * and starts the stone-input event. The end of that event plays the fire particle,
 * FireEffectFinish then plays the ice tween and the steam, and TweenerIceFinish finally marks the
 * stage cleared and sets IsDoorFire. Until then EscapeDoorOpen refuses to open the door.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EscapeSystem;
using EscapeSystem.StoneInput;
using EscapeSystem.Sound;
using EscapeSystem.PlayerPart;
using EscapeSystem.ObjReferenceInterface;

/// <summary>
/// ステージ4の進行管理.
/// UpScreenに存在する単一のカメラを用いて多数の選択肢を表示するUIを使っている為全ての選択肢が同じタグになっている.
/// </summary>
public class GameStage04 : BaseGameManager
{
	/// <summary>
	/// Ice tween played from FireEffectFinish; IInit sets TweenerIceFinish as its finish callback.
	/// </summary>
	[SerializeField]
	private TweenAlpha tweenerice;
	[SerializeField]
	private ParticleFinishEvent fire;
	[SerializeField]
	private ParticleSystem steam;
	private UpStoneInputSwitch input;
	private List<string> answer;
	private IObjEvent itemkey;
    private IObjEvent itemgimoire;
	private TweenPosition tweenergimoire;
    private IObjEvent chestlock;
    /// <summary>
    /// Index 0 is the "開ける" object and index 1 is the "閉める" object, in the order IInit adds them.
    /// OnChestLid and ChestClose rely on that order.
    /// </summary>
    private List<IObjEvent> chestlids;

	#region init and before reset

	public GameStage04 ()
	{
		answer = new List<string>(new string[]{ "01", "00", "00", "01", "00", "00", "00", "00", "01" });
        chestlids = new List<IObjEvent>();
	}//constractor end

	protected override IEnumerator IInit ()
	{
		yield return StartCoroutine (base.IInit ());
		input = GetUpScreen.GetUpObjComponent<UpStoneInputSwitch>("入力装置", "");
		input.Init (new StoneInputAnswerCheck(AnswerCheck));

		GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
		GetAmbienteLight.SetLightColor("夜");
		GetAmbienteLight.AddColorValue(100f / 1000f);

        itemkey = GetUpScreen.GetUpObjEvent ("樽", "鍵");
		GetUpScreen.GetUpObj ("宝箱の鍵(アイテム)").SetShowEvent (() => TextWindowShow ("ステージ4", "鍵"));
		GetUpScreen.GetUpObj ("緑の魔術書(アイテム)").SetShowEvent (GreenGrimoireTextShow);
		GetUpScreen.GetUpObj ("赤の魔術書(アイテム)").SetShowEvent (RedGrimoireTextShow);
		GetUpScreen.GetUpObj ("黃の魔術書(アイテム)").SetShowEvent (YellowGrimoireTextShow);
        itemgimoire = GetUpScreen.GetUpObjEvent("St04_宝箱", "魔道書");
        this.tweenergimoire = itemgimoire.GetObjComponent<TweenPosition>();
		// Makes the grimoire slide last 0.2 seconds each time OnChestLid plays it.
		tweenergimoire.duration = 0.2f;
		var upchest = GetUpScreen.GetUpObj ("St04_宝箱");
		// Closing the chest view runs ChestClose, which puts the lid objects and the grimoire
		// tween back into the closed state.
		upchest.AddCloseEvent (ChestClose);
        chestlids.Add(upchest.GetUpObjEvent("開ける"));
        chestlids.Add(upchest.GetUpObjEvent("閉める"));
        tweenerice.SetOnFinished(TweenerIceFinish);
        chestlock = upchest.GetUpObjEvent("錠前");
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
			// If the flag is unset the puzzle is unsolved, so the frozen-door text is shown. If
			// the flag is set but the ice tween has not finished, the tap is silently ignored.
			if (!Session.GetBoolean ("炎", false)) {
				Coroutine text = TextWindowShow ("ステージ4", "凍った扉");
				// The bottom toolbar is hidden while the text shows. IBottomBarAfterText
				// re-enables it once the text coroutine completes.
				GetUIManager.ToolBar.IsToolBarActive (UI.ToolBarType.Bottom, false);
				StartCoroutine (IBottomBarAfterText (text));
			}

			return;
		}//if end

		base.EscapeDoorOpen (isfirst);
	}//EscapeDoorOpen end

	IEnumerator IBottomBarAfterText (Coroutine text)
	{
		yield return text;
		GetUIManager.ToolBar.IsToolBarActive (UI.ToolBarType.Bottom, true);
	}

	#endregion

	#region oningameevent

	/// <summary>
	/// 入力があった時のコールバック関数.
	/// </summary>
	/// <param name="pushedkey">入力された値(入力された順番で格納しているので入力値を順番で判定する必要がある).</param>
	private void AnswerCheck (List<string> pushedkey)
	{
		if (pushedkey.ListEqual (answer)) {
			Session.SetBoolean ("炎", true);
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
        AudioController.Play("炎");
		fire.Play ();
	}//StoneInputEventFinish end

    /// <summary>
    /// 炎の演出終了時の関数.炎に凍結エフェクト等を再生させている.
    /// </summary>
    public void FireEffectFinish ()
    {
        tweenerice.Play ();
        steam.Play ();
    }//FireEffectFinish end

    /// <summary>
    /// 氷の演出終了時の関数.ドアを攻略可能な状態にしている.
    /// </summary>
    public void TweenerIceFinish ()
    {
        IsCleared = true;
        GetBgEffect.IsDoorFire = true;
        // The door is usable as soon as the flags above are set. Stopping the steam and unlocking
        // the toolbars run later, through CoroutineCommon.Wait.
        CoroutineCommon.Wait (() => {
            steam.Stop ();
            EventLock (UI.ToolBarType.All, false);
        });
    }//TweenerIceFinish end

    #endregion

    #region objevent

    public void OnGetKey ()
    {
        itemkey.IsActive = false;
        GetItem.ItemGet ("item_04_key", "宝箱の鍵(アイテム)");
        GetUpScreen.Show ("宝箱の鍵(アイテム)");
    }//OnGetKey end

    public void OnUpChest ()
    {
        GetUpScreen.Show ("St04_宝箱");
        if (chestlock.IsActive) {
            TextWindowShow ("共通", "鍵がかかった物");
        }//if end
    }//OnUpChest end

    public void OnChestLid ()
    {
        // While the chest is locked, a tap acts only if the key flag is set. It then plays the
        // sound, removes the lock and consumes the key, and the lid stays closed until the next
        // tap.
        if (chestlock.IsActive) {
            if (!Session.GetBoolean ("宝箱の鍵(アイテム)", false)) {
                return;
            }//if end
            AudioController.Play("st_13_鍵");
            chestlock.IsActive = false;
            GetItem.ItemUsed ("宝箱の鍵(アイテム)");
            TextWindowShow ("共通", "鍵で何かを開けた時");
        } else {
            // Toggles the pair so that one object is active and the other is not. If 開ける was
            // active, it becomes inactive and 閉める becomes active; this is the open state, and the
            // grimoire tween plays. The next tap reverses this, rewinding the tween and setting
            // IsColl false on the grimoire.
            chestlids[0].IsActive = !chestlids[0].IsActive;
            chestlids[1].IsActive = !chestlids[0].IsActive;

            if (chestlids[1].IsActive) {
                if (tweenergimoire.gameObject.activeSelf) {
                    tweenergimoire.Play ();
                }//if end
            } else {
                if (tweenergimoire.gameObject.activeSelf) {
                    tweenergimoire.ResetToBeginning ();
                    itemgimoire.IsColl = false;
                }//if end
            }//if~else end
        }//if~else end
    }//OnChestLid end

	private void ChestClose ()
	{
        if (chestlids[1].IsActive) {
            chestlids[0].IsActive = true;
            chestlids[1].IsActive = false;
        }//if end
		if (tweenergimoire.gameObject.activeSelf) {
			tweenergimoire.ResetToBeginning ();
		}//if end
	}//ChestClose end

	public void OnGetGrimoire ()
	{
		itemgimoire.IsActive = false;
		GetItem.ItemGet ("item_04_book_a", "黃の魔術書(アイテム)");
		GetItem.ItemGet ("item_04_book_b", "緑の魔術書(アイテム)");
		GetItem.ItemGet ("item_04_book_c", "赤の魔術書(アイテム)");
		GetUpScreen.Show (false, "3冊の魔術書");

		// ChestClose runs before the chest view is removed, so the lid objects and the tween are
		// reset first.
		ChestClose ();
		GetUpScreen.RemoveUpObj ("St04_宝箱");
    }//OnGetGrimoire end

	private void GreenGrimoireTextShow ()
	{
		TextWindowShow ("ステージ4", "緑の本");
	}//GreenGrimoireTextShow end

	private void RedGrimoireTextShow ()
	{
		TextWindowShow ("ステージ4", "赤の本");
	}//RedGrimoireTextShow end

	private void YellowGrimoireTextShow ()
	{
		TextWindowShow ("ステージ4", "黄の本");
	}//YellowGrimoireTextShow end

	public void OnUpGreenGrimoire ()
	{
		UpGrimoire ("緑の魔術書の中");
	}//OnUpGreenGrimoire end

	public void OnUpRedGrimoire ()
	{
		UpGrimoire ("赤の魔術書の中");
	}//OnUpRedGrimoire end

	public void OnUpYellowGrimoire ()
	{
		UpGrimoire ("黃の魔術書の中");
	}//OnUpYellowGrimoire end

	/// <summary>
	/// Shared by the three grimoire handlers: it plays the book-open sound, shows the given
	/// inner-page view and shows the common open-book text.
	/// </summary>
	private void UpGrimoire (string uptag)
	{
		AudioController.Play("st_04_08_09_16_25_本を開く");
		GetUpScreen.Show (false, uptag);
		TextWindowShow ("ステージ4", "開いた本(共通)");
	}//UpGrimoire

	#endregion
}//class end
