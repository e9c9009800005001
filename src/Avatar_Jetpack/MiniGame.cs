/*
 * Runs a small top-down shooter in screen space: one sprite that every connected gamepad steers,
 * plus a list of the shots it fires. Update reads all four pads, then moves and clamps the sprite,
 * spawns throttled shots, and advances and expires them. It derives the sprite's rotation from the
 * last direction only at the end. Draw renders the shots first and then the sprite on top.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Avatar_Jetpack
{
    public class MiniGame
    {
        Texture2D PlayerTexture, ShotTexture;
        Vector2 ShotOrigin;
        Vector2 Position;
        float Rotation;
        Vector2 Direction,Origin;
        float DeadZone;
        int ThrowCount = 0;
        List<Shot> Shots = new List<Shot>();

        public MiniGame(Texture2D PlayerTexture, Texture2D ShotTexture)
        {
            this.PlayerTexture = PlayerTexture;
            this.ShotTexture = ShotTexture;
            // Centre origins make the sprites rotate about their middle; integer division drops
            // half a pixel on odd sizes.
            Origin = new Vector2(PlayerTexture.Width / 2, PlayerTexture.Height / 2);
            ShotOrigin = new Vector2(ShotTexture.Width / 2, ShotTexture.Height / 2);
            Position = new Vector2(300,300);
            // Starts facing down the screen, so the first Update turns Rotation to Atan2(0, -1) =
            // π.
            Direction = new Vector2(0,1);
            DeadZone = 0.5f;
        }

        public void Update()
        {
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                // Left stick wins over right for the same pad; Y is negated because stick up is
                // positive while screen Y grows downward. A stick pushed past the dead zone moves
                // the player 3 times its direction per update, slower than its shots.
                if (GamePad.GetState(i).ThumbSticks.Left.Length() > DeadZone)
                {
                    Direction.X = GamePad.GetState(i).ThumbSticks.Left.X;
                    Direction.Y = -GamePad.GetState(i).ThumbSticks.Left.Y;
                    Position += Direction * 3;
                }
                else if (GamePad.GetState(i).ThumbSticks.Right.Length() > DeadZone)
                {
                    Direction.X = GamePad.GetState(i).ThumbSticks.Right.X;
                    Direction.Y = -GamePad.GetState(i).ThumbSticks.Right.Y;
                    Position += Direction * 3;
                }
                if (GamePad.GetState(i).Triggers.Left > 0 || GamePad.GetState(i).Triggers.Right > 0 || 
                    GamePad.GetState(i).IsButtonDown(Buttons.A) || 
                    GamePad.GetState(i).IsButtonDown(Buttons.B) ||
                    GamePad.GetState(i).IsButtonDown(Buttons.Y))
                {
                    // Because of the post-increment, a shot spawns on the 12th held check and the
                    // count restarts; the count advances once per pad per update, so two pads
                    // holding fire reach it twice as fast.
                    if (ThrowCount++ > 10)
                    {
                        // The shot copies the current values, and Rotation still holds the
                        // previous update's angle because it is recomputed only at the end of
                        // Update.
                        Shots.Add(new Shot(ref Position, ref Direction, ref Rotation));
                        ThrowCount = 0;
                    }
                }
            }
            // Keeps the sprite centre 50 pixels from the side edges and 40 from the top and bottom
            // of the 1280x720 screen.
            Position = Vector2.Clamp(Position, new Vector2(50,40), new Vector2(1230,680));
            for (int i = 0; i < Shots.Count; i++)
            {
                Shots[i].Update();
                // A shot is removed once LifeTime drops below zero, after 71 updates.
                if (Shots[i].LifeTime < 0)
                {
                    Shots.RemoveAt(i);
                }
            }
            // Atan2(X, -Y) gives 0 for straight up and π/2 for right, increasing clockwise as
            // SpriteBatch rotation does on a downward Y axis.
            Rotation = (float)Math.Atan2(Direction.X, -Direction.Y);
        }

        public void Draw(SpriteBatch sprite)
        {
            for (int i = 0; i < Shots.Count; i++)
            {
                sprite.Draw(ShotTexture, Shots[i].Position, null, Color.White, Shots[i].Rotation, ShotOrigin, 1, SpriteEffects.None, 0);
            }
            sprite.Draw(PlayerTexture, Position, null, Color.White, Rotation, Origin, 1, SpriteEffects.None, 0);
        }

        public class Shot
        {
            public Vector2 Position;
            public float Rotation;
            Vector2 Direction;
            public int LifeTime = 50;

            public Shot(ref Vector2 Pos, ref Vector2 Dir, ref float Rotation)
            {
                Position = Pos;
                Direction = Dir;
                this.Rotation = Rotation;
                // Overrides the field initializer's 50.
                LifeTime = 70;
            }

            public void Update()
            {
                // Speed is 5 times the stored direction, so a shot from a fully pushed stick moves
                // about 5 pixels per update and one from a barely pushed stick moves less.
                Position += Direction * 5;
                LifeTime--;
            }
        }
    }
}
