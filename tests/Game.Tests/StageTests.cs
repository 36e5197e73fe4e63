/*
 * Runs whole games through GameRun to check floor and wall collision, the arrow lever, leaving a
 * stage by the momentum holder's edge, reaching a podium, and respawning. Each test owns a
 * disposable GameRun, sets positions or flags directly, advances frames with Step, then reads
 * objects by name or private HUD fields through GameRun.Field.
 */
using SFML.Graphics;
using SFML.System;
using SFML.Window;

public class StageTests
{
    [Fact]
    public void FloorCarriesPlayersAndWallStopsThemFromTheSide()
    {
        using var run = new GameRun();
        run.StandOnFloor(860, 100);
        float floor = run.Blue.Sprite.Position.Y;
        // The floor's top is at y 608 and the 35-high collider is centred, so a resting player
        // sits near 608 - 17.5 = 590.5.
        Assert.InRange(floor, 585, 592);

        // The wall pillar stands at x 192 to 224; the collider reaches 12.5 to each side.
        run.Hold(Keyboard.Key.D, 480);
        // Walking right stops where the collider's right edge meets the pillar: 192 - 12.5 =
        // 179.5.
        Assert.InRange(run.Blue.Sprite.Position.X, 172, 180);
        Assert.InRange(run.Blue.Sprite.Position.Y, floor - 3, floor + 3);
    }

    [Fact]
    public void PlayerOnLeverDropsFiveArrowsThatKillUnlessBlocking()
    {
        using var run = new GameRun();
        run.StandOnFloor(800, 100);
        // After the lever key, Blue is moved to (760, 300) so the drop reaches it; the loop waits
        // about 240 frames at most for the first arrow.
        GameRun.Press(Keyboard.Key.Numpad5);
        run.Blue.Sprite.Position = new Vector2f(760, 300);
        int frames = 0;
        while (!((Projectile)run["Arrow0"]).IsActive && frames++ < 240)
            run.Step(1);
        // Arrows are named Arrow0 to Arrow29, and one drop makes exactly five of them live.
        Assert.Equal(5, Enumerable.Range(0, 30).Count(i => run["Arrow" + i].IsActive));
        FloatRect arrow = run["Arrow0"].Sprite.GetGlobalBounds();
        Assert.Equal((arrow.Width, arrow.Height), (run["Arrow0"].Collider.ColliderArea.Width, run["Arrow0"].Collider.ColliderArea.Height));

        // Arrows fall 4 px each 1/60 s from y 32, and vanish at the bottom edge, y 624.
        run.Step(600);
        // From y 32 to 624 at 4 px a frame takes (624 - 32) / 4 = 148 frames, well inside 600, so
        // the arrows have passed Blue while Red lives.
        Assert.True(run.Blue.IsDead);
        Assert.False(run.Red.IsDead);
        run.Step(60);
        Assert.DoesNotContain(Enumerable.Range(0, 30), i => run["Arrow" + i].IsActive);
    }

    [Fact]
    public void MomentumHolderLeavingAtItsEdgeMovesTheStage()
    {
        using var run = new GameRun();
        run.StandOnFloor(40, 300);
        // Blue is dead only while the HUD recomputes momentum, which settles the holder, and is
        // revived straight after.
        run.Blue.IsDead = true;
        run.Hud.UpdateMomentum();
        run.Blue.IsDead = false;

        GameRun.Press(Keyboard.Key.Numpad4);
        int frames = 0;
        // The loop ends once index 3 changes, capped near 240 frames.
        while (run.Game.currentTilemapIndex == 3 && frames++ < 240)
            run.Step(1);
        Assert.Equal(2, run.Game.currentTilemapIndex);
        TileMap shown = Assert.Single(Game._gameObjects.Values.OfType<TileMap>(), map => map.TilemapIndex == map.CurrentTileMapIndex);
        Assert.Equal("Temple3", Game._gameObjects.Single(entry => entry.Value == shown).Key);
        // Stage bar 2 is filled to width 40, and both players are back at their spawn points.
        Assert.Equal(40, GameRun.Field<RectangleShape[]>(run.Hud, "_stageBars")[2].Size.X);
        Assert.Equal(new Vector2f(860, 100), run.Red.Sprite.Position);
        Assert.Equal(new Vector2f(100, 100), run.Blue.Sprite.Position);
    }

    [Theory]
    [InlineData(-1, "Red Victory", "Podium_Red")]
    [InlineData(1, "Blue Victory", "Podium_Blue")]
    public void ReachingAPodiumShowsTheVictory(int step, string victory, string podium)
    {
        using var run = new GameRun();
        // Four transitions in one direction from stage 3 end on that side's podium map.
        for (int i = 0; i < 4; i++)
            run.Game.TransitionStage(step);

        Assert.Equal(((TileMap)run[podium]).TilemapIndex, run.Game.currentTilemapIndex);
        var shapes = GameRun.Field<List<Drawable>>(run.Hud, "_shapes");
        var texts = GameRun.Field<Text[]>(run.Hud, "_victoryText");
        // The HUD's only shape is the victory text: index 0 for Blue, 1 for Red.
        Assert.Same(texts[victory == "Blue Victory" ? 0 : 1], Assert.Single(shapes));
        Assert.False(run["Temple_Trap1_Blue"].IsActive || run["Temple_Trap1_Red"].IsActive);
        run.Draw();

        // Whoever holds momentum, walking into its exit again leads nowhere.
        run.Red.Sprite.Position = new Vector2f(-10, 300);
        run.Blue.Sprite.Position = new Vector2f(970, 300);
        run.Step(1);
        Assert.Equal(((TileMap)run[podium]).TilemapIndex, run.Game.currentTilemapIndex);
    }

    [Fact]
    public void DoubleDeathRespawnsBothAtTheTempleSpawnPoints()
    {
        using var run = new GameRun();
        run.StandOnFloor(600, 300);
        run.Red.IsDead = true;
        // With one player dead, 10 frames change nothing; once the second dies, a single step
        // revives both.
        run.Step(10);
        Assert.True(run.Red.IsDead);

        run.Blue.IsDead = true;
        run.Step(1);
        Assert.False(run.Red.IsDead || run.Blue.IsDead);
        Assert.Equal(new Vector2f(860, 100), run.Red.Sprite.Position);
        Assert.Equal(new Vector2f(100, 100), run.Blue.Sprite.Position);
    }
}
