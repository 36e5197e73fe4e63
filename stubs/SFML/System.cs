// Stand-in for SFML.Net's SFML.System over Debian's CSFML 2.5 (libcsfml-system.so.2.5): only the
// members that the game calls.
using System.Runtime.InteropServices;

namespace SFML.System
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2f
    {
        public float X;
        public float Y;

        public Vector2f(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2f operator +(Vector2f a, Vector2f b) => new Vector2f(a.X + b.X, a.Y + b.Y);
        public static Vector2f operator -(Vector2f a, Vector2f b) => new Vector2f(a.X - b.X, a.Y - b.Y);
        public static Vector2f operator *(Vector2f v, float factor) => new Vector2f(v.X * factor, v.Y * factor);
        public static Vector2f operator /(Vector2f v, float divisor) => new Vector2f(v.X / divisor, v.Y / divisor);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2u
    {
        public uint X;
        public uint Y;
    }

    /// <summary>
    /// A span of time as CSFML's sfTime holds it, in microseconds.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Time
    {
        private long _microseconds;

        public float AsSeconds() => _microseconds / 1000000f;
    }

    public class Clock
    {
        private const string Lib = "libcsfml-system.so.2.5";
        [DllImport(Lib)] private static extern IntPtr sfClock_create();
        [DllImport(Lib)] private static extern Time sfClock_restart(IntPtr clock);

        private readonly IntPtr _clock = sfClock_create();

        /// <summary>
        /// Returns the time since the clock started or was last restarted, and starts it again.
        /// </summary>
        public Time Restart() => sfClock_restart(_clock);
    }
}
