/*
 * Builds stage 5 in code and plays it. The player takes the fruit from the grass, then the empty
 * bottle, which pond water turns into a full bottle. Tapping the soil once plants the seed and
 * uses up the fruit. Tapping it again waters it, blocking taps for a while, then the flower
 * appears and the full bottle is gone. A five-press button code, wrong and then right, clears the
 * stage.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage05Tests : IClassFixture<GameServerFixture>
{
    public Stage05Tests(GameServerFixture server) { }

    [Fact]
    public void TheSeedAndPondWaterGrowTheFlowerAndTheButtonCodeOpensTheDoor()
    {
        BgObjEvent door = null;
        StageBuilder stage = StageScene.Load("Stage5", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage05>();
            var m = (GameStage05)s.Manager;
            door = s.Gate("浮島");
            s.Background("浮島", "野原");
            s.Background("浮島", "遺跡");
            s.Background("浮島", "公園");
            s.BgEvent("野原", "草", new Vector2(-1f, -2f), s.Method<Bg05Method>().OnGrass);
            s.BgEvent("野原", "地面", new Vector2(1f, -2f), s.Method<Bg05Method>().OnGround);
            s.BgEvent("遺跡", "空のボトル", new Vector2(1f, -2f), m.OnGetBottle);
            s.BgEvent("公園", "池", new Vector2(1f, -2f), s.Method<Bg02Method>().OnPond);
            s.Reference<Grass>(); s.Reference<Ground>(); s.Reference<Pond>();
            foreach (string uptag in new[] { "草", "地面", "池", "花", "果実(アイテム)", "空のボトル(アイテム)", "水入りボトル(アイテム)" })
                s.Up(uptag);
            s.UpEvent("草", "果実", Vector2.zero, e => m.OnGetFruit());
            s.UpEvent("池", "水", Vector2.zero, e => m.OnGetBottleInWater());
            s.UpEvent("地面", "土", Vector2.zero, e => m.OnSoil());
            // The seeded soil starts hidden and shares OnSoil with the bare soil, so one handler
            // serves both taps.
            s.UpEvent("地面", "土(種有り)", new Vector2(0f, 1f), e => m.OnSoil()).IsActive = false;
            // The flower's TweenAlpha is off until watering plays it.
            s.UpEvent("地面", "花", new Vector2(0f, 2f)).gameObject.AddComponent<TweenAlpha>().enabled = false;
            UpStoneInputButton input = s.StoneInput<UpStoneInputButton>("入力装置", 3, false, "00");
            // Enum fields are set by value name. With okenable "OFF" there is no OK press: five
            // button taps end the entry.
            StageBuilder.SetEnum(input, "okenable", "OFF");
            StageBuilder.SetEnum(input, "addtype", "Add");
            return s;
        }, StageScenes.Texts("共通/不正解/違うようだ"));
        UpScreenManager up = stage.UpScreen;

        StageScene.Tap("野原", "草");
        StageScene.Tap("草", "果実");
        StageScene.Close();
        StageScene.Tap("遺跡", "空のボトル");
        StageScene.Close();
        StageScene.Tap("公園", "池");
        StageScene.Tap("池", "水");
        Assert.True(up.GetUpObj("水入りボトル(アイテム)").IsActive);
        Assert.False(Session.GetBoolean("空のボトル(アイテム)"));
        StageScene.Close();

        StageScene.Tap("野原", "地面");
        StageScene.Tap("地面", "土");
        Assert.True(up.GetUpObjEvent("地面", "土(種有り)").IsActive);
        Assert.False(Session.GetBoolean("果実(アイテム)"));
        StageScene.Tap("地面", "土");
        // Taps stay blocked while the flower grows; after 1.2 s the flower shows and taps work
        // again.
        Assert.True(up.IsColl);
        EngineHost.RunSeconds(1.2f);
        Assert.True(up.GetUpObj("花").IsActive);
        Assert.False(up.IsColl || Session.GetBoolean("水入りボトル(アイテム)"));
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        // The wrong sequence shows the message; 3 s lets it close before 01 03 02 02 03 clears the
        // stage.
        foreach (string key in new[] { "01", "02", "03", "02", "01" }) StageScene.Tap("入力装置", key);
        Assert.True(StageScene.UI.GetTextWindow.IsActive);
        EngineHost.RunSeconds(3f);
        foreach (string key in new[] { "01", "03", "02", "02", "03" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(2f);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);
        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
