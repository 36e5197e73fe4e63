// Stand-in for SFML.Net's SFML.Graphics over Debian's CSFML 2.5 (libcsfml-graphics.so.2.5): only
// the members that the game calls. Sprites, texts and shapes keep their position, scale, origin and
// rotation in a CSFML sfTransformable and are drawn with its transform.
using System.Runtime.InteropServices;
using SFML.System;
using SFML.Window;

namespace SFML.Graphics
{
    internal static class CSFML
    {
        private const string Lib = "libcsfml-graphics.so.2.5";
        [DllImport(Lib)] internal static extern IntPtr sfTransformable_create();
        [DllImport(Lib)] internal static extern void sfTransformable_setPosition(IntPtr transformable, Vector2f position);
        [DllImport(Lib)] internal static extern Vector2f sfTransformable_getPosition(IntPtr transformable);
        [DllImport(Lib)] internal static extern void sfTransformable_setScale(IntPtr transformable, Vector2f scale);
        [DllImport(Lib)] internal static extern Vector2f sfTransformable_getScale(IntPtr transformable);
        [DllImport(Lib)] internal static extern void sfTransformable_setOrigin(IntPtr transformable, Vector2f origin);
        [DllImport(Lib)] internal static extern Vector2f sfTransformable_getOrigin(IntPtr transformable);
        [DllImport(Lib)] internal static extern void sfTransformable_setRotation(IntPtr transformable, float angle);
        [DllImport(Lib)] internal static extern float sfTransformable_getRotation(IntPtr transformable);
        [DllImport(Lib)] internal static extern Transform sfTransformable_getTransform(IntPtr transformable);
        [DllImport(Lib)] internal static extern FloatRect sfTransform_transformRect(ref Transform transform, FloatRect rectangle);
        [DllImport(Lib)] internal static extern bool sfFloatRect_intersects(ref FloatRect rect1, ref FloatRect rect2, IntPtr intersection);
        [DllImport(Lib)] internal static extern IntPtr sfTexture_createFromFile(string filename, IntPtr area);
        [DllImport(Lib)] internal static extern Vector2u sfTexture_getSize(IntPtr texture);
        [DllImport(Lib)] internal static extern IntPtr sfFont_createFromFile(string filename);
        [DllImport(Lib)] internal static extern IntPtr sfSprite_create();
        [DllImport(Lib)] internal static extern void sfSprite_setTexture(IntPtr sprite, IntPtr texture, bool resetRect);
        [DllImport(Lib)] internal static extern void sfSprite_setTextureRect(IntPtr sprite, IntRect rectangle);
        [DllImport(Lib)] internal static extern IntRect sfSprite_getTextureRect(IntPtr sprite);
        [DllImport(Lib)] internal static extern FloatRect sfSprite_getLocalBounds(IntPtr sprite);
        [DllImport(Lib)] internal static extern IntPtr sfText_create();
        [DllImport(Lib)] internal static extern void sfText_setString(IntPtr text, string value);
        [DllImport(Lib)] internal static extern void sfText_setFont(IntPtr text, IntPtr font);
        [DllImport(Lib)] internal static extern void sfText_setCharacterSize(IntPtr text, uint size);
        [DllImport(Lib)] internal static extern void sfText_setFillColor(IntPtr text, Color color);
        [DllImport(Lib)] internal static extern IntPtr sfRectangleShape_create();
        [DllImport(Lib)] internal static extern void sfRectangleShape_setSize(IntPtr shape, Vector2f size);
        [DllImport(Lib)] internal static extern Vector2f sfRectangleShape_getSize(IntPtr shape);
        [DllImport(Lib)] internal static extern void sfRectangleShape_setFillColor(IntPtr shape, Color color);
        [DllImport(Lib)] internal static extern IntPtr sfView_create();
        [DllImport(Lib)] internal static extern void sfView_setCenter(IntPtr view, Vector2f center);
        [DllImport(Lib)] internal static extern Vector2f sfView_getCenter(IntPtr view);
        [DllImport(Lib)] internal static extern void sfView_setSize(IntPtr view, Vector2f size);
        [DllImport(Lib)] internal static extern Vector2f sfView_getSize(IntPtr view);
        [DllImport(Lib)] internal static extern IntPtr sfRenderWindow_create(VideoMode mode, string title, uint style, IntPtr settings);
        [DllImport(Lib)] internal static extern bool sfRenderWindow_isOpen(IntPtr window);
        [DllImport(Lib)] internal static extern void sfRenderWindow_close(IntPtr window);
        [DllImport(Lib)] internal static extern bool sfRenderWindow_pollEvent(IntPtr window, out Event windowEvent);
        [DllImport(Lib)] internal static extern void sfRenderWindow_setFramerateLimit(IntPtr window, uint limit);
        [DllImport(Lib)] internal static extern void sfRenderWindow_clear(IntPtr window, Color color);
        [DllImport(Lib)] internal static extern void sfRenderWindow_display(IntPtr window);
        [DllImport(Lib)] internal static extern void sfRenderWindow_setView(IntPtr window, IntPtr view);
        [DllImport(Lib)] internal static extern void sfRenderWindow_drawSprite(IntPtr window, IntPtr sprite, ref RenderStates states);
        [DllImport(Lib)] internal static extern void sfRenderWindow_drawText(IntPtr window, IntPtr text, ref RenderStates states);
        [DllImport(Lib)] internal static extern void sfRenderWindow_drawRectangleShape(IntPtr window, IntPtr shape, ref RenderStates states);
        [DllImport(Lib)] internal static extern void sfRenderWindow_drawPrimitives(IntPtr window, Vertex[] vertices, UIntPtr vertexCount, PrimitiveType type, IntPtr states);
    }

    /// <summary>
    /// CSFML's sfTransform: a 3 x 3 matrix, row by row.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Transform
    {
        float _a00, _a01, _a02, _a10, _a11, _a12, _a20, _a21, _a22;
    }

    /// <summary>
    /// CSFML's sfRenderStates with alpha blending, the given transform, and no texture or shader of
    /// its own (a sprite adds its texture).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RenderStates
    {
        int _colorSrcFactor, _colorDstFactor, _colorEquation, _alphaSrcFactor, _alphaDstFactor, _alphaEquation;
        Transform _transform;
        IntPtr _texture, _shader;

        public RenderStates(Transform transform)
        {
            // SrcAlpha, OneMinusSrcAlpha, Add for colour; One, OneMinusSrcAlpha, Add for alpha.
            (_colorSrcFactor, _colorDstFactor, _colorEquation) = (6, 7, 0);
            (_alphaSrcFactor, _alphaDstFactor, _alphaEquation) = (1, 7, 0);
            _transform = transform;
            _texture = _shader = IntPtr.Zero;
        }
    }

    /// <summary>
    /// The part of CSFML's sfEvent that the window reads: its type, and the key of a key event.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct Event
    {
        public int Type;
        public Keyboard.Key Code;
    }

    /// <summary>
    /// Draw takes only the window in this stub, unlike SFML.Net, where Drawable.Draw takes a
    /// RenderTarget and RenderStates; here each class builds its states from its own transform.
    /// </summary>
    public interface Drawable
    {
        void Draw(RenderWindow target);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Color
    {
        public byte R, G, B, A;

        public Color(byte red, byte green, byte blue)
        {
            R = red;
            G = green;
            B = blue;
            A = 255;
        }

        public static readonly Color Red = new Color(255, 0, 0);
        public static readonly Color Green = new Color(0, 255, 0);
        public static readonly Color Blue = new Color(0, 0, 255);
        public static readonly Color Black = new Color(0, 0, 0);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FloatRect
    {
        public float Left, Top, Width, Height;

        public FloatRect(float left, float top, float width, float height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public FloatRect(Vector2f position, Vector2f size) : this(position.X, position.Y, size.X, size.Y)
        {
        }

        /// <summary>
        /// True when the two rectangles overlap; rectangles that only share an edge do not.
        /// </summary>
        public bool Intersects(FloatRect rect) => CSFML.sfFloatRect_intersects(ref this, ref rect, IntPtr.Zero);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct IntRect
    {
        public int Left, Top, Width, Height;

        public IntRect(int left, int top, int width, int height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }
    }

    public enum PrimitiveType
    {
        LineStrip = 2,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Vertex
    {
        public Vector2f Position;
        public Color Color;
        public Vector2f TexCoords;

        public Vertex(Vector2f position)
        {
            Position = position;
            Color = new Color(255, 255, 255);
            TexCoords = new Vector2f();
        }
    }

    public class Texture
    {
        internal readonly IntPtr Handle;

        public Texture(string filename)
        {
            Handle = CSFML.sfTexture_createFromFile(filename, IntPtr.Zero);
            // A texture that fails to load throws IOException in this stub, where SFML.Net throws
            // its own LoadingFailedException.
            if (Handle == IntPtr.Zero)
                throw new IOException("Failed to load texture from " + filename);
        }

        public Vector2u Size => CSFML.sfTexture_getSize(Handle);
    }

    public class Font
    {
        internal readonly IntPtr Handle;

        public Font(string filename)
        {
            Handle = CSFML.sfFont_createFromFile(filename);
            // As with textures, a failed font load throws IOException here rather than SFML.Net's
            // LoadingFailedException.
            if (Handle == IntPtr.Zero)
                throw new IOException("Failed to load font from " + filename);
        }
    }

    /// <summary>
    /// Position, scale, origin and rotation, kept in a CSFML sfTransformable.
    /// </summary>
    public class Transformable
    {
        private readonly IntPtr _transformable = CSFML.sfTransformable_create();

        public Vector2f Position
        {
            get => CSFML.sfTransformable_getPosition(_transformable);
            set => CSFML.sfTransformable_setPosition(_transformable, value);
        }

        public Vector2f Scale
        {
            get => CSFML.sfTransformable_getScale(_transformable);
            set => CSFML.sfTransformable_setScale(_transformable, value);
        }

        public Vector2f Origin
        {
            get => CSFML.sfTransformable_getOrigin(_transformable);
            set => CSFML.sfTransformable_setOrigin(_transformable, value);
        }

        /// <summary>
        /// In degrees, clockwise.
        /// </summary>
        public float Rotation
        {
            get => CSFML.sfTransformable_getRotation(_transformable);
            set => CSFML.sfTransformable_setRotation(_transformable, value);
        }

        internal Transform Transform => CSFML.sfTransformable_getTransform(_transformable);
        internal RenderStates States => new RenderStates(Transform);
    }

    public class Sprite : Transformable, Drawable
    {
        private readonly IntPtr _sprite = CSFML.sfSprite_create();

        public Sprite(Texture texture)
        {
            CSFML.sfSprite_setTexture(_sprite, texture.Handle, true);
        }

        public IntRect TextureRect
        {
            get => CSFML.sfSprite_getTextureRect(_sprite);
            set => CSFML.sfSprite_setTextureRect(_sprite, value);
        }

        /// <summary>
        /// The sprite's rectangle in the world, after its position, scale, origin and rotation.
        /// </summary>
        public FloatRect GetGlobalBounds()
        {
            Transform transform = Transform;
            return CSFML.sfTransform_transformRect(ref transform, CSFML.sfSprite_getLocalBounds(_sprite));
        }

        public void Draw(RenderWindow target)
        {
            RenderStates states = States;
            CSFML.sfRenderWindow_drawSprite(target.Handle, _sprite, ref states);
        }
    }

    public class Text : Transformable, Drawable
    {
        private readonly IntPtr _text = CSFML.sfText_create();

        public Text(string value, Font font)
        {
            CSFML.sfText_setString(_text, value);
            CSFML.sfText_setFont(_text, font.Handle);
        }

        /// <summary>
        /// Character size can only be set in this stub; SFML.Net's Text also lets it be read.
        /// </summary>
        public uint CharacterSize
        {
            set => CSFML.sfText_setCharacterSize(_text, value);
        }

        /// <summary>
        /// Fill colour is write-only here, unlike SFML.Net's Text, which also has a getter.
        /// </summary>
        public Color FillColor
        {
            set => CSFML.sfText_setFillColor(_text, value);
        }

        public void Draw(RenderWindow target)
        {
            RenderStates states = States;
            CSFML.sfRenderWindow_drawText(target.Handle, _text, ref states);
        }
    }

    public class RectangleShape : Transformable, Drawable
    {
        private readonly IntPtr _shape = CSFML.sfRectangleShape_create();

        public RectangleShape(Vector2f size)
        {
            Size = size;
        }

        public Vector2f Size
        {
            get => CSFML.sfRectangleShape_getSize(_shape);
            set => CSFML.sfRectangleShape_setSize(_shape, value);
        }

        /// <summary>
        /// Fill colour is write-only here, unlike SFML.Net's RectangleShape, which also has a
        /// getter.
        /// </summary>
        public Color FillColor
        {
            set => CSFML.sfRectangleShape_setFillColor(_shape, value);
        }

        public void Draw(RenderWindow target)
        {
            RenderStates states = States;
            CSFML.sfRenderWindow_drawRectangleShape(target.Handle, _shape, ref states);
        }
    }

    public class View
    {
        internal readonly IntPtr Handle = CSFML.sfView_create();

        public View(Vector2f center, Vector2f size)
        {
            Center = center;
            Size = size;
        }

        public Vector2f Center
        {
            get => CSFML.sfView_getCenter(Handle);
            set => CSFML.sfView_setCenter(Handle, value);
        }

        public Vector2f Size
        {
            get => CSFML.sfView_getSize(Handle);
            set => CSFML.sfView_setSize(Handle, value);
        }
    }

    public class RenderWindow
    {
        internal readonly IntPtr Handle;

        public event EventHandler? Closed;
        public event EventHandler<KeyEventArgs>? KeyPressed;
        public event EventHandler<KeyEventArgs>? KeyReleased;

        /// <summary>
        /// Opens a window with a title bar, a close button and a resizable border.
        /// </summary>
        public RenderWindow(VideoMode mode, string title)
        {
            Handle = CSFML.sfRenderWindow_create(mode, title, 7, IntPtr.Zero);
            if (Handle == IntPtr.Zero)
                throw new InvalidOperationException("Failed to open the window");
        }

        public bool IsOpen => CSFML.sfRenderWindow_isOpen(Handle);

        public void SetFramerateLimit(uint limit) => CSFML.sfRenderWindow_setFramerateLimit(Handle, limit);

        public void Close() => CSFML.sfRenderWindow_close(Handle);

        public void Clear(Color color) => CSFML.sfRenderWindow_clear(Handle, color);

        public void Display() => CSFML.sfRenderWindow_display(Handle);

        public void SetView(View view) => CSFML.sfRenderWindow_setView(Handle, view.Handle);

        public void Draw(Drawable drawable) => drawable.Draw(this);

        public void Draw(Vertex[] vertices, PrimitiveType type) =>
            CSFML.sfRenderWindow_drawPrimitives(Handle, vertices, (UIntPtr)vertices.Length, type, IntPtr.Zero);

        /// <summary>
        /// Raises Closed, KeyPressed and KeyReleased for each of the window's waiting events.
        /// </summary>
        public void DispatchEvents()
        {
            while (CSFML.sfRenderWindow_pollEvent(Handle, out Event windowEvent))
            {
                // Only closing and key events raise anything in this stub; every other event type
                // is polled and dropped, while SFML.Net's DispatchEvents also raises resize,
                // focus, mouse and other events.
                switch (windowEvent.Type)
                {
                    case 0:
                        Closed?.Invoke(this, EventArgs.Empty);
                        break;
                    case 5:
                        // The event arguments carry only the key code here, while SFML.Net's
                        // KeyEventArgs also reports the Alt, Control, Shift and System modifiers.
                        KeyPressed?.Invoke(this, new KeyEventArgs(windowEvent.Code));
                        break;
                    case 6:
                        KeyReleased?.Invoke(this, new KeyEventArgs(windowEvent.Code));
                        break;
                }
            }
        }
    }
}
