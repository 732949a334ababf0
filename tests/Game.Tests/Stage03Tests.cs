/*
 * Builds stage 3 in code and plays it. Grass gives the cloth and the ground gives the panel. Each
 * tap on the mural's bird with the cloth fades the dirt by a third. After the third tap the dirt
 * is gone, the cloth is used up and a message shows. A fourth tap places the panel, which reveals
 * the switch code that clears the stage and opens the door.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage03Tests : IClassFixture<GameServerFixture>
{
    public Stage03Tests(GameServerFixture server) { }

    [Fact]
    public void TheClothWipesTheMuralThePanelShowsTheSwitchesAndTheDoorOpens()
    {
        BgObjEvent door = null;
        SpriteRenderer dirt = null;
        StageBuilder stage = StageScene.Load("Stage3", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage03>();
            var m = (GameStage03)s.Manager;
            // Gate returns the door event on "浮島", which the test taps at the end.
            door = s.Gate("浮島");
            s.Background("浮島", "野原");
            s.Background("浮島", "遺跡");
            s.BgEvent("野原", "草", new Vector2(-1f, -2f), s.Method<Bg05Method>().OnGrass);
            s.BgEvent("野原", "地面", new Vector2(1f, -2f), s.Method<Bg05Method>().OnGround);
            s.BgEvent("遺跡", "壁画", new Vector2(0f, 1f), s.Method<Bg03Method>().OnMural);
            s.Reference<Grass>(); s.Reference<Ground>(); s.Reference<Mural>();
            s.Up("草"); s.Up("地面"); s.Up("壁画"); s.Up("パネル(アイテム)"); s.Up("布巾(アイテム)");
            s.UpEvent("草", "布巾", Vector2.zero, e => m.OnGetDishcloth());
            s.UpEvent("地面", "パネル", Vector2.zero, e => m.OnGetPanel());
            s.UpEvent("壁画", "鳥", Vector2.zero, e => m.OnBirdMural());
            // The dirt gets a SpriteRenderer so its alpha can be read.
            dirt = s.UpEvent("壁画", "汚れ", new Vector2(0f, 2f)).gameObject.AddComponent<SpriteRenderer>();
            // The mural's panel starts hidden and appears only when the panel item is used.
            s.UpEvent("壁画", "パネル", new Vector2(1f, 2f)).IsActive = false;
            s.StoneInput<UpStoneInputSwitch>("入力装置", 9);
            return s;
        }, StageScenes.Texts("ステージ3/綺麗な壁画/きれいになった"));
        UpScreenManager up = stage.UpScreen;

        StageScene.Tap("野原", "草");
        StageScene.Tap("草", "布巾");
        StageScene.Close();
        StageScene.Tap("野原", "地面");
        StageScene.Tap("地面", "パネル");
        Assert.True(up.GetUpObj("パネル(アイテム)").IsActive);
        StageScene.Close();

        StageScene.Tap("遺跡", "壁画");
        StageScene.Tap("壁画", "鳥");
        // After one wipe the alpha is 2/3, compared to three decimal places.
        Assert.Equal(2f / 3f, dirt.color.a, 3);
        StageScene.Tap("壁画", "鳥");
        StageScene.Tap("壁画", "鳥");
        Assert.False(dirt.gameObject.activeSelf || Session.GetBoolean("布巾(アイテム)"));
        Assert.True(StageScene.UI.GetTextWindow.IsActive);
        StageScene.Tap("壁画", "鳥");
        Assert.True(up.GetUpObjEvent("壁画", "パネル").IsActive);
        Assert.False(Session.GetBoolean("パネル(アイテム)"));
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        // The five switches 1, 2, 3, 5 and 8 clear the stage.
        foreach (string key in new[] { "1", "2", "3", "5", "8" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(2f);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);
        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
