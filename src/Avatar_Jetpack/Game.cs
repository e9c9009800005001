/*
 * Runs the menu mode: a game map keeps animating behind the menus, seen through the camera of an
 * avatar used only in the menus, while a stack of menu screens is updated and drawn on top.
 * LoadContent must run first; it builds every menu screen, pushes the main menu and fills the map
 * list from MainGame. Each Update advances the world, the particles, the high-score storage and
 * the top screen, then copies that screen's Quit flag outward. Draw renders the world, then a
 * fading black overlay, then the top screen.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Avatar_Jetpack.GameScreens.MenuScreens;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Avatar_Jetpack.Networking;
using Avatar_Jetpack.Modeling;
using Microsoft.Xna.Framework;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    /// <summary>
    /// Base for every screen: the three virtual methods do nothing until overridden, and
    /// MenuScreen.Update copies its top screen's Quit into its own.
    /// </summary>
    public class GameScreen
    {
		public virtual void LoadContent(ContentManager Content)
		{
		}

		public virtual void Update(GameTime gameTime)
		{
		}

		public virtual void Draw(GameTime gameTime, ref SpriteBatch Sprite)
		{

		}

        public bool Quit = false;
    }

    public class MenuScreen : GameScreen
    {
        /// <summary>
        /// LoadContent fills this with four maps in a fixed order, and NextActiveMap walks it by
        /// ActiveMapIndex.
        /// </summary>
        public List<GameMap> Maps = new List<GameMap>();
        private Texture2D MenuScreenImage;
        private Texture2D BlackScreen;
        private int ActiveMapIndex = 0;

        /// <summary>
        /// Static, so any menu screen can push or pop through ChangeScreen and LastScreen; only the
        /// top screen is updated and drawn.
        /// </summary>
        public static Stack<GameScreen> MenuScreenStack = new Stack<GameScreen>();

        public static VelleVexScreen SBScreen;
        public static AboutMusicScreen AMScreen;
        public static HighScoresScreen HSScreen;
        public static GameRulesScreen GRScreen;
        public static MainMenuScreen MMScreen;
        public static OptionsMenu OptionsScreen;
        public static BuyScreen TrialScreen;

        public static GameMap ActiveMap;

        public static QuitScreen quitScreen;

        private int WooshCount = 0;

        private AvatarPlayer MenuCameraAvatar;

        private int checkScoreCount = 0;

        public bool storagedevicenotselectedshown = false;
        private int storagewaitcount = 240;

        /// <summary>
        /// Signed-in gamer count, recorded while the Guide is closed and compared with the live
        /// count while it is open.
        /// </summary>
        public int numsignedIn = 0;

        /// <summary>
        /// Tint of the black overlay; its alpha drops by 5 each update, so from 255 it reaches
        /// exactly 0 after 51 updates without wrapping the byte.
        /// </summary>
        private Color OverlayColor = Color.White;
        /// <summary>
        /// Starts at 120, so the first reset comes on the second update rather than after a full
        /// cycle.
        /// </summary>
        private int transitionCount = 120;

		public override void LoadContent(ContentManager Content)
		{
			BlackScreen = Content.Load<Texture2D>("BlackScreen");

            SBScreen = new VelleVexScreen();
            AMScreen = new AboutMusicScreen();
            HSScreen = new HighScoresScreen();
            GRScreen = new GameRulesScreen();
            MMScreen = new MainMenuScreen();
            TrialScreen = new BuyScreen();
            OptionsScreen = new OptionsMenu();

            quitScreen = new QuitScreen();
            SBScreen.LoadContent(Content);
            AMScreen.LoadContent(Content);
            HSScreen.LoadContent(Content);
            GRScreen.LoadContent(Content);
            MMScreen.LoadContent(Content);
            TrialScreen.LoadContent(Content);
            OptionsScreen.LoadContent(Content);
            quitScreen.LoadContent(Content);
            //Load ALL of the Menu Screens.

            ChangeScreen(MMScreen);

            // Its camera supplies the view for the background world and is advanced on each
            // ResetTransition.
            MenuCameraAvatar = new AvatarPlayer(PlayerIndex.Four, new PosRoScale(new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1f), Microsoft.Xna.Framework.GamerServices.AvatarDescription.CreateRandom());
            MenuCameraAvatar.Spawning = false;

            // This order is the cycle order of NextActiveMap, and ActiveMap starts at the first
            // map.
            Maps.Add(MainGame.rocketMap);
            Maps.Add(MainGame.islandsMap);
            Maps.Add(MainGame.cityMap);
            Maps.Add(MainGame.spaceMap);

            ActiveMap = Maps[0];
        }

        /// <summary>
        /// Advances cyclically: with four maps, index 3 wraps to 0.
        /// </summary>
        public void NextActiveMap()
        {
            if (ActiveMapIndex < Maps.Count - 1)
                ActiveMapIndex++;
            else
                ActiveMapIndex = 0;

            ActiveMap = Maps[ActiveMapIndex];
        }

        /// <summary>
        /// Runs every update, zeroing both rumble values and applying them to the first player's
        /// pad so no vibration persists in the menus; any exception from the call is swallowed.
        /// </summary>
        public void UpdateRumble()
        {
            try
            {
                MainGame.SmallRumble = 0;
                MainGame.LargeRumble = 0;
                GamePad.SetVibration(Game1.GameHelper.FirstPlayerIndex, MainGame.SmallRumble, MainGame.LargeRumble);
            }
            catch (Exception)
            {
            }
        }
        public override void Update(GameTime gameTime)
        {
            UpdateWorld(gameTime);
            UpdateRumble();

            MainGame.particleManager.Update(gameTime);

            // The post-increment compares the old value, so vortex smoke is emitted on every
            // seventh update, once per woosh.
            if (WooshCount++ > 5)
            {
                WooshCount = 0;
                for (int i = 0; i < ActiveMap.wooshManager.Woshes.Count; i++)
                {
                    MainGame.particleManager.AddVortexSmoke(ref ActiveMap.wooshManager.Woshes[i].Position, ref ActiveMap.wooshManager.WooshVelocity);
                }
            }

            UpdateBackgroundTransition();
            // High-score work runs only once hsc exists, and local info is looked up on every
            // update while its storage is set.
            if (Game1.HSManager.hsc != null)
            {
                Game1.HSManager.Update(gameTime);
                Game1.HSManager.hsc.Enabled = true;

                if (Game1.HSManager.hsc.storage_ != null)
                {
                    Game1.HSManager.FindLocalInfo();
                }

            }

            if (MenuScreenStack.Count > 0)
            {
                MenuScreenStack.Peek().Update(gameTime);
            }

            // While the Guide is closed the count is only recorded; if it changes while the Guide
            // is open, the game screen stack is replaced by one holding just the intro screen.
            if (Guide.IsVisible == false)
            {
                numsignedIn = Gamer.SignedInGamers.Count;
            }
            else if (numsignedIn != Gamer.SignedInGamers.Count)
            {
                Game1.GameScreenStack = new Stack<GameScreen>();
                Game1.GameScreenStack.Push(Game1.Introscreen);
            }

            // Read after the top screen's update, so a Quit set in this frame is passed on at
            // once.
            GameScreen ActiveScreen = MenuScreenStack.Peek();

            if (ActiveScreen.Quit == true)
                Quit = true;
        }


        void ShowSignIn(IAsyncResult Result)
        {
            Guide.EndShowMessageBox(Result);
        }

        public override void Draw(GameTime gameTime, ref SpriteBatch Sprite)
        {
            DrawWorld(gameTime);

            // NonPremultiplied blending lets the overlay color's alpha fade the black image over
            // the world.
            Sprite.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            Sprite.Draw(BlackScreen, Vector2.Zero, OverlayColor);

            if (MenuScreenStack.Count > 0)
            {
                MenuScreenStack.Peek().Draw(gameTime, ref Sprite);
            }

            Sprite.End();
        }

        public void UpdateWorld(GameTime gameTime)
        {
            ActiveMap.Update(gameTime,MenuCameraAvatar.Camera);
            ActiveMap.powerUpManager.UpdateMenu();
            ActiveMap.powerUpManager.Update(MenuCameraAvatar);
            MenuCameraAvatar.UpdateMenuMode();
        }

        public void DrawWorld(GameTime gameTime)
        {
            ActiveMap.DrawMenu(gameTime,MenuCameraAvatar.Camera);
			MainGame.particleManager.Draw(MenuCameraAvatar.Camera,gameTime);
            ActiveMap.DrawClouds(gameTime, MenuCameraAvatar.Camera);
        }

        public void UpdateBackgroundTransition()
        {
            if (OverlayColor.A>0)
                OverlayColor.A -= 5;

            // Compares the old count, so after a reset the next reset comes on the 122nd update.
            if (transitionCount++ > 120)
                ResetTransition();
        }

        /// <summary>
        /// Restarts the fade from opaque black and moves the menu camera on, so each camera change
        /// appears behind a fade-in.
        /// </summary>
        public void ResetTransition()
        {
            transitionCount = 0;
            OverlayColor.A = 255;
            MenuCameraAvatar.Camera.NextMenuStat();
        }

        /// <summary>
        /// Pops only when a screen is present, leaving an empty stack as it is.
        /// </summary>
        public static void LastScreen()
        {
            if (MenuScreenStack.Count > 0)
                MenuScreenStack.Pop();
        }

        public static void ChangeScreen(GameScreen Screen)
        {
            MenuScreenStack.Push(Screen);
        }
    }
}
