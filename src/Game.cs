/*
 * Runs a two-player game built on SFML. Initialize loads assets and fills the shared static object
 * dictionary with tile maps, both players, the HUD, swords, a pool of arrows and trigger objects.
 * It then fixes the view and derives the play-area bounds from it. Each frame, Run dispatches
 * window events, then calls Update and Draw. Update clamps players and retires projectiles at the
 * bounds, updates every object, respawns when both players are dead, and then runs input and
 * collision. Exit triggers call TransitionStage, which shifts the shared tilemap index, toggles
 * traps and projectiles, and either respawns the players or declares victory at index -1 or 7.
 */
using SFML.Graphics;
using SFML.Window;
using SFML.System;

public class Game
{
    /// <summary>
    /// Starts at 3, the middle of the temple stages 0 to 6; -1 and 7 are the podium maps where the
    /// game ends. The HUD keeps its own copy, which also starts at 3, so the two agree until the
    /// first SetCurrentIndex call.
    /// </summary>
    public int currentTilemapIndex = 3;
    /// <summary>
    /// Static so that Hud.UpdateMomentum can look up the players by key. Add throws on a repeated
    /// key, so running Initialize a second time in the same process would fail.
    /// </summary>
    internal static Dictionary<String, GameObject> _gameObjects = new Dictionary<String, GameObject>();
    private RenderWindow window;
    private CollisionHandler _collisionHandler;
    /// <summary>
    /// Keyed by a map's LevelName plus "_Red" or "_Blue"; RespawnPlayers builds exactly these keys.
    /// </summary>
    private Dictionary<String, Vector2f> _spawnPositions = new Dictionary<String, Vector2f>();
    /// <summary>
    /// Holds the "Top", "Left", "Bottom" and "Right" edges that EnforceConstraints tests against;
    /// they are filled once, after the view is set.
    /// </summary>
    private Dictionary<String, float> _mapBoundaries = new Dictionary<String, float>();
    /// <summary>
    /// Any frame longer than 0.05 s, which is below 20 frames per second, skips all game logic, so
    /// one long stall is never applied as a single large step.
    /// </summary>
    private float _lagFrameCutoff = 0.05f;
    /// <summary>
    /// Draw skips every object while this is true; TransitionStage sets it on entry and clears it
    /// on exit.
    /// </summary>
    public bool _stagetransition = false;
    private InputManager Inputmanager = InputManager.Instance;
    private AssetManager Assetmanager = AssetManager.Instance;
    private float gameTime = 0f;
    public Game()
    {
        window = new RenderWindow(new VideoMode(1400, 1000), "Foe's End");
        window.SetFramerateLimit(800);
        window.Closed += OnWindowClose;
    }

    private void OnWindowClose(object sender,EventArgs e)
    {
        window.Close();
    }

    public void Run()
    {
        Initialize();
        Clock gameClock = new Clock();
        while (window.IsOpen)
        {
            // Restart returns the time since the previous restart and resets the clock, so each
            // frame gets only its own duration in seconds.
            float deltaTime = gameClock.Restart().AsSeconds();
            HandleEvents();
            Update(deltaTime);
            Draw();
        }
    }

    private void Initialize()
    {
        // Load Assets
        Assetmanager.LoadTexture("Temple", "Temple.png");
        Assetmanager.LoadTileset("Temple", 13, 17, window);
        Assetmanager.LoadTexture("Temple_BGD", "SunsetTempleBackground_final_fit.png");
        Assetmanager.LoadTexture("Player_Red", "red_sprites_full.png");
        Assetmanager.LoadTexture("Player_Blue", "blue_sprites_full.png");
        Assetmanager.LoadTexture("Arrow", "Archer.png");
        Assetmanager.LoadTexture("ExitArrow_Red", "Red_arrow.png");
        Assetmanager.LoadTexture("ExitArrow_Blue", "Blue_arrow.png");
        Assetmanager.LoadTexture("Sword_Red", "Sword_Red.png");
        Assetmanager.LoadTexture("Sword_Blue", "Sword_Blue.png");
        Assetmanager.LoadTexture("Lever", "lever01.png");
        Assetmanager.LoadFont("Silkscreen", "Silkscreen-Regular.ttf");
        // Create Game objects
        // Temple
        _gameObjects.Add("Podium_Red", new TileMap("Podest", "Temple", -1, new Vector2f(0, 0), currentTilemapIndex));
        // Together with Podium_Red above, these give map indices -1 through 7: seven temple stages
        // 0 to 6 with a podium at each end, which TransitionStage treats as the end of the game.
        _gameObjects.Add("Temple1", new TileMap("Temple", "Temple", 0, new Vector2f(0, 0), currentTilemapIndex));
        _gameObjects.Add("Temple2", new TileMap("Temple", "Temple", 1, new Vector2f(0, 0), currentTilemapIndex));
        _gameObjects.Add("Temple3", new TileMap("Temple", "Temple", 2, new Vector2f(0, 0), currentTilemapIndex));
        _gameObjects.Add("Temple4", new TileMap("Temple", "Temple", 3, new Vector2f(0, 0), currentTilemapIndex));
        _gameObjects.Add("Temple5", new TileMap("Temple", "Temple", 4, new Vector2f(0, 0), currentTilemapIndex));
        _gameObjects.Add("Temple6", new TileMap("Temple", "Temple", 5, new Vector2f(0, 0), currentTilemapIndex));
        _gameObjects.Add("Temple7", new TileMap("Temple", "Temple", 6, new Vector2f(0, 0), currentTilemapIndex));
        _gameObjects.Add("Podium_Blue", new TileMap("Podest", "Temple", 7, new Vector2f(0, 0), currentTilemapIndex));


        // The red spawn is on the right and the blue spawn on the left of the temple; the podium
        // spawns are separate entries.
        _spawnPositions.Add("Temple_Red", new Vector2f(860, 100));
        _spawnPositions.Add("Temple_Blue", new Vector2f(100, 100));
        _spawnPositions.Add("Podest_Red", new Vector2f(300, 100));
        _spawnPositions.Add("Podest_Blue", new Vector2f(400, 100));

        // Creating Player
        _gameObjects.Add("Player1", new Player("Player_Red",
            new Dictionary<KeyBinds, SFML.Window.Keyboard.Key>
            {
                { KeyBinds.Up, SFML.Window.Keyboard.Key.Numpad8 },
                { KeyBinds.Left, SFML.Window.Keyboard.Key.Numpad4 },
                { KeyBinds.Right, SFML.Window.Keyboard.Key.Numpad6 },
                { KeyBinds.Cleave, SFML.Window.Keyboard.Key.RShift },
                { KeyBinds.Thrust, SFML.Window.Keyboard.Key.Enter },
                { KeyBinds.Block, SFML.Window.Keyboard.Key.Numpad5},
                { KeyBinds.Throw, SFML.Window.Keyboard.Key.Up },
            }, "Red"));
        // Player1 is the red player on the numpad and arrow keys, and Player2 is the blue player
        // on WASD with C, V and left Control.
        _gameObjects.Add("Player2", new Player("Player_Blue",
            new Dictionary<KeyBinds, SFML.Window.Keyboard.Key>
            {
                { KeyBinds.Up, SFML.Window.Keyboard.Key.W },
                { KeyBinds.Left, SFML.Window.Keyboard.Key.A },
                { KeyBinds.Right, SFML.Window.Keyboard.Key.D },
                { KeyBinds.Cleave, SFML.Window.Keyboard.Key.C },
                { KeyBinds.Thrust, SFML.Window.Keyboard.Key.V },
                { KeyBinds.Block, SFML.Window.Keyboard.Key.S },
                { KeyBinds.Throw, SFML.Window.Keyboard.Key.LControl },
            }, "Blue"));
        // Creating UI
        _gameObjects.Add("HUD", new Hud());
        // Creating Projectiles
        // For Respawn projectiles
        _gameObjects.Add("Sword_Red", new Projectile(new Vector2f(),shotDirection.Right, "Sword_Red", new Vector2f(0.2f, 0.2f), false, ProjectileCollisionType.RemainOnCollision, [_gameObjects["Player2"]]));
        // Each sword lists only the opposing player as its target and uses RemainOnCollision, so
        // it stays in play after a hit.
        _gameObjects.Add("Sword_Blue", new Projectile(new Vector2f(),shotDirection.Left, "Sword_Blue", new Vector2f(0.2f, 0.2f), false, ProjectileCollisionType.RemainOnCollision, [_gameObjects["Player1"]]));
        // Shared by all 30 arrows, so an arrow can hit either player.
        GameObject[] PlayerArray = [_gameObjects["Player1"], _gameObjects["Player2"]];
        // A fixed pool of 30 arrows, keyed Arrow0 to Arrow29 and parked at (350, -500); the trap
        // actions reuse them instead of creating new projectiles.
        for (int i = 0; i < 30; i++)
        {
            _gameObjects.Add("Arrow"+i, new Projectile(new Vector2f(350,-500),shotDirection.Down,"Arrow",new Vector2f(0.5f,0.5f),false,ProjectileCollisionType.RemoveOnCollision,PlayerArray));
        }
        // Creating Objects
        GameObject[] GameObjectArray = [_gameObjects["Player1"],_gameObjects["Player2"], _gameObjects["Sword_Red"], _gameObjects["Sword_Blue"]];
        // The blue-side lever sits at (160, 320), since 224 + 32 * 3 = 320.
        _gameObjects.Add("Temple_Trap1_Blue",
            new Object("ArrowTrapTrigger", "Lever", true, new Vector2f(0.15f, 0.15f), new Vector2f(160, 224 + 32 * 3),
                GameObjectArray, new Action<int>((index) =>
                {
                    // Five spawn points 32 px apart along y = 32 over the left part of the map.
                    Vector2f[] ArrowSpawn = [new Vector2f(32, 32), new Vector2f(64, 32), new Vector2f(96, 32), new Vector2f(128, 32), new Vector2f(160, 32)];
                    int SpawnCounter = 0;
                    // Scans the pool in key order and reuses the first inactive arrows. If fewer
                    // than five are free, fewer arrows fire, and arrows already in flight are left
                    // alone.
                    for (int i = 0; i < 30; i++)
                    {
                        Projectile tempProjectile = _gameObjects["Arrow" + i] as Projectile;
                        if (tempProjectile != null)
                        {
                            // Tested before the inactive check, so the scan stops as soon as all
                            // five spawn points are filled.
                            if (SpawnCounter == ArrowSpawn.Length)
                                break;
                            if (!tempProjectile.IsActive)
                            {
                                // Position and downward direction are set before the arrow is
                                // marked active.
                                tempProjectile.SpawnExistingProjectile(ArrowSpawn[SpawnCounter],shotDirection.Down);
                                tempProjectile.SetActive(true);
                                SpawnCounter++;

                            }
                        }
                    }
                })));
        // Mirror of the blue-side lever: it sits at x 748.8 and fires into the columns x 768 to
        // 896.
        _gameObjects.Add("Temple_Trap1_Red",
            new Object("ArrowTrapTrigger", "Lever", true, new Vector2f(0.15f, 0.15f), new Vector2f(748.8f, 224+32*3),
                GameObjectArray, new Action<int>((index) =>
                {
                    // Five spawn points along y = 32, from x 768 to x 896, 32 px apart.
                    Vector2f[] ArrowSpawn = [new Vector2f(768, 32), new Vector2f(800, 32), new Vector2f(832, 32), new Vector2f(864, 32), new Vector2f(896, 32)];
                    int SpawnCounter = 0;
                    for (int i = 0; i < 30; i++)
                    {
                        Projectile tempProjectile = _gameObjects["Arrow" + i] as Projectile;
                        if (tempProjectile != null)
                        {
                            if (SpawnCounter == ArrowSpawn.Length)
                                break;
                            if (!tempProjectile.IsActive)
                            {
                                tempProjectile.SpawnExistingProjectile(ArrowSpawn[SpawnCounter],shotDirection.Down);
                                tempProjectile.SetActive(true);
                                SpawnCounter++;
                            }
                        }
                    }
                })));
        // Lists only Player1, so only the red player can fire it; it steps the index down by one,
        // toward the red podium at -1.
        _gameObjects.Add("ExitTrigger_Red",
            new Object("ExitTrigger_Red", true, new Vector2f(-32, 0), new Vector2f(32, 640),
                [_gameObjects["Player1"]], new Action<int>((index) => { TransitionStage(-1); } )));
        // Lists only Player2 and steps the index up by one, toward the podium at 7.
        _gameObjects.Add("ExitTrigger_Blue",
            new Object("ExitTrigger_Blue", true, new Vector2f(640 + 320, 0), new Vector2f(32, 640),
                [_gameObjects["Player2"]], new Action<int>((index) => { TransitionStage(1); } )));
        // Creating collisionhandler
        _collisionHandler = new CollisionHandler(ref _gameObjects);
        // Applying spawn position
        RespawnPlayers();
        // Referencing window via static class
        Inputmanager.Initialize(window);
        // Initializing every game object
        foreach (KeyValuePair<String, GameObject> gameObject in _gameObjects)
        {
            // Hud builds its shapes here and needs the Silkscreen font, so the asset loads above
            // must come first.
            gameObject.Value.Initialize();
        }
        // The view covers x 0 to 960 and y 0 to 640, centred at (480, 320), and is scaled to fill
        // the 1400 by 1000 window.
        View view = new View(new Vector2f(320 + 160, 320), new Vector2f(320 + 320 + 320, 320 + 320));
        window.SetView(view);
        #region Camera Bounds
        // Top = 320 - 640 / 2 + 16 = 16, and Left = 480 - 960 / 2 + 32 = 32.
        _mapBoundaries.Add("Top", view.Center.Y - view.Size.Y / 2 + 16);
        _mapBoundaries.Add("Left", view.Center.X - view.Size.X / 2 + 32);
        // Bottom and Right use the size alone, which is the far edge only because the view starts
        // at 0: 640 - 16 = 624 and 960 - 16 = 944.
        _mapBoundaries.Add("Bottom",(view.Size.Y - 16));
        _mapBoundaries.Add("Right",(view.Size.X - 16));
        #endregion
    }

    private void Update(float deltaTime)
    {
        // Accumulates even on frames that are skipped below. The order of what follows matters:
        // bounds are enforced before objects move, deaths are checked after, and collisions are
        // handled last.
        gameTime += deltaTime;
        // A skipped frame also skips input and collision handling; the frame is still drawn.
        if (deltaTime > _lagFrameCutoff)
            return;
        // Check Constraints of screen
        EnforceConstraints();
        // Update Each object
        foreach (KeyValuePair<String, GameObject> gameObject in _gameObjects)
        {
            // Every object is updated, including ones whose IsActive is false; each object's own
            // Update handles that flag.
            gameObject.Value.Update(deltaTime);
        }
        // Check playerDeath
        CheckPlayerStatus();
        // Query for Input - Input manager
        Inputmanager.Update(deltaTime);
        // Check for collisions
        _collisionHandler.Update(deltaTime);
    }

    private void Draw()
    {
        window.Clear(Color.Black);
        // While a transition is in progress, the window is still cleared and displayed but nothing
        // is drawn.
        if (!_stagetransition)
        {
            foreach (KeyValuePair<String, GameObject> gameObject in _gameObjects)
            {
                gameObject.Value.Draw(window);
            }
        }
        window.Display();
    }

    private void HandleEvents()
    {
        // Fires the Closed event into OnWindowClose, which closes the window and ends the loop in
        // Run.
        window.DispatchEvents();
    }

    public void TransitionStage(int IndexChange)
    {
        _stagetransition = true;
        // For example, the red exit taken at stage 0 gives 0 + (-1) = -1, the red podium.
        currentTilemapIndex += IndexChange;
        foreach (KeyValuePair<String, GameObject> gameObject in _gameObjects)
        {
            #region TileMap change
            // Every tile map is told the new index, whatever index it was built with.
            if (gameObject.Value is TileMap)
            {
                ((TileMap)gameObject.Value).SetCurrentIndex(currentTilemapIndex);
                // On reaching a podium, every level's traps are switched off. The inner loop walks
                // LevelName_Trap1, Trap2 and so on until no Blue key exists, so maps with no traps
                // do nothing here.
                if (currentTilemapIndex == -1 || currentTilemapIndex == 7)
                {
                    for (int i = 1; _gameObjects.ContainsKey(((TileMap)gameObject.Value).LevelName + "_Trap" + i + "_Blue"); i++)
                    {
                        _gameObjects[((TileMap)gameObject.Value).LevelName + "_Trap" + i + "_Blue"].SetActive(false);
                        _gameObjects[((TileMap)gameObject.Value).LevelName + "_Trap" + i + "_Red"].SetActive(false);
                    }
                }
                // The map whose own index is the new one switches its level's traps back on, so
                // traps return when moving between temple stages.
                if (currentTilemapIndex == ((TileMap)gameObject.Value).TilemapIndex)
                {
                    for (int i = 1; _gameObjects.ContainsKey(((TileMap)gameObject.Value).LevelName + "_Trap" + i + "_Blue"); i++)
                    {
                        _gameObjects[((TileMap)gameObject.Value).LevelName + "_Trap" + i + "_Blue"].SetActive(true);
                        _gameObjects[((TileMap)gameObject.Value).LevelName + "_Trap" + i + "_Red"].SetActive(true);
                    }
                }

            }

            #endregion
            #region Projectile reset
            // Every projectile, swords and arrows alike, is cleared on any stage change.
            if (gameObject.Value is Projectile)
            {
                gameObject.Value.SetActive(false);
            }
            #endregion
        }
        #region End of Game checker
        // Within stages 0 to 6, the HUD index must be set before UpdateStagesUI redraws the bars,
        // and then both players respawn.
        if (currentTilemapIndex != 7 && currentTilemapIndex != -1)
        {
            ((Hud)_gameObjects["HUD"]).SetCurrentIndex(currentTilemapIndex);
            ((Hud)_gameObjects["HUD"]).UpdateStagesUI();
            RespawnPlayers();
        }
        else
        {
            ((Hud)_gameObjects["HUD"]).TriggerVictory(currentTilemapIndex);
            // The game is over, so neither exit leads on from the podium.
            _gameObjects["ExitTrigger_Red"].SetActive(false);
            _gameObjects["ExitTrigger_Blue"].SetActive(false);
        }
        #endregion
        // Cleared before returning.
        _stagetransition = false;
    }

    /// <summary>
    /// Revives both players, resets their state and gives each their sword back. It positions them
    /// at the spawns of the map matching currentTilemapIndex and deactivates every projectile.
    /// </summary>
    public void RespawnPlayers()
    {
        ((Player)_gameObjects["Player1"]).IsDead = false;
        ((Player)_gameObjects["Player2"]).IsDead = false;
        ((Player)_gameObjects["Player1"]).currentAnimation = AnimationList.IdleSword;
        ((Player)_gameObjects["Player2"]).currentAnimation = AnimationList.IdleSword;
        ((Player)_gameObjects["Player1"]).ResetPlayerBools();
        ((Player)_gameObjects["Player2"]).ResetPlayerBools();
        ((Player)_gameObjects["Player1"]).HasSword = true;
        ((Player)_gameObjects["Player2"]).HasSword = true;
        // One pass handles both positioning and projectile reset.
        foreach (KeyValuePair<String, GameObject> gameObject in _gameObjects)
        {
            TileMap TempTileMap = gameObject.Value as TileMap;
            if (TempTileMap != null)
            {
                if (TempTileMap.TilemapIndex == currentTilemapIndex)
                {
                    // LevelName + "_Red" or "_Blue" must be one of the four keys added in
                    // Initialize, or the lookup throws KeyNotFoundException.
                    _gameObjects["Player1"].Sprite.Position = _spawnPositions[TempTileMap.LevelName + "_Red"];
                    _gameObjects["Player2"].Sprite.Position = _spawnPositions[TempTileMap.LevelName + "_Blue"];
                }
            }

            if (gameObject.Value is Projectile)
            {
                gameObject.Value.SetActive(false);
            }
        }
    }

    private void CheckPlayerStatus()
    {
        // Respawns only when both players are dead; while just one is down, play continues.
        if (((Player)_gameObjects["Player2"]).IsDead && ((Player)_gameObjects["Player1"]).IsDead)
        {
            RespawnPlayers();
        }
    }
    /// <summary>
    /// Keeps players inside the bounds and deactivates projectiles that leave them. Each object is
    /// tested by casting it to Player and to Projectile in turn.
    /// </summary>
    private void EnforceConstraints()
    {
        foreach (KeyValuePair<String, GameObject> gameObject in _gameObjects)
        {
            Player TempPlayer = gameObject.Value as Player;
            if (TempPlayer != null)
            {
                // X Axis edge enforcer
                bool blueHasMomentum = TempPlayer.PlayerColor == "Blue" && ((Hud)_gameObjects["HUD"])._momentumHolder == "Blue";
                // Only the current momentum holder may pass its own exit side: blue on the right
                // and red on the left, matching the exit trigger positions. For example, a blue
                // holder at x 940 moving by 6 reaches 946 ≥ 944 and is not clamped.
                bool redHasMomentum = TempPlayer.PlayerColor == "Red" && ((Hud)_gameObjects["HUD"])._momentumHolder == "Red"; 
                    // Tests the position predicted by adding one step of velocity, and snaps to
                    // the edge. X velocity is left as is.
                    if (TempPlayer.Sprite.Position.X + TempPlayer.PlayerRigidbody.ObjectVelocity.X >= _mapBoundaries["Right"] && !blueHasMomentum)
                {
                    TempPlayer.Sprite.Position = new Vector2f(_mapBoundaries["Right"],
                        TempPlayer.Sprite.Position.Y);
                }

                if (TempPlayer.Sprite.Position.X + TempPlayer.PlayerRigidbody.ObjectVelocity.X <=
                    _mapBoundaries["Left"] && !redHasMomentum)
                {
                    TempPlayer.Sprite.Position = new Vector2f(_mapBoundaries["Left"],
                        TempPlayer.Sprite.Position.Y);
                }

                // Y Axis edge enforcer
                if (TempPlayer.Sprite.Position.Y + TempPlayer.PlayerRigidbody.ObjectVelocity.Y <= _mapBoundaries["Top"])
                {
                    // Only the top edge stops vertical motion, by zeroing Y velocity; players get
                    // no bottom clamp here.
                    TempPlayer.Sprite.Position = new Vector2f(TempPlayer.Sprite.Position.X, _mapBoundaries["Top"]);
                    TempPlayer.PlayerRigidbody.ObjectVelocity.Y = 0;
                }
            }

            // A projectile beyond any of the four edges, for example y ≥ 624 at the bottom, is
            // switched off and not moved.
            Projectile TempProjectile = gameObject.Value as Projectile;
            if (TempProjectile != null)
            {
                // X Axis edge enforcer
                if (TempProjectile.Sprite.Position.X >= _mapBoundaries["Right"])
                {
                    TempProjectile.SetActive(false);
                }

                if (TempProjectile.Sprite.Position.X <= _mapBoundaries["Left"])
                {
                    TempProjectile.SetActive(false);
                }

                // Y Axis edge enforcer
                if (TempProjectile.Sprite.Position.Y <= _mapBoundaries["Top"])
                {
                    TempProjectile.SetActive(false);
                }

                if (TempProjectile.Sprite.Position.Y >= _mapBoundaries["Bottom"])
                {
                    TempProjectile.SetActive(false);
                }
            }
        }
    }
}
