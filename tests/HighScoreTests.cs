/*
 * Exercises the high-score path end to end. The main test points StorageDevice.RootPath at a fresh
 * temp folder, leaves trial mode and signs in two gamers. It then starts from the intro with the
 * pad to create a HighscoreComponent, submits scores, decodes the stored file, and opens the High
 * Scores screen through the main menu. Finally it starts again to get a second component that must
 * read the file back. Private HighScoreManager fields are read through reflection. Because every
 * test in the "Game" collection shares static game state, the finally block restores that state
 * and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Avatar_Jetpack;
using Avatar_Jetpack.GameScreens.MenuScreens;
using Highscores;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Avatar_Jetpack.Tests
{
    /// <summary>
    /// High scores: kills submitted after a match are stored on the storage device, read
    /// back by a new HighscoreComponent, fetched by the High Scores screen, and kept behind the
    /// purchase check.
    /// </summary>
    [Collection("Game")]
    public class HighScoreTests
    {
        GameHost host;

        public HighScoreTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void KillsAreStoredReadBackByANewComponentAndListedOnTheHighScoresScreen()
        {
            // A random temp folder keeps earlier runs and the real LocalApplicationData folder out
            // of the stored scores.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string oldRoot = StorageDevice.RootPath;
            host.Invoke(() =>
            {
                StorageDevice.RootPath = root;
                // With trial mode on, the third menu option opens the buy screen instead, as the
                // trial test below shows.
                Guide.IsTrialMode = false;
                SignedInGamer.SignIn(PlayerIndex.One, "Rocketeer");
                SignedInGamer.SignIn(PlayerIndex.Two, "Balloonist");
            });
            try
            {
                StartWithPad();
                HighscoreComponent first = HighscoreComponent.Global;
                Assert.True(host.WaitFor(() => Game1.HSManager.LocalInfoFound, 60), "stored scores were not merged");
                host.Invoke(() =>
                {
                    // As AvatarPlayer.UpdateGameOver calls it after two online matches.
                    Game1.HSManager.AddHighScore(5, PlayerIndex.One);
                    // Expected file rows: the first call stores 5, the second stores the running
                    // total 5 + 7 = 12 as a new row, and Player Two's score 9 sits between them,
                    // best first.
                    Game1.HSManager.AddHighScore(7, PlayerIndex.One);
                    first.SetNewScore(PlayerIndex.Two, 9, "Message");
                });
                // Each stored line must pass Decode, then is compared as "Gamer Score".
                Assert.Equal(new[] { "Rocketeer 12", "Balloonist 9", "Rocketeer 5" }, File.ReadAllLines(Path.Combine(root, "JetpackWar", "Highscores")).Select(Decoded));

                // ThirdOption leads to High Scores; Choose asserts the main menu is on top first.
                host.Choose(MenuScreenOptionManger.GenericOptions.ThirdOption);
                Assert.Same(MenuScreen.HSScreen, MenuScreen.MenuScreenStack.Peek());
                // The screen fetches its scores over several frames, so up to 400 are allowed.
                Assert.True(host.WaitFor(() => Listed("Global").Length > 0, 400), "the screen fetched no scores");
                Assert.Equal(new[] { "Rocketeer 12", "Balloonist 9" }, Listed("Global"));
                host.Press(Buttons.B);
                Assert.Same(MenuScreen.MMScreen, MenuScreen.MenuScreenStack.Peek());

                // Starting again must create a new component, which can only know these scores by
                // reading the file.
                StartWithPad();
                Assert.NotSame(first, HighscoreComponent.Global);
                Assert.True(host.WaitFor(() => Game1.HSManager.LocalInfoFound, 60), "stored scores were not merged");
                Assert.Equal(new[] { "Rocketeer 12", "Balloonist 9" }, Table());
                // The Local table shows just the player's own best row.
                Assert.Equal(new[] { "Rocketeer 12" }, Listed("Local"));
                host.Invoke(() => Game1.HSManager.AddHighScore(3, PlayerIndex.One));
                // The test expects 15, that is 3 added to the stored 12, placed above the earlier
                // rows.
                Assert.Equal(new[] { "Rocketeer 15", "Rocketeer 12", "Balloonist 9" }, Table());
            }
            finally
            {
                // Shared static state is restored on the game thread, in reverse order of setup,
                // before the temp folder is deleted recursively.
                host.Invoke(() =>
                {
                    SignedInGamer.SignOut(PlayerIndex.Two);
                    SignedInGamer.SignOut(PlayerIndex.One);
                    Guide.IsTrialMode = true;
                    StorageDevice.RootPath = oldRoot;
                });
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void InTrialHighScoresOpensTheBuyScreen()
        {
            // Relies on trial mode being on, which the other test restores in its finally block.
            host.ToMainMenu();
            host.Choose(MenuScreenOptionManger.GenericOptions.ThirdOption);
            Assert.Same(MenuScreen.TrialScreen, MenuScreen.MenuScreenStack.Peek());
            host.Press(Buttons.B);
            Assert.Same(MenuScreen.MMScreen, MenuScreen.MenuScreenStack.Peek());
        }

        [Fact]
        public void CompareToRanksHigherScoreThenNewerThenGamerFirst()
        {
            DateTime now = DateTime.Now;
            // Expected order: c 4 ranks first despite being oldest; among the 3s, b (now) comes
            // before a (now), and a (yesterday) comes last.
            List<Highscore> table = new List<Highscore>
            {
                new Highscore { Gamer = "a", Score = 3, When = now },
                new Highscore { Gamer = "a", Score = 3, When = now.AddDays(-1) },
                new Highscore { Gamer = "b", Score = 3, When = now },
                new Highscore { Gamer = "c", Score = 4, When = now.AddDays(-2) },
            };
            table.Sort();
            Assert.Equal(new[] { "c 4", "b 3", "a 3", "a 3" }, table.Select(h => h.Gamer + " " + h.Score));
            Assert.Equal(now.AddDays(-1), table[3].When);
        }

        [Fact]
        public void DecodeRejectsLinesWithoutFourFieldsOrANumber()
        {
            Highscore score = new Highscore();
            // Rejected: null, a message whose semicolons make six fields, and a non-numeric third
            // field. Four fields with a numeric third field are accepted, with the second field as
            // Gamer.
            Assert.False(score.Decode(null));
            Assert.False(score.Decode("1;Gamer;3;Message;with;semicolons"));
            Assert.False(score.Decode("1;Gamer;three;Message"));
            Assert.True(score.Decode("1;Gamer;3;Message"));
            Assert.Equal("Gamer 3", score.Gamer + " " + score.Score);
        }

        static string Decoded(string line)
        {
            Highscore score = new Highscore();
            Assert.True(score.Decode(line));
            return score.Gamer + " " + score.Score;
        }

        /// <summary>
        /// The global scores the live component hands out, best first.
        /// </summary>
        static string[] Table()
        {
            // GetHighscores fills the buffer and returns how many entries it wrote.
            Highscore[] scores = new Highscore[20];
            int count = HighscoreComponent.Global.GetHighscores(scores);
            return scores.Take(count).Select(h => h.Gamer + " " + h.Score).ToArray();
        }

        /// <summary>
        /// The rows HSManager.Draw lists on the High Scores screen: ten of the Global table, and the
        /// player's own row from the Local table.
        /// </summary>
        static string[] Listed(string table)
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // The field names are built from table, giving NumGlobalScores and GlobalScores, or
            // NumLocalScores and LocalScores.
            int count = (int)typeof(AvatarHotDog.HighScoreManager).GetField("Num" + table + "Scores", flags).GetValue(Game1.HSManager);
            Highscore[] scores = (Highscore[])typeof(AvatarHotDog.HighScoreManager).GetField(table + "Scores", flags).GetValue(Game1.HSManager);
            // At most 10 Global rows and 1 Local row, never more than the stored count.
            return scores.Take(Math.Min(table == "Global" ? 10 : 1, count)).Select(h => h.Gamer + " " + h.Score).ToArray();
        }

        /// <summary>
        /// Goes back from the main menu to the intro screen and presses Start on player one's pad,
        /// which creates the high-score component.
        /// </summary>
        void StartWithPad()
        {
            // ToIntro returns to the main menu and then back to the intro, so Start is pressed on
            // the intro screen and has up to 100 frames to reach the menu.
            host.ToIntro();
            host.Press(Buttons.Start);
            Assert.True(host.WaitFor(() => Game1.GameScreenStack.Peek() == Game1.MainMenuScreen, 100), "Start did not reach the main menu");
        }


    }
}
