/*
 * Runs a room where three gems must be set into an input device, and the ice gem is made by a
 * chain of steps on the clay item. The red gem pressed into the clay makes the hollow state. Water
 * at the pond fills it. The ice book then turns it into the ice gem. Each step locks the toolbar
 * with EventLock and plays a tween, and the tween's finish callback unlocks it. Setting the last
 * gem starts the stone input event, whose end clears the stage and lets the exit door open.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;
using GameExtention;
using UnityEngine;

public class GameStage19 : BaseGameManager
{

    IObjEvent muralgem, itemclay, itemicebook;
    /// <summary>
    /// Gem slots on the input device, in the order red, yellow, ice, matched by SearchTag in
    /// SetGem.
    /// </summary>
    List<IObjEvent> upstonegems = new List<IObjEvent>();
    /// <summary>
    /// Clay states, addressed by index everywhere: 0 通常, 1 くぼみ, 2 赤のジェム, 3 水入り, 4 氷のジェム, as
    /// registered in IInit.
    /// </summary>
    List<IObjEvent> upclays = new List<IObjEvent>();
    /// <summary>
    /// Tweens on clay states 2, 3 and 4; each finish callback continues the chain and ends by
    /// releasing the lock taken before Play.
    /// </summary>
    TweenAlpha clayredgem, claywatwer, clayicegem;

    protected override System.Collections.IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());

        // Registered here, so the stone input event always returns to StoneInputEventEnd.
        GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);
        GetAmbienteLight.SetLightColor("暁");
        GetAmbienteLight.LerpLightColor("夜",0.1f);

        muralgem = GetUpScreen.GetUpObjEvent("壁画", "黄のジェム");
        itemclay = GetUpScreen.GetUpObjEvent("入力装置", "粘土");
        itemicebook = GetUpScreen.GetUpObjEvent("空家前の棚", "氷の本");

        upstonegems.Add(GetUpScreen.GetUpObjEvent("入力装置", "赤のジェム"));
        upstonegems.Add(GetUpScreen.GetUpObjEvent("入力装置", "黄のジェム"));
        upstonegems.Add(GetUpScreen.GetUpObjEvent("入力装置", "氷のジェム"));

        upclays.Add(GetUpScreen.GetUpObjEvent("粘土(アイテム)", "通常"));
        upclays.Add(GetUpScreen.GetUpObjEvent("粘土(アイテム)", "くぼみ"));
        upclays.Add(GetUpScreen.GetUpObjEvent("粘土(アイテム)", "赤のジェム"));
        upclays.Add(GetUpScreen.GetUpObjEvent("粘土(アイテム)", "水入り"));
        upclays.Add(GetUpScreen.GetUpObjEvent("粘土(アイテム)", "氷のジェム"));

        GetUpScreen.GetUpObj("赤のジェム(アイテム)").AddShowEvent(RedGemText);
        GetUpScreen.GetUpObj("黄のジェム(アイテム)").AddShowEvent(YellowGemText);
        GetUpScreen.GetUpObj("氷のジェム(アイテム)").AddShowEvent(IceGemText);
        GetUpScreen.GetUpObj("氷の本(アイテム)").AddShowEvent(IceBookText);
        GetUpScreen.GetUpObj("粘土(アイテム)").AddShowEvent(ClayText);

        // The indexes 2 to 4 depend on the Add order above, so both must change together.
        clayredgem = upclays[2].GetObjComponent<TweenAlpha>();
        clayredgem.SetOnFinished(RedGemTweenFinish);
        claywatwer = upclays[3].GetObjComponent<TweenAlpha>();
        claywatwer.SetOnFinished(ClayWaterFinish);
        clayicegem = upclays[4].GetObjComponent<TweenAlpha>();
        clayicegem.SetOnFinished(ClayIceGemTweenFinish);
    }

    protected override System.Collections.IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }

    protected override void EscapeDoorOpen(bool isfirst = true)
    {
        // IsDoorFire is set only in StoneInputEventEnd, so the exit stays shut until the gem
        // puzzle is done; base is called with isfirst as it came.
        if (!GetBgEffect.IsDoorFire) return;
        base.EscapeDoorOpen(isfirst);
    }


    /// <summary>
    /// Toggles one slot: if the gem is not held, a filled slot is emptied back into the inventory;
    /// if held, it is placed and the slot is activated, then a full set starts the stone input.
    /// </summary>
    void SetGem(string itemtag)
    {
        var obj = upstonegems.Where(upstonegem => upstonegem.SearchTag == itemtag).FirstOrDefault();
        // A tag with no matching slot does nothing.
        if(obj==null) return;

        var itemname = itemtag + "(アイテム)";

        if (!Session.GetBoolean(itemname))
        {
            if (!obj.IsActive) return;

            obj.IsActive = false;

            // The texture is chosen by the color character in the item name; if none matches, the
            // name stays empty.
            string texname = string.Empty;
            if (itemname.Contains("赤"))
            {
                texname = "item_19_gem_01";
            }
            else if (itemname.Contains("黄"))
            {
                texname = "item_19_gem_02";
            }
            else if (itemname.Contains("氷"))
            {
                texname = "item_19_gem_03";
            }
            GetItem.ItemGet(texname, itemname);
            GetUpScreen.Show(itemname);
        }
        else
        {
            if (!obj.IsActive)
            {
                GetItem.ItemUsed(itemname);
                obj.IsActive = true;
            }

            // Example: red and yellow already set, ice placed now, so the count is 3. The text
            // window closes, the toolbar locks, and after 0.5 s all screens close and the stone
            // input starts.
            if (upstonegems.Count(upstonegem => upstonegem.IsActive) >= 3)
            {
                GetUIManager.GetTextWindow.OnClose();
                // アイテム窓ちらつき防止
            
                EventLock(UI.ToolBarType.All, true);
                CoroutineCommon.Wait(0.5f, () => 
            {
                    GetUpScreen.AllClose(false);
                    GetObjStoneInput.EventStart();
                });
            }
        }
    }

    /// <summary>
    /// Releases the lock taken in SetGem once the stone input tween ends.
    /// </summary>
    void StoneInputEventEnd()
    {
        IsCleared = true;
        GetBgEffect.IsDoorFire = true;

        EventLock(UI.ToolBarType.All, false);
    }

    public void OnLeftGemSet()
    {
        SetGem("氷のジェム");
    }

    public void OnCenterGemSet()
    {
        SetGem("黄のジェム");
    }

    public void OnRightGemSet()
    {
        SetGem("赤のジェム");
    }

    public void OnGetIceBook()
    {
        itemicebook.IsActive = false;
        GetItem.ItemGet("item_19_book", "氷の本(アイテム)");
        GetUpScreen.Show("氷の本(アイテム)");
    }

    public void OnGetYellowGem()
    {
        muralgem.IsActive = false;
        GetItem.ItemGet("item_19_gem_02", "黄のジェム(アイテム)");
        GetUpScreen.Show("黄のジェム(アイテム)");
    }

    public void OnGetClay()
    {
        itemclay.IsActive = false;
        GetItem.ItemGet("item_19_clay_01", "粘土(アイテム)");
        GetUpScreen.Show("粘土(アイテム)");
    }

    /// <summary>
    /// Without the くぼみ有り flag, a held red gem presses a hollow into the clay. With the flag, the
    /// water state plus a held ice book starts the ice gem tween at once.
    /// </summary>
    public void OnClay()
    {
        if (Session.GetBoolean("くぼみ有り"))
        {
            if (upclays[3].IsActive && Session.GetBoolean("氷の本(アイテム)"))
            {
                GetItem.ItemUsed("氷の本(アイテム)");
                GetUIManager.GetTextWindow.OnClose();
                EventLock(UI.ToolBarType.All, true);
                clayicegem.Play();
            }
        }
        else
        {
            if (Session.GetBoolean("赤のジェム(アイテム)"))
            {
                GetUIManager.GetTextWindow.OnClose();
                EventLock(UI.ToolBarType.All, true);
                // The flag is set before the tween, so a later click takes the ice book branch
                // instead of repeating the red gem step.
                Session.SetBoolean("くぼみ有り", true);
                upclays[0].IsActive = false;
                upclays[1].IsActive = true;
                CoroutineCommon.Wait(0.5f, () => 
            {
                    clayredgem.Play();
                });
            }
        }
    }

    /// <summary>
    /// Same ice step as OnClay, started from the book with the clay held. It shows the clay without
    /// its show event and waits 0.5 s before the tween.
    /// </summary>
    public void OnBook()
    {
        if (upclays[3].IsActive)
        {
            if (Session.GetBoolean("粘土(アイテム)"))
            {
                GetItem.ItemUsed("氷の本(アイテム)");
                GetUIManager.GetTextWindow.OnClose();
                EventLock(UI.ToolBarType.All, true);
                GetUpScreen.NoEventShow("粘土(アイテム)");
                CoroutineCommon.Wait(0.5f, () => 
            {
                    clayicegem.Play();
                });
            }
        }
    }

    void RedGemTweenFinish()
    {
        GetItem.ItemUsedToFrame("赤のジェム(アイテム)");
        GetItem.ItemTexChange("item_19_clay_02", "粘土(アイテム)");
        StartCoroutine(IRedGemTweenFinish());
    }

    System.Collections.IEnumerator IRedGemTweenFinish()
    {
        yield return new WaitForSeconds(0.25f);
        // The lock stays until the text window coroutine has finished.
        yield return TextWindowShow("ステージ19","粘土_凹");
        yield return null;
        EventLock(UI.ToolBarType.All, false);
    }

    /// <summary>
    /// Needs the clay held and in the hollow state; the water state is switched on 0.25 s later,
    /// together with its tween and sound.
    /// </summary>
    public void OnPond()
    {
        if (Session.GetBoolean("粘土(アイテム)") && upclays[1].IsActive)
        {
            GetUIManager.GetTextWindow.OnClose();
            GetUpScreen.Show(true, "粘土(アイテム)", true, false);
            EventLock(UI.ToolBarType.All, true);
            CoroutineCommon.Wait(0.25f, () => 
        {
                upclays[3].IsActive = true;
                claywatwer.Play();
                AudioController.Play("st_05_10_19_水");
            });
        }
    }

    void ClayWaterFinish()
    {
        GetItem.ItemUsedToFrame("粘土(アイテム)");
        GetItem.ItemTexChange("item_19_clay_03", "粘土(アイテム)");
        // The hollow state goes off here, so ClayText and OnPond now see the water state.
        upclays[1].IsActive = false;
        StartCoroutine(IClayWaterFinish());
    }

    System.Collections.IEnumerator IClayWaterFinish()
    {
        yield return new WaitForSeconds(0.25f);
        yield return TextWindowShow("ステージ19", "粘土_水");
        GetUpScreen.Close();
        yield return null;
        EventLock(UI.ToolBarType.All, false);
    }

    void ClayIceGemTweenFinish()
    {
        upclays[2].IsActive = false;
        StartCoroutine(IClayIceGemTweenFinish());
    }

    System.Collections.IEnumerator IClayIceGemTweenFinish()
    {
        yield return new WaitForSeconds(0.25f);
        // The clay is spent and the ice gem replaces it as the selected item.
        GetItem.ItemUsed("粘土(アイテム)");
        GetItem.ItemGet("item_19_gem_03", "氷のジェム(アイテム)");
        GetUpScreen.NoEventShow("氷のジェム(アイテム)");
        GetUpScreen.SelectShow("氷のジェム(アイテム)");
        yield return TextWindowShow("ステージ19","氷の宝石");
        yield return null;
        EventLock(UI.ToolBarType.All, false);
    }

    void RedGemText()
    {
        TextWindowShow("ステージ19","炎の宝石");
    }

    void YellowGemText()
    {
        TextWindowShow("ステージ19","雷の宝石");
    }

    void IceGemText()
    {
        TextWindowShow("ステージ19","氷の宝石");
    }

    void IceBookText()
    {
        TextWindowShow("ステージ19","氷の本");
    }

    /// <summary>
    /// Text follows the first active state in the order 0, 1, 3; if none is active, no text is
    /// shown.
    /// </summary>
    void ClayText()
    {
        if (upclays[0].IsActive)
        {
            TextWindowShow("ステージ19","粘土_通常");
        }
        else if (upclays[1].IsActive)
        {
            TextWindowShow("ステージ19","粘土_凹");
        }
        else if (upclays[3].IsActive)
        {
            TextWindowShow("ステージ19","粘土_水");
        }
    }
}
