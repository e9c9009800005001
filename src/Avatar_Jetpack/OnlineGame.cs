/*
 * Tracks the match's players, treating Players[0] as the local player. UpdateLocalPlayer updates
 * that player and sends the game back to the intro screen when its gamer is no longer signed in.
 * When not hosting, it copies the match timers from another player, and on game over it switches
 * the local view to the champion's camera. UpdatePause handles input while paused, and the draw
 * methods render the stats table and the pause overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using JetpackWar;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    public class OnlineGame
    {
        public List<AvatarPlayer> Players = new List<AvatarPlayer>();
        public bool paused = false;

        public OnlineGame()
        {
            Players = new List<AvatarPlayer>();
        }

        #region Reset Class
        public void ResetMatch()
        {

        }
        #endregion

        #region Updates
        public void UpdateOverallGame()
        {
            MainGame.weaponManager.Update();
        }

        public void UpdatePause()
        {
            if (Game1.GameHelper.CheckInput(Buttons.A))
                Game1.LastScreen();

            if (Game1.GameHelper.CheckInput(Buttons.B))
                paused = false;
        }

        /// <summary>
        /// Players must hold at least one entry: only the first update call is guarded, and the
        /// later uses of Players[0] throw on an empty list.
        /// </summary>
        public void UpdateLocalPlayer(GameTime gameTime)
        {
            try
            {
                Players[0].Update();
            }
            catch (Exception e)
            {
                
            }

            try
            {
                // Practice games skip the sign-in check. Otherwise, a missing gamer at
                // FirstPlayerIndex, or any exception from the lookup, clears the screen stack and
                // returns to the intro screen.
                if (!Game1.GameHelper.Practice)
                {
                    if (Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex] == null)
                    {
                        Game1.GameScreenStack = new Stack<GameScreen>();
                        Game1.ChangeScreen(Game1.Introscreen);
                    }
                }
            }
            catch
            {
                Game1.GameScreenStack = new Stack<GameScreen>();
                Game1.ChangeScreen(Game1.Introscreen);
            }

            Players[0].UpdateTime(gameTime);

            // A non-host takes its game timer and time to next game from Players[1], and any
            // exception during the copy is ignored.
            if (Players.Count > 1 && !Players[0].Host)
            {
                try
                {
                    Players[0].GameTimer = Players[1].GameTimer;
                    Players[0].TimeToNextGame = Players[1].TimeToNextGame;
                }
                catch (Exception e)
                {
                }
            }


            if (Players[0].GameOver)
            {
                Players[0].UpdateGameOver();

                for (int i = 0; i < Players.Count; i++)
                {
                    if (Players[i].Champion)
                    {
                        // The champion's camera gets a fixed arc and a rotation half a turn from
                        // the local camera. It is then updated from a copy of the champion's pose
                        // that is turned 180 degrees about Y.
                        Players[i].Camera.cameraArc = -1.8888f;
                        Players[i].Camera.cameraRotation = Players[0].Camera.cameraRotation + (float)Math.PI;
                        
                        PosRoScale prs = new PosRoScale(Players[i].PRS.Position, Players[i].PRS.Rotation, 1);
                        prs.Rotation.Y = prs.Rotation.Y + (float)Math.PI;

                        Players[i].Camera.Update(prs);
                        // Copying these matrices into the local camera makes the local player
                        // render the champion's view. With several champions, the last one in the
                        // list wins.
                        Players[0].Camera.Projection = Players[i].Camera.Projection;
                        Players[0].Camera.SkyProjection = Players[i].Camera.SkyProjection;
                        Players[0].Camera.View = Players[i].Camera.View;
                        Players[0].Camera.Frustum.Matrix = Players[i].Camera.Frustum.Matrix;
                    }
                }
            }
            else if (!Players[0].Spawning)
            {
                Game1.soundManager.UpdateWalking(Players[0]);
            }

            // OnPlatform is cleared before each collision check so the previous frame's value does
            // not carry over.
            Players[0].OnPlatform = false;
            MainGame.ActiveMap.CheckPlayerCollision(Players[0]);
        }
        #endregion

        Vector2 StatsPos = new Vector2(120, 120);
        Vector2 StatsOffset = new Vector2(0, 65);
        Vector2 TextOffset = new Vector2(80, 0);
        float StatScale = .5f;
        bool ShowStatPicture = false;

        #region Draw Methods
        public void DrawStats(SpriteBatch sprite)
        {
            // Fewer than seven players use 65-pixel rows at half scale, and seven or more use
            // 22-pixel rows at 0.2 scale. For example, in the first case row 3 sits at y = 120 +
            // 65 * 3 = 315.
            if (this.Players.Count < 7)
            {
                StatsOffset = new Vector2(0, 65);
                StatScale = .5f;
            }
            else
            {
                StatsOffset = new Vector2(0, 22);
                StatScale = .2f;
            }

            sprite.Draw(GlobalModelLibrary.HTP, Vector2.Zero, Color.White);

            for (int i = 0; i < this.Players.Count; i++)
            {
                // The picture is drawn at twice the text scale. The name and kill count are drawn
                // twice, black one pixel down-right first and WhiteSmoke on top, which gives a
                // drop shadow.
                sprite.Draw(Players[i].trackerBox.gamerPicture, StatsPos + StatsOffset * i, null, Color.White, 0f,
                      Vector2.Zero, StatScale * 2f, SpriteEffects.None, 0f);
                sprite.DrawString(GlobalModelLibrary.Font, Players[i].GamerTag + "  " + Players[i].Kills.ToString(), StatsPos + StatsOffset * i + TextOffset + Vector2.One, Color.Black, 0f,
                       Vector2.Zero, StatScale, SpriteEffects.None, 0f);
                sprite.DrawString(GlobalModelLibrary.Font, Players[i].GamerTag + "  " + Players[i].Kills.ToString(), StatsPos + StatsOffset * i + TextOffset, Color.WhiteSmoke, 0f,
                       Vector2.Zero, StatScale, SpriteEffects.None, 0f);
            }

        }

        public void DrawPause(SpriteBatch sprite)
        {
            sprite.Draw(GlobalModelLibrary.Pause, Vector2.Zero, Color.White);
        }

        #endregion
    }
}
