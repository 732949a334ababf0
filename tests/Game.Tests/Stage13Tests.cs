/*
 * Plays stage 13, which moves between two locations, "浮島" and "St02浮島". The builder adds
 * backgrounds to both and wires the travel events with an explicit location argument. It gives the
 * chest a lock over the lid and a cards object whose slide tween turns its collision on when done.
 * It replaces CameraFade's sprites with a blank sprite so the fade can be seen. The test takes the
 * key and travels to "St02浮島", checking the fade sprite mid-way and the location after. It unlocks
 * and opens the chest, takes the cards, returns, and enters an eight-key code.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.StoneInput;

public class Stage13Tests : IClassFixture<GameServerFixture>
{
    public Stage13Tests(GameServerFixture server) { }

    [Fact]
    public void TheCardsInTheChestOfTheOldIslandGiveTheCodeThatOpensTheDoor()
    {
        BgObjEvent door = null;
        // A blank sprite that becomes CameraFade's only fade sprite, so comparing the fade image's
        // sprite with it shows when the fade is on screen.
        Sprite whiteout = StageScenes.BlankSprite("fade_white");
        StageBuilder stage = StageScene.Load("Stage13", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage13>();
            var m = (GameStage13)s.Manager;
            door = s.Gate("浮島");
            foreach (string bg in new[] { "野原", "公園" }) s.Background("浮島", bg);
            foreach (string bg in new[] { "野原", "遺跡" }) s.Background("St02浮島", bg);
            UpStoneInputButton input = s.StoneInput<UpStoneInputButton>("入力装置", 9, false, "00");
            StageBuilder.SetEnum(input, "okenable", "OFF");
            s.BgEvent("公園", "樽", new Vector2(1f, -2f), s.Method<Bg02Method>().OnBarrel);
            // The fifth argument places the travel event under location "浮島"; the next three
            // events go under "St02浮島".
            s.BgEvent("野原", "St02へ", new Vector2(2f, 0f), m.OnMovedSt02, "浮島");
            s.BgEvent("野原", "浮島へ", new Vector2(-2f, 0f), m.OnMovedSt13, "St02浮島");
            s.BgEvent("遺跡", "壁", new Vector2(-1f, 1f), m.OnSt02Wall, "St02浮島");
            s.BgEvent("遺跡", "宝箱", new Vector2(1f, -2f), m.OnSt02Chest, "St02浮島");
            s.UpTap("樽", "鍵", m.OnGetKey);
            UpObjEvent lid = s.UpTap("St13_宝箱", "開ける", m.OnChestLid);
            s.UpTap("St13_宝箱", "閉める", m.OnChestLid).IsActive = false;
            // The lock sits at the lid's position, one unit nearer on z.
            s.UpTap("St13_宝箱", "錠前", m.OnChestLid).transform.localPosition = lid.transform.localPosition + Vector3.back;
            UpObjEvent cards = s.UpTap("St13_宝箱", "カード", m.OnGetCards);
            TweenPosition slide = cards.gameObject.AddComponent<TweenPosition>();
            slide.from = cards.transform.localPosition;
            slide.to = slide.from + Vector3.down;
            // A 0.2-second slide, shorter than the 0.3-second wait before the cards are tapped.
            slide.duration = 0.2f;
            slide.enabled = cards.IsColl = false;
            // Collision comes back only when the slide ends.
            slide.onFinished.Add(new EventDelegate(() => cards.IsColl = true));
            foreach (string up in new[] { "St02_壁", "カード(アイテム)", "宝箱の鍵(アイテム)", "赤のカード(アイテム)", "黃のカード(アイテム)", "青のカード(アイテム)" }) s.Up(up);
            EngineHost.SetField(Object.FindObjectOfType<CameraFade>(), "fadesprites", new List<Sprite> { whiteout });
            return s;
        });
        UI.UIToolBar bar = StageScene.UI.ToolBar;
        Animator doorstate = door.GetComponent<Animator>();
        // includeInactive true finds the fade Image even while the fade object is hidden.
        UnityEngine.UI.Image fade = Object.FindObjectOfType<CameraFade>().GetComponentInChildren<UnityEngine.UI.Image>(true);

        bar.OnLeft();
        StageScene.Tap("公園", "樽");
        StageScene.Tap("樽", "鍵");
        StageScene.Close();
        bar.OnLeft();
        StageScene.Tap("野原", "St02へ");
        EngineHost.RunSeconds(0.6f);
        // 0.6 seconds into the move the fade image is expected to show the blank sprite, and one
        // second later the location has switched and the sprite has been replaced.
        Assert.Same(whiteout, fade.sprite);
        EngineHost.RunSeconds(1f);
        Assert.True(stage.GetBackground("野原", "St02浮島").activeSelf);
        Assert.Equal("St02浮島", stage.BgObj.GetLocationName);
        Assert.NotSame(whiteout, fade.sprite);

        bar.OnRight();
        StageScene.Tap("遺跡", "宝箱");
        StageScene.Tap("St13_宝箱", "開ける");
        // The first tap on "開ける" is expected to use up the chest key.
        Assert.False(Session.GetBoolean("宝箱の鍵(アイテム)"));
        StageScene.Tap("St13_宝箱", "開ける");
        EngineHost.RunSeconds(0.3f);
        StageScene.Tap("St13_宝箱", "カード");
        // Taking the cards gives "青のカード" and opens the "カード(アイテム)" up screen.
        Assert.True(Session.GetBoolean("青のカード(アイテム)"));
        Assert.True(stage.UpScreen.GetUpObj("カード(アイテム)").IsActive);
        StageScene.Close();
        StageScene.Tap("遺跡", "壁");
        Assert.True(stage.UpScreen.GetUpObj("St02_壁").IsActive);
        StageScene.Close();
        bar.OnLeft();
        // Tapped through the event object itself rather than by background and tag names.
        StageScene.Tap(stage.BgObj.GetBgObjEvent("野原", "浮島へ"));
        EngineHost.RunSeconds(1.6f);
        // 1.6 seconds after tapping "浮島へ", the current location is back to "浮島".
        Assert.Equal("浮島", stage.BgObj.GetLocationName);

        bar.OnLeft();
        StageScene.Tap("空の門", "脱出ドア");
        Assert.Equal("", doorstate.CurrentState);
        StageScene.Tap("空の門", "入力装置");
        // Eight keys, then 1.5 seconds before the door tap opens the door.
        foreach (string key in new[] { "09", "07", "01", "04", "09", "07", "01", "05" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(1.5f);
        StageScene.Tap("空の門", "脱出ドア");
        Assert.Equal("開く", doorstate.CurrentState);
    }
}
