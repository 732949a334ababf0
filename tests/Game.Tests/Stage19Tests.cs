/*
 * Plays Stage19 from load to clear. The builder sets up three gem slots on the gate's input
 * device, clay that can be taken from it, a pond, and a shelf with an ice book. The red gem
 * overlay starts showing. The clay item has five state children whose active flags and fades
 * record its progress. The test takes the red gem and uses it to hollow the clay. It fills the
 * clay at the pond and freezes it with the book into an ice gem. After taking the yellow gem from
 * the mural, it taps the three slots.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;

public class Stage19Tests : IClassFixture<GameServerFixture>
{
    public Stage19Tests(GameServerFixture server) { }

    [Fact]
    public void TheRedGemHollowsTheClayThePondFillsItTheBookFreezesItAndThreeGemsOpenTheDoor()
    {
        BgObjEvent door = null;
        StageBuilder stage = StageScene.Load("Stage19", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage19>();
            var m = (GameStage19)s.Manager;
            door = s.Gate("浮島");
            s.Background("浮島", "遺跡");
            s.Background("浮島", "公園");
            s.Background("浮島", "街");
            s.BgEvent("遺跡", "壁画", new Vector2(0f, 0f), s.Method<Bg03Method>().OnMural);
            s.BgEvent("公園", "池", new Vector2(0f, 0f), s.Method<Bg02Method>().OnPond);
            s.BgEvent("街", "空家前の棚", new Vector2(0f, 0f), s.Method<Bg07Method>().OnVacantHouseShelf);
            s.Reference<Mural>(); s.Reference<Pond>();
            s.Up("壁画"); s.Up("池"); s.Up("空家前の棚"); s.Up("入力装置");
            s.UpEvent("壁画", "黄のジェム", new Vector2(0f, 0f), e => m.OnGetYellowGem());
            s.UpEvent("池", "水", new Vector2(0f, 0f), e => m.OnPond());
            s.UpEvent("空家前の棚", "氷の本", new Vector2(0f, 0f), e => m.OnGetIceBook());
            s.UpEvent("入力装置", "粘土", new Vector2(0f, -1f), e => m.OnGetClay());
            s.UpEvent("入力装置", "右", new Vector2(1f, 0f), e => m.OnRightGemSet());
            s.UpEvent("入力装置", "中", new Vector2(0f, 0f), e => m.OnCenterGemSet());
            s.UpEvent("入力装置", "左", new Vector2(-1f, 0f), e => m.OnLeftGemSet());
            foreach (string gem in new[] { "赤のジェム", "黄のジェム", "氷のジェム" })
                s.UpEvent("入力装置", gem, new Vector2(0f, 2f)).IsActive = gem == "赤のジェム";
            foreach (string item in new[] { "赤のジェム(アイテム)", "黄のジェム(アイテム)", "氷のジェム(アイテム)", "氷の本(アイテム)", "粘土(アイテム)" }) s.Up(item);
            s.UpEvent("氷の本(アイテム)", "本体", new Vector2(0f, 0f), e => m.OnBook());
            s.UpEvent("粘土(アイテム)", "本体", new Vector2(0f, 0f), e => m.OnClay());
            foreach (string state in new[] { "通常", "くぼみ", "赤のジェム", "水入り", "氷のジェム" })
            {
                UpObjEvent clay = s.UpEvent("粘土(アイテム)", state, new Vector2(0f, 2f));
                // The gem overlays stay on, clear until their fade; the hollow and the water are switched on.
                clay.IsActive = state != "くぼみ" && state != "水入り";
                // Each gem overlay gets an alpha tween ending at 1, while 通常 and くぼみ get none.
                if (state != "通常" && state != "くぼみ") StageBuilder.Tween<TweenAlpha>(clay).to = 1f;
            }
            return s;
        });
        UpScreenManager up = stage.UpScreen;
        // Shorthand for whether a named state child of the clay item is active.
        System.Func<string, bool> clay = state => up.GetUpObjEvent("粘土(アイテム)", state).IsActive;

        StageScene.Tap("空の門", "入力装置");
        StageScene.Tap("入力装置", "右");
        // Tapping the right slot hands out the red gem as an item.
        Assert.True(Session.GetBoolean("赤のジェム(アイテム)"));
        StageScene.Close();
        StageScene.Tap("空の門", "入力装置");
        StageScene.Tap("入力装置", "粘土");
        StageScene.Tap("粘土(アイテム)", "本体", 2f);
        Assert.True(clay("くぼみ") && !up.IsColl);
        // Hollowing the clay turns on くぼみ, but the red gem item is still held afterwards.
        Assert.True(Session.GetBoolean("赤のジェム(アイテム)"));
        StageScene.Close();

        StageScene.Tap("公園", "池");
        StageScene.Tap("池", "水", 2f);
        // Filling at the pond swaps くぼみ for 水入り. The close-up is then shut without a Close call.
        Assert.True(clay("水入り") && !clay("くぼみ"));
        Assert.False(up.IsUp || up.IsColl);

        StageScene.Tap("街", "空家前の棚");
        StageScene.Tap("空家前の棚", "氷の本");
        StageScene.Tap("氷の本(アイテム)", "本体", 2f);
        // Freezing uses up both the clay and the ice book and shows the ice gem item.
        Assert.False(Session.GetBoolean("粘土(アイテム)") || Session.GetBoolean("氷の本(アイテム)"));
        Assert.True(up.GetUpObj("氷のジェム(アイテム)").IsActive && !up.IsColl);
        StageScene.Close();
        StageScene.Tap("遺跡", "壁画");
        StageScene.Tap("壁画", "黄のジェム");
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        // Right, centre, then left; a 2 s wait follows before the clear checks.
        foreach (string slot in new[] { "右", "中", "左" }) StageScene.Tap("入力装置", slot);
        EngineHost.RunSeconds(2f);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);
        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
