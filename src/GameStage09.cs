/*
 * Runs stage 9 as a chain of item steps. The bow and arrow items combine into one item, and the
 * red spellbook switches on that item's fire effect. Firing the lit item at the ice fades the ice
 * out so the gem moves into reach, and placing the gem starts the stone input. Each animated step
 * locks the toolbar with EventLock, and the finish callbacks wired in IInit unlock it.
 * StoneInputEventEnd marks the stage cleared and sets IsDoorFire, which EscapeDoorOpen requires.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ステージ9メイン
/// </summary>
public class GameStage09 : BaseGameManager
{
    //　オブジェクト
    private EscapeSystem.IObjEvent upstonegem;
    private EscapeSystem.IObjEvent itembow;
    private EscapeSystem.IObjEvent itemarrow;
    private EscapeSystem.IObjEvent itembook;
    private EscapeSystem.IObjEvent bgbow;

    private EscapeSystem.IObjEvent fireeffect;
    private EscapeSystem.IObjEvent bgice;
    private EscapeSystem.IObjEvent bggem;

    private TweenAlpha tweenerice;
    private TweenAlpha tweenericegem;

    private TweenPosition posice;
    private TweenPosition tweennergem;

    /// <summary>
    /// The base setup runs first, so the up-screen and background lookups below can find their
    /// objects. The completion callbacks StoneInputEventEnd, IceTweenFinish and GemTweenFinish are
    /// wired here.
    /// </summary>
    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());

        //　カギの入力
        GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);

        // 環境光の設定
        GetAmbienteLight.SetLightColor("暁");
        GetAmbienteLight.AddColorSaturation(-0.15f);

        upstonegem = GetUpScreen.GetUpObjEvent("入力装置", "ジェム");

        //　弓
        itembow = GetUpScreen.GetUpObjEvent("壁", "弓");
        //　矢
        itemarrow = GetUpScreen.GetUpObjEvent("草", "矢");
        //　樽（本）
        itembook = GetUpScreen.GetUpObjEvent("樽", "本");

        fireeffect = GetUpScreen.GetUpObjEvent("弓矢(アイテム)", "炎");
        bgice = GetBgObj.GetBgObjEvent("野原", "氷");
        tweenerice = bgice.GetObjComponent<TweenAlpha>();
        tweenerice.SetOnFinished(IceTweenFinish);
        tweenericegem = bgice.GetObjComponent<TweenAlpha>();

        posice = bgice.GetObjComponent<TweenPosition>();

        bggem = GetBgObj.GetBgObjEvent("野原", "ジェム");
        tweennergem = bggem.GetObjComponent<TweenPosition>();
        tweennergem.SetOnFinished(GemTweenFinish);

        //　飛ばされる弓
        bgbow = GetBgObj.GetBgObjEvent("荒野", "弓");

        // テキスト
        GetUpScreen.GetUpObj("弓(アイテム)").AddShowEvent(() =>
        {
            TextWindowShow("ステージ9", "弓");
        });

        GetUpScreen.GetUpObj("矢(アイテム)").AddShowEvent(() =>
        {
            TextWindowShow("ステージ9", "矢");
        });

        // The description is chosen when the view opens, so the same item reads differently before
        // and after FireMagic switches on fireeffect.
        GetUpScreen.GetUpObj("弓矢(アイテム)").AddShowEvent(() =>
        {
            string key = fireeffect.IsActive ? "弓矢_炎" : "弓矢_通常";
            TextWindowShow("ステージ9", key);
        });
        GetUpScreen.GetUpObj("赤の魔術書(アイテム)").AddShowEvent(() =>
        {
            TextWindowShow("ステージ9", "炎の書");
        });
        GetUpScreen.GetUpObj("ジェム(アイテム)").AddShowEvent(() =>
        {
            TextWindowShow("ステージ9", "宝石");
        });
    }

    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }

    /// <summary>
    /// The door only opens once the stone input has finished and set IsDoorFire; until then taps on
    /// it do nothing. The base call gets isfirst as it came.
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
        // The gem is consumed and shown on the device at once. After 0.5 s the views close and the
        // stone input starts, and the toolbar stays locked until StoneInputEventEnd runs.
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
        // Runs as the stone input's tween-finished callback. Setting IsDoorFire here is what lets
        // EscapeDoorOpen reach the base call.
        IsCleared = true;
        GetBgEffect.IsDoorFire = true;
        EventLock(UI.ToolBarType.All, false);
    }

    public void OnGetBow()
    {
        itembow.IsActive = false;
        // Hides both the wall copy and the background copy of the bow, so the bow no longer
        // appears in either view once it is taken.
        bgbow.IsActive = false;
        ItemGet("item_09_bow", "弓(アイテム)");
    }

    public void OnGetArrow()
    {
        itemarrow.IsActive = false;
        ItemGet("item_09_arrow", "矢(アイテム)");
    }

    public void OnCombinationBowArrow()
    {
        // Both items must be held, or the tap is ignored. Once the combined item is issued, the
        // separate items are consumed and their item views are removed.
        if (!(Session.GetBoolean("弓(アイテム)") && Session.GetBoolean("矢(アイテム)")))
        {
            return;
        }

        GetItem.ItemUsed("弓(アイテム)");
        GetItem.ItemUsed("矢(アイテム)");

        ItemGet("item_09_bow_arrow_01", "弓矢(アイテム)");

        GetUpScreen.Show("弓矢(アイテム)");
        GetUpScreen.RemoveUpObj("弓(アイテム)", "矢(アイテム)");
    }

    public void OnBowArrow()
    {
        if (!Session.GetBoolean("赤の魔術書(アイテム)"))
        {
            return;
        }
        FireMagic();
    }

    /// <summary>
    /// Reached from OnBowArrow when the book is held, and from OnBook or OnBookPage when the
    /// combined item is held. It consumes the book and swaps the combined item's texture instead of
    /// issuing a new item. It also turns on fireeffect, which OnIce and the item text read.
    /// </summary>
    private void FireMagic()
    {
        AudioController.Play("炎");
        GetItem.ItemUsed("赤の魔術書(アイテム)");
        GetItem.ItemTexChange("item_09_bow_arrow_02", "弓矢(アイテム)");

        fireeffect.IsActive = true;

        GetUpScreen.Show("弓矢(アイテム)");
        GetUpScreen.RemoveUpObj("赤の魔術書(アイテム)");
        TextWindowShow("ステージ9", "弓矢_炎");
    }

    public void OnGetBook()
    {
        itembook.IsActive = false;
        ItemGet("item_04_book_c", "赤の魔術書(アイテム)");
    }

    public void OnBook()
    {
        // Without the combined item, the book opens to its inside page. With the combined item,
        // the book is spent at once through FireMagic.
        if (!Session.GetBoolean("弓矢(アイテム)"))
        {
            AudioController.Play("st_04_08_09_16_25_本を開く");
            GetUpScreen.Show("赤の魔術書の中");
            TextWindowShow("ステージ9", "1ページ");
        }
        else
        {
            FireMagic();
        }
    }

    public void OnBookPage()
    {
        if (!Session.GetBoolean("弓矢(アイテム)"))
        {
            return;
        }
        FireMagic();
    }

    public void OnIce()
    {
        // Without fire, the text depends on whether the combined item is held, and holding it
        // plays an unlit shot. With fire but without the item, the floating-ice text shows. Only
        // fire together with the held item starts the melt.
        if (!fireeffect.IsActive)
        {
            if (!Session.GetBoolean("弓矢(アイテム)"))
            {
                TextWindowShow("ステージ9", "浮いた氷");
            }
            else
            {
                AudioController.Play("st_09_矢を放つ");
                TextWindowShow("ステージ9", "通常の弓矢で氷を打った時");
            }
            return;
        }

        if (!Session.GetBoolean("弓矢(アイテム)"))
        {
            TextWindowShow("ステージ9", "浮いた氷");
        }
        else
        {
            AudioController.Play("炎");
            // The lit item is used up here, and the toolbar stays locked until GemTweenFinish
            // runs.
            GetItem.ItemUsed("弓矢(アイテム)");
            EventLock(UI.ToolBarType.All, true);
            tweenerice.Play();
            tweenericegem.Play();

            // Stops the ice's position tween so the ice stays where it is. Its current local
            // position is then copied into the gem tween's start point.
            posice.enabled = false;

            tweennergem.from = tweenerice.transform.localPosition;
            // The gem is moved to the start point before it is shown, so it appears where the ice
            // was.
            bggem.GetTransform.localPosition = tweennergem.from;

            bggem.IsActive = true;
        }
    }

    private void IceTweenFinish()
    {
        // Runs when the ice's alpha tween ends. The ice is hidden, and only then does the gem
        // start its move.
        bgice.IsActive = false;
        tweennergem.Play();
    }

    private void GemTweenFinish()
    {
        // The gem becomes tappable only after its move ends. The toolbar unlock is passed to
        // CoroutineCommon.Wait instead of running inline.
        bggem.IsColl = true;
        CoroutineCommon.Wait(() =>
        {
            EventLock(UI.ToolBarType.All, false);
        });
    }

    public void OnGetGem()
    {
        bggem.IsActive = false;
        ItemGet("item_06_gem", "ジェム(アイテム)");
        GetUpScreen.Show("ジェム(アイテム)");
    }
}
