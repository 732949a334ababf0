/*
 * Runs stage 12. A rock and a sack are picked up and combined into a weighted sack, and hanging
 * that sack on the rope starts the Pulley animation. When the animation ends, the gem on the
 * pulley view becomes tappable, and placing the gem starts the stone input that clears the stage.
 * Pulley reports the end of its animation through OnFinishEvent, which is set to RopeAnimaFinish.
 * StoneInputEventEnd sets IsDoorFire, which EscapeDoorOpen checks, and the toolbar is locked
 * during both the rope and the stone-input sequences.
 */
using UnityEngine;
using System.Collections;

using EscapeSystem;
using EscapeSystem.ObjReference;

/// <summary>
/// ステージ12メイン
/// </summary>
public class GameStage12 : BaseGameManager
{
    private EscapeSystem.IObjEvent upstonegem;

    private Pulley pulley;

    private EscapeSystem.IObjEvent itemrock;
    private EscapeSystem.IObjEvent itemjutebag;
    private EscapeSystem.IObjEvent itemgem;

    private EscapeSystem.IObjEvent rope_jutebag;

    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());

        //　ストーン入力オブジェクト
        GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);

        // 環境光の設定
        GetAmbienteLight.SetLightColor("暁");
        GetAmbienteLight.AddColorSaturation(-0.3f);

        upstonegem = GetUpScreen.GetUpObjEvent("入力装置", "ジェム");

        pulley = GetObjReference.GetReference<Pulley>();
        // Pulley calls this delegate when its rope animation ends. It is set here, before OnRope
        // can start the pulley.
        pulley.OnFinishEvent = RopeAnimaFinish;

        // ロープ
        GetCommonMethod.SetEvent("ロープ", new MethodEvent(OnRope));

        // 岩
        itemrock = GetUpScreen.GetUpObjEvent("フクロウ", "岩");
        // 麻袋
        itemjutebag = GetUpScreen.GetUpObjEvent("草", "麻袋");

        itemgem = GetUpScreen.GetUpObjEvent("滑車", "ジェム");
        // 岩入りの麻袋
        rope_jutebag = GetUpScreen.GetUpObjEvent("滑車", "麻袋");

        // テキスト
        GetUpScreen.GetUpObj("ジェム(アイテム)").AddShowEvent(() =>
        {
            TextWindowShow("ステージ12", "宝石");
        });

        GetUpScreen.GetUpObj("岩(アイテム)").AddShowEvent(() =>
        {
            TextWindowShow("ステージ12", "石");
        });

        GetUpScreen.GetUpObj("麻袋(アイテム)").AddShowEvent(() =>
        {
            TextWindowShow("ステージ12", "袋");
        });

        GetUpScreen.GetUpObj("岩入り麻袋(アイテム)").AddShowEvent(() =>
        {
            TextWindowShow("ステージ12", "袋_石_結合");
        });
    }

    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }

    /// <summary>
    /// The door only opens once the stone input has finished and set IsDoorFire; isfirst is passed on.
    /// </summary>
    override protected void EscapeDoorOpen(bool isfirst = true)
    {
        if (!GetBgEffect.IsDoorFire)
        {
            return;
        }
        base.EscapeDoorOpen(isfirst);
    }

    /// <summary>
    /// 重要なオブジェクトの動作
    /// </summary>
    public void OnSetGem()
    {
        if (!Session.GetBoolean("ジェム(アイテム)"))
        {
            return;
        }
        // The gem is consumed and shown on the device. After 0.5 s the views close and the input
        // starts, and the toolbar stays locked until StoneInputEventEnd runs.
        GetItem.ItemUsed("ジェム(アイテム)");
        upstonegem.IsActive = true;
        EventLock(UI.ToolBarType.All, true);
        CoroutineCommon.Wait(0.5f, () =>
        {
            GetUpScreen.AllClose(false);
            GetObjStoneInput.EventStart();
        });
    }

    /// <summary>
    /// 入力完了後（扉が出現後）
    /// </summary>
    private void StoneInputEventEnd()
    {
        IsCleared = true;
        GetBgEffect.IsDoorFire = true;
        EventLock(UI.ToolBarType.All, false);
    }

    public void OnGetRock()
    {
        itemrock.IsActive = false;
        ItemGet("item_10_rock", "岩(アイテム)");
        GetUpScreen.Show("岩(アイテム)");
    }

    public void OnGetJuteBag()
    {
        itemjutebag.IsActive = false;
        ItemGet("item_12_bag_01", "麻袋(アイテム)");
        GetUpScreen.Show("麻袋(アイテム)");
    }

    public void OnJuteBag()
    {
        if (!(Session.GetBoolean("岩(アイテム)") && Session.GetBoolean("麻袋(アイテム)")))
        {
            return;
        }

        // Both parts are consumed in a single ItemUsed call. Their item views are removed after
        // the weighted sack is issued.
        GetItem.ItemUsed("岩(アイテム)", "麻袋(アイテム)");

        ItemGet("item_12_bag_02", "岩入り麻袋(アイテム)");
        GetUpScreen.Show("岩入り麻袋(アイテム)");
        GetUpScreen.RemoveUpObj("岩(アイテム)", "麻袋(アイテム)");
    }

    public void OnGetGem()
    {
        itemgem.IsActive = false;
        ItemGet("item_06_gem", "ジェム(アイテム)");
        GetUpScreen.Show("ジェム(アイテム)");
    }

    private void OnRope()
    {
        // Once the sack hangs on the rope, further taps return here, so the pulley is started only
        // once.
        if(rope_jutebag.IsActive)
        {
            return;
        }

        if(!Session.GetBoolean("岩入り麻袋(アイテム)"))
        {
            // Without the weighted sack, only the hint text shows. With it, the sack is consumed
            // and shown on the rope, input locks, and the pulley starts after 0.5 s.
            TextWindowShow("ステージ12", "おもし付ける前の滑車");
        }
        else
        {
            GetUIManager.GetTextWindow.OnClose();
            EventLock(UI.ToolBarType.All, true);
            GetItem.ItemUsed("岩入り麻袋(アイテム)");
            rope_jutebag.IsActive = true;

            CoroutineCommon.Wait(0.5f, () =>
            {
                pulley.OnRope();
            });
        }
    }

    private void RopeAnimaFinish()
    {
        // The gem becomes tappable only after the pulley finishes. The toolbar unlock is passed to
        // CoroutineCommon.Wait instead of running inline.
        itemgem.IsColl = true;
        CoroutineCommon.Wait(() =>
        {
            EventLock(UI.ToolBarType.All, false);
        });
    }
}
