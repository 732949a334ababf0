/*
 * Runs a room opened by a three-key code entered on a stone input device. Right keys lock the
 * toolbar and start the stone input event, whose end allows the exit. A full wrong entry shows an
 * error and resets. Around it, two memo halves combine into one. A hammer slides out when the
 * wooden box lid opens, and with the hammer the barrel lid breaks. Then the two parts inside the
 * barrel are moved away one click at a time.
 */
using System.Collections.Generic;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;
using GameExtention;
using UnityEngine;

public class GameStage20 : BaseGameManager
{

    UpStoneInputBase input;
    /// <summary>
    /// Expected key order. Its Count also decides when an entry is complete.
    /// </summary>
    List<string> answers = new List<string>(){
        "05","01","06"
    };

    List<IObjEvent> itemmemos = new List<IObjEvent>();

    IObjEvent barrellidbreak, barrelinlid;
    List<IObjEvent> barrelprats = new List<IObjEvent>();
    List<TweenObj> tweenbarrelprats = new List<TweenObj>();

    IObjEvent itemhammer;
    TweenPosition poshammer;

    WoodenBox wbox;

    protected override System.Collections.IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());

        input = GetUpScreen.GetUpObjComponent<UpStoneInputBase>("入力装置", string.Empty);
        input.Init(AnswerCheck);
        GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);


        GetAmbienteLight.SetLightColor("暁");
        GetAmbienteLight.LerpLightColor("夜",0.25f);


        itemmemos.Add(GetUpScreen.GetUpObjEvent("池", "メモ"));
        itemmemos.Add(GetUpScreen.GetUpObjEvent("樽の中", "メモ"));
        barrellidbreak = GetUpScreen.GetUpObjEvent("樽", "蓋壊れた");
        barrelinlid = GetUpScreen.GetUpObjEvent("樽の中", "蓋");

        barrelprats.Add(GetUpScreen.GetUpObjEvent("樽の中", "荷物1"));
        barrelprats.Add(GetUpScreen.GetUpObjEvent("樽の中", "荷物2"));

        tweenbarrelprats.Add(new TweenObj(barrelprats[0].GetTransform.gameObject));
        tweenbarrelprats[0].SetFinishEvent(TweenObjExtention.TweenerType.Alpha, BarrelPratsFinish);
        tweenbarrelprats.Add(new TweenObj(barrelprats[1].GetTransform.gameObject));
        tweenbarrelprats[1].SetFinishEvent(TweenObjExtention.TweenerType.Alpha, BarrelPratsFinish);

        // OnClose is hooked, so closing the box by any path also resets the hammer.
        wbox = GetObjReference.GetReference<WoodenBox>();
        wbox.OnClose = WoodenBoxClose;
        GetCommonMethod.SetEvent("木箱の蓋",OnWoodBoxLidSwitch);

        itemhammer = GetUpScreen.GetUpObjEvent("木箱", "ハンマー");
        poshammer = itemhammer.GetObjComponent<TweenPosition>();
        poshammer.SetOnFinished(HammerTweenFinish);

        GetUpScreen.GetUpObj("メモ左(アイテム)").SetShowEvent(() => {
            TextWindowShow("ステージ20", "切れ端");
        });
        GetUpScreen.GetUpObj("メモ右(アイテム)").SetShowEvent(() => {
            TextWindowShow("ステージ20", "切れ端");
        });
        GetUpScreen.GetUpObj("メモ(アイテム)").SetShowEvent(() => {
            TextWindowShow("ステージ20", "切れ端_結合");
        });
        GetUpScreen.GetUpObj("ハンマー(アイテム)").SetShowEvent(() => {
            TextWindowShow("ステージ20", "金槌");
        });

    }

    protected override System.Collections.IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }

    protected override void EscapeDoorOpen(bool isfirst = true)
    {
        if (!GetBgEffect.IsDoorFire) return;
        base.EscapeDoorOpen(isfirst);
    }

    /// <summary>
    /// Called with the keys pushed so far. Example: "05","01" is neither equal nor 3 long, so
    /// nothing happens. A third key "07" makes 3, so the keys lock and IErr shows the text, then
    /// resets the input.
    /// </summary>
    void AnswerCheck(List<string> pushedkey)
    {
        if (pushedkey.ListEqual(answers))
        {
            EventLock(UI.ToolBarType.All, true);
            // 溜め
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

    System.Collections.IEnumerator IErr()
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

    public void OnGetPondMemo()
    {
        itemmemos[0].IsActive = false;
        GetItem.ItemGet("item_20_memo_02", "メモ左(アイテム)");
        GetUpScreen.Show("メモ左(アイテム)");
    }

    public void OnGetBarrelMemo()
    {
        itemmemos[1].IsActive = false;
        GetItem.ItemGet("item_20_memo_01", "メモ右(アイテム)");
        GetUpScreen.Show("メモ右(アイテム)");
    }

    public void OnSynthesisMemo()
    {
        // Returns unless both halves are held.
        if(!Session.GetBoolean("メモ左(アイテム)") || !Session.GetBoolean("メモ右(アイテム)")) return;
        GetItem.ItemUsed("メモ左(アイテム)","メモ右(アイテム)");
        GetItem.ItemGet("item_20_memo_03", "メモ(アイテム)");
        GetUpScreen.Show("メモ(アイテム)");     
        GetUpScreen.RemoveUpObj("メモ左(アイテム)", "メモ右(アイテム)");
    }
    
    /// <summary>
    /// An unbroken lid breaks only with the hammer held, using it up. Once broken, clicks open the
    /// barrel interior.
    /// </summary>
    public void OnBarrelLid()
    {
        if (!barrellidbreak.IsActive)
        {
            if(!Session.GetBoolean("ハンマー(アイテム)")) return;
            AudioController.Play("st_07_20_壊す");
            GetUIManager.GetTextWindow.OnClose();
            GetItem.ItemUsed("ハンマー(アイテム)");
            barrellidbreak.IsActive = true;
            
        }
        else
        {
            GetUpScreen.Show("樽の中");
        }
    }

    public void OnGetHammer()
    {
        itemhammer.IsActive = false;
        ItemGet("item_15_hammer", "ハンマー(アイテム)");
        GetUpScreen.Show("ハンマー(アイテム)");
    }

    public void OnInBarrelLid()
    {
        // The collider goes off for each tween so clicks can't overlap. Only 荷物2's finish turns it
        // back on, so after 荷物1 leaves, the lid stays unclickable.
        barrelinlid.IsColl = false;  
        if (barrelprats[1].IsActive)
        {
            tweenbarrelprats[1].Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
        }
        else if (barrelprats[0].IsActive && !barrelprats[1].IsActive)
        {
            tweenbarrelprats[0].Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
        }
    }

    /// <summary>
    /// Uses the same checks as OnInBarrelLid to tell which part finished.
    /// </summary>
    void BarrelPratsFinish()
    {
        if(barrelprats[1].IsActive)
        {
            barrelprats[1].IsActive = false;
            barrelinlid.IsColl = true;
        }
        else if (barrelprats[0].IsActive && !barrelprats[1].IsActive)
        {
            barrelprats[0].IsActive = false;
        }
    }

    /// <summary>
    /// Once the hammer is taken, only the lid toggles. Otherwise opening slides the hammer out, and
    /// closing resets it.
    /// </summary>
    void OnWoodBoxLidSwitch()
    {
        wbox.OnLidSwitch();
        if(!itemhammer.IsActive) return;
        if(wbox.IsOpen)
        {
            poshammer.Play();
        }
        else
        {
            WoodenBoxClose();
        }
    }

    void WoodenBoxClose()
    {
        poshammer.ResetToBeginning();
        // The hammer can't be picked while back in the closed box; HammerTweenFinish re-enables it
        // only after the slide completes.
        itemhammer.IsColl = false;
    }

    void HammerTweenFinish()
    {
        itemhammer.IsColl = true;
    }

}
