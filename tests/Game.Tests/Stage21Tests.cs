/*
 * Plays Stage21 from load to clear. Build sets up a seven-button code input at the gate, a mural
 * holding a film, and a window whose film child starts hidden with its collider off. The film has
 * drag and release listeners that send pointer moves to the stage manager. The test shows that
 * tapping the window without the film changes nothing. After the film is taken and used, a press,
 * move and release at (3.5, 0) must leave the film at (1, -0.5). Eight keys then clear the stage.
 */
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;

public class Stage21Tests : IClassFixture<GameServerFixture>
{
    private static StageBuilder Build()
    {
        StageBuilder s = StageBuilder.Create<GameStage21>();
        var stage = (GameStage21)s.Manager;
        s.Gate("浮島");
        StageBuilder.SetEnum(s.StoneInput<UpStoneInputButton>("入力装置", 7, false, "00"), "okenable", "OFF");
        s.Background("浮島", "遺跡");
        s.BgEvent("遺跡", "壁画", new Vector2(-2f, 0f), s.Method<Bg03Method>().OnMural);
        s.BgEvent("遺跡", "窓", new Vector2(2f, 0f), stage.OnUpWindow);
        s.Reference<Mural>();
        foreach (string uptag in new[] { "壁画", "窓", "フィルム(アイテム)" }) s.Up(uptag);
        s.UpEvent("壁画", "フィルム", Vector2.zero, e => stage.OnGetFilm());
        ((BoxCollider2D)s.UpEvent("窓", "本体", Vector2.zero, e => stage.OnWindow()).GetColl).size = new Vector2(4f, 4f);
        UpObjEvent film = s.UpEvent("窓", "フィルム", Vector2.zero, e => stage.OnWindowFilm());
        film.transform.localPosition = new Vector3(0f, 0f, -1f);
        // The film sits at z -1, is drawn at twice its size, and gets a renderer.
        film.transform.localScale = new Vector3(2f, 2f, 1f);
        film.gameObject.AddComponent<SpriteRenderer>();
        film.ondrag.AddListener(e => stage.OnDragWindowFilm());
        film.onrelease.AddListener(e => stage.OnDragEndWindowFilm());
        film.IsColl = false;
        film.IsActive = false;
        return s;
    }

    [Fact]
    public void TheFilmDraggedOverTheWindowStaysInsideItAndTheCodeOpensTheDoor()
    {
        StageBuilder stage = StageScene.Load("Stage21", Build);
        StageScene.Tap("遺跡", "窓");
        StageScene.Tap("窓", "本体");
        UpObjEvent film = stage.UpScreen.GetUpObjEvent("窓", "フィルム");
        // Without the film item, tapping the window keeps the film inactive.
        Assert.False(film.IsActive);
        StageScene.Close();
        StageScene.Tap("遺跡", "壁画");
        StageScene.Tap("壁画", "フィルム");
        StageScene.Close();
        StageScene.Tap("遺跡", "窓");
        StageScene.Tap("窓", "本体");
        Assert.False(Session.GetBoolean("フィルム(アイテム)"));
        Assert.True(film.IsActive && film.IsColl);

        // Each frame call passes the press, the move and the release on to the film's handlers.
        EngineHost.Press(stage.UpCamera.WorldToScreenPoint(new Vector3(0.5f, 0.5f)));
        EngineHost.Frame();
        EngineHost.Move(stage.UpCamera.WorldToScreenPoint(new Vector3(3.5f, 0f)));
        EngineHost.Frame();
        EngineHost.Release();
        EngineHost.Frame();
        // The pointer goes to x 3.5, but the film must stop at x 1 and y -0.5.
        Assert.Equal(1f, film.transform.position.x, 3);
        Assert.Equal(-0.5f, film.transform.position.y, 3);
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        foreach (string key in new[] { "04", "06", "07", "03", "04", "06", "03", "07" }) StageScene.Tap("入力装置", key);
        EngineHost.RunSeconds(2f);
        Assert.True(stage.Manager.IsCleared);
        StageScene.Tap("空の門", "脱出ドア");
        Assert.Equal("開く", stage.Root.GetComponentInChildren<EscapeDoor>().GetComponent<Animator>().CurrentState);
    }
}
