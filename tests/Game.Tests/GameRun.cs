using System.Reflection;
using SFML.Graphics;
using SFML.System;
using SFML.Window;

// Game keeps its objects in a static table and the managers are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A Game initialised as Program starts it, on an empty object table, run frame by frame as Run
/// does; keys go through the handlers that the window's key events reach.
/// </summary>
internal sealed class GameRun : IDisposable
{
    private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
    public readonly Game Game = new Game();

    public GameRun()
    {
        Game._gameObjects.Clear();
        Call(Game, "Initialize");
    }

    public static object? Call(object target, string method, params object[] arguments) =>
        target.GetType().GetMethod(method, Private)!.Invoke(target, arguments);

    public static T Field<T>(object target, string field) => (T)target.GetType().GetField(field, Private)!.GetValue(target)!;

    public Player Red => (Player)Game._gameObjects["Player1"];
    public Player Blue => (Player)Game._gameObjects["Player2"];
    public Hud Hud => (Hud)Game._gameObjects["HUD"];
    public GameObject this[string name] => Game._gameObjects[name];

    /// <summary>
    /// Runs frames of 1/240 s.
    /// </summary>
    public void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
            Call(Game, "Update", 1 / 240f);
    }

    public void Draw() => Call(Game, "Draw");

    public static void Press(Keyboard.Key key) => Call(InputManager.Instance, "OnKeyPressed", new object(), new KeyEventArgs(key));
    public static void Release(Keyboard.Key key) => Call(InputManager.Instance, "OnKeyReleased", new object(), new KeyEventArgs(key));

    public void Hold(Keyboard.Key key, int frames)
    {
        Press(key);
        Step(frames);
        Release(key);
    }

    /// <summary>
    /// Lets both players land, then stands them on the Temple floor at the given x.
    /// </summary>
    public void StandOnFloor(float redX, float blueX)
    {
        Step(480);
        Red.Sprite.Position = new Vector2f(redX, Red.Sprite.Position.Y);
        Blue.Sprite.Position = new Vector2f(blueX, Blue.Sprite.Position.Y);
        Step(10);
    }

    public void Dispose()
    {
        foreach (Keyboard.Key key in Enum.GetValues<Keyboard.Key>())
            Release(key);
        InputManager.Instance.Update(0);
        Field<RenderWindow>(Game, "window").Close();
    }
}
