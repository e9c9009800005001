using System.Collections.Generic;
using Avatar_Jetpack;
using Avatar_Jetpack.GameScreens.MenuScreens;
using Highscores;
using Xunit;

namespace Avatar_Jetpack.Tests
{
    /// <summary>
    /// Starting the game: loading behind the intro screen, Enter into the main menu (with a new
    /// high-score component, as a pad's Start makes), and the menu background moving through the
    /// four maps.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        GameHost host;

        public StartTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void IntroLoadsEverythingThenEnterShowsTheMenuOverEveryMap()
        {
            host.ToMainMenu();
            Assert.IsType<MenuScreen>(Game1.GameScreenStack.Peek());
            Assert.IsType<MainMenuScreen>(MenuScreen.MenuScreenStack.Peek());

            HashSet<GameMap> seen = new HashSet<GameMap>();
            host.WaitFor(() => !seen.Add(MenuScreen.ActiveMap) && seen.Count == 4 || Game1.GameScreenStack.Peek() != Game1.MainMenuScreen, 4000);
            Assert.True(seen.SetEquals(Game1.MainMenuScreen.Maps));
            Assert.Same(Game1.MainMenuScreen, Game1.GameScreenStack.Peek());

            HighscoreComponent before = HighscoreComponent.Global;
            host.ToIntro();
            host.EnterFromIntro();
            Assert.NotNull(HighscoreComponent.Global);
            Assert.NotSame(before, HighscoreComponent.Global);
        }
    }
}
