/*
 * Plays stage 6 from start to door through a scene that the builder lambda assembles for
 * StageScene.Load. The lambda wires background taps on "樽" and "滑車", up-screen events that call
 * the GameStage06 manager, and an Animator on the "滑車" up screen with an end event. The test then
 * taps through in a fixed order and checks session flags, active states and the door Animator. The
 * order matters: the pulley gem is expected to stay uncollected until "ロープ" has been tapped with a
 * 1.2-second wait, and the stage is expected to clear only once both pedestals hold a gem.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;

public class Stage06Tests : IClassFixture<GameServerFixture>
{
    public Stage06Tests(GameServerFixture server) { }

    [Fact]
    public void TheBarrelGemAndThePulleyGemGoOnTheDeviceAndOpenTheDoor()
    {
        // Assigned inside the builder lambda so the assertions after Load can reach the gate's
        // Animator.
        BgObjEvent door = null;
        StageBuilder stage = StageScene.Load("Stage6", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage06>();
            var m = (GameStage06)s.Manager;
            door = s.Gate("浮島");
            s.Background("浮島", "遺跡");
            s.BgEvent("遺跡", "樽", new Vector2(-1f, -2f), s.Method<Bg02Method>().OnBarrel);
            s.BgEvent("遺跡", "滑車", new Vector2(1f, -2f), s.Method<Bg03Method>().OnPulley);
            s.Reference<Pulley>();
            foreach (string uptag in new[] { "樽", "滑車", "入力装置", "ジェム左(アイテム)", "ジェム右(アイテム)" })
                s.Up(uptag);
            Animator pulley = s.UpScreen.transform.Find("滑車").gameObject.AddComponent<Animator>();
            pulley.gameObject.AddComponent<AddEventSystem>();
            // Registers "OnAnimationEvent" as the end event of the "ロープ引く" state; the 1.2-second
            // wait on the rope tap below gives that state time to run.
            pulley.endEvents["ロープ引く"] = "OnAnimationEvent";
            s.UpEvent("樽", "ジェム", Vector2.zero, e => m.OnGetBarrelGem());
            s.UpEvent("滑車", "ロープ", new Vector2(-1f, 0f), e => s.Method<Bg03Method>().OnRope());
            // The pulley gem starts without collision, so the first tap on it is expected to give
            // nothing (checked by the false session flag below).
            s.UpEvent("滑車", "ジェム", new Vector2(1f, 0f), e => m.OnGetPulleyGem()).IsColl = false;
            s.UpEvent("入力装置", "左の台座", new Vector2(-1f, 0f), e => m.OnSetGemLeft());
            s.UpEvent("入力装置", "右の台座", new Vector2(1f, 0f), e => m.OnSetGemRight());
            // Both gem slots on the device start hidden; placing a gem on a pedestal is expected
            // to show the matching slot.
            s.UpEvent("入力装置", "ジェム左", new Vector2(-1f, 1f)).IsActive = false;
            s.UpEvent("入力装置", "ジェム右", new Vector2(1f, 1f)).IsActive = false;
            return s;
        }, StageScenes.Texts("ステージ6/開始イベント/ここは…"));
        UpScreenManager up = stage.UpScreen;
        EngineHost.Frame();
        // After one frame the opening text window is expected to be up while the background still
        // takes taps.
        Assert.True(StageScene.UI.GetTextWindow.IsActive && stage.BgObj.IsColl);
        EngineHost.RunSeconds(3.1f);

        StageScene.Tap("遺跡", "樽");
        StageScene.Tap("樽", "ジェム");
        StageScene.Close();
        StageScene.Tap("遺跡", "滑車");
        StageScene.Tap("滑車", "ジェム");
        Assert.False(Session.GetBoolean("ジェム右(アイテム)"));
        StageScene.Tap("滑車", "ロープ", 1.2f);
        StageScene.Tap("滑車", "ジェム");
        Assert.True(up.GetUpObj("ジェム右(アイテム)").IsActive);
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        StageScene.Tap("入力装置", "右の台座");
        Assert.True(up.GetUpObjEvent("入力装置", "ジェム右").IsActive);
        // With only the right gem placed, background collision is expected to be off; the 2-second
        // wait on the left tap then lets the clear sequence run.
        Assert.False(stage.BgObj.IsColl);
        StageScene.Tap("入力装置", "左の台座", 2f);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);
        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
