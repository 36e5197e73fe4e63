/*
 * Places a static scene object that is a scaled sprite, a sprite with a trigger collider, or a
 * collider with no sprite. Update runs the collider only while the object is active. When a sprite
 * exists, the collider is then moved to the sprite's position, so a sprite-less collider stays
 * where it was built. Draw needs both IsActive and a sprite.
 */
using System;
using SFML.Graphics;
using SFML.System;

internal class Object : GameObject
{
    // name of this object
    public string ObjectName;

    // Loads both a sprite and a collider, and calls a function when OnTriggerEnter is true
    public Object(string objectName, string TextureEntry, bool ActiveState, Vector2f scale, Vector2f Objectposition, GameObject[] ObjectstoTriggeron, Delegate objectFunction) : this(objectName, TextureEntry, ActiveState, scale, Objectposition)
    {
        // The chained sprite constructor has already positioned and scaled Sprite, so the collider
        // below takes the scaled on-screen size at that position.
        IsActive = ActiveState;

        // Initialize collider
        Collider = new Collider(new FloatRect(Sprite.Position, new Vector2f(Sprite.GetGlobalBounds().Width, Sprite.GetGlobalBounds().Height)), ObjectstoTriggeron, TriggerCondition.OnTriggerEnter, objectFunction);
    }

    /// <summary>
    /// Field initializers run before constructor bodies, so the texture lookup in the sprite
    /// constructor can use this.
    /// </summary>
    private AssetManager _assetManager = AssetManager.Instance;

    // Initialize sprite
    public Object(string objectName, string TextureEntry, bool ActiveState, Vector2f scale, Vector2f Objectposition)
    {
        // Set name
        ObjectName = objectName;

        // Set sprite
        Sprite = new Sprite(_assetManager.Textures[TextureEntry]);
        Sprite.Position = Objectposition;
        Sprite.Scale = scale;

        IsActive = ActiveState;
    }

    // Just a collider without a sprite
    public Object(string objectName, bool ActiveState, Vector2f Objectposition, Vector2f colliderSize, GameObject[] ObjectstoTriggeron, Delegate objectFunction)
    {
        // Sprite stays null here, so Draw renders nothing and ApplyCollisionLogic never moves this
        // collider.
        ObjectName = objectName;

        IsActive = ActiveState;

        // Initialize collider
        Collider = new Collider(new FloatRect(Objectposition, colliderSize), ObjectstoTriggeron, TriggerCondition.OnTriggerEnter, objectFunction);
    }

    public override void Initialize()
    {

    }

    public override void Update(float deltaTime)
    {
        ApplyCollisionLogic(deltaTime);
    }

    public override void Draw(RenderWindow window)
    {
        if (IsActive)
        {
            if (Sprite != null)
            {
                window.Draw(Sprite);
            }
        }
    }

    /// <summary>
    /// Collision runs before the position sync, so this frame's check uses the position from the
    /// previous update.
    /// </summary>
    private void ApplyCollisionLogic(float deltaTime)
    {
        if (IsActive && Collider != null)
        {
            Collider.Update(deltaTime);
            if (Sprite != null)// Update collider position
                Collider.UpdateColliderposition(Sprite.Position);
        }
    }
}
