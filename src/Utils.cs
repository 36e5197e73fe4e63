using SFML.System;

/// <summary>
/// How two colliders overlap: the depth on each axis, and the unit vector from the second one's
/// centre to the first one's.
/// </summary>
internal struct Manifold
{
    public Vector2f _depth;
    public Vector2f _normal;
}

internal static class Utils
{
    /// <summary>
    /// The vector scaled to length 1; a zero vector stays zero.
    /// </summary>
    public static Vector2f Normalize(Vector2f vector)
    {
        float length = MathF.Sqrt(vector.X * vector.X + vector.Y * vector.Y);
        return length == 0 ? vector : vector / length;
    }
}
