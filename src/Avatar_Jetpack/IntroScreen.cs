/*
 * Shows the splash image with a series of loading captions, then waits for Start on any controller
 * or Enter on the keyboard once the game reports everything loaded and the captions have reached
 * index 9. Update advances the caption timer on every call. On a press it sets the first player
 * index, starts the high-score component, fades to the main menu and replaces the active game's
 * player list with one player. Draw tests the same two conditions as Update, so the Press Start
 * image appears exactly when input starts being accepted. LoadContent must run before Draw, which
 * needs the textures, font and caption list.
 */
using System;
using System.Collections.Generic;
using AvatarHotDog;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Left4Donut;
using Microsoft.Xna.Framework.Input;


using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
namespace Avatar_Jetpack
{
    /// <summary>
    /// Top-level GameScreen which displays the intro splashscreen
    /// while the game is loading.
    /// </summary>
    public class IntroScreen : GameScreen
    {
        Texture2D IntroScreenImage;
        Texture2D PressStart;
        MiniGame miniGame;
        SpriteFont Font;
        /// <summary>
        /// Captions drawn in order under the splash image. LoadTextsToDraw replaces this list, and
        /// Draw reads it at TextDrawIndex.
        /// </summary>
        List<string> TextsToDraw = new List<string>();
        /// <summary>
        /// Update calls counted since the caption last advanced; reset to 0 on each advance.
        /// </summary>
        int TextDrawCount = 0;
        /// <summary>
        /// Index of the caption being drawn. It only increases and stops at the list's last entry.
        /// </summary>
        int TextDrawIndex = 0;

        

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent screen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent(ContentManager Content)
        {
            IntroScreenImage = Content.Load<Texture2D>("Textures/IntroScreen");
            PressStart = Content.Load<Texture2D>("Textures/IntroScreenStart");
            LoadTextsToDraw();
            Font = Content.Load<SpriteFont>("Font");
        }

        /// <summary>
        /// Builds a new list, so calling it again does not append duplicates. There are fourteen
        /// entries; index 9 is the first one past the threshold of 8 that Update and Draw test.
        /// </summary>
        private void LoadTextsToDraw()
        {
            TextsToDraw = new List<string>();
            
                TextsToDraw.Add( " Loading...");
                TextsToDraw.Add("Building Worlds");
                TextsToDraw.Add("Constructing Jet Pack");
                TextsToDraw.Add(" Admiring Jet Pack");
                TextsToDraw.Add("Holding Jet Pack aloft to the heavens");
                TextsToDraw.Add( "Queuing evil Laugh");
                TextsToDraw.Add("Muhahahaa....!");
                TextsToDraw.Add("Equipping Jet Pack");
                TextsToDraw.Add( "Looking at self in mirror with Jet Pack");
                TextsToDraw.Add("Raising one eyebrow and nodding at self");
            TextsToDraw.Add("Flying into sky with JetPack");
            TextsToDraw.Add("Getting take-out with JetPack");
            TextsToDraw.Add( "And eating in the sky");
            TextsToDraw.Add("");
            
        }

        private void UpdateTextsToDraw()
        {
            // The post-increment compares the old value, so the test first passes when the count
            // is 161. From 0, calls 1 to 161 only count, and call 162 resets the count and
            // advances the caption. Reaching index 9 therefore takes 9 × 162 = 1458 calls.
            if ( TextDrawCount++ > 160)
            {
                TextDrawCount = 0;
                // Clamping at the last entry keeps Draw's index inside the list.
                if (TextDrawIndex < TextsToDraw.Count - 1)
                    TextDrawIndex++;
            }
        }

        /// <summary>
        /// Allows the screen to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            UpdateTextsToDraw();

            if (Game1.EverythingLoaded && TextDrawIndex > 8)
            {
                // Controllers are polled One to Four, and the break after a handled press means
                // the lowest-numbered controller holding Start wins within one Update.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                {
                    if (GamePad.GetState(i).Buttons.Start == ButtonState.Pressed)
                    {
                        bool IsSignedIn = false;
                        // Looks for a gamer signed in on the controller that pressed Start who
                        // also has online-session privileges. That gamer's avatar and Y-axis
                        // inversion setting are then used for the player.
                        for (int j = 0; j < Gamer.SignedInGamers.Count; j++)
                        {
                            if (Gamer.SignedInGamers[j].PlayerIndex == i && Gamer.SignedInGamers[j].Privileges.AllowOnlineSessions)
                            {
                                Game1.GameHelper.FirstPlayerIndex = i;
                                // A new, empty menu stack is created before switching to the main
                                // menu, so no earlier screens remain on it.
                                MenuScreen.MenuScreenStack = new Stack<GameScreen>();
                                MenuScreen.ChangeScreen(MenuScreen.MMScreen);
                                FadeTransition.Activate(Game1.MainMenuScreen);
                                IsSignedIn = true;
                                Game1.HSManager.InitilizeHSCompotent(Game1.game);
                                MainGame.ActiveGame.Players.Clear();
                                MainGame.ActiveGame.Players.Add(new AvatarHotDog.AvatarPlayer(i, Gamer.SignedInGamers[i].Avatar, Gamer.SignedInGamers[i]));
                                Game1.GameHelper.Inverted = Gamer.SignedInGamers[i].GameDefaults.InvertYAxis;
                                break;
                            }
                        }
                        // With no matching gamer, a message box is raised if the Guide is not
                        // already open, but the code still goes on to the main menu, using a
                        // random avatar and no gamer.
                        if (!IsSignedIn)
                        {
                            if (!Guide.IsVisible)
                            {
                                List<string> Options = new List<string>();
                                Game1.MainMenuScreen.numsignedIn = Gamer.SignedInGamers.Count;
                                Options.Add("OK");
                                Guide.BeginShowMessageBox("Gold Account Required For Online Play", "Jet Pack War is primarily an online game.  This requires the full version of the game and an Xbox Live Gold account. Without an Xbox Live Gold account you will not be able to use the online features.\nPractice mode is avalible for non signed in users.", Options, 0, MessageBoxIcon.Alert, ShowSignIn, null);
                            }

                            
                            Game1.GameHelper.FirstPlayerIndex = i;
                            MenuScreen.MenuScreenStack = new Stack<GameScreen>();
                            MenuScreen.ChangeScreen(MenuScreen.MMScreen);
                            FadeTransition.Activate(Game1.MainMenuScreen);
                            Game1.HSManager.InitilizeHSCompotent(Game1.game);
                            MainGame.ActiveGame.Players.Clear();
                            MainGame.ActiveGame.Players.Add(new AvatarHotDog.AvatarPlayer(i, AvatarDescription.CreateRandom(),null));
                            // A gamer may be signed in on this controller without online
                            // privileges, and their inversion setting is still applied. Any
                            // exception from the lookup is swallowed, leaving the setting
                            // unchanged.
                            try
                            {
                                if (Gamer.SignedInGamers[i] != null)
                                    Game1.GameHelper.Inverted = Gamer.SignedInGamers[i].GameDefaults.InvertYAxis;
                            }
                            catch
                            {
                            }
                        }
                        break;
                    }
                }

                // This is checked even after a controller press in the same Update; in that case
                // it runs second and refills the player list. It always uses PlayerIndex.One and a
                // random avatar, and it does not reset the menu stack.
                if (Game1.GameHelper.CheckInput(Keys.Enter))
                {
                    Game1.GameHelper.FirstPlayerIndex = PlayerIndex.One;
                    Game1.HSManager.InitilizeHSCompotent(Game1.game);
                    FadeTransition.Activate(Game1.MainMenuScreen);
                    MainGame.ActiveGame.Players.Clear();
                    MainGame.ActiveGame.Players.Add(new AvatarHotDog.AvatarPlayer(PlayerIndex.One, new PosRoScale(new Vector3(.1f,2f,.1f), new Vector3(0,(float)Math.PI,0), 2f), AvatarDescription.CreateRandom()));
                }
            }
        }

        /// <summary>
        /// Completes the message box started in Update; the chosen button is not read.
        /// </summary>
        private void ShowSignIn(IAsyncResult Result)
        {
            Guide.EndShowMessageBox(Result);
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime, ref SpriteBatch Sprite)
        {
            Sprite.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            Sprite.Draw(IntroScreenImage, Vector2.Zero, Color.White);
            // Shows the caption while input is not yet accepted. Its x is 640 minus 10 per
            // character, so " Loading..." (11 characters) is drawn at x 530, y 590, at half scale.
            if (Game1.EverythingLoaded && TextDrawIndex > 8)
                Sprite.Draw(PressStart, Vector2.Zero, Color.White);
            else
                Sprite.DrawString(Font, TextsToDraw[TextDrawIndex], new Vector2(640 - TextsToDraw[TextDrawIndex].Length * 10, 590), Color.White, 0, Vector2.Zero, .5f, SpriteEffects.None, 0);
            Sprite.End();
            
        }
    }
}
