using SFML.Graphics;
using SFML.System;

/// <summary>
/// One shared store of the game's textures, fonts and tilesets, read from the Assets folder beside
/// the build output so that the game starts from any working folder.
/// </summary>
internal class AssetManager
{
    public static AssetManager Instance { get; } = new AssetManager();

    public static readonly string AssetFolder = Path.Combine(AppContext.BaseDirectory, "Assets");

    public Dictionary<string, Texture> Textures = new Dictionary<string, Texture>();
    public Dictionary<string, Font> Fonts = new Dictionary<string, Font>();
    /// <summary>
    /// The tile rectangles of each tileset, row by row, so that a tile's index is row * columns +
    /// column.
    /// </summary>
    public Dictionary<string, IntRect[]> Tilesets = new Dictionary<string, IntRect[]>();

    public void LoadTexture(string name, string file)
    {
        Textures[name] = new Texture(Path.Combine(AssetFolder, file));
    }

    public void LoadFont(string name, string file)
    {
        Fonts[name] = new Font(Path.Combine(AssetFolder, file));
    }

    /// <summary>
    /// Cuts the texture loaded under the same name into columns x rows equal tiles.
    /// </summary>
    public void LoadTileset(string name, int columns, int rows, RenderWindow window)
    {
        Vector2u size = Textures[name].Size;
        int width = (int)size.X / columns, height = (int)size.Y / rows;
        IntRect[] tiles = new IntRect[columns * rows];
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                tiles[row * columns + column] = new IntRect(column * width, row * height, width, height);
            }
        }
        Tilesets[name] = tiles;
    }
}
