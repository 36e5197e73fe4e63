using SFML.Graphics;
using SFML.System;

/// <summary>
/// One stage: the tiles of its level's wall and platform files, cut from a tileset and drawn over
/// the tileset's background ("_BGD") only while the game's current index is this map's own.
/// </summary>
internal class TileMap : GameObject
{
    public string LevelName;
    public int TilemapIndex;
    public int CurrentTileMapIndex;
    /// <summary>
    /// Row by row; cells without a tile are null.
    /// </summary>
    public Tile[,] Tiles;
    private AssetManager Assetmanager = AssetManager.Instance;

    public TileMap(string levelName, string tilesetName, int tilemapIndex, Vector2f position, int currentTileMapIndex)
    {
        LevelName = levelName;
        TilemapIndex = tilemapIndex;
        CurrentTileMapIndex = currentTileMapIndex;

        Sprite = new Sprite(Assetmanager.Textures[tilesetName + "_BGD"]);
        Sprite.Position = position;

        // The file that a tile comes from gives its collision type.
        LoadTiles(levelName + "_Walls.csv", tilesetName, position, CollisionType.Wall);
        LoadTiles(levelName + "_Platforms.csv", tilesetName, position, CollisionType.Platform);
    }

    /// <summary>
    /// Each line of the file is a row of tileset indices, -1 where there is no tile.
    /// </summary>
    private void LoadTiles(string file, string tilesetName, Vector2f position, CollisionType collisionType)
    {
        IntRect[] tileset = Assetmanager.Tilesets[tilesetName];
        string[] rows = File.ReadAllLines(Path.Combine(AssetManager.AssetFolder, file));
        Tiles ??= new Tile[rows.Length, rows[0].Split(',').Length];
        for (int row = 0; row < rows.Length; row++)
        {
            string[] cells = rows[row].Split(',');
            for (int column = 0; column < cells.Length; column++)
            {
                int index = int.Parse(cells[column]);
                if (index < 0)
                    continue;
                IntRect rect = tileset[index];
                Vector2f tilePosition = position + new Vector2f(column * rect.Width, row * rect.Height);
                Tiles[row, column] = new Tile(Assetmanager.Textures[tilesetName], rect, tilePosition, collisionType);
            }
        }
    }

    public void SetCurrentIndex(int currentTileMapIndex)
    {
        CurrentTileMapIndex = currentTileMapIndex;
    }

    public override void Initialize()
    {
    }

    public override void Update(float deltaTime)
    {
    }

    public override void Draw(RenderWindow window)
    {
        if (CurrentTileMapIndex != TilemapIndex)
            return;
        window.Draw(Sprite);
        foreach (Tile tile in Tiles)
        {
            if (tile != null)
                window.Draw(tile.tileSprite);
        }
    }
}

/// <summary>
/// One cell of a TileMap: its sprite on the grid and a plain collider over it.
/// </summary>
internal class Tile
{
    public Sprite tileSprite;
    public Collider _tileCollider;
    public CollisionType _collisionType;

    public Tile(Texture tileset, IntRect tileRect, Vector2f position, CollisionType collisionType)
    {
        tileSprite = new Sprite(tileset);
        tileSprite.TextureRect = tileRect;
        tileSprite.Position = position;
        _tileCollider = new Collider(new FloatRect(position, new Vector2f(tileRect.Width, tileRect.Height)));
        _collisionType = collisionType;
    }
}
