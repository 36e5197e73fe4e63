/*
 * A keyboard-driven fighter built on a sprite sheet, a rigidbody, a body collider and an attack
 * collider aimed at the other player. Each Update first reads the key set, sets velocity and picks
 * currentAnimation. It then advances the animation frame, and the frame drives both the
 * end-of-animation reset through ResetPlayerBools and a one-shot callback scheduled with
 * DoAtFrameX. The flags _moveBlock and _fullAnimationComplete lock out movement and the looping
 * animations until a one-shot animation reaches its last frame. Initialize needs the opposing
 * Player1 or Player2 entry already in Game._gameObjects. The HUD and Sword_ entries are looked up
 * only when callbacks run.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;
using SFML.System;
using SFML.Window;

internal class Player : GameObject
{
    /// <summary>
    /// Holds a single pending callback, so a second call before the first fires replaces it. Update
    /// fires it when CurrentFrame equals FrameNumber and then clears the flag. A FrameNumber beyond
    /// the current animation's last frame is never reached.
    /// </summary>
    private void DoAtFrameX(Delegate Function, int FrameNumber)
    {
        _doAtFrameX = true;
        _FrameNumber = FrameNumber;
        _atFrameX = Function;
    }
    /// <summary>
    /// Its trigger is checked only on updates where _isAttacking is true, because Update calls its
    /// Update only then.
    /// </summary>
    private Collider _attackCollider;
    private Dictionary<KeyBinds, Keyboard.Key> _keySet;

    public Rigidbody PlayerRigidbody;

    private InputManager Inputmanager = InputManager.Instance;
    private AssetManager Assetmanager = AssetManager.Instance;

    public bool IsBottom = false;
    public bool HasSword = true;
    bool _moveBlock = false;
    bool _isAttacking = false;
    public bool IsBlocking = false;
    private Delegate? _atFrameX;
    private bool _doAtFrameX = false;
    public bool CanJump = true;
    public string PlayerColor;
    public bool IsDead = false;
    /// <summary>
    /// The sheet has 45 columns and 17 rows. The row is (int)currentAnimation and the column is the
    /// frame, so one cell is the texture size divided by these counts.
    /// </summary>
    private const int PLAYER_TILING_X = 45, PLAYER_TILING_Y = 17;
    private int _playerSpeed = 2;
    int _FrameNumber = 0;
    public AnimationList currentAnimation = AnimationList.Idle;

    /// <summary>
    /// False while a one-shot animation (jump, block, throw, attack, death) plays. Running and idle
    /// replace currentAnimation only when this is true.
    /// </summary>
    bool _fullAnimationComplete = true;
    /// <summary>
    /// Filled in Initialize; indexing an animation missing here throws KeyNotFoundException.
    /// </summary>
    private Dictionary<AnimationList, int> animationFrameCounts = new();

    /// <summary>
    /// Counted in frames. Example: speed 30 with deltaTime 0.1 advances 3 frames per update.
    /// </summary>
    float _animationTime = 0;
    float _animationSpeed = 30;

    Delegate ThrowSword;

    public Player(string DictEntry, Dictionary<KeyBinds, Keyboard.Key> keySet, string playerColor)
    {
        Texture texturefile = Assetmanager.Textures[DictEntry];

        Sprite = new Sprite(texturefile);

        // Starts on the top-left cell, sized to one frame.
        Sprite.TextureRect = new IntRect(0, 0, (int)(texturefile.Size.X / PLAYER_TILING_X), (int)(texturefile.Size.Y / PLAYER_TILING_Y));

        _keySet = keySet;

        PlayerColor = playerColor;
    }

    public override void Initialize()
    {
        // Each count must stay at most 45, the number of columns in the sheet.
        animationFrameCounts[AnimationList.Idle] = 40;
        animationFrameCounts[AnimationList.Jumping] = 40;
        animationFrameCounts[AnimationList.Running] = 29;
        animationFrameCounts[AnimationList.Falling] = 12;
        animationFrameCounts[AnimationList.Dying] = 44;
        animationFrameCounts[AnimationList.Victory] = 31;
        animationFrameCounts[AnimationList.Punching] = 21;

        animationFrameCounts[AnimationList.IdleSword] = 40;
        animationFrameCounts[AnimationList.JumpingSword] = 40;
        animationFrameCounts[AnimationList.RunningSword] = 29;
        animationFrameCounts[AnimationList.FallingSword] = 11;
        animationFrameCounts[AnimationList.DyingSword] = 44;
        animationFrameCounts[AnimationList.VictorySword] = 31;
        animationFrameCounts[AnimationList.ThrowingSword] = 19;
        animationFrameCounts[AnimationList.CleaveAttack] = 20;
        animationFrameCounts[AnimationList.ThrustAttack] = 15;
        animationFrameCounts[AnimationList.Blocking] = 20;

        // https://www.sfml-dev.org/tutorials/2.5/graphics-transform.php
        // Set the origin of the sprite to its center.
        Sprite.Origin = new Vector2f(Sprite.GetGlobalBounds().Width / 2, Sprite.GetGlobalBounds().Height / 2);
        // The origin was computed before scaling, so it sits at the centre of the unscaled frame.
        // A negative X scale then mirrors the sprite around that centre, which is how facing left
        // is drawn.
        Sprite.Scale = new Vector2f(0.2f, 0.2f);

        PlayerRigidbody = new Rigidbody(ref Sprite, true);

        // The body collider has a fixed 25x35 size, independent of the sprite size.
        Collider = new Collider(new FloatRect(Sprite.Position, new Vector2f(25, 35)));

        // The hit box is a third of the scaled frame. "Red" targets Player2 and any other colour
        // targets Player1. The callback ignores its index and looks the opponent up again by name.
        _attackCollider = new Collider(new FloatRect(0, 0, Sprite.GetGlobalBounds().Width / 3, Sprite.GetGlobalBounds().Height / 3), PlayerColor == "Red" ? new GameObject[] { Game._gameObjects["Player2"] } : new GameObject[] { Game._gameObjects["Player1"] },
        TriggerCondition.OnTriggerStay, (int index) =>
        {
            // IF ATTACK HITS AND TARGET ISNT BLOCKING KILL TARGET
            Player? otherPlayer = Game._gameObjects[PlayerColor == "Red" ? "Player2" : "Player1"] as Player;
            if (otherPlayer != null)
            {
                if (!otherPlayer.IsBlocking && !otherPlayer.IsDead)
                {
                    otherPlayer.IsDead = true;
                }

                // Scale.X/|Scale.X| is +1 when facing right and -1 when facing left. A blocked
                // attacker is pushed back at -3 or +3. The HUD momentum updates on every hit,
                // blocked or not.
                if (otherPlayer.IsBlocking)
                {
                    // Give looser a force
                    PlayerRigidbody.ObjectVelocity.X = Sprite.Scale.X / System.Math.Abs(Sprite.Scale.X) * -3;
                }
                ((Hud)Game._gameObjects["HUD"]).UpdateMomentum();

            }
        });

        // Spawns the pooled Sword_<colour> projectile half a sprite width ahead in the facing
        // direction and a quarter height above centre, then activates it.
        ThrowSword = () =>
        {
            if (Sprite.Scale.X > 0)
            {
                ((Projectile)Game._gameObjects["Sword_" + PlayerColor]).SpawnExistingProjectile(new Vector2f(Sprite.Position.X + Sprite.GetGlobalBounds().Width / 2, Sprite.Position.Y - Sprite.GetGlobalBounds().Height / 4), shotDirection.Right);
            }
            else
            {
                ((Projectile)Game._gameObjects["Sword_" + PlayerColor]).SpawnExistingProjectile(new Vector2f(Sprite.Position.X - Sprite.GetGlobalBounds().Width / 2, Sprite.Position.Y - Sprite.GetGlobalBounds().Height / 4), shotDirection.Left);
            }
            Game._gameObjects["Sword_" + PlayerColor].SetActive(true);
        };
    }

    public override void Update(float deltaTime)
    {
        _animationTime += deltaTime * _animationSpeed;

        // Update colliders
        Collider.UpdateColliderposition(Sprite.Position);
        // The hit box is offset by one body-collider width in the facing direction. Example: width
        // 25 facing left gives an X of Position.X - 25.
        _attackCollider.UpdateColliderposition(new Vector2f(Sprite.Position.X + Sprite.Scale.X / System.Math.Abs(Sprite.Scale.X) * Collider.ColliderArea.Width, Sprite.Position.Y));

        if (!IsDead)
        {
            // MOVE UP
            if (Inputmanager.GetKeyDown(_keySet[KeyBinds.Up]) && !_moveBlock && CanJump)
            {
                // This sets Y velocity to 2 * 2.5 = -5, where negative is up. The jump animation
                // starts at frame 10, and CanJump stays false until something else sets it.
                PlayerRigidbody.ObjectVelocity.Y = -_playerSpeed * 2.5f;
                _animationTime = 10;
                if (HasSword)
                {
                    currentAnimation = AnimationList.JumpingSword;
                    _fullAnimationComplete = false;

                }
                else
                {
                    currentAnimation = AnimationList.Jumping;
                    _fullAnimationComplete = false;

                }
                CanJump = false;
            }

            // MOVE LEFT
            if (Inputmanager.GetKeyPressed(_keySet[KeyBinds.Left]) && !_moveBlock)
            {
                // The negative scale flips the sprite to face left. The running animation starts
                // only if no one-shot animation is playing.
                PlayerRigidbody.ObjectVelocity.X = -_playerSpeed;
                Sprite.Scale = new Vector2f(-0.2f, 0.2f);
                if (HasSword && _fullAnimationComplete)
                {
                    currentAnimation = AnimationList.RunningSword;

                }
                if (!HasSword && _fullAnimationComplete)
                {
                    currentAnimation = AnimationList.Running;

                }
            }

            // Blocking works only with a sword. It freezes horizontal movement and slows the
            // animation to 20, until ResetPlayerBools runs at the block's last frame.
            if (Inputmanager.GetKeyPressed(_keySet[KeyBinds.Block]))
            {
                if (HasSword)
                {
                    // A new block plays from its first frame; a held one runs on.
                    if (!IsBlocking)
                        _animationTime = 0;
                    currentAnimation = AnimationList.Blocking;
                    _animationSpeed = 20;
                    PlayerRigidbody.ObjectVelocity.X = 0;
                    _moveBlock = true;
                    IsBlocking = true;
                    _fullAnimationComplete = false;
                }
            }

            // MOVE RIGHT
            if (Inputmanager.GetKeyPressed(_keySet[KeyBinds.Right]) && !_moveBlock)
            {
                PlayerRigidbody.ObjectVelocity.X = _playerSpeed;
                Sprite.Scale = new Vector2f(0.2f, 0.2f);
                if (HasSword && _fullAnimationComplete)
                {
                    currentAnimation = AnimationList.RunningSword;

                }
                if (!HasSword && _fullAnimationComplete)
                {
                    currentAnimation = AnimationList.Running;
                }
            }

            // THROW SWORD
            if (Inputmanager.GetKeyDown(_keySet[KeyBinds.Throw]) && HasSword)
            {
                // HasSword clears at once, but the sword spawns only at frame 9 of the 19-frame
                // throw.
                PlayerRigidbody.ObjectVelocity.X = 0;
                currentAnimation = AnimationList.ThrowingSword;
                HasSword = false;
                _fullAnimationComplete = false;
                _moveBlock = true;
                _animationTime = 0;
                DoAtFrameX(ThrowSword, 9);
            }

            // PERFORM THRUST ATTACK
            if (Inputmanager.GetKeyDown(_keySet[KeyBinds.Thrust]) && !_moveBlock)
            {
                // The thrust gives a small lunge of 1 unit in the facing direction.
                if (Sprite.Scale.X > 0)
                {
                    PlayerRigidbody.ObjectVelocity.X = 1;
                }
                else
                {
                    PlayerRigidbody.ObjectVelocity.X = -1;
                }
                if (HasSword)
                    currentAnimation = AnimationList.ThrustAttack;
                else
                    currentAnimation = AnimationList.Punching;

                _isAttacking = true;
                _fullAnimationComplete = false;
                _moveBlock = true;
                _animationTime = 0;
                DoAtFrameX(() =>
                {
                    _isAttacking = true;
                }, 9);
            }

            // PERFORM CLEAVE ATTACK
            if (Inputmanager.GetKeyDown(_keySet[KeyBinds.Cleave]) && !_moveBlock)
            {
                // Here _isAttacking becomes true only at frame 11 of the 20-frame cleave, so the
                // hit box is checked from then until the reset.
                PlayerRigidbody.ObjectVelocity.X = 0;
                if (HasSword)
                    currentAnimation = AnimationList.CleaveAttack;
                else
                    currentAnimation = AnimationList.Punching;

                _animationTime = 0;
                _fullAnimationComplete = false;
                _moveBlock = true;
                DoAtFrameX(() =>
                {
                    _isAttacking = true;
                }, 11);

            }

            // With neither direction held, the player stops unless locked, and falls back to the
            // idle animation matching HasSword.
            if (!Inputmanager.GetKeyPressed(_keySet[KeyBinds.Left]) && !Inputmanager.GetKeyPressed(_keySet[KeyBinds.Right]))
            {

                if (!_moveBlock)
                    PlayerRigidbody.ObjectVelocity.X = 0;
                if (HasSword && _fullAnimationComplete)
                {
                    currentAnimation = AnimationList.IdleSword;

                }
                else if (!HasSword && _fullAnimationComplete)
                {
                    currentAnimation = AnimationList.Idle;
                }
            }
        }
        else
        {
            // The death animation overrides all input every update, whichever animation was
            // playing.
            if (HasSword)
            {
                currentAnimation = AnimationList.DyingSword;
            }
            else
            {
                currentAnimation = AnimationList.Dying;
            }
            _moveBlock = true; // Prevent player breaking death animation
            _fullAnimationComplete = false;
            PlayerRigidbody.ObjectVelocity.X = 0;
        }
        // Example: _animationTime 52.4 in Idle (40 frames) gives frame 12.
        int CurrentFrame = (int)(_animationTime % animationFrameCounts[currentAnimation]);

        // Calculate the sub-rectangle for the current frame.
        int left = CurrentFrame * Sprite.TextureRect.Width;
        // The row index equals the enum value, so AnimationList's order must match the rows of the
        // sheet.
        int top = (int)currentAnimation * Sprite.TextureRect.Height;

        // Set the sprite's texture rectangle to the current frame.
        Sprite.TextureRect = new IntRect(left, top, Sprite.TextureRect.Width, Sprite.TextureRect.Height);

        // COLLIDER ON ATTACK
        if (_isAttacking)
        {
            _attackCollider.Update(deltaTime);
        }

        // This will only run once when animationtime reaches last frame
        if (CurrentFrame == animationFrameCounts[currentAnimation] - 1 && !_fullAnimationComplete)
        {
            // While alive, reaching the last frame ends the one-shot state. While dead, time is
            // set back one frame, so with Dying (44) it returns to 42 on each update that reaches
            // 43, holding the final pose.
            if (!IsDead)
            {
                ResetPlayerBools();
            }
            else// You are dead so keep the animation at the last frame
            {
                _animationTime = animationFrameCounts[currentAnimation] - 2;
            }
        }

        // Call Function @ Frame X
        if (_doAtFrameX && CurrentFrame == _FrameNumber)
        {
            // The callback fires once; its flag is cleared at once so later updates at the same
            // frame skip it.
            _atFrameX.DynamicInvoke();
            _doAtFrameX = false;
        }

        // Physics runs last, using the velocity chosen by input this update.
        PlayerRigidbody.Update(deltaTime);
    }

    public override void Draw(RenderWindow window)
    {
        window.Draw(Sprite);
    }

    /// <summary>
    /// Ends any one-shot state: it unlocks movement, stops attack checks, drops the block and
    /// restores the animation speed to 30.
    /// </summary>
    public void ResetPlayerBools()
    {
        _fullAnimationComplete = true;
        _moveBlock = false;
        _isAttacking = false;
        IsBlocking = false;
        _animationSpeed = 30;
    }

}
