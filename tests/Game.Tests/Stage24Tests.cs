/*
 * Builds stage 24 by hand and checks the brick puzzle and the code input in one test. Picking up
 * the block grants all four brick items. Each tapped depression in the wall close-up takes a
 * brick: its hidden event is reparented under the depression and its item flag is cleared. Tapping
 * a filled depression hands the brick back. Afterwards the device on the gate screen takes an
 * eight-key code.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage24Tests : IClassFixture<GameServerFixture>
{
    private static readonly string[] Bricks = { "ブロックEXIT(アイテム)", "ブロックLAND(アイテム)", "ブロックLEAF(アイテム)", "ブロックTELL(アイテム)" };

    private static StageBuilder Build()
    {
        StageBuilder s = StageBuilder.Create<GameStage24>();
        var stage = (GameStage24)s.Manager;
        s.Gate("浮島");
        // Six buttons, with the string 00 as the third argument; okenable and addtype are enum
        // fields set by their member names, OFF and Add.
        var input = s.StoneInput<UpStoneInputButton>("入力装置", 6, false, "00");
        StageBuilder.SetEnum(input, "okenable", "OFF");
        StageBuilder.SetEnum(input, "addtype", "Add");
        s.Background("浮島", "街道");
        s.BgEvent("街道", "ブロック", Vector2.zero, stage.OnGetBlock);
        s.BgEvent("街道", "壁", new Vector2(2f, 0f), s.Method<Bg01Method>().OnWall);
        s.Reference<Wall>();
        s.Up("壁");
        s.UpEvent("壁", "右上", new Vector2(1f, 1f), e => stage.OnDepressionRT());
        s.UpEvent("壁", "左下", new Vector2(-1f, -1f), e => stage.OnDepressionLB());
        s.UpEvent("壁", "右下", new Vector2(1f, -1f), e => stage.OnDepressionRB());
        s.Up("ブロック(アイテム)");
        foreach (string brick in Bricks)
        {
            s.Up(brick);
            // The bricks wait, hidden, under the wall; in a slot they are only a picture (the slot takes the tap).
            UpObjEvent block = s.UpEvent("壁", brick, new Vector2(0f, 3f));
            block.IsColl = false;
            block.IsActive = false;
        }
        return s;
    }

    [Fact]
    public void BricksGoIntoTheWallSlotsAndComeBackAndTheCodeOpensTheDoor()
    {
        StageBuilder stage = StageScene.Load("Stage24", Build);
        UpScreenManager up = stage.UpScreen;
        StageScene.Tap("街道", "ブロック");
        Assert.All(Bricks, brick => Assert.True(Session.GetBoolean(brick)));
        StageScene.Close();
        StageScene.Tap("街道", "壁");
        StageScene.Tap("壁", "右上");
        StageScene.Tap("壁", "左下");
        StageScene.Tap("壁", "右下");
        // The depressions were tapped right-top, left-bottom, then right-bottom, and bricks 0 and
        // 2 sit under the first and third. This matches each tap taking the next brick in Bricks
        // order.
        Assert.Equal(up.GetUpObjEvent("壁", "右上").transform, up.GetUpObjEvent("壁", Bricks[0]).transform.parent);
        Assert.Equal(up.GetUpObjEvent("壁", "右下").transform, up.GetUpObjEvent("壁", Bricks[2]).transform.parent);
        Assert.False(Session.GetBoolean(Bricks[0]) || Session.GetBoolean(Bricks[1]) || Session.GetBoolean(Bricks[2]));
        // Tapping a filled depression returns its brick: the flag is set again and the brick's own
        // close-up object is active. Reopening the wall and tapping the same depression puts the
        // brick back.
        StageScene.Tap("壁", "右上");
        Assert.True(Session.GetBoolean(Bricks[0]));
        Assert.True(up.GetUpObj(Bricks[0]).IsActive);
        StageScene.Close();
        StageScene.Tap("街道", "壁");
        StageScene.Tap("壁", "右上");
        Assert.Equal(up.GetUpObjEvent("壁", "右上").transform, up.GetUpObjEvent("壁", Bricks[0]).transform.parent);
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        foreach (string key in new[] { "01", "06", "04", "06", "01", "06", "04", "04" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(2f);
        Assert.True(stage.Manager.IsCleared);
        StageScene.Tap("空の門", "脱出ドア");
        Assert.Equal("開く", stage.Root.GetComponentInChildren<EscapeDoor>().GetComponent<Animator>().CurrentState);
    }
}
