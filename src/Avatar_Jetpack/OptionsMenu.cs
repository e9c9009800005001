/*
 * Runs the options screen: four toggles with matching display labels, drawn over a background
 * image. LoadContent builds the label lists and the option manager, and must run before Update or
 * Draw touch MenuOptions. Each Update passes input to the manager and goes back on Back or B. On
 * Enter or A it flips whichever setting the manager reports as selected. A toggle writes the new
 * value to the shared Game1.GameHelper flags, applies it to sound or music playback where needed,
 * and rewrites the matching label.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Jetpack
{
    public class OptionsMenu : GameScreen
    {
        #region Data

        /// <summary>
        /// Set false after the first Update, so the invert label is synced from GameHelper once
        /// rather than every frame.
        /// </summary>
        private bool FirstRun = true;

        private Avatar_Jetpack.GameScreens.MenuScreens.MenuScreenOptionManger MenuOptions;

        private Texture2D OptionsBackground;

        #endregion

        #region Load

        public override void LoadContent(ContentManager Content)
        {

            // Options and Settings are paired by index: entry i of Settings is the label shown
            // beside option i, and MakeSelection rewrites MenuOptionParameters using the same
            // indices 0 to 3.
            List<string> Options = new List<string>();
            Options.Add("Invert Controls");
            Options.Add("Sound Effects");
            Options.Add("Radio");
            Options.Add("Rumble");
            // The starting labels are fixed text; only the invert label is later replaced from the
            // stored flag.
            List<string> Settings = new List<string>();
            Settings.Add("Regular");
            Settings.Add("On");
            Settings.Add("On");
            Settings.Add("On");

            MenuOptions = new Avatar_Jetpack.GameScreens.MenuScreens.MenuScreenOptionManger(new Vector2(320,259), 49, Options, Settings, GlobalModelLibrary.Font);

            OptionsBackground = Content.Load<Texture2D>("Menu/MainMenu");

        }
        #endregion

        #region Update

        public override void Update(GameTime gameTime)
        {
            if (FirstRun)
            {
                FirstRun = false;
                if (Game1.GameHelper.Inverted)
                    MenuOptions.MenuOptionParameters[0] = "Inverted";
                else
                    MenuOptions.MenuOptionParameters[0] = "Regular";
            }

            MenuOptions.Update();

            // Back/B and Enter/A are separate checks, so a frame with both Back and A pressed
            // still runs MakeSelection after MenuScreen.LastScreen.
            if (Game1.GameHelper.CheckInput(Buttons.Back) || Game1.GameHelper.CheckInput(Buttons.B))
            {
                MenuScreen.LastScreen();
            }

            if (Game1.GameHelper.CheckInput(Keys.Enter) || Game1.GameHelper.CheckInput(Buttons.A))
                MakeSelection();
                
        }

        /// <summary>
        /// Toggles the option under the cursor: each case reads the current flag, inverts it, and
        /// writes both the flag and its label, so two presses restore the original state.
        /// </summary>
        public void MakeSelection()
        {
            try
            {
                switch (MenuOptions.OptionSelected())
                {
                    case Avatar_Jetpack.GameScreens.MenuScreens.MenuScreenOptionManger.GenericOptions.FirstOption:
                        if (Game1.GameHelper.Inverted)
                        {
                            Game1.GameHelper.Inverted = false;
                            MenuOptions.MenuOptionParameters[0] = "Regular";
                        }
                        else
                        {
                            Game1.GameHelper.Inverted = true;
                            MenuOptions.MenuOptionParameters[0] = "Inverted";
                        }
                        break;

                    case Avatar_Jetpack.GameScreens.MenuScreens.MenuScreenOptionManger.GenericOptions.SecondOption:
                        // The sound-effects toggle changes three things together: the manager's
                        // Active flag, the mute state of its instances and the GameHelper flag.
                        if (Game1.GameHelper.SoundEffectsOn)
                        {
                            Game1.soundManager.Active = false;
                            Game1.soundManager.MuteInstances();

                            Game1.GameHelper.SoundEffectsOn = false;
                            MenuOptions.MenuOptionParameters[1] = "Off";
                        }
                        else
                        {
                            Game1.soundManager.Active = true;
                            Game1.soundManager.UnMuteInstances();

                            Game1.GameHelper.SoundEffectsOn = true;
                            MenuOptions.MenuOptionParameters[1] = "On";
                        }
                        break;
                    case Avatar_Jetpack.GameScreens.MenuScreens.MenuScreenOptionManger.GenericOptions.ThirdOption:

                        if (Game1.GameHelper.RadioOn)
                        {
                            Game1.GameHelper.RadioOn = false;
                            // Turning the radio off mutes MediaPlayer without stopping playback.
                            MediaPlayer.IsMuted = true;
                            MenuOptions.MenuOptionParameters[2] = "Off";
                        }
                        else
                        {
                            Game1.GameHelper.RadioOn = true;
                            MediaPlayer.IsMuted = false;
                            MenuOptions.MenuOptionParameters[2] = "On";
                        }

                        break;
                    case Avatar_Jetpack.GameScreens.MenuScreens.MenuScreenOptionManger.GenericOptions.ForthOption:

                        // Only the stored flag changes; no controller call is made here.
                        if (Game1.GameHelper.RumbleEnabled)
                        {
                            Game1.GameHelper.RumbleEnabled = false;
                            MenuOptions.MenuOptionParameters[3] = "Off";
                        }
                        else
                        {
                            Game1.GameHelper.RumbleEnabled = true;
                            MenuOptions.MenuOptionParameters[3] = "On";
                        }

                        break;
                    // The fifth and sixth selections do nothing, since this menu lists four
                    // options.
                    case Avatar_Jetpack.GameScreens.MenuScreens.MenuScreenOptionManger.GenericOptions.FifthOption:

                        break;
                    case Avatar_Jetpack.GameScreens.MenuScreens.MenuScreenOptionManger.GenericOptions.SixthOption:

                        break;
                }
            }
            catch (Exception)
            {
                // Any exception thrown while reading the selection or applying a toggle sends the
                // game back to the previous screen instead of propagating.
                Game1.LastScreen();
            }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime, ref SpriteBatch Sprite)
        {
            // The background is drawn first so the option text from MenuOptions.Draw lands on top;
            // both need the caller to have begun the SpriteBatch.
            Sprite.Draw(OptionsBackground, Vector2.Zero, Color.White);
            MenuOptions.Draw(Sprite);
        }
        #endregion

    }
}
