/*
 * Drives the running game through the shared host to open the sixth main-menu entry. It then reads
 * the mini-game's private rotation, position and shot list by reflection to check that pad input
 * turns the player, moves it and fires, and that B leaves the mini-game. The checks depend on
 * their order: each pad state is held for some frames before the next reading. The shot list is
 * fetched once, so the test relies on the game adding shots to that same list object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Avatar_Jetpack;
using Avatar_Jetpack.GameScreens.MenuScreens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Avatar_Jetpack.Tests
{
    /// <summary>
    /// Super Boise: the main menu's sixth entry runs the MiniGame, steered and fired from
    /// the pad, and B goes back to the main menu.
    /// </summary>
    [Collection("Game")]
    public class SuperBoiseTests
    {
        /// <summary>
        /// Matches only non-public instance fields, which is what the private fields read below
        /// need.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Shared by every test in the Game collection, which is why the test first returns to the
        /// main menu.
        /// </summary>
        GameHost host;

        public SuperBoiseTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void SuperBoiseTurnsAndFiresWithThePadAndBReturnsToTheMainMenu()
        {
            host.ToMainMenu();
            host.Choose(MenuScreenOptionManger.GenericOptions.SixthOption);
            Assert.Same(MenuScreen.SBScreen, MenuScreen.MenuScreenStack.Peek());

            MiniGame miniGame = (MiniGame)typeof(VelleVexScreen).GetField("miniGame", Private).GetValue(MenuScreen.SBScreen);
            List<MiniGame.Shot> shots = (List<MiniGame.Shot>)typeof(MiniGame).GetField("Shots", Private).GetValue(miniGame);
            // With the first vector at zero and only the second set, the player should sit at
            // rotation 0 and give the baseline position read below.
            host.Pad(0, Vector2.Zero, new Vector2(0, 1));
            host.Frame(2);
            // Compared to three decimal places, so small float drift in the angle still passes.
            Assert.Equal(0, (float)typeof(MiniGame).GetField("Rotation", Private).GetValue(miniGame), 3);
            Vector2 before = (Vector2)typeof(MiniGame).GetField("Position", Private).GetValue(miniGame);
            // A vector pushed fully right should turn the player a quarter turn (PiOver2) and move
            // it along X only; no shot exists yet because the trigger is still up.
            host.Pad(0, new Vector2(1, 0));
            host.Frame(2);
            Assert.Equal(MathHelper.PiOver2, (float)typeof(MiniGame).GetField("Rotation", Private).GetValue(miniGame), 3);
            Vector2 position = (Vector2)typeof(MiniGame).GetField("Position", Private).GetValue(miniGame);
            Assert.True(position.X > before.X && position.Y == before.Y, "the left stick did not move the player right: " + position);
            Assert.Empty(shots);

            host.Pad(Buttons.RightTrigger);
            // A shot is waited for rather than expected on the next frame, and the test fails if
            // none appears within the limit of 30 given to WaitFor.
            Assert.True(host.WaitFor(() => shots.Count > 0, 30), "holding the trigger fired no shot");
            host.Frame(2);
            // After two more frames the first shot must lie right of where the player stood, on
            // the same Y, so it travels along the facing set by the stick.
            Assert.True(shots[0].Position.X > position.X && shots[0].Position.Y == position.Y, "the shot did not fly right: " + shots[0].Position);
            // The mini-game runs inside the menu screen, so the game-level stack still has the
            // main menu screen on top.
            Assert.Same(Game1.MainMenuScreen, Game1.GameScreenStack.Peek());

            // B should pop the mini-game and leave the main menu on top of the menu stack.
            host.Press(Buttons.B);
            Assert.Same(MenuScreen.MMScreen, MenuScreen.MenuScreenStack.Peek());
        }

    }
}
