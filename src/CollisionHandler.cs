/*
 * Resolves the two players against tile maps and drives trigger colliders once per frame. Update
 * walks the shared object dictionary. For each tile map entry it pushes both players out of that
 * map's overlapping tiles, then updates the entry's trigger collider. It uses GenerateManifold for
 * overlap depth and centre direction, and GetDirection to pick which side was hit. Players and
 * projectiles get no tile resolution of their own here. The dictionary is the caller's own
 * instance, so changes its owner makes are seen here.
 */
using System.Collections.Generic;
using System.Drawing;
using SFML.System;

internal class CollisionHandler
{
    Dictionary<string, GameObject> _gameObjects;
    /// <summary>
    /// Scratch position reused between tiles; it is reloaded from the player's sprite at the start
    /// of each tile check.
    /// </summary>
    Vector2f _positionCorrection = new Vector2f();

    public CollisionHandler(ref Dictionary<string, GameObject> Gameobjects) {
        _gameObjects = Gameobjects;
    } 
    
    public void Update(float deltaTime) {
        CheckCollisions(deltaTime);
    }

    void CheckCollisions(float deltaTime) {
        foreach (KeyValuePair<string, GameObject> item in _gameObjects) {
            switch (item.Value) {
                case Player:    
                    break;
                case TileMap tileMap:
                    // The dictionary must hold Player objects under "Player1" and "Player2"
                    // whenever a TileMap is present, or these lookups throw.
                    CheckPlayerCollision((Player)_gameObjects["Player1"],  tileMap);
                    CheckPlayerCollision((Player)_gameObjects["Player2"], tileMap);
                    break;
                case Projectile projectile:
                    break;
                default:
                    break;
            }
            
            // Trigger colliders are updated after tile resolution for the same entry, so enter,
            // exit and stay checks see positions corrected this frame when they follow the map.
            // Inactive objects, such as parked projectiles and podium traps, trigger nothing.
            if (item.Value.Collider != null && item.Value.IsActive)
                item.Value.Collider.Update(deltaTime);
        }
    }

    void CheckPlayerCollision(Player player, TileMap tilemap) {
        // Every tile is checked against the player in turn. Each correction moves the sprite
        // immediately, and the next tile's correction starts from that moved position. All tiles
        // are skipped when the map's CurrentTileMapIndex differs from its TilemapIndex.
        foreach (Tile tile in tilemap?.Tiles) {
            if(tile == null) continue;
            if(tilemap.CurrentTileMapIndex != tilemap.TilemapIndex) continue;
            _positionCorrection = player.Sprite.Position;
            // The manifold and direction are computed for every tile, but only acted on when the
            // rectangles actually intersect.
            Manifold m = GenerateManifold(player.Collider.ColliderArea, tile._tileCollider.ColliderArea);
            Direction direction = GetDirection(m, player);
            switch (tile._collisionType) {
                case CollisionType.Wall:
                    if (tile._tileCollider.ColliderArea.Intersects(player.Collider.ColliderArea)) {
                        // Top means the player is above the tile. The sprite is lifted by one
                        // frame of vertical velocity and, when still falling (positive Y is
                        // downward in SFML), lifted by it again before the velocity is cleared:
                        // with velocity Y 3, the sprite rises 6.
                        if (direction == Direction.Top) {
                            player.CanJump = true;
                            _positionCorrection.Y -= player.PlayerRigidbody.ObjectVelocity.Y;
                            player.Sprite.Position = _positionCorrection;
                            _positionCorrection = player.Sprite.Position;
                            
                            if (player.PlayerRigidbody.ObjectVelocity.Y > 0) {
                                _positionCorrection.Y -= player.PlayerRigidbody.ObjectVelocity.Y;
                                player.Sprite.Position = _positionCorrection;
                            }

                            player.PlayerRigidbody.ObjectVelocity.Y = 0f;
                        } else if (direction == Direction.Bottom) {
                            _positionCorrection.Y = player.Sprite.TextureRect.Height;
                            // Below the tile the player is pushed by twice the normal's Y
                            // component, and vertical motion stops.
                            player.Sprite.Position +=  new Vector2f(0, m._normal.Y*2);
                            player.PlayerRigidbody.ObjectVelocity.Y = 0f;
                        } else if (direction == Direction.Left) {
                            // Side hits only push horizontally by twice the normal's X, which
                            // points from the tile centre towards the player, so the player moves
                            // away from the tile; velocity is left as is.
                            player.Sprite.Position += new Vector2f( m._normal.X * 2, 0);
                        }else if (direction == Direction.Right) {
                            _positionCorrection.Y = (tile.tileSprite.GetGlobalBounds().Top + tile.tileSprite.GetGlobalBounds().Height) +  player.Collider.ColliderArea.Height / 2;
                            player.Sprite.Position += new Vector2f( m._normal.X * 2, 0);
                            
                        }  
                    }
                    break;
                case CollisionType.Platform:
                    if (tile._tileCollider.ColliderArea.Intersects(player.Collider.ColliderArea)) {
                        // Landing on a platform lifts the sprite by the vertical overlap depth,
                        // then by the velocity if still falling. It keeps 40% of the vertical
                        // velocity instead of clearing it.
                        if (direction == Direction.Top) {
                            player.CanJump = true;
                            _positionCorrection.Y -= m._depth.Y;
                            player.Sprite.Position = _positionCorrection;
                            _positionCorrection = player.Sprite.Position;
                            
                            if (player.PlayerRigidbody.ObjectVelocity.Y > 0) {
                                _positionCorrection.Y -= player.PlayerRigidbody.ObjectVelocity.Y;
                                player.Sprite.Position = _positionCorrection;
                            }

                            player.PlayerRigidbody.ObjectVelocity.Y *= 0.4f;
                        } else if (direction == Direction.Bottom && m._depth.X < 0.2) {
                            player.IsBottom = true;
                            player.Sprite.Position = new Vector2f(player.Sprite.Position.X,
                                tile._tileCollider.ColliderArea.Top - player.Sprite.GetGlobalBounds().Height / 3);
                        } else if (direction == Direction.Left && !player.IsBottom) {
                            _positionCorrection.Y = (tile.tileSprite.GetGlobalBounds().Top + tile.tileSprite.GetGlobalBounds().Height) +  player.Collider.ColliderArea.Height / 2;
                        }else if (direction == Direction.Right && !player.IsBottom) {
                            _positionCorrection.Y = (tile.tileSprite.GetGlobalBounds().Top + tile.tileSprite.GetGlobalBounds().Height) +  player.Collider.ColliderArea.Height / 2;
                        }  
                    }
                    break;
            }
        }
    }

    public Manifold GenerateManifold(SFML.Graphics.FloatRect Collider1, SFML.Graphics.FloatRect Collider2) {
        Manifold m = new Manifold();
        // Overlap along each axis is the smaller of the two edge gaps: with Left 0 and 6, both
        // Width 10, depth.X is min(10 - 6, 16 - 0) = 4. The values are positive only while the
        // rectangles overlap on that axis.
        m._depth.X = System.Math.Min((Collider1.Left + Collider1.Width) - Collider2.Left,
            (Collider2.Left + Collider2.Width) - Collider1.Left);
        m._depth.Y = System.Math.Min((Collider1.Top + Collider1.Height) - Collider2.Top,
            (Collider2.Top + Collider2.Height) - Collider1.Top);
        // The vector runs from Collider2's centre to Collider1's centre, that is, from the tile
        // towards the player as CheckPlayerCollision calls it.
        m._normal = Utils.Normalize(new Vector2f(Collider1.Left + Collider1.Width / 2, Collider1.Top + Collider1.Height / 2) - new Vector2f(Collider2.Left + Collider2.Width / 2, Collider2.Top + Collider2.Height / 2));
        return m;
    }

    public static Direction GetDirection(Manifold m, Player player) {
        // Scaling Y by width over height evens out the angle bands for a non-square player: a 32
        // by 64 collider halves the vertical component, so more contacts fall in the side bands.
        float AspectRatio = player.Collider.ColliderArea.Width / player.Collider.ColliderArea.Height;
        m._normal.Y *= AspectRatio;
        float angle = System.MathF.Atan2(m._normal.Y, m._normal.X);
        float AngleInDegrees = angle * (180 / System.MathF.PI);
        // Atan2 gives (-180, 180], and adding 360 to zero or negative values maps it to (0, 360],
        // so a normal of (1, 0) gives 360 rather than 0.
        if (AngleInDegrees <= 0) AngleInDegrees += 360;
        

        // With Y pointing down, 90 degrees means the player is below the tile (Bottom) and 270
        // means above it (Top). 180 puts the player left of the tile and is reported as Right,
        // while 360 is reported as Left.
        if (AngleInDegrees > 40f && AngleInDegrees <= 135f) {
            return Direction.Bottom;
        }
        else if (AngleInDegrees > 135f && AngleInDegrees <= 195f) {
            return Direction.Right;
        }
        else if (AngleInDegrees > 195f && AngleInDegrees <= 330f) {
            return Direction.Top;
        }
        else if (AngleInDegrees > 330f && AngleInDegrees <= 360f) {
            return Direction.Left;
        }
        else {
            // Angles in (0, 40] also count as Left.
            return Direction.Left;

        } 
        
    }
}
