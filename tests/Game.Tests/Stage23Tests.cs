/*
 * Builds stage 23 by hand with StageBuilder and plays it through in one test: the knife from the
 * field's grass, the lever in the cat close-up that switches day and night, the colour code on the
 * night box, and the glowing stone set in the cat's night eye. It ends with the stage cleared and
 * the escape door open. Build only connects tags to GameStage23 handlers. The test drives
 * everything through StageScene taps and checks the state those handlers leave.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage23Tests : IClassFixture<GameServerFixture>
{
    private static StageBuilder Build()
    {
        StageBuilder s = StageBuilder.Create<GameStage23>();
        var stage = (GameStage23)s.Manager;
        s.Gate("浮島");
        var input = s.StoneInput<UpStoneInputColor>("入力装置", 5);
        // Every UpStoneButton under the device, inactive ones included, gets a new SpriteRenderer,
        // and these fill the device's buttonsymbols list through EngineHost.SetField; the next
        // line fills colors with six colours.
        EngineHost.SetField(input, "buttonsymbols", input.GetComponentsInChildren<UpStoneButton>(true).Select(b => b.gameObject.AddComponent<SpriteRenderer>()).ToList());
        EngineHost.SetField(input, "colors", new[] { Color.white, Color.red, Color.blue, Color.green, Color.yellow, Color.black }.ToList());
        s.BgEvent("空の門", "猫", new Vector2(2f, 0f), stage.OnUpCat);
        s.BgEvent("空の門", "草", new Vector2(2f, 1f));
        s.Background("浮島", "野原");
        s.BgEvent("野原", "草", new Vector2(-2f, 0f), s.Method<Bg05Method>().OnGrass);
        s.BgEvent("野原", "箱", new Vector2(2f, 0f), stage.OnUpBox);
        s.Reference<Grass>();
        foreach (string uptag in new[] { "草", "猫", "箱", "ナイフ(アイテム)", "光る石(アイテム)" }) s.Up(uptag);
        s.UpEvent("草", "ナイフ", new Vector2(0f, -2f), e => stage.OnGetKnif());
        // Each day variant starts inactive and its night twin active, so the stage opens at night;
        // the first lever pull in the test is what brings the day variants up.
        s.UpEvent("草", "昼", Vector2.zero).IsActive = false;
        s.UpEvent("草", "夜", Vector2.zero);
        s.UpEvent("猫", "昼の左目", Vector2.zero, e => stage.OnRightEye()).IsActive = false;
        s.UpEvent("猫", "夜の左目", Vector2.zero, e => stage.OnRightEye());
        s.UpEvent("猫", "光る石", Vector2.zero).IsActive = false;
        s.UpEvent("猫", "草", new Vector2(0f, -2f), e => stage.OnCatGrass());
        UpObjEvent lever = s.UpEvent("猫", "レバー", new Vector2(2f, -2f), e => stage.OnLever());
        lever.IsColl = false;
        StageBuilder.Tween<TweenRotation>(lever).to = new Vector3(0f, 0f, 30f);
        // Only the night box opens the code device; the day box is for looking at.
        s.UpEvent("箱", "昼", Vector2.zero).IsActive = false;
        s.UpEvent("箱", "夜", Vector2.zero, e => stage.OnBox());
        s.UpEvent("箱", "開く", Vector2.zero).IsActive = false;
        // The glowing stone is created at y -1 and given a position tween from there down to y -2.
        UpObjEvent stone = s.UpEvent("箱", "光る石", new Vector2(0f, -1f), e => stage.OnGetLightStone());
        stone.IsColl = false;
        TweenPosition slide = StageBuilder.Tween<TweenPosition>(stone);
        slide.from = new Vector3(0f, -1f);
        slide.to = new Vector3(0f, -2f);
        return s;
    }

    [Fact]
    public void KnifeLeverColourCodeAndTheGlowingStoneInTheCatsEyeOpenTheDoor()
    {
        StageBuilder stage = StageScene.Load("Stage23", Build);
        UpScreenManager up = stage.UpScreen;
        StageScene.Tap("野原", "草");
        StageScene.Tap("草", "ナイフ");
        StageScene.Close();
        StageScene.Tap("空の門", "猫");
        StageScene.Tap("猫", "レバー");
        Assert.False(up.GetUpObjEvent("猫", "レバー").IsColl);
        StageScene.Tap("猫", "草");
        Assert.False(stage.BgObj.GetBgObjEvent("空の門", "草").IsActive);
        // The first pull switches the stage to day, and the 3.5 s wait lets the change finish
        // before the asserts. The second pull below returns it to night, which the night box
        // needs.
        StageScene.Tap("猫", "レバー", 3.5f);
        Assert.True(up.GetUpObjEvent("猫", "昼の左目").IsActive && up.GetUpObjEvent("箱", "昼").IsActive);
        Assert.False(up.GetUpObjEvent("箱", "夜").IsActive || up.GetUpObjEvent("草", "夜").IsActive);
        Assert.Equal(Color.white, RenderSettings.ambientLight);
        StageScene.Tap("猫", "レバー", 3.5f);
        Assert.True(up.GetUpObjEvent("猫", "夜の左目").IsActive && up.GetUpObjEvent("箱", "夜").IsActive);
        StageScene.Close();

        StageScene.Tap("野原", "箱");
        StageScene.Tap("箱", "夜");
        // Taps key 1 five times, key 2 three times and key 4 four times, leaving keys 3 and 5
        // untouched; three seconds later the box's 開く event must be active.
        foreach (string key in new[] { "1", "1", "1", "1", "1", "2", "2", "2", "4", "4", "4", "4" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(3f);
        Assert.True(up.GetUpObjEvent("箱", "開く").IsActive);
        StageScene.Tap("箱", "光る石");
        StageScene.Close();
        StageScene.Tap("空の門", "猫");
        StageScene.Tap("猫", "夜の左目");
        // Setting the stone in the night eye uses up the item, so its flag is false at once, while
        // the clear comes only after the further two seconds.
        Assert.False(Session.GetBoolean("光る石(アイテム)"));
        EngineHost.RunSeconds(2f);
        Assert.True(stage.Manager.IsCleared);
        StageScene.Tap("空の門", "脱出ドア");
        Assert.Equal("開く", stage.Root.GetComponentInChildren<EscapeDoor>().GetComponent<Animator>().CurrentState);
    }
}
