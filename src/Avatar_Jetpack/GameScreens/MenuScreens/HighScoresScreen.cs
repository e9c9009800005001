/*
 * Shows the high score screen. On each update it warns once, through a Guide message box, when the
 * first player is missing, is a guest or lacks online-session privileges. It then updates the
 * shared high score manager and, at intervals, queues a score fetch on the game's task queue. Back
 * or B returns to the previous menu and resets the warning flag and the fetch counter, so the next
 * visit warns and fetches again. Draw paints the border texture and lets the manager draw the
 * scores at a fixed offset.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Jetpack.GameScreens.MenuScreens
{
    /// <summary>
    /// Simple HighScoreScreen... all it does is pull up their information, and display the text for each highscore entry
    /// </summary>
    public class HighScoresScreen : GameScreen
    {
        private Texture2D HSBorder;
        //used to check every X X frames for new highscore entry... may not need
        private int CheckHighScoreCount = 300; 
        private bool HighScoreFirstRun = true;
        /// <summary>
        /// Set once the sign-in warning has been dealt with, whether or not a box actually opened;
        /// it is cleared only when the player leaves the screen.
        /// </summary>
        private bool messageDisplayed = false;
        public override void LoadContent(ContentManager Content)
        {
            HSBorder = Content.Load<Texture2D>("Textures/Highscores");
        }
        /// <summary>
        /// Callback for the message box; it only completes the asynchronous Guide call and ignores
        /// which button was chosen.
        /// </summary>
        private void ShowSignIn(IAsyncResult Result)
        {
            Guide.EndShowMessageBox(Result);
        }
        public override void Update(GameTime gameTime)
        {

            if (!messageDisplayed)
            {
                try
                {
                    if (Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex] == null || Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex].IsGuest == true || Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex].Privileges.AllowOnlineSessions == false)
                    {
                        if (!messageDisplayed)
                        {
                            // If another Guide window is already open, no box is shown, but the
                            // flag below is still set, so this visit gets no warning.
                            if (!Guide.IsVisible)
                            {
                                List<string> list = new List<string>();
                                list.Add("OK");
                                Guide.BeginShowMessageBox("Xbox LIVE Gold Account Required", "Saving and viewing High Score data requires a signed in Xbox Live Gold Account.", list, 0, MessageBoxIcon.Alert, new AsyncCallback(ShowSignIn), null);
                            }
                            messageDisplayed = true;
                        }
                    }
                }
                catch (Exception)
                {
                    // If any part of the first test throws, the same test runs again without the
                    // privileges check; an exception here is swallowed and the update carries on.
                    try
                    {
                        if (Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex] == null || Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex].IsGuest == true)
                        {
                            if (!messageDisplayed)
                            {
                                if (!Guide.IsVisible)
                                {
                                    List<string> list = new List<string>();
                                    list.Add("OK");
                                    Guide.BeginShowMessageBox("Xbox LIVE Gold Account Required", "Saving and viewing High Score data requires a signed in Xbox Live Gold Account.", list, 0, MessageBoxIcon.Alert, new AsyncCallback(ShowSignIn), null);
                                }
                                messageDisplayed = true;
                            }
                        }
                    }
                    catch (Exception) { }

                }
            }
           

                
            if (Game1.HSManager.hsc != null)
            {
                Game1.HSManager.Update(gameTime);
                // Post-increment compares the old value. Starting at 300, the first update sees
                // 300 and waits, and the second sees 301 and queues a fetch. The count then
                // restarts at 0, so later fetches come every 302 updates.
                if (CheckHighScoreCount++ > 300)
                {
                    CheckHighScoreCount = 0;
                    Game1.multiThreading.AddTask(Game1.HSManager.GetHighScores, null, null);
                }
            }
            if (Game1.GameHelper.CheckInput(Buttons.Back) || Game1.GameHelper.CheckInput(Buttons.B))
            {
                messageDisplayed = false;
                // Restarting at 30 rather than 0 makes the first fetch on the next visit come on
                // its 272nd update.
                CheckHighScoreCount = 30;
                MenuScreen.LastScreen();
            }
        }
        
        public override void Draw(GameTime gameTime, ref SpriteBatch Sprite)
        {
            Sprite.Draw(HSBorder, Vector2.Zero, Color.White);
            Game1.HSManager.Draw(new Vector2(325, 150));
        }
    }
}
