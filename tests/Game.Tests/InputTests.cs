/*
 * Tests the keyboard record and whole games driven through GameRun, which presses keys through the
 * input handlers and steps frames of 1/240 s, and checks running speed, jumping and landing, the
 * limits on where players can go, attacks, blocking, the sword throw and the momentum arrows.
 * Every test after the first builds its own GameRun, and disposing it releases every key, so a key
 * still held when a test ends does not reach the next one.
 */
using SFML.System;
using SFML.Window;

public class InputTests
{
    [Fact]
    public void HeldKeyIsKeyDownOnlyOnItsFirstFrame()
    {
        var input = InputManager.Instance;
        GameRun.Press(Keyboard.Key.W);
        Assert.True(input.GetKeyDown(Keyboard.Key.W) && input.GetKeyPressed(Keyboard.Key.W));
        input.Update(0);
        Assert.False(input.GetKeyDown(Keyboard.Key.W));
        Assert.True(input.GetKeyPressed(Keyboard.Key.W));
        GameRun.Release(Keyboard.Key.W);
        Assert.False(input.GetKeyPressed(Keyboard.Key.W));
        // The input record is shared, so this last Update drops W from the keys seen at the last
        // Update; without it, a W press in a later test would not count as a fresh key down.
        input.Update(0);
    }

    [Fact]
    public void PlayersRunAndJumpWithTheirOwnKeys()
    {
        using var run = new GameRun();
        run.StandOnFloor(860, 470);
        float floor = run.Blue.Sprite.Position.Y;

        // 2 px per 1/60 s for a quarter second.
        run.Hold(Keyboard.Key.D, 60);
        run.Hold(Keyboard.Key.Numpad4, 60);
        // Each run covers 60 frames of 1/240 s, which is 15 steps of 1/60 s or 30 px: Blue goes
        // from 470 to about 500 and Red from 860 to about 830.
        Assert.InRange(run.Blue.Sprite.Position.X, 498, 502);
        Assert.InRange(run.Red.Sprite.Position.X, 828, 832);

        // Blue jumps at x 500, through where idle projectiles wait unseen.
        run.Hold(Keyboard.Key.W, 60);
        run.Hold(Keyboard.Key.Numpad8, 1);
        // Blue jumped 61 frames before Red, so at this check Blue is about 121 frames into its
        // jump and Red about 60; the following second of 240 frames lets both come back down.
        run.Step(60);
        Assert.True(run.Blue.Sprite.Position.Y < floor - 40);
        Assert.True(run.Red.Sprite.Position.Y < floor - 40);
        run.Step(240);
        Assert.InRange(run.Blue.Sprite.Position.Y, floor - 3, floor + 3);
        Assert.InRange(run.Red.Sprite.Position.Y, floor - 3, floor + 3);
        Assert.False(run.Blue.IsDead);
    }

    [Fact]
    public void EdgesHoldPlayersButLetTheMomentumHolderOut()
    {
        using var run = new GameRun();
        run.StandOnFloor(900, 60);
        run.Red.IsDead = true;
        run.Hud.UpdateMomentum();
        run.Red.IsDead = false;
        Assert.Equal("Blue", run.Hud._momentumHolder);

        // A second of running is 60 steps of 2 px, or 120 px, so Blue starting at 60 and Red at
        // 900 would pass the bounds asserted next if nothing stopped them.
        run.Hold(Keyboard.Key.A, 240);
        run.Hold(Keyboard.Key.Numpad6, 240);
        Assert.InRange(run.Blue.Sprite.Position.X, 31.5, 32);
        Assert.InRange(run.Red.Sprite.Position.X, 944, 944.5);

        run.Blue.Sprite.Position = new Vector2f(200, 20);
        run.Blue.PlayerRigidbody.ObjectVelocity.Y = -5;
        run.Step(1);
        Assert.True(run.Blue.Sprite.Position.Y >= 16);
        // Gravity over one frame of 1/240 s adds only 0.15 / 4 = 0.0375, so without something
        // cancelling the upward motion the velocity would still be about -4.96 and this would
        // fail.
        Assert.True(run.Blue.PlayerRigidbody.ObjectVelocity.Y >= 0);
    }

    [Theory]
    [InlineData(Keyboard.Key.Enter, true, true)]
    [InlineData(Keyboard.Key.RShift, true, true)]
    [InlineData(Keyboard.Key.V, false, true)]
    [InlineData(Keyboard.Key.C, false, false)]
    public void ThrustOrCleaveKillsTheOtherPlayer(Keyboard.Key attack, bool redAttacks, bool hasSword)
    {
        using var run = new GameRun();
        run.StandOnFloor(630, 600);
        // One frame of Red's left key moves it only half a pixel, since each 1/60 s step of 2 px
        // is split into four frames.
        run.Hold(Keyboard.Key.Numpad4, 1);
        Player attacker = redAttacks ? run.Red : run.Blue, target = redAttacks ? run.Blue : run.Red;
        attacker.HasSword = hasSword;

        run.Hold(attack, 10);
        run.Step(120);
        Assert.True(target.IsDead);
        Assert.False(attacker.IsDead);
    }

    [Fact]
    public void BlockSavesThePlayerAndPushesTheAttackerBack()
    {
        using var run = new GameRun();
        run.StandOnFloor(630, 600);
        run.Hold(Keyboard.Key.Numpad4, 1);
        float attackerX = run.Red.Sprite.Position.X;

        // S stays held through the attack and is released only when the GameRun is disposed.
        GameRun.Press(Keyboard.Key.S);
        run.Step(1);
        run.Hold(Keyboard.Key.Enter, 10);
        run.Step(60);
        Assert.True(run.Blue.IsBlocking);
        Assert.False(run.Blue.IsDead);
        Assert.True(run.Red.Sprite.Position.X > attackerX + 5);
    }

    [Theory]
    [InlineData(Keyboard.Key.Up, true)]
    [InlineData(Keyboard.Key.LControl, false)]
    public void ThrownSwordLeavesAtFrameNineAndKills(Keyboard.Key throwKey, bool redThrows)
    {
        using var run = new GameRun();
        run.StandOnFloor(800, 600);
        run.Hold(Keyboard.Key.Numpad4, 1);
        Player thrower = redThrows ? run.Red : run.Blue, target = redThrows ? run.Blue : run.Red;
        Projectile sword = (Projectile)run[redThrows ? "Sword_Red" : "Sword_Blue"];

        // Frame 9 of the throw comes at 9/30 s, 72 frames of 1/240 s.
        run.Hold(throwKey, 70);
        Assert.False(thrower.HasSword);
        Assert.False(sword.IsActive);
        // 70 frames fall short of the 72 that the throw needs; 10 more frames reach 80 and pass
        // it.
        run.Step(10);
        Assert.True(sword.IsActive);
        run.Step(240);
        Assert.True(target.IsDead);

        run.Hold(redThrows ? Keyboard.Key.Enter : Keyboard.Key.V, 1);
        Assert.Equal(AnimationList.Punching, thrower.currentAnimation);
        run.Game.RespawnPlayers();
        Assert.True(thrower.HasSword);
    }

    [Fact]
    public void MomentumFollowsEachKill()
    {
        using var run = new GameRun();
        run.StandOnFloor(625, 600);
        var exitArrows = GameRun.Field<GameObject[]>(run.Hud, "_exitIndicators");

        run.Hold(Keyboard.Key.V, 10);
        Assert.True(run.Red.IsDead);
        Assert.Equal("Blue", run.Hud._momentumHolder);
        Assert.Equal([false, false, false, true, true, true], exitArrows.Select(arrow => arrow.IsActive));

        // The thrust plays out before both respawn.
        run.Step(120);
        run.Game.RespawnPlayers();
        // StandOnFloor first lets both respawned players land again over 480 frames before placing
        // them.
        run.StandOnFloor(630, 600);
        run.Hold(Keyboard.Key.Numpad4, 1);
        run.Hold(Keyboard.Key.Enter, 10);
        Assert.True(run.Blue.IsDead);
        Assert.Equal("Red", run.Hud._momentumHolder);
        Assert.Equal([true, true, true, false, false, false], exitArrows.Select(arrow => arrow.IsActive));
    }
}
