/*
 * Runs stage eleven: IInit wires a stone-input puzzle, the lighting, item pickups and the treasure
 * chest, and IFadeEnd plays the opening text while the toolbar is locked. A correct key sequence
 * starts the stone-input event, and its tween end sets IsDoorFire, which EscapeDoorOpen needs
 * before the door can open. The pickup handlers hide the scene object and show the item, and the
 * knife and the two snippets are needed by OnRopeCut and OnCombinationSnippet.
 */
using System.Collections;
using System.Collections.Generic;
using EscapeSystem;
using EscapeSystem.StoneInput;
using UI;
using UnityEngine.Events;
using ObjReference = EscapeSystem.ObjReference;

public class GameStage11 : BaseGameManager {
    private UpStoneInputBase input;
    /// <summary>
    /// AnswerCheck compares the pushed keys with this nine-entry sequence, so the ninth key also
    /// decides when a wrong sequence is reported.
    /// </summary>
    private List<string> answers = new List<string> {"01", "01", "02", "02", "01", "02", "01", "02", "01"};
    
    private IObjEvent itemknife;
    private List<IObjEvent> itemsnippets = new List<IObjEvent>();
    private IObjEvent rope;
    private IObjEvent itemlithograph;
    private TweenPosition lithographpos;

    private ObjReference.TreasureChest tbox;

    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());

        input = GetUpScreen.GetUpObjComponent<UpStoneInputBase>("入力装置", string.Empty);
        // AnswerCheck is handed the list of keys pushed so far.
        input.Init(AnswerCheck);
        // StoneInputEventEnd runs only after the event that AnswerCheck starts with EventStart has
        // finished its tween.
        GetObjStoneInput.SetTweenFinishedEvent(StoneInputEventEnd);

        GetAmbienteLight.SetLightColor("暁");
        GetAmbienteLight.AddColorSaturation(-0.25f);

        itemknife = GetUpScreen.GetUpObjEvent("樽", "ナイフ");
        
        // Order matters: index 0 is the left snippet and index 1 the right, as OnGetSnippetLeft
        // and OnGetSnippetRight expect.
        itemsnippets.Add(GetUpScreen.GetUpObjEvent("フクロウ", "切れ端"));
        itemsnippets.Add(GetBgObj.GetBgObjEvent("野原", "切れ端"));
        
        rope = GetUpScreen.GetUpObjEvent("宝箱", "ロープ");
        itemlithograph = GetUpScreen.GetUpObjEvent("宝箱", "石版");
        
        lithographpos = itemlithograph.GetObjComponent<TweenPosition>();
        lithographpos.duration = 0.2f;
        
        tbox = GetObjReference.GetReference<ObjReference.TreasureChest>();
        GetCommonMethod.SetEvent("宝箱の蓋", OnTreasureChestSwitch);
        
        GetUpScreen.GetUpObj("ナイフ(アイテム)").AddShowEvent(() => TextWindowShow("ステージ11", "ナイフ"));
        GetUpScreen.GetUpObj("石版(アイテム)").AddShowEvent(() => TextWindowShow("ステージ11", "石板"));
        GetUpScreen.GetUpObj("切れ端左(アイテム)").AddShowEvent(() => TextWindowShow("ステージ11", "切れ端"));
        GetUpScreen.GetUpObj("切れ端右(アイテム)").AddShowEvent(() => TextWindowShow("ステージ11", "切れ端"));
        GetUpScreen.GetUpObj("切れ端(アイテム)").AddShowEvent(() => TextWindowShow("ステージ11", "切れ端_結合"));
    }

    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());

        EventLock(ToolBarType.All, true);
        yield return TextWindowShow("ステージ11", "開始イベント");
        yield return null;
        EventLock(ToolBarType.All, false);
    }

    protected override void EscapeDoorOpen(bool isfirst = true)
    {
        // The door stays shut until StoneInputEventEnd has set IsDoorFire.
        if (GetBgEffect.IsDoorFire == false)
            return;

        base.EscapeDoorOpen(isfirst);
    }

    private void AnswerCheck(List<string> pushedkey)
    {
        // The toolbar stays locked from here until StoneInputEventEnd unlocks it, so nothing can
        // be used while the stone-input event plays.
        if (pushedkey.ListEqual(answers))
        {
            EventLock(ToolBarType.All, true);
            CoroutineCommon.Wait(0.5f, () =>
            {
                GetUpScreen.AllClose(false);
                GetObjStoneInput.EventStart();
            });
            return;
        }

        // A wrong partial sequence does nothing yet; for example, three keys of nine are let
        // through, while nine keys that differ from answers block the input and report the error.
        if (pushedkey.Count >= answers.Count)
        {
            input.AllPushed();
            StartCoroutine(IErr());
        }
    }

    private IEnumerator IErr()
    {
        // input.Err runs only after the wrong-answer text has finished.
        yield return TextWindowShow("共通", "不正解");
        input.Err();
    }

    private void StoneInputEventEnd()
    {
        IsCleared = true;
        GetBgEffect.IsDoorFire = true;
        EventLock(ToolBarType.All, false);
    }

    public void OnGetKnife()
    {
        itemknife.IsActive = false;
        ItemGet("item_11_knife", "ナイフ(アイテム)");
        GetUpScreen.Show("ナイフ(アイテム)");
    }
    
    public void OnGetLithograph()
    {
        itemlithograph.IsActive = false;
        ItemGet("item_11_stone", "石版(アイテム)");
        GetUpScreen.Show("石版(アイテム)");
    }

    public void OnGetSnippetLeft()
    {
        itemsnippets[0].IsActive = false;
        ItemGet("item_11_memo_01", "切れ端左(アイテム)");
        GetUpScreen.Show("切れ端左(アイテム)");
    }
    
    public void OnGetSnippetRight()
    {
        itemsnippets[1].IsActive = false;
        ItemGet("item_11_memo_02", "切れ端右(アイテム)");
        GetUpScreen.Show("切れ端右(アイテム)");
    }
    
    public void OnCombinationSnippet()
    {
        // Both halves must be held; with only one, nothing is combined.
        if (Session.GetBoolean("切れ端左(アイテム)", false) == false || Session.GetBoolean("切れ端右(アイテム)", false) == false)
            return;
        
        GetItem.ItemUsed("切れ端左(アイテム)", "切れ端右(アイテム)");
        ItemGet("item_11_memo", "切れ端(アイテム)");
        GetUpScreen.Show("切れ端(アイテム)");
        // The halves are removed only after the combined item is shown.
        GetUpScreen.RemoveUpObj("切れ端左(アイテム)", "切れ端右(アイテム)");
    }
    
    public void OnRopeCut()
    {
        // Without the knife, the rope stays active.
        if (Session.GetBoolean("ナイフ(アイテム)", false) == false)
            return;
        
        AudioController.Play("st_11_18_23_ナイフ");
        GetItem.ItemUsed("ナイフ(アイテム)");
        rope.IsActive = false;
    }

    public void OnTreasureChestSwitch()
    {
        // The chest is toggled first, so IsOpen below already holds the new state.
        tbox.OnTreasureChestSwitch();
        
        // Once the lithograph has been taken, opening the chest no longer moves it.
        if (itemlithograph.IsActive == false)
            return;
        
        if(tbox.IsOpen)
            lithographpos.Play();
        else
        {
            lithographpos.ResetToBeginning();
            // Closing the chest rewinds the slide and turns off IsColl on the lithograph.
            itemlithograph.IsColl = false;
        }
    }
}
