/*
 * Plays stage 7 from start to door. The builder lambda sets up three backgrounds, two box events
 * on "公園" of which only the plain one starts active, a cane hidden under the box's hole, and a
 * LineAnimetion on the "壁" up screen whose private fields are set through EngineHost.SetField. The
 * test gets the mallet, breaks the box, takes the cane, uses the slate, and then presses five
 * switches on a nine-switch input. The asserts check that the plain and holed boxes swap in both
 * the up screen and the background. They also check that the trail runs only while the line is
 * drawn.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage07Tests : IClassFixture<GameServerFixture>
{
    public Stage07Tests(GameServerFixture server) { }

    [Fact]
    public void TheMalletBreaksTheBoxTheCaneDrawsTheLineAndTheSwitchesOpenTheDoor()
    {
        BgObjEvent door = null;
        TrailRenderer trail = null;
        StageBuilder stage = StageScene.Load("Stage7", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage07>();
            var m = (GameStage07)s.Manager;
            door = s.Gate("浮島");
            s.Background("浮島", "野原");
            s.Background("浮島", "公園");
            s.Background("浮島", "荒野");
            s.BgEvent("野原", "草", new Vector2(-1f, -2f), s.Method<Bg05Method>().OnGrass);
            s.BgEvent("公園", "箱(通常)", new Vector2(1f, -2f), m.OnUpBox);
            // The holed box starts inactive; tapping "通常" is expected to swap it with the plain
            // box in both the background and the up screen.
            s.BgEvent("公園", "箱(穴)", new Vector2(1f, -2f), m.OnUpBox).IsActive = false;
            s.BgEvent("荒野", "壁", new Vector2(0f, 1f), s.Method<Bg01Method>().OnWall);
            s.Reference<Grass>(); s.Reference<Wall>();
            foreach (string uptag in new[] { "草", "St07_箱", "壁", "木槌(アイテム)", "杖(アイテム)" })
                s.Up(uptag);
            s.UpEvent("草", "木槌", Vector2.zero, e => m.OnGetMallet());
            s.UpEvent("St07_箱", "通常", Vector2.zero, e => m.OnBox());
            UpObjEvent hole = s.UpEvent("St07_箱", "穴", Vector2.zero);
            // Parenting the cane under the hole keeps it hidden until the hole is activated;
            // worldPositionStays false keeps (1, 1) as its offset from the hole.
            s.UpEvent("St07_箱", "杖", new Vector2(1f, 1f), e => m.OnGetCane()).transform.SetParent(hole.transform, false);
            // Deactivated only after the cane is parented, so the cane is inactive through its
            // parent.
            hole.IsActive = false;
            s.UpEvent("壁", "石板", Vector2.zero, e => m.OnSlate());
            GameObject wall = s.UpScreen.transform.Find("壁").gameObject;
            trail = StageScenes.Child("Trail", wall).AddComponent<TrailRenderer>();
            GameObject points = StageScenes.Child("Points", wall);
            // Two path points for the line, at local (1, 0) and (1, 1), under "Points".
            StageScenes.Child("1", points, true, new Vector3(1f, 0f));
            StageScenes.Child("2", points, true, new Vector3(1f, 1f));
            LineAnimetion line = wall.AddComponent<LineAnimetion>();
            // LineAnimetion's private fields are set by name: the trail it drives, the parent of
            // its points, and a move time of 0.2 seconds.
            EngineHost.SetField(line, "self", trail);
            EngineHost.SetField(line, "pointobj", points.transform);
            EngineHost.SetField(line, "movetime", 0.2f);
            // A nine-switch input on "入力装置"; the test later presses "2", "3", "5", "7" and "8".
            s.StoneInput<UpStoneInputSwitch>("入力装置", 9);
            return s;
        });
        UpScreenManager up = stage.UpScreen;

        StageScene.Tap("野原", "草");
        StageScene.Tap("草", "木槌");
        StageScene.Close();
        StageScene.Tap("公園", "箱(通常)");
        StageScene.Tap("St07_箱", "通常");
        Assert.True(up.GetUpObjEvent("St07_箱", "穴").IsActive && stage.BgObj.GetBgObjEvent("公園", "箱(穴)").IsActive);
        Assert.False(up.GetUpObjEvent("St07_箱", "通常").IsActive || stage.BgObj.GetBgObjEvent("公園", "箱(通常)").IsActive);
        StageScene.Tap("St07_箱", "杖");
        Assert.True(up.GetUpObj("杖(アイテム)").IsActive);
        StageScene.Close();

        StageScene.Tap("荒野", "壁");
        StageScene.Tap("壁", "石板");
        // While the line draws, the trail is on and the up screen has collision; 2.2 seconds later
        // both are expected off.
        Assert.True(trail.enabled && up.IsColl);
        EngineHost.RunSeconds(2.2f);
        Assert.False(trail.enabled || up.IsColl);
        // The cane is expected to still be held after the slate is used.
        Assert.True(Session.GetBoolean("杖(アイテム)"));
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        // Five switch taps, then 2 seconds for the clear effect before checking the cleared flag
        // and the door fire.
        foreach (string key in new[] { "2", "3", "5", "7", "8" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(2f);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);
        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
