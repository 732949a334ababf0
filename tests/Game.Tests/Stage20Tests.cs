/*
 * Plays Stage20 from load to clear. A static Build method sets up a six-button code input at the
 * gate, a pond holding one memo half, a barrel whose lid must be broken, luggage covering the
 * second memo half inside the barrel, and a wooden box holding a hammer. The test takes the left
 * half, opens the box for the hammer, and breaks the lid, which uses up the hammer. It moves the
 * luggage with two lid taps, takes the right half and combines the halves into the memo. Then it
 * enters six keys.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage20Tests : IClassFixture<GameServerFixture>
{
    /// <summary>
    /// Passed to StageScene.Load as the stage factory.
    /// </summary>
    private static StageBuilder Build()
    {
        StageBuilder s = StageBuilder.Create<GameStage20>();
        var stage = (GameStage20)s.Manager;
        s.Gate("浮島");
        // The okenable enum field is set to OFF by its name.
        StageBuilder.SetEnum(s.StoneInput<UpStoneInputButton>("入力装置", 6, false, "00"), "okenable", "OFF");
        s.Background("浮島", "公園");
        s.BgEvent("公園", "池", new Vector2(-2f, 0f), s.Method<Bg02Method>().OnPond);
        s.BgEvent("公園", "樽", Vector2.zero, s.Method<Bg02Method>().OnBarrel);
        s.BgEvent("公園", "木箱", new Vector2(2f, 0f), s.Method<Bg07Method>().OnWoodenBox);
        s.Reference<Pond>(); s.Reference<WoodenBox>();
        foreach (string uptag in new[] { "池", "樽", "樽の中", "木箱", "メモ(アイテム)", "ハンマー(アイテム)" }) s.Up(uptag);
        s.UpEvent("池", "メモ", Vector2.zero, e => stage.OnGetPondMemo());
        s.UpEvent("樽", "蓋", Vector2.zero, e => stage.OnBarrelLid());
        s.UpEvent("樽", "蓋壊れた", Vector2.zero, e => stage.OnBarrelLid()).IsActive = false;
        s.UpEvent("樽の中", "蓋", new Vector2(0f, 2f), e => stage.OnInBarrelLid());
        s.UpEvent("樽の中", "メモ", Vector2.zero, e => stage.OnGetBarrelMemo());
        foreach (string part in new[] { "荷物1", "荷物2" })
        {
            // The luggage lies over the memo.
            UpObjEvent luggage = s.UpEvent("樽の中", part, Vector2.zero);
            luggage.transform.localPosition = new Vector3(0f, 0f, -1f);
            // Each luggage piece tweens from its z -1 position to x 3 and fades to alpha 0.
            TweenPosition away = StageBuilder.Tween<TweenPosition>(luggage);
            away.from = luggage.transform.localPosition;
            away.to = new Vector3(3f, 0f, -1f);
            StageBuilder.Tween<TweenAlpha>(luggage).to = 0f;
        }
        s.UpEvent("木箱", "開ける", Vector2.zero, e => s.Method<Bg07Method>().OnWoodenBoxSwitch());
        s.UpEvent("木箱", "閉める", Vector2.zero, e => s.Method<Bg07Method>().OnWoodenBoxSwitch()).IsActive = false;
        UpObjEvent hammer = s.UpEvent("木箱", "ハンマー", new Vector2(0f, -1f), e => stage.OnGetHammer());
        // The hammer starts with its collider off and slides from y -1 to y -2.
        hammer.IsColl = false;
        TweenPosition slide = StageBuilder.Tween<TweenPosition>(hammer);
        slide.from = new Vector3(0f, -1f);
        slide.to = new Vector3(0f, -2f);
        foreach (string half in new[] { "メモ左(アイテム)", "メモ右(アイテム)" })
        {
            s.Up(half);
            // Both memo halves route to OnSynthesisMemo, so either half can start the combining.
            s.UpEvent(half, "メモ", Vector2.zero, e => stage.OnSynthesisMemo());
        }
        return s;
    }

    [Fact]
    public void MemoHalvesHammerBarrelAndCodeOpenTheDoor()
    {
        StageBuilder stage = StageScene.Load("Stage20", Build);
        StageScene.Tap("公園", "池");
        StageScene.Tap("池", "メモ");
        StageScene.Tap("メモ左(アイテム)", "メモ");
        Assert.False(Session.GetBoolean("メモ(アイテム)"));
        Assert.True(Session.GetBoolean("メモ左(アイテム)"));
        StageScene.Close();

        StageScene.Tap("公園", "樽");
        StageScene.Tap("樽", "蓋");
        // Tapping the lid without the hammer leaves 蓋壊れた inactive.
        Assert.False(stage.UpScreen.GetUpObjEvent("樽", "蓋壊れた").IsActive);
        StageScene.Close();
        StageScene.Tap("公園", "木箱");
        StageScene.Tap("木箱", "開ける", 1.2f);
        StageScene.Tap("木箱", "ハンマー");
        StageScene.Close();
        StageScene.Tap("公園", "樽");
        StageScene.Tap("樽", "蓋");
        // Breaking the lid uses up the hammer.
        Assert.False(Session.GetBoolean("ハンマー(アイテム)"));
        StageScene.Tap("樽", "蓋壊れた");
        StageScene.Tap("樽の中", "メモ");
        // The first memo tap, with the luggage still in place, gives no right half.
        Assert.False(Session.GetBoolean("メモ右(アイテム)"));
        StageScene.Tap("樽の中", "蓋", 1.2f);
        StageScene.Tap("樽の中", "蓋", 1.2f);
        StageScene.Tap("樽の中", "メモ");
        StageScene.Tap("メモ右(アイテム)", "メモ");
        Assert.True(Session.GetBoolean("メモ(アイテム)"));
        // Combining the halves removes both and gives メモ(アイテム).
        Assert.False(Session.GetBoolean("メモ左(アイテム)") || Session.GetBoolean("メモ右(アイテム)"));
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        foreach (string key in new[] { "05", "01", "02", "05", "01", "06" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(2f);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);
        // The door is tapped by tag and found through its EscapeDoor component, because Build
        // keeps no reference to it.
        StageScene.Tap("空の門", "脱出ドア");
        Assert.Equal("開く", stage.Root.GetComponentInChildren<EscapeDoor>().GetComponent<Animator>().CurrentState);
    }
}
