/*
 * Abstract base for every scene object, carrying a sprite, a collider and an IsActive flag that
 * SetActive sets.
 */
using SFML.System;
using SFML.Graphics;

abstract class GameObject : Transformable
{
    public Sprite Sprite;
    public Collider Collider;
    public bool IsActive = true;
    public abstract void Initialize();

    public abstract void Update(float deltaTime);
    public abstract void Draw(RenderWindow window);

    public void SetActive(bool ActiveState)
    {
        IsActive = ActiveState;
    }
}
