/*
 * Checks the state right after a GameRun starts: counts of tile maps, projectiles and triggers,
 * stage 3 as the shown map, the spawn points, and after 480 steps the landing height, HUD stage
 * bar and exit arrows. A second test checks loaded assets and the 100-pixel frames cut for a
 * player.
 */
using SFML.Graphics;

public class StartTests
{
    [Fact]
    public void StartOpensStageThreeWithEveryObject()
    {
        using var run = new GameRun();
        var objects = Game._gameObjects.Values;
        Assert.Equal(9, objects.OfType<TileMap>().Count());
        Assert.Equal(32, objects.OfType<Projectile>().Count());
        Assert.Equal(2, objects.OfType<Object>().Count(o => o.ObjectName == "ArrowTrapTrigger"));
        Assert.IsType<Object>(run["ExitTrigger_Red"]);
        Assert.IsType<Object>(run["ExitTrigger_Blue"]);
        // Only one map may have its index equal to the current index, and it is stage 3 of the
        // Temple level.
        TileMap shown = Assert.Single(objects.OfType<TileMap>(), map => map.TilemapIndex == map.CurrentTileMapIndex);
        Assert.Equal((3, "Temple"), (shown.TilemapIndex, shown.LevelName));
        Assert.Equal((860f, 100f), (run.Red.Sprite.Position.X, run.Red.Sprite.Position.Y));
        Assert.Equal((100f, 100f), (run.Blue.Sprite.Position.X, run.Blue.Sprite.Position.Y));
        // A projectile's hit box is its drawn box, turned with it: the falling arrow is tall.
        Assert.All(new[] { run["Arrow0"], run["Sword_Red"] }, projectile => Assert.Equal(
            (projectile.Sprite.GetGlobalBounds().Width, projectile.Sprite.GetGlobalBounds().Height),
            (projectile.Collider.ColliderArea.Width, projectile.Collider.ColliderArea.Height)));

        // 480 steps give both players time to fall and land.
        run.Step(480);
        // Both players stand on the floor's top at y 608: the collider (35 high) is centred.
        Assert.InRange(run.Red.Sprite.Position.Y, 585, 592);
        Assert.InRange(run.Blue.Sprite.Position.Y, 585, 592);
        Assert.Equal(40, GameRun.Field<RectangleShape[]>(run.Hud, "_stageBars")[3].Size.X);
        var arrows = GameRun.Field<GameObject[]>(run.Hud, "_exitIndicators");
        // If Red holds momentum, exit indicators 0 to 2 must be active, otherwise 3 to 5; a total
        // of 3 keeps the other side off.
        int holderSide = run.Hud._momentumHolder == "Red" ? 0 : 3;
        Assert.All(arrows.Skip(holderSide).Take(3), arrow => Assert.True(arrow.IsActive));
        Assert.Equal(3, arrows.Count(arrow => arrow.IsActive));
        run.Draw();
    }

    [Fact]
    public void AssetsLoadAndPlayersCutHundredPixelFrames()
    {
        using var run = new GameRun();
        Assert.Equal(10, AssetManager.Instance.Textures.Count);
        Assert.True(AssetManager.Instance.Fonts.ContainsKey("Silkscreen"));
        // Temple tile 2 starts at x 64, since tiles are 32 px wide: 2 * 32 = 64.
        Assert.Equal(new IntRect(64, 0, 32, 32), AssetManager.Instance.Tilesets["Temple"][2]);
        run.Step(1);
        IntRect frame = run.Red.Sprite.TextureRect;
        Assert.Equal((100, 100), (frame.Width, frame.Height));
        // Each animation is one 100-px row, so the idle-with-sword frame's top is its enum value
        // times 100.
        Assert.Equal((int)AnimationList.IdleSword * 100, frame.Top);
    }
}
