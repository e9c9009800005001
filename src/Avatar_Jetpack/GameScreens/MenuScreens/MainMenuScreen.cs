/*
 * Builds the main menu's seven text options, draws them over a background image, and turns a
 * confirmed choice into a game mode or a sub-screen. Update lets the option manager handle
 * navigation, then reads input through Game1.GameHelper.CheckInput, which fires only on the frame
 * a key or button goes down. MakeSelection maps the selected option to an action. Practice and
 * online play rebuild MainGame.ActiveGame.Players so it holds a single local player and then fade
 * to the main game screen. The other options swap screens, and any exception during selection
 * falls back to Game1.LastScreen.
 */
using System;
using System.Collections.Generic;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Avatar_Jetpack.GameScreens.MenuScreens
{
    public class MainMenuScreen : GameScreen
    {
        /// <summary>
        /// Created in LoadContent, so LoadContent must run before Update or Draw touch it.
        /// </summary>
        MenuScreenOptionManger MenuOptions;
        Texture2D MainMenuBackground,
        MenuAButton;

        public override void LoadContent(ContentManager Content)
        {
            // MakeSelection's switch assumes this order: FirstOption runs the online flow,
            // SecondOption practice, and so on down to SeventhOption for exit, so reordering
            // labels changes what each one does.
            List<string> MyOptions = new List<string>();
            MyOptions.Add("Online Multiplayer");
            MyOptions.Add("Practice");
            MyOptions.Add("High Scores");
            MyOptions.Add("Options");
            MyOptions.Add("Music Info");
            MyOptions.Add("Super Boise");
            MyOptions.Add("Exit Game");

            MenuOptions = new MenuScreenOptionManger(new Vector2(120, 270), 60, MyOptions, GlobalModelLibrary.Font);
            
            MainMenuBackground = Content.Load<Texture2D>("Menu/MainMenu");
            MenuAButton = Content.Load<Texture2D>("Menu/MainMenuAIcon");
        }

        public override void Update(GameTime gameTime)
        {
            // The manager is updated before the confirm check so a selection moved this frame is
            // the one acted on.
            MenuOptions.Update();
            // CheckInput compares this frame's state with the last one, so holding Back triggers
            // the fade only once.
            if (Game1.GameHelper.CheckInput(Buttons.Back) || Game1.GameHelper.CheckInput(Keys.B))
            {
                Left4Donut.FadeTransition.ActivateBack();
            }
            if (Game1.GameHelper.CheckInput(Keys.Enter) || Game1.GameHelper.CheckInput(Buttons.A))
            {
                MakeSelection();
            }
        }

        public void MakeSelection()
        {
            try
            {
                // Any exception thrown anywhere in this switch is caught at the bottom and sends
                // the game to the previous screen.
                switch (MenuOptions.OptionSelected())
                {
                    case MenuScreenOptionManger.GenericOptions.SecondOption:
                        Left4Donut.FadeTransition.Activate(Game1.MainGameScreen);
                        // With BotActive false, TargetBalloonManager.UpdateAI never reaches its
                        // firing code, so the practice target never shoots back.
                        Game1.GameHelper.Practice = true;
                        TargetBalloonManager.BotActive = false;
                        Game1.GameHelper.PracticeCount = 240;
                        MainGame.networkManager.ResetMenuSitutation();

                        // Clearing first leaves exactly one player at index 0, which
                        // TargetBalloonManager reads as Players[0].
                        MainGame.ActiveGame.Players.Clear();
                        try
                        {
                            // Gamer.SignedInGamers returns null when no profile is signed in at
                            // that index, so reading Avatar throws and the catch below substitutes
                            // a random avatar with no gamer.
                            MainGame.ActiveGame.Players.Add(new AvatarHotDog.AvatarPlayer(Game1.GameHelper.FirstPlayerIndex, Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex].Avatar, Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex]));
                        }
                        catch (Exception e)
                        {
                            MainGame.ActiveGame.Players.Add(new AvatarHotDog.AvatarPlayer(Game1.GameHelper.FirstPlayerIndex, AvatarDescription.CreateRandom(), null));
                        }
                        // The player is reset before the balloons because ResetBalloons aims the
                        // bot's first waypoint at Players[0].DesiredPosition.
                        MainGame.ActiveGame.Players[0].ResetPlayer();
                        MainGame.BalloonManager.ResetBalloons(0);
                        MainGame.ActiveGame.paused = false;
                        break;
                    case MenuScreenOptionManger.GenericOptions.FirstOption:
                        // Trial mode blocks online play and high scores by showing the trial
                        // screen instead.
                        if (Guide.IsTrialMode)
                        {
                            MenuScreen.ChangeScreen(MenuScreen.TrialScreen);

                        }
                        else
                        {
                            // The null test comes first so the Live and privilege checks never
                            // dereference a missing profile.
                            if (Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex] != null && Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex].IsSignedInToLive && Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex].Privileges.AllowOnlineSessions)
                            {
                                Left4Donut.FadeTransition.Activate(Game1.MainGameScreen);
                                Game1.GameHelper.Practice = false;
                                MainGame.ActiveGame.Players.Clear();
                                MainGame.ActiveGame.Players.Add(new AvatarHotDog.AvatarPlayer(Game1.GameHelper.FirstPlayerIndex, Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex].Avatar, Gamer.SignedInGamers[Game1.GameHelper.FirstPlayerIndex]));

                                try
                                {
                                    // Any session left from an earlier game is disposed and nulled
                                    // so the new game starts without one.
                                    MainGame.networkManager.ResetMenuSitutation();
                                    if (MainGame.networkManager.networkSession != null && !MainGame.networkManager.networkSession.IsDisposed)
                                    {
                                        MainGame.networkManager.networkSession.Dispose();
                                        MainGame.networkManager.networkSession = null;
                                    }
                                }
                                catch (Exception e)
                                {
                                    // The error text is shown only while Y is held, so normal play
                                    // shows nothing when cleanup fails.
                                    if (Game1.GameHelper.GS.IsButtonDown(Buttons.Y))
                                        MainGame.networkManager.AddMessage(e.Message, Color.Green);
                                }
                            }
                            else
                            {
                                // The Guide throws if a second Guide call is made while it is
                                // already open, hence the visibility check; the arguments ask for
                                // one pane and Live profiles only.
                                if (!Guide.IsVisible)
                                    Guide.ShowSignIn(1, true);
                            }
                        }
                        break;
                    case MenuScreenOptionManger.GenericOptions.ThirdOption:
                        if (Guide.IsTrialMode)
                        {
                            MenuScreen.ChangeScreen(MenuScreen.TrialScreen);
                        }
                        else
                        {
                            MenuScreen.ChangeScreen(MenuScreen.HSScreen);
                        }
                        break;

                    case MenuScreenOptionManger.GenericOptions.ForthOption:
                        MenuScreen.ChangeScreen(MenuScreen.OptionsScreen);
                        break;
                    case MenuScreenOptionManger.GenericOptions.FifthOption:
                        MenuScreen.ChangeScreen(MenuScreen.AMScreen);
                        break;
                    case MenuScreenOptionManger.GenericOptions.SixthOption:
                        MenuScreen.ChangeScreen(MenuScreen.SBScreen);
                        break;
                    case MenuScreenOptionManger.GenericOptions.SeventhOption:
                        MenuScreen.ChangeScreen(MenuScreen.quitScreen);
                        break;
                }
            }
            catch (Exception e)
            {
                // Falling back to the last screen keeps a failed selection from crashing the menu.
                Game1.LastScreen();
            }
        }

        public override void Draw(GameTime gameTime, ref SpriteBatch Sprite)
        {
            // The background is drawn first so the option text appears on top.
            Sprite.Draw(MainMenuBackground, Vector2.Zero, Color.White);
            MenuOptions.Draw(Sprite);
        }
    }
}
