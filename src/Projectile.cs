/*
 * A pooled projectile that is built once, parked at a fixed spot while inactive, and reused
 * through SpawnExistingProjectile followed by SetActive(true). Update spots the change from
 * inactive to active through WasActive and only then moves the sprite to the stored spawn
 * position. After that the collider and rigidbody run on each update. The seven-argument
 * constructor adds an OnTriggerEnter collider that marks a non-blocking Player dead and updates
 * the HUD. The direction sets the rotation and a velocity of ProjectileSpeed along one axis.
 */
using SFML.Graphics;
using SFML.System;
internal class Projectile : GameObject
{
    private Rigidbody _projectileRigidbody;

    private AssetManager Assetmanager = AssetManager.Instance;

    /// <summary>
    /// Read only when a direction is applied, so a change takes effect at the next Initialize or
    /// spawn.
    /// </summary>
    public float ProjectileSpeed = 4;
    private Vector2f _spawnPosition;
    private shotDirection _shotDirection;

    public bool WasActive = false;

    public ProjectileCollisionType? ProjectileCollisionType = null;

    public Projectile(Vector2f Spawnposition, shotDirection Shotdirection, string Textureentry, Vector2f Scale, bool ApplyGravity)
    {
        _spawnPosition = Spawnposition;
        _shotDirection = Shotdirection;

        // Set position later to the passed in file
        Sprite = new Sprite(Assetmanager.Textures[Textureentry]);
        Sprite.Scale = Scale;

        // ApplyGravity is passed through, so a horizontal shot can still fall if it is set.
        _projectileRigidbody = new Rigidbody(ref Sprite, ApplyGravity);

        // This sprite-sized collider has no trigger; the seven-argument constructor replaces it.
        Collider = new Collider(new FloatRect(Sprite.Position, new Vector2f(Sprite.GetGlobalBounds().Width, Sprite.GetGlobalBounds().Height)));

        // Integer division, so a 33-pixel width gives 16. The centred origin makes rotation turn
        // the sprite in place.
        Sprite.Origin = new Vector2f(Sprite.TextureRect.Width / 2, Sprite.TextureRect.Height / 2);
    }

    /// <summary>
    /// The parking spot where inactive projectiles and their colliders wait.
    /// </summary>
    private Vector2f _inactivePosition = new Vector2f(500, 500);
    // Be collidable projectile too
    public Projectile(Vector2f Spawnposition, shotDirection Shotdirection, string Textureentry, Vector2f Scale, bool ApplyGravity, ProjectileCollisionType collisionType, GameObject[] ObjectstoTriggerOn) : this(Spawnposition, Shotdirection, Textureentry, Scale, ApplyGravity)
    {
        // Create delegate function for killing this target
        Killplayer killplayerdel = (int index) =>
        {
            // The index picks the hit object from ObjectstoTriggerOn; entries that are not Players
            // are ignored.
            Player? otherPlayer = ObjectstoTriggerOn[index] as Player;
            if (otherPlayer != null)
            {
                //if otherplayer is not blocking
                if (!otherPlayer.IsBlocking)
                {
                    // A blocked hit does nothing here, not even a HUD update.
                    otherPlayer.IsDead = true;
                    ((Hud)Game._gameObjects["HUD"]).UpdateMomentum();
                }
            }
        };

        ProjectileCollisionType = collisionType;

        Collider = new Collider(new FloatRect(Sprite.Position, new Vector2f(Sprite.GetGlobalBounds().Width, Sprite.GetGlobalBounds().Height)), ObjectstoTriggerOn,
        TriggerCondition.OnTriggerEnter, killplayerdel);

        Sprite.Origin = new Vector2f(Sprite.TextureRect.Width / 2, Sprite.TextureRect.Height / 2);
    }

    public override void Initialize()
    {
        // Every projectile starts inactive and parked, whatever the spawn position given to the
        // constructor.
        IsActive = false;
        Sprite.Position = _inactivePosition;
        // Both Initialize and SpawnExistingProjectile apply the direction with the same mapping.
        switch (_shotDirection)
        {
            //        y
            //        |
            //  x-----+------->
            //        |
            //        v  
            case shotDirection.Left:
                Sprite.Rotation = 180;
                _projectileRigidbody.ObjectVelocity.X = -ProjectileSpeed;
                break;

            case shotDirection.Right:
                Sprite.Rotation = 0;
                _projectileRigidbody.ObjectVelocity.X = ProjectileSpeed;
                break;

            case shotDirection.Up:
                Sprite.Rotation = -90;
                _projectileRigidbody.ObjectVelocity.Y = -ProjectileSpeed;
                break;

            case shotDirection.Down:
                Sprite.Rotation = 90;
                _projectileRigidbody.ObjectVelocity.Y = ProjectileSpeed;
                break;
        }
        // The collider is resized after rotation, because at ±90° the global bounds swap width and
        // height.
        Collider.ColliderArea.Width = Sprite.GetGlobalBounds().Width;
        Collider.ColliderArea.Height = Sprite.GetGlobalBounds().Height;

    }

    public override void Update(float deltaTime)
    {
        // If it gets inactive, park it at _inactivePosition
        if (!IsActive)
        {
            Sprite.Position = _inactivePosition;
            // WasActive records IsActive from the last Update. A change from false to true is how
            // a new spawn is detected.
            WasActive = IsActive;
        }
        else
        {
            // IF it does this will trigger 1 frame after phase
            if (!(WasActive == IsActive))
            {
                // Runs only on the first active update after activation, so the projectile appears
                // at the spawn point rather than at the parking spot.
                Sprite.Position = _spawnPosition;
                WasActive = IsActive;
            }

            // The collider is checked before the rigidbody moves the sprite, then synced below.
            Collider.Update(deltaTime);
            _projectileRigidbody.Update(deltaTime);
        }
        // This runs in both states, so a parked projectile's collider waits with it.
        Collider.UpdateColliderposition(Sprite.Position);
    }

    public override void Draw(RenderWindow window)
    {
        if (IsActive)
        {
            window.Draw(Sprite);
        }
    }

    /// <summary>
    /// Matches the trigger callback shape, which receives the index of the hit object.
    /// </summary>
    public delegate void Killplayer(int index);//Delegate function kills player

    public void SpawnExistingProjectile(Vector2f spawnPosition, shotDirection shotDirection)
    {
        _spawnPosition = spawnPosition;
        _shotDirection = shotDirection;

        // Zeroing both axes first keeps the other axis from a previous direction, such as a
        // leftover Y from an Up shot, off a horizontal throw.
        _projectileRigidbody.ObjectVelocity.X = 0;
        _projectileRigidbody.ObjectVelocity.Y = 0;

        switch (_shotDirection)
        {
            //        y
            //        |
            //  x-----+------->
            //        |
            //        v    
            case shotDirection.Left:
                Sprite.Rotation = 180;
                _projectileRigidbody.ObjectVelocity.X = -ProjectileSpeed;
                break;

            case shotDirection.Right:
                Sprite.Rotation = 0;
                _projectileRigidbody.ObjectVelocity.X = ProjectileSpeed;
                break;

            case shotDirection.Up:
                Sprite.Rotation = -90;
                _projectileRigidbody.ObjectVelocity.Y = -ProjectileSpeed;
                break;

            case shotDirection.Down:
                Sprite.Rotation = 90;
                _projectileRigidbody.ObjectVelocity.Y = ProjectileSpeed;
                break;
        }
        Collider.ColliderArea.Width = Sprite.GetGlobalBounds().Width;
        Collider.ColliderArea.Height = Sprite.GetGlobalBounds().Height;

    }
}
