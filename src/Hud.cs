/*
 * Draws the top bar: a momentum bar coloured by whichever player holds momentum, seven stage bars
 * showing progress, and exit arrows on the holder's side. Initialize picks the first holder at
 * random and builds every shape. UpdateMomentum reassigns the holder from Player2's death state.
 * Game calls SetCurrentIndex and then UpdateStagesUI on each stage change, and calls
 * TriggerVictory at a podium, which swaps all bars for a victory text. Game reads _momentumHolder
 * to let the holder cross its own screen edge.
 */
using SFML.Graphics;
using SFML.System;

class Hud : GameObject
{
    private RectangleShape _momentumBar;
    private AssetManager Assetmanager = AssetManager.Instance;
    /// <summary>
    /// Index 0 holds "Blue Victory" and index 1 holds "Red Victory"; TriggerVictory relies on this
    /// order.
    /// </summary>
    private Text[] _victoryText = new Text[2];
    private RectangleShape[] _stageBars = new RectangleShape[7];
    public string _momentumHolder;
    /// <summary>
    /// Indices 0 to 2 are red arrows at x 32, and 3 to 5 are blue arrows at x 896; the momentum
    /// code switches these halves on and off.
    /// </summary>
    private GameObject[] _exitIndicators = new GameObject[6];

    /// <summary>
    /// Must start at 3 to match Game, since Initialize lays out the bars from it.
    /// </summary>
    private int _currentTilemapIndex = 3;

    List<Drawable> _shapes = new List<Drawable>();


    public override void Initialize()
    {
        // Seeded with the current second, so there are only 60 possible seeds; Next(0, 2) returns
        // 0 or 1.
        var rand = new Random(DateTime.Now.Second);
        // 8 * 26 = 208 px wide, which is exactly the width of the stage bar row below it.
        _momentumBar = new RectangleShape(new Vector2f(8 * 26, 16));
        _momentumBar.Position = new Vector2f(384, 2);
        _exitIndicators[0] = new Object("ExitArrowUpper_Red","ExitArrow_Red",false, new Vector2f(0.2f, 0.2f), new Vector2f(32, 64));
        _exitIndicators[1] = new Object("ExitArrowMiddle_Red", "ExitArrow_Red", false, new Vector2f(0.2f, 0.2f), new Vector2f(32, 288));
        _exitIndicators[2] = new Object("ExitArrowLower_Red", "ExitArrow_Red", false, new Vector2f(0.2f, 0.2f), new Vector2f(32, 512));
        _exitIndicators[3] = new Object("ExitArrowUpper_Blue", "ExitArrow_Blue", false, new Vector2f(0.2f, 0.2f), new Vector2f(896, 64));
        _exitIndicators[4] = new Object("ExitArrowMiddle_Blue", "ExitArrow_Blue", false, new Vector2f(0.2f, 0.2f), new Vector2f(896, 288));
        _exitIndicators[5] = new Object("ExitArrowLower_Blue", "ExitArrow_Blue", false, new Vector2f(0.2f, 0.2f), new Vector2f(896, 512));
        for (int i = 0; i < _victoryText.Length; i++)
        {
            if (i == 0)
            {
                _victoryText[i] = new Text("Blue Victory",Assetmanager.Fonts["Silkscreen"]);
                _victoryText[i].CharacterSize = 60;
                _victoryText[i].FillColor = Color.Blue;
            }
            else
            {
                _victoryText[i] = new Text("Red Victory",Assetmanager.Fonts["Silkscreen"]);
                _victoryText[i].CharacterSize = 60;
                _victoryText[i].FillColor = Color.Red;
            }

            _victoryText[i].Position = new Vector2f(230,100);
        }
        // A result of 0 gives red the first momentum; otherwise blue starts with it.
        if (rand.Next(0, 2) == 0)
        {
            _momentumBar.FillColor = Color.Red;
            _momentumHolder = "Red";

            for (int i = 0; i < _exitIndicators.Length; i++)
            {
                if (i < 3)
                {
                    _exitIndicators[i].SetActive(true);
                }
                else
                {
                    _exitIndicators[i].SetActive(false);
                }
            }
        }
        else
        {
            _momentumBar.FillColor = Color.Blue;
            _momentumHolder = "Blue";
            for (int i = 0; i < _exitIndicators.Length; i++)
            {
                if (i >= 3)
                {
                    _exitIndicators[i].SetActive(true);
                }
                else
                {
                    _exitIndicators[i].SetActive(false);
                }
            }
        }
        _shapes.Add(_momentumBar);
        bool hasCurrentTileBeenPassed = false;
        // Bars up to and including the current one sit at x = 384 + i * 28 and y = 16 + 4 = 20.
        // The current bar is 40 px wide instead of 26.
        for (int i = 0; i < _stageBars.Length; i++)
        {
            if (!hasCurrentTileBeenPassed)
            {
                _stageBars[i] = new RectangleShape(new Vector2f(26, 10));
                _stageBars[i].Position = new Vector2f(384 + i*28, _momentumBar.Size.Y + 4);
                _stageBars[i].FillColor = new Color(99,107,110);
                if (i == _currentTilemapIndex)
                {
                    _stageBars[i].Size = new Vector2f(40, 10);
                    _stageBars[i].FillColor = Color.Green;
                    hasCurrentTileBeenPassed = true;
                }
            }
            else
            {
                _stageBars[i] = new RectangleShape(new Vector2f(26, 10));
                // Bars after the current one are shifted right by 14 px to make room for the wider
                // bar. With current index 3, bar 3 spans 468 to 508 and bar 4 starts at 426 + 3 *
                // 28 = 510. The last bar ends at 592, in line with the momentum bar.
                _stageBars[i].Position = new Vector2f(426 + (i-1)*28, 4 + _momentumBar.Size.Y);
                _stageBars[i].FillColor = new Color(99, 107, 110);
            }
        }
        // The end colours are applied last, so they override green even when the current stage is
        // 0 or 6.
        _stageBars[0].FillColor = Color.Blue;
        _stageBars[6].FillColor = Color.Red;

        foreach (var shape in _stageBars)
        {
            _shapes.Add(shape);
        }
    }

    public override void Update(float deltaTime)
    {
    }

    /// <summary>
    /// Plain shapes are drawn first and the exit arrows on top of them.
    /// </summary>
    public override void Draw(RenderWindow window)
    {
        
        foreach (Drawable shape in _shapes)
        {
            window.Draw(shape);
        }
        for (int i = 0; i < _exitIndicators.Length; i++)
        {
            _exitIndicators[i].Draw(window);
        }
    }

    /// <summary>
    /// Reuses the existing bars and resets each size, because the previously current bar is still
    /// 40 px wide.
    /// </summary>
    public void UpdateStagesUI()
    {
        bool hasCurrentTileBeenPassed = false;
        for (int i = 0; i < _stageBars.Length; i++)
        {
             if (!hasCurrentTileBeenPassed)
            {
                _stageBars[i].Size = new Vector2f(26, 10);
                _stageBars[i].Position = new Vector2f(384 + i * 28, _momentumBar.Size.Y + 4);
                _stageBars[i].FillColor = new Color(99,107,110);
                if (i == _currentTilemapIndex)
                {
                    _stageBars[i].Size = new Vector2f(40, 10);
                    _stageBars[i].FillColor = Color.Green;
                    hasCurrentTileBeenPassed = true;
                }
            }
            else
            {
                _stageBars[i].Size = new Vector2f(26, 10);
                _stageBars[i].Position = new Vector2f(426 + (i-1)*28, 4 + _momentumBar.Size.Y);
                _stageBars[i].FillColor = new Color(99,107,110);
            }
        }
        _stageBars[0].FillColor = Color.Blue;
        _stageBars[6].FillColor = Color.Red;
    }

    public void UpdateMomentum()
    {
        // When Player2, the blue player, is dead, red takes momentum; in every other case,
        // including when neither is dead, blue takes it.
        if (((Player)Game._gameObjects["Player2"]).IsDead)
        {
            _momentumBar.FillColor = Color.Red;
            _momentumHolder = "Red";

            for (int i = 0; i < _exitIndicators.Length; i++)
            {
                if (i < 3)
                {
                    _exitIndicators[i].SetActive(true);
                }
                else
                {
                    _exitIndicators[i].SetActive(false);
                }
            }
        }
        else
        {
            _momentumBar.FillColor = Color.Blue;
            _momentumHolder = "Blue";
            for (int i = 0; i < _exitIndicators.Length; i++)
            {
                if (i >= 3)
                {
                    _exitIndicators[i].SetActive(true);
                }
                else
                {
                    _exitIndicators[i].SetActive(false);
                }
            }
        }
    }

    public void SetCurrentIndex(int NewTileMapIndex)
    {
        _currentTilemapIndex = NewTileMapIndex;
    }

    public void TriggerVictory(int MapIndex)
    {
        // Walks backwards so that each removal leaves the items still to be visited in place.
        for (int i = _shapes.Count-1; i >= 0; i--)
        {
            Drawable shape = _shapes[i];
            _shapes.Remove(shape);
        }
        for (int i = 0; i < _exitIndicators.Length; i++)
        {
            _exitIndicators[i].SetActive(false);
        }

        // Index 7 shows the blue text; any other index, -1 from Game, shows the red text.
        if (MapIndex == 7)
        {
            _shapes.Add(_victoryText[0]);
        }
        else
        {
            _shapes.Add(_victoryText[1]);
        }
    }
}
