/*
 * Keeps a running kill total for the first player and shows the top high-score tables, on top of a
 * HighscoreComponent held in hsc. InitilizeHSCompotent must run first: it builds hsc and resets
 * TotalKills and LocalInfoFound, and Update, StopNow and FindLocalInfo all use hsc. FindLocalInfo
 * loads the saved tables through GetHighScores and seeds TotalKills from the entries under the
 * player's gamertag. AddHighScore then adds kills to that total and submits the running sum. Draw
 * renders whatever the last GetHighScores call copied into the two arrays.
 */
using System;
using System.Linq;
using Highscores;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarHotDog
{
    public class HighScoreManager
    {

        /// <summary>
        /// Twenty slots are filled by GetHighScores, and NumLocalScores says how many of them hold
        /// data.
        /// </summary>
        Highscore[] LocalScores = new Highscore[20];
        public long TotalKills = 0;
        public bool LocalInfoFound = false;
        Highscore[] GlobalScores = new Highscore[20];

        int NumGlobalScores = 0;
        int NumLocalScores = 0;

        public HighscoreComponent hsc;
        /// <summary>
        /// Takes its arguments but does nothing with them; all setup happens in
        /// InitilizeHSCompotent.
        /// </summary>
        public void Initilize(Game G, ContentManager Content)
        {

            

        }

        public void InitilizeHSCompotent(Game G)
        {
            // Created with a null second argument and a fixed key string, so every session reads
            // and writes the same table.
            hsc = new HighscoreComponent(G, null, "JetpackWar");

            // Resetting these lets FindLocalInfo load the saved total again and stops AddHighScore
            // from submitting a total that started at zero.
            LocalInfoFound = false;

            hsc.GoodToGetStorage = true;
            hsc.Enabled = true;

            TotalKills = 0;
            LocalScores = new Highscore[20];

            // Later lookups and submissions use this same first-player index.
            hsc.playerIndex = Avatar_Jetpack.Game1.GameHelper.FirstPlayerIndex;
        }


        public void Update(GameTime gameTime)
        {
            // Passes the frame time on to the component; hsc must already exist.
            hsc.Update(gameTime);
        }
        /// <summary>
        /// Each call adds Score to the cumulative total and submits the whole sum, not the single
        /// round. With TotalKills at 40 and Score 5, the value sent is 45. Nothing is counted in
        /// trial mode or while global storage is null. Before LocalInfoFound is set, kills still
        /// pile up in TotalKills but are not submitted.
        /// </summary>
        public void AddHighScore(int Score, PlayerIndex Index)
        {
            if (!Guide.IsTrialMode)
                if (HighscoreComponent.Global.storage_ != null)
                {

                    TotalKills += Score;

                    if (LocalInfoFound)
                        hsc.SetNewScore(Index, (int)(TotalKills), "Message");

                }
        }


        public void StopNow()
        {
            hsc.Enabled = false;
        }
        /// <summary>
        /// Runs at most one successful load. It refreshes the tables, adds up every local entry
        /// under the player's gamertag, then raises TotalKills to that player's best global entry
        /// if that is higher. Local entries of 30 and a global entry of 50 give 50. A player with
        /// no signed-in gamertag ("Guest") is skipped.
        /// </summary>
        public void FindLocalInfo()
        {
            


            if (!LocalInfoFound)
            {
                if (hsc.storage_ != null)
                {
                    GetHighScores();
                    string name = NameFromPlayer(Avatar_Jetpack.Game1.GameHelper.FirstPlayerIndex);

                    if (name != "Guest")
                    {

                        for (int index = 0; index < NumLocalScores; index++)
                        {
                            if (LocalScores[index] != null)
                            {
                                if (LocalScores[index].Gamer == name)
                                {
                                    LocalInfoFound = true;
                                    TotalKills += LocalScores[index].Score;
                                }
                            }
                        }
                        for (int index = 0; index < NumGlobalScores; index++)
                        {
                            if (GlobalScores[index] != null)
                            {
                                if (GlobalScores[index].Gamer == name)
                                {
                                    if (GlobalScores[index].Score > TotalKills)
                                    {
                                        TotalKills = GlobalScores[index].Score;
                                    }
                                }
                            }
                        }
                        // Once the component reports the file as read, the load counts as done
                        // even when no entry matched the player, so a new player starts from zero.
                        if (hsc.HasReadFile)
                            LocalInfoFound = true;

                    }
                }
            }
        }

        /// <summary>
        /// Returns "Guest" when no signed-in gamer holds the given index, and otherwise the first
        /// match.
        /// </summary>
        public static string NameFromPlayer(PlayerIndex player)
        {
            string name = "Guest";
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == player)
                {
                    name = gamer.Gamertag;
                    break;
                }
            }
            return name;
        }

        /// <summary>
        /// Duplicates for the first player are purged before the tables are copied out, so the
        /// counts returned describe the cleaned data. Both arrays hold 20 slots.
        /// </summary>
        public void GetHighScores()
        {
            if (HighscoreComponent.Global.storage_ != null)
            {
                HighscoreComponent.Global.PurgeDuplicates(Avatar_Jetpack.Game1.GameHelper.FirstPlayerIndex);
                NumGlobalScores = HighscoreComponent.Global.GetHighscores(GlobalScores);


                NumLocalScores = HighscoreComponent.Global.GetHighscores(LocalScores, Avatar_Jetpack.Game1.GameHelper.FirstPlayerIndex);

            }
        }
        Color SelectedColor = new Microsoft.Xna.Framework.Color(55, 183, 211);
        Color UnselectedColor = new Microsoft.Xna.Framework.Color(250, 247, 200);
        /// <summary>
        /// Draws each pass twice. The first copy is black at (1,1) and the second is coloured at
        /// (0,0), so the black text sits one pixel down and right as a shadow. The global list
        /// shows at most 10 rows, 33 pixels apart, in the form "n) name" with the score 600 pixels
        /// to the right. A single local row sits at y 430. Any exception while drawing is
        /// swallowed, so the frame just lacks the rest of the table.
        /// </summary>
        public void Draw(Vector2 OffsetPos)
        {
            float x = 1;
            float y = 1;
            float dy = 33;
            float scale = .4f;

            try
            {

                for (int index = 0; index < Math.Min(10, NumGlobalScores); index++)
                {
                    string value = GlobalScores[index].Score.ToString();


                    Avatar_Jetpack.Game1.spriteBatch.DrawString(Avatar_Jetpack.GlobalModelLibrary.Font, (index + 1).ToString() + ") " + GlobalScores[index].Gamer, new Vector2(x, y + (int)(index * dy)) + OffsetPos, Microsoft.Xna.Framework.Color.Black, 0, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                    Avatar_Jetpack.Game1.spriteBatch.DrawString(Avatar_Jetpack.GlobalModelLibrary.Font, value, new Vector2(x + 600, y + (int)(index * dy)) + OffsetPos, Microsoft.Xna.Framework.Color.Black, 0, Vector2.Zero, scale, SpriteEffects.None, 0.0f);

                }

                y = 430;
                // Math.Min(1, ...) limits this to the first local entry, and only when at least
                // one exists.
                for (int index = 0; index < Math.Min(1, NumLocalScores); index++)
                {
                    string value = LocalScores[index].Score.ToString();

                    Avatar_Jetpack.Game1.spriteBatch.DrawString(Avatar_Jetpack.GlobalModelLibrary.Font, LocalScores[index].Gamer, new Vector2(x, y + (int)(index * dy)) + OffsetPos, Microsoft.Xna.Framework.Color.Black, 0, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                    Avatar_Jetpack.Game1.spriteBatch.DrawString(Avatar_Jetpack.GlobalModelLibrary.Font, value, new Vector2(x + 600, y + (int)(index * dy)) + OffsetPos, Microsoft.Xna.Framework.Color.Black, 0, Vector2.Zero, scale, SpriteEffects.None, 0.0f);

                }

                x = 0;
                y = 0;
                {

                    for (int index = 0; index < Math.Min(10, NumGlobalScores); index++)
                    {
                        string value = GlobalScores[index].Score.ToString();

                        Avatar_Jetpack.Game1.spriteBatch.DrawString(Avatar_Jetpack.GlobalModelLibrary.Font, (index + 1).ToString() + ") " + GlobalScores[index].Gamer, new Vector2(x, y + (int)(index * dy)) + OffsetPos, UnselectedColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                        Avatar_Jetpack.Game1.spriteBatch.DrawString(Avatar_Jetpack.GlobalModelLibrary.Font, value, new Vector2(x + 600, y + (int)(index * dy)) + OffsetPos, UnselectedColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0.0f);

                    }

                    y = 430;
                    for (int index = 0; index < Math.Min(1, NumLocalScores); index++)
                    {
                        string value = LocalScores[index].Score.ToString();

                        Avatar_Jetpack.Game1.spriteBatch.DrawString(Avatar_Jetpack.GlobalModelLibrary.Font, LocalScores[index].Gamer, new Vector2(x, y + (int)(index * dy)) + OffsetPos, SelectedColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                        Avatar_Jetpack.Game1.spriteBatch.DrawString(Avatar_Jetpack.GlobalModelLibrary.Font, value, new Vector2(x + 600, y + (int)(index * dy)) + OffsetPos, SelectedColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0.0f);

                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
