/*
 * Builds the stage's objects and callbacks in IInit, then reacts to clicks. The input device
 * reports pushed keys to AnswerCheck. The stone-input tween end goes to StoneInputEventEnd. The
 * last magic circle's tween end goes to MagicCircleTweenFinish. Lighting the candles and a correct
 * answer each lock all toolbar input, and their finish callbacks unlock it. StoneInputEventEnd
 * sets IsDoorFire, which EscapeDoorOpen requires before it will open.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using EscapeSystem.StoneInput;
using UI;
using UnityEngine;

public class GameStage02 : BaseGameManager
{
    UpStoneInputButton input;
    IObjEvent itemtorch;
    List<IObjEvent> fireefects = new List<IObjEvent>();
    List<TweenAlpha> magiccircles = new List<TweenAlpha>();
    List<IObjEvent> candles = new List<IObjEvent>();

    /// <summary>
    /// AnswerCheck compares the pushed keys to this list with ListEqual, so the order of the four
    /// entries is part of the code.
    /// </summary>
    List<string> answer = new List<string>()
    {
        "01",
        "02",
        "00",
        "03"
    };

    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());
        
        input = GetUpScreen.GetUpObjComponent<UpStoneInputButton>("入力装置");
        input.Init(AnswerCheck);

        GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);

        itemtorch = GetBgObj.GetBgObjEvent("遺跡", "松明");

        //灯火
        fireefects.Add(GetBgObj.GetBgObjEvent("野原", "ろうそくの火"));
        fireefects.Add(GetUpScreen.GetUpObjEvent("ろうそく", "ろうそくの火"));
        fireefects.Add(GetUpScreen.GetUpObjEvent("ろうそく", "ろうそくの火1"));

        //魔法陣
        magiccircles.Add(GetBgObj.GetBgObjEventComponent<TweenAlpha>("野原", "魔法陣"));
        magiccircles.Add(GetUpScreen.GetUpObjComponent<TweenAlpha>("ろうそく", "魔法陣"));
        // Only the last circle gets the finish callback, so the unlock in IMagicCircleTweenFinish
        // runs once, not once per circle.
        magiccircles[magiccircles.Count - 1].SetOnFinished(MagicCircleTweenFinish);

        //ろうそく
        candles.Add(GetUpScreen.GetUpObjEvent("ろうそく", "ろうそく(斜め)"));
        candles.Add(GetUpScreen.GetUpObjEvent("ろうそく", "ろうそく(真上)"));

        GetAmbienteLight.SetLightColor("夜");
        GetAmbienteLight.AddColorValue(0.05f);

        //テキストイベント
        var uptorch = GetUpScreen.GetUpObj("松明(アイテム)");
        uptorch.SetShowEvent(() =>
        {
            TextWindowShow("ステージ2", "松明");
        });
    }
    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }
    protected override void EscapeDoorOpen(bool isfirst = true)
    {
        // Nothing opens until StoneInputEventEnd has set IsDoorFire; isfirst is passed on.
        if (!GetBgEffect.IsDoorFire)
            return;

        base.EscapeDoorOpen(isfirst);
    }
    /*Rayobj*/
    public void OnBox()
    {
        TextWindowShow("ステージ2", "開かない箱");
    }

    public void OnGetTorch()
    {
        //松明
        itemtorch.IsActive = false;
        GetItem.ItemGet("item_02_torch", "松明(アイテム)", true);
        GetUpScreen.Show("松明(アイテム)");
    }

    public void OnUpCandle()
    {
        // True if any fire effect is active; OnCandle switches all of them on together.
        bool fireCheck = fireefects.Count(fireefect => fireefect.IsActive) >= 1;
        GetUpScreen.Show("ろうそく");
        TextWindowShow("ステージ2", fireCheck ? "ろうそく火有り" : "ろうそく火無し");
    }

    public void OnCandle()
    {
        if (Session.GetBoolean("松明(アイテム)"))
        {
            AudioController.Play("炎");
            GetUIManager.GetTextWindow.OnClose();//テキストウィンドウを閉じる

            //ceandleイベントロック
            EventLock(ToolBarType.All, true);
            // Disabling collision stops a second click from replaying the lighting sequence.
            candles.ForEach(candle => candle.IsColl = false);
            candles[0].IsActive = true;
            candles[1].IsActive = false;


            fireefects.ForEach(fireefect => fireefect.IsActive = true);//灯火
            GetItem.ItemUsed("松明(アイテム)");

            // Timeline: the candle views swap at 1.0 s and the circles start at 1.5 s.
            CoroutineCommon.Wait(1.0f, () =>
            {
                candles[0].IsActive = false;
                candles[1].IsActive = true;

                CoroutineCommon.Wait(0.5f, () =>
                {
                    magiccircles.ForEach(magiccircle => magiccircle.Play());
                });
            });
        }
        else
        {
            // Without the torch, the two candle views just swap. If [0] was active, [0] becomes
            // inactive and [1] active, so exactly one view stays shown.
            candles[0].IsActive = !candles[0].IsActive;
            candles[1].IsActive = !candles[0].IsActive;
        }
    }

    private void MagicCircleTweenFinish()
    {
        StartCoroutine(IMagicCircleTweenFinish());
    }

    private IEnumerator IMagicCircleTweenFinish()
    {
        // Waits on the text window before lifting the lock taken in OnCandle.
        yield return TextWindowShow("ステージ2", "ろうそく火有り");

        EventLock(ToolBarType.All, false);//ロック解除
    }

    public void OnUpStoneInput()
    {
        GetUpScreen.Show("入力装置");
    }

    /*ストーンインプット*/
    private void AnswerCheck(List<string> pushedkey)
    {
        bool isanswer = pushedkey.ListEqual(answer);

        if (isanswer)
        {
            // Input stays locked until StoneInputEventEnd releases it after the stone event plays.
            EventLock(ToolBarType.All, true);
            input.IsAnswer = true;

            CoroutineCommon.Wait(0.5f, () =>
            {
                GetUpScreen.AllClose(false);
                GetObjStoneInput.EventStart();
            });
        }
        else
        {
            input.AllPushed();
            // input.Err runs only after the error text window's coroutine completes.
            StartCoroutine(IErr());
        }
    }
    private IEnumerator IErr()
    {
        yield return TextWindowShow("共通", "不正解");
        input.Err();
    }

    private void StoneInputEventEnd()
    {
        // Setting IsDoorFire here is what lets EscapeDoorOpen proceed.
        IsCleared = true;

        GetBgEffect.IsDoorFire = true;

        EventLock(ToolBarType.All, false);
    }
}
