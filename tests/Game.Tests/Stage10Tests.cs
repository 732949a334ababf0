/*
 * Plays stage 10, where cracking the pond rock releases water that fills the bottle that opens the
 * door. The builder hangs two transparent ripple MeshRenderers under the door and hands them to
 * the manager. It makes "穴" and "水" transparent sprites with disabled fade-in tweens, adds three
 * hidden crack children, and injects a pooled particle prefab as "rockprefab". The test takes the
 * bottle and pickaxe and hits the rock three times. It then checks the cracks and how the pooled
 * effects were reused, that the water and hole faded in, and that the filled bottle shows the
 * ripples before a second door tap opens the door.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;

public class Stage10Tests : IClassFixture<GameServerFixture>
{
    public Stage10Tests(GameServerFixture server) { }

    [Fact]
    public void TheSpringUnderThePondRockFillsTheBottleThatWaterOpensTheDoorWith()
    {
        BgObjEvent door = null;
        UpObjEvent water = null;
        var ripples = new List<MeshRenderer>();
        StageBuilder stage = StageScene.Load("Stage10", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage10>();
            var m = (GameStage10)s.Manager;
            door = s.Gate("浮島");
            foreach (string bg in new[] { "遺跡", "公園" }) s.Background("浮島", bg);
            for (int i = 0; i < 2; i++)
            {
                ripples.Add(StageScenes.Child("波紋" + i, door.gameObject).AddComponent<MeshRenderer>());
                ripples[i].material.color = new Color(1f, 1f, 1f, 0f);
            }
            // The manager's "ripples" list is replaced by reflection; the end of the test expects
            // both at alpha 1.
            EngineHost.SetField(m, "ripples", ripples);
            s.BgEvent("空の門", "空のボトル", new Vector2(-2f, -2f), m.OnGetBottle);
            s.BgEvent("遺跡", "つるはし", new Vector2(1f, -2f), m.OnGetPikax);
            s.BgEvent("公園", "池", new Vector2(1f, -2f), s.Method<Bg02Method>().OnPond);
            s.Reference<Pond>();
            Fade(s.BgEvent("公園", "穴", new Vector2(-1f, 2f)).gameObject);
            s.UpTap("池", "岩", m.OnPondRock);
            GameObject crack = s.UpTap("池", "ひび").gameObject;
            // Three inactive children "ひび1" to "ひび3" under the crack object, shown one per rock
            // hit.
            foreach (int i in new[] { 1, 2, 3 }) StageScenes.Child("ひび" + i, crack, false);
            water = s.UpTap("池", "水", m.OnPondWater);
            Fade(water.gameObject);
            // The water starts without collision, so tapping it first is expected not to fill the
            // bottle.
            water.IsColl = false;
            foreach (string item in new[] { "つるはし", "空のボトル", "水入りボトル" }) s.Up(item + "(アイテム)");
            GameObject rock = StageScenes.Child("岩の破片", s.Root);
            // The rock prefab's ParticlePool gets its ParticleSystem through its private "self"
            // field.
            EngineHost.SetField(rock.AddComponent<ParticlePool>(), "self", rock.AddComponent<ParticleSystem>());
            EngineHost.SetField(m, "rockprefab", rock);
            return s;
        });
        UI.UIToolBar bar = StageScene.UI.ToolBar;
        Animator doorstate = door.GetComponent<Animator>();
        // includeInactive true is needed because the cracks start hidden; Skip(1) drops the "ひび"
        // object's own transform, which comes first, leaving the three children.
        List<GameObject> cracks = stage.UpScreen.GetUpObjEvent("池", "ひび").GetComponentsInChildren<Transform>(true).Skip(1).Select(t => t.gameObject).ToList();

        StageScene.Tap("空の門", "脱出ドア");
        StageScene.Tap("空の門", "空のボトル");
        StageScene.Close();
        bar.OnRight();
        StageScene.Tap("遺跡", "つるはし");
        StageScene.Close();
        bar.OnRight();
        StageScene.Tap("公園", "池");
        StageScene.Tap("池", "水");
        Assert.False(Session.GetBoolean("水入りボトル(アイテム)"));
        StageScene.Tap("池", "岩", 1.2f); // its rock effect plays for a second and goes back to the pool
        StageScene.Tap("池", "岩");
        // After two hits the first two cracks are shown and the third is still hidden.
        Assert.Equal(new[] { true, true, false }, cracks.Select(c => c.activeSelf));
        StageScene.Tap("池", "岩");
        // The third hit uses up the pickaxe.
        Assert.False(Session.GetBoolean("つるはし(アイテム)"));
        EngineHost.RunSeconds(2.2f);
        var effects = (List<ParticlePool>)EngineHost.GetField(stage.Manager, "effectrocks");
        // With three hits the list is expected as [A, A, B]. The second hit reused the first
        // effect, which was back in the pool after the 1.2-second wait. The third came while the
        // second was still running, so it took a new one.
        Assert.Equal(2, effects.Distinct().Count());
        Assert.Same(effects[0], effects[1]);
        Assert.All(effects, e => Assert.False(e.IsActive));
        Assert.False(stage.UpScreen.GetUpObjEvent("池", "岩").IsActive);
        // The fade-in from 0 is expected to end at full alpha, and the water then takes taps.
        Assert.Equal(1f, water.GetComponent<SpriteRenderer>().color.a);
        Assert.True(water.IsColl);
        Assert.Equal(1f, stage.BgObj.GetBgObjEvent("公園", "穴").GetComponent<SpriteRenderer>().color.a);
        StageScene.Tap("池", "水");
        Assert.True(Session.GetBoolean("水入りボトル(アイテム)"));
        StageScene.Close();

        bar.OnRight();
        StageScene.Tap("空の門", "脱出ドア");
        // After the filled bottle is used on the door, 2 seconds bring both ripples to alpha 1,
        // but the door opens only on the next tap.
        EngineHost.RunSeconds(2f);
        Assert.All(ripples, r => Assert.Equal(1f, r.material.color.a));
        Assert.Equal("", doorstate.CurrentState);
        StageScene.Tap("空の門", "脱出ドア");
        Assert.Equal("開く", doorstate.CurrentState);
    }

    /// <summary>
    /// Gives the object a fully transparent SpriteRenderer and a disabled TweenAlpha starting at 0,
    /// ready for the manager to fade it in.
    /// </summary>
    private static void Fade(GameObject obj)
    {
        obj.AddComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        TweenAlpha fade = obj.AddComponent<TweenAlpha>();
        fade.from = 0f;
        fade.enabled = false;
    }
}
