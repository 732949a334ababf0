/*
 * Plays Stage22 from load to clear. Build sets up a three-button code input in Add mode at the
 * gate, a torch on the road, and an insect swarm over a hidden code on the mural. The swarm has a
 * looping particle system. The test takes the torch and drives the insects off, which stops the
 * particles and fades the code in. The background insect event goes off. The test then enters ten
 * keys.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage22Tests : IClassFixture<GameServerFixture>
{
    private static StageBuilder Build()
    {
        StageBuilder s = StageBuilder.Create<GameStage22>();
        var stage = (GameStage22)s.Manager;
        s.Gate("浮島");
        var input = s.StoneInput<UpStoneInputButton>("入力装置", 3, false, "00");
        StageBuilder.SetEnum(input, "okenable", "OFF");
        // okenable and addtype are enum fields set by name to OFF and Add.
        StageBuilder.SetEnum(input, "addtype", "Add");
        s.Background("浮島", "街道");
        s.Background("浮島", "遺跡");
        s.BgEvent("街道", "松明", Vector2.zero, stage.OnGetTorch);
        s.BgEvent("遺跡", "光虫", new Vector2(2f, 0f));
        s.BgEvent("遺跡", "壁画", new Vector2(-2f, 0f), s.Method<Bg03Method>().OnMural);
        s.Reference<Mural>();
        s.Up("壁画");
        s.Up("松明(アイテム)");
        UpObjEvent insect = s.UpEvent("壁画", "光虫", Vector2.zero, e => stage.OnInsect());
        ParticleFinishEvent effect = insect.gameObject.AddComponent<ParticleFinishEvent>();
        ParticleSystem particle = insect.gameObject.AddComponent<ParticleSystem>();
        // A looping system keeps playing until something stops it, so the assert after the tap
        // checks that the handler ended it.
        particle.loop = true;
        EngineHost.SetField(effect, "self", particle);
        EngineHost.SetField(effect, "finishevent", new UnityEvent());
        UpObjEvent code = s.UpEvent("壁画", "暗号", new Vector2(0f, 2f));
        // The code starts fully clear, and its fade starts at 0; the assert needs alpha 1 after
        // 2.5 s.
        code.gameObject.AddComponent<SpriteRenderer>().color = Color.clear;
        TweenAlpha fade = StageBuilder.Tween<TweenAlpha>(code);
        fade.from = 0f;
        return s;
    }

    [Fact]
    public void TheTorchDrivesTheInsectsOffTheMuralCodeAndTheCodeOpensTheDoor()
    {
        StageBuilder stage = StageScene.Load("Stage22", Build);
        StageScene.Tap("街道", "松明");
        Assert.True(Session.GetBoolean("松明(アイテム)"));
        StageScene.Close();
        StageScene.Tap("遺跡", "壁画");
        ParticleSystem particle = stage.UpScreen.GetUpObjEvent("壁画", "光虫").GetComponent<ParticleSystem>();
        Assert.True(particle.isPlaying);
        StageScene.Tap("壁画", "光虫");
        // The collider is on during the insect sequence and off again once it ends.
        Assert.True(stage.UpScreen.IsColl);
        EngineHost.RunSeconds(2.5f);
        Assert.False(particle.isPlaying);
        Assert.Equal(1f, stage.UpScreen.GetUpObjEvent("壁画", "暗号").GetComponent<SpriteRenderer>().color.a);
        Assert.False(stage.BgObj.GetBgObjEvent("遺跡", "光虫").IsActive);
        Assert.False(stage.UpScreen.IsColl);
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        foreach (string key in new[] { "02", "03", "01", "02", "01", "02", "03", "01", "02", "03" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(2f);
        Assert.True(stage.Manager.IsCleared);
        StageScene.Tap("空の門", "脱出ドア");
        Assert.Equal("開く", stage.Root.GetComponentInChildren<EscapeDoor>().GetComponent<Animator>().CurrentState);
    }
}
