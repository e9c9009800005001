/*
 * Drives the main menu through the host as a player would. Each test returns to the main menu,
 * picks an entry with Choose, presses pad buttons, then checks which screen tops
 * MenuScreen.MenuScreenStack and what settings or media state changed. The options test reads
 * OptionsMenu's private MenuOptions field by reflection so it can track the selected row. The
 * other tests find the expected screen as a static MenuScreen field, or read song and volume from
 * the sound manager and MediaPlayer.
 */
using System;
using System.Linq;
using System.Reflection;
using Avatar_Jetpack;
using Avatar_Jetpack.GameScreens.MenuScreens;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Avatar_Jetpack.Tests
{
    /// <summary>
    /// The main menu's other entries: Options flipping its four settings, Music Info and the quit
    /// screen going back with B, and the radio on the d-pad.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        GameHost host;

        public MenuTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void OptionsFlipsEachOfItsFourSettingsWithAAndBReturnsToTheMainMenu()
        {
            host.ToMainMenu();
            host.Choose(MenuScreenOptionManger.GenericOptions.ForthOption);
            Assert.Same(MenuScreen.OptionsScreen, MenuScreen.MenuScreenStack.Peek());

            // A non-public instance field is read by name, so renaming MenuOptions makes GetField
            // return null and this line throw.
            MenuScreenOptionManger options = (MenuScreenOptionManger)typeof(OptionsMenu).GetField("MenuOptions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MenuScreen.OptionsScreen);
            // Each entry lists every flag that one option must flip together, in row order from
            // FirstOption down. Sound effects also switch the sound manager's Active, and the
            // radio also switches MediaPlayer muting.
            Func<bool[]>[] settings =
            {
                () => new[] { Game1.GameHelper.Inverted },
                () => new[] { Game1.GameHelper.SoundEffectsOn, Game1.soundManager.Active },
                () => new[] { Game1.GameHelper.RadioOn, !MediaPlayer.IsMuted },
                () => new[] { Game1.GameHelper.RumbleEnabled },
            };
            host.Select(options, MenuScreenOptionManger.GenericOptions.FirstOption);
            for (int i = 0; i < settings.Length; i++)
            {
                // This relies on the option enum values being consecutive, so that FirstOption + i
                // names the row reached after i presses of DPadDown.
                Assert.Equal(MenuScreenOptionManger.GenericOptions.FirstOption + i, options.OptionSelected());
                bool[] before = settings[i]();
                host.Press(Buttons.A);
                // Assert.Equal compares the two sequences element by element, so every linked flag
                // must have flipped.
                Assert.Equal(before.Select(on => !on), settings[i]());
                host.Press(Buttons.A);
                // A second A restores each setting, so the test leaves the options as it found
                // them.
                Assert.Equal(before, settings[i]());
                host.Press(Buttons.DPadDown);
            }

            host.Press(Buttons.B);
            Assert.Same(MenuScreen.MMScreen, MenuScreen.MenuScreenStack.Peek());
        }

        [Theory]
        [InlineData(MenuScreenOptionManger.GenericOptions.FifthOption, "AMScreen")]
        [InlineData(MenuScreenOptionManger.GenericOptions.SeventhOption, "quitScreen")]
        public void MusicInfoAndTheQuitScreenOpenAndBReturnsToTheMainMenu(MenuScreenOptionManger.GenericOptions entry, string screen)
        {
            host.ToMainMenu();
            host.Choose(entry);
            // GetField(screen) finds only a public static field of that exact name, and
            // GetValue(null) reads it without an instance.
            Assert.Same(typeof(MenuScreen).GetField(screen).GetValue(null), MenuScreen.MenuScreenStack.Peek());
            host.Press(Buttons.B);
            Assert.Same(MenuScreen.MMScreen, MenuScreen.MenuScreenStack.Peek());
        }

        [Fact]
        public void OnTheMainMenuTheDPadPlaysTheNextSongAndRaisesTheVolume()
        {
            host.ToMainMenu();
            string song = Game1.soundManager.GetSongName();
            host.Press(Buttons.DPadRight);
            Assert.NotEqual(song, Game1.soundManager.GetSongName());
            // RadioSongNames and RadioSongs are indexed in parallel, so the name now playing must
            // give the index of the song MediaPlayer has queued.
            Assert.Same(Game1.soundManager.RadioSongs[Game1.soundManager.RadioSongNames.IndexOf(Game1.soundManager.GetSongName())], MediaPlayer.Queue.ActiveSong);

            host.Invoke(() => MediaPlayer.Volume = 0.5f);
            host.Press(Buttons.DPadUp);
            // One DPadUp press takes the volume from 0.5 to 0.6, compared to three decimal places
            // because it is a float.
            Assert.Equal(0.6f, MediaPlayer.Volume, 3);
        }
    }
}
