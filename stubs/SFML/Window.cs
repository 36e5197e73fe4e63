// Stand-in for SFML.Net's SFML.Window over Debian's CSFML 2.5: only the members that the game
// calls. The window itself is the RenderWindow in Graphics.cs.
using System.Runtime.InteropServices;

namespace SFML.Window
{
    [StructLayout(LayoutKind.Sequential)]
    public struct VideoMode
    {
        public uint Width;
        public uint Height;
        public uint BitsPerPixel;

        public VideoMode(uint width, uint height)
        {
            Width = width;
            Height = height;
            BitsPerPixel = 32;
        }
    }

    public static class Keyboard
    {
        /// <summary>
        /// The keys that the game binds, numbered as CSFML's sfKeyCode.
        /// </summary>
        public enum Key
        {
            A = 0,
            C = 2,
            D = 3,
            S = 18,
            V = 21,
            W = 22,
            LControl = 37,
            RShift = 42,
            Enter = 58,
            Up = 73,
            Numpad4 = 79,
            Numpad5 = 80,
            Numpad6 = 81,
            Numpad8 = 83,
        }
    }

    public class KeyEventArgs : EventArgs
    {
        public Keyboard.Key Code;

        public KeyEventArgs(Keyboard.Key code)
        {
            Code = code;
        }
    }
}
