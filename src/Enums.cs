/// <summary>
/// When a Collider with targets calls its function: on the first frame of an overlap, on the first
/// frame after one, or on every frame of one.
/// </summary>
internal enum TriggerCondition
{
    None,
    OnTriggerEnter,
    OnTriggerExit,
    OnTriggerStay
}

/// <summary>
/// A player's actions, each bound to a key in Game.Initialize.
/// </summary>
internal enum KeyBinds
{
    Up,
    Left,
    Right,
    Cleave,
    Thrust,
    Block,
    Throw
}

/// <summary>
/// The rows of the player sprite sheet: each value is the row of its animation.
/// </summary>
internal enum AnimationList
{
    Idle = 0,
    Jumping,
    Running,
    Falling,
    Dying,
    Victory,
    Punching,
    IdleSword,
    JumpingSword,
    RunningSword,
    FallingSword,
    DyingSword,
    VictorySword,
    ThrowingSword,
    CleaveAttack,
    ThrustAttack,
    Blocking = 16
}

internal enum shotDirection
{
    Left,
    Right,
    Up,
    Down
}

internal enum ProjectileCollisionType
{
    RemainOnCollision,
    RemoveOnCollision
}

/// <summary>
/// A wall stops a player from every side; a platform only carries one landing on it from above.
/// </summary>
internal enum CollisionType
{
    Wall,
    Platform
}

/// <summary>
/// The side of a tile on which a player meets it.
/// </summary>
internal enum Direction
{
    Top,
    Bottom,
    Left,
    Right
}
