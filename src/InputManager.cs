using SFML.Graphics;
using SFML.Window;

/// <summary>
/// One shared record of the keyboard, kept from the window's key events: the keys down now, and
/// those that were down at the last Update.
/// </summary>
internal class InputManager
{
    public static InputManager Instance { get; } = new InputManager();

    private HashSet<Keyboard.Key> _keysDown = new HashSet<Keyboard.Key>();
    private HashSet<Keyboard.Key> _keysDownAtLastUpdate = new HashSet<Keyboard.Key>();

    public void Initialize(RenderWindow window)
    {
        window.KeyPressed += OnKeyPressed;
        window.KeyReleased += OnKeyReleased;
    }

    private void OnKeyPressed(object? sender, KeyEventArgs e)
    {
        _keysDown.Add(e.Code);
    }

    private void OnKeyReleased(object? sender, KeyEventArgs e)
    {
        _keysDown.Remove(e.Code);
    }

    /// <summary>
    /// Whether the key is held down now.
    /// </summary>
    public bool GetKeyPressed(Keyboard.Key key)
    {
        return _keysDown.Contains(key);
    }

    /// <summary>
    /// Whether the key is down now and was not at the last Update.
    /// </summary>
    public bool GetKeyDown(Keyboard.Key key)
    {
        return _keysDown.Contains(key) && !_keysDownAtLastUpdate.Contains(key);
    }

    public void Update(float deltaTime)
    {
        _keysDownAtLastUpdate = new HashSet<Keyboard.Key>(_keysDown);
    }
}
