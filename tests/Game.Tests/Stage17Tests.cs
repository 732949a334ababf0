/*
 * Plays Stage17 from load to clear. The builder sets up a wooden box holding a nut, grass hiding a
 * squirrel, and a 3×3 sliding puzzle on the gate's input device. The magic event and the staff
 * event sit on top of the puzzle. The test takes the nut, taps the grass three times so the
 * squirrel appears, and trades with it for the staff. It then uses the magic on the puzzle and
 * presses fourteen tiles. Every tile must end at the position the builder gave it before the stage
 * reports clear.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using EscapeSystem;
using EscapeSystem.ObjReference;
using Puzzle;

public class Stage17Tests : IClassFixture<GameServerFixture>
{
    public Stage17Tests(GameServerFixture server) { }

    [Fact]
    public void TheNutBuysTheStaffThatUnveilsTheSlidePuzzleWhoseSolutionOpensTheDoor()
    {
        BgObjEvent door = null;
        StageBuilder stage = StageScene.Load("Stage17", () =>
        {
            StageBuilder s = StageBuilder.Create<GameStage17>();
            var m = (GameStage17)s.Manager;
            door = s.Gate("浮島");
            s.Background("浮島", "街");
            s.Background("浮島", "野原");
            s.BgEvent("街", "木箱", new Vector2(0f, 0f), s.Method<Bg07Method>().OnWoodenBox);
            s.BgEvent("野原", "草", new Vector2(0f, 0f), s.Method<Bg05Method>().OnGrass);
            s.Reference<WoodenBox>(); s.Reference<Grass>();
            s.Up("木箱");
            s.UpEvent("木箱", "開ける", new Vector2(0f, 0f), e => s.Method<Bg07Method>().OnWoodenBoxSwitch());
            s.UpEvent("木箱", "閉める", new Vector2(0f, 0f), e => s.Method<Bg07Method>().OnWoodenBoxSwitch()).IsActive = false;
            UpObjEvent nut = s.UpEvent("木箱", "木の実", new Vector2(1f, 0f), e => m.OnGetFruit());
            StageBuilder.Tween<TweenPosition>(nut);
            nut.IsColl = false;
            s.Up("草");
            StageBuilder.Tween<TweenPosition>(s.UpEvent("草", "本体", new Vector2(0f, 0f), e => m.OnGrass()));
            UpObjEvent squirrel = s.UpEvent("草", "リス", new Vector2(1f, 0f), e => m.OnSquirrel());
            // The squirrel's renderer starts disabled and its alpha tween ends at 1; the assert
            // after the grass taps requires it to be rendered.
            squirrel.gameObject.AddComponent<SpriteRenderer>().enabled = false;
            StageBuilder.Tween<TweenAlpha>(squirrel).to = 1f;
            squirrel.IsColl = false;
            // The background squirrel has no tap handler; it only carries position and alpha
            // tweens.
            UpObjEvent bgsquirrel = s.UpEvent("草", "背景リス", new Vector2(-1f, 2f));
            StageBuilder.Tween<TweenPosition>(bgsquirrel);
            StageBuilder.Tween<TweenAlpha>(bgsquirrel);
            s.Up("木の実(アイテム)"); s.Up("杖(アイテム)");
            // PuzzleBoard sits on the input view, and every tile press reaches it through the
            // listener added in the loop.
            PuzzleBoard board = s.Up("入力装置").gameObject.AddComponent<PuzzleBoard>();
            for (int i = 0; i < 9; i++)
            {
                // The blank is piece 0: the board's fixed shuffle can be solved with the blank at 0, 2, 5, 6 or 7.
                UpObjEvent tile = s.UpEvent("入力装置", i.ToString(), new Vector2(i % 3 - 1f, 1f - i / 3));
                PuzzlePiece piece = tile.gameObject.AddComponent<PuzzlePiece>();
                // index and isempty are private piece fields; only piece 0 is marked empty.
                EngineHost.SetField(piece, "index", i);
                EngineHost.SetField(piece, "isempty", i == 0);
                // Tile moves take 0.2 s, so the 0.3 s waits between presses let each slide finish.
                StageBuilder.Tween<TweenPosition>(tile).duration = 0.2f;
                StageBuilder.Tween<TweenAlpha>(tile).to = 1f;
                tile.onpress.AddListener(e => board.OnPiece(piece));
            }
            UpObjEvent magic = s.UpEvent("入力装置", "魔法", new Vector2(0f, 0f), e => m.OnPuzzle());
            magic.transform.localPosition = new Vector3(0f, 0f, -1f);
            // A 3×3 collider at z -1 spans the whole grid of tiles placed one unit apart.
            magic.GetComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
            StageBuilder.Tween<TweenAlpha>(s.UpEvent("入力装置", "杖", new Vector2(0f, 2.5f)));
            return s;
        });
        UpScreenManager up = stage.UpScreen;

        StageScene.Tap("街", "木箱");
        StageScene.Tap("木箱", "開ける", 1.2f);
        StageScene.Tap("木箱", "木の実");
        Assert.True(Session.GetBoolean("木の実(アイテム)"));
        StageScene.Close();

        StageScene.Tap("野原", "草");
        for (int i = 0; i < 3; i++) StageScene.Tap("草", "本体", 1.1f);
        EngineHost.RunSeconds(2f);
        // After the three grass taps and a 2 s wait, the squirrel must be rendered and the
        // close-up collider off.
        Assert.True(up.GetUpObjEvent("草", "リス").IsRender && !up.IsColl);
        StageScene.Tap("草", "リス", 5f);
        Assert.True(Session.GetBoolean("杖(アイテム)"));
        // The cane's view closes before the squirrel's fade-out, which runs once the grass is shown again.
        Assert.False(up.IsUp);
        StageScene.Tap("野原", "草", 1.5f);
        Assert.False(up.GetUpObjEvent("草", "リス").IsRender || up.IsColl);
        StageScene.Close();

        StageScene.Tap("空の門", "入力装置");
        StageScene.Tap("入力装置", "魔法", 1.2f);
        // After the magic tap, the staff event must be inactive and the collider off.
        Assert.False(up.GetUpObjEvent("入力装置", "杖").IsActive || up.IsColl);
        foreach (int tile in new[] { 5, 2, 7, 5, 8, 1, 2, 8, 5, 7, 8, 5, 4, 3 }) StageScene.Tap("入力装置", tile.ToString(), 0.3f);
        // Compares every tile's local position with the x = i % 3 - 1, y = 1 - i / 3 layout the
        // loop built.
        Assert.Equal(Enumerable.Range(0, 9).Select(i => new Vector3(i % 3 - 1f, 1f - i / 3)), Enumerable.Range(0, 9).Select(i => up.GetUpObjEvent("入力装置", i.ToString()).transform.localPosition));
        EngineHost.RunSeconds(2f);
        Assert.True(stage.Manager.IsCleared && stage.Manager.GetBgEffect.IsDoorFire);
        StageScene.Tap(door);
        Assert.Equal("開く", door.GetComponent<Animator>().CurrentState);
    }
}
