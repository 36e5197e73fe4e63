using SFML.Graphics;
using SFML.System;

/// <summary>
/// Moves a sprite by its velocity, in pixels per 1/60 s, and pulls it down when gravity applies.
/// </summary>
internal class Rigidbody
{
    public Vector2f ObjectVelocity = new Vector2f();
    /// <summary>
    /// Added to the vertical velocity every 1/60 s, so that a jump at -5 rises about 80 px.
    /// </summary>
    private const float GRAVITY = 0.15f;
    private Sprite _sprite;
    private bool _applyGravity;

    public Rigidbody(ref Sprite sprite, bool applyGravity)
    {
        _sprite = sprite;
        _applyGravity = applyGravity;
    }

    public void Update(float deltaTime)
    {
        float frames = deltaTime * 60;
        if (_applyGravity)
            ObjectVelocity.Y += GRAVITY * frames;
        _sprite.Position += ObjectVelocity * frames;
    }
}
