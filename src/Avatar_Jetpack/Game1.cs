/*
 * Sets up a 1280x720 HiDef XNA game, builds shared managers and screens as static fields, and runs
 * them through a stack of GameScreen objects where only the top screen is updated and drawn.
 * LoadContent loads just the intro screen on the main thread, pushes it, and hands LoadEverything
 * to the multiThreading component. LoadEverything loads the remaining assets through the separate
 * offThreadContent manager and raises EverythingLoaded when it is done. Other code moves between
 * screens with ChangeScreen and LastScreen, which push onto and pop from that stack. An exception
 * during Update resets the stack to the intro screen, while one during Draw is swallowed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PririVo.Runtime.Support;
using AvatarHotDog;
using Left4Donut;
using Microsoft.Xna.Framework.Storage;

namespace Avatar_Jetpack
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {

        public static GraphicsDeviceManager graphics;
        public static SpriteBatch spriteBatch;
        public static Singleton GameHelper;
        public static GlobalModelLibrary ModelLibrary;
        public static Store TheStore;
        public static HighScoreManager HSManager;
        public static SpriteEffectsManager SpriteEffects;

        //Game Screens
        public static IntroScreen Introscreen;
        public static MenuScreen MainMenuScreen;
        public static MainGame MainGameScreen;
        public static FadeTransition transition;
        public static SoundManager soundManager;

        /// <summary>
        /// The top of the stack is the active screen; pushing keeps earlier screens underneath so
        /// LastScreen can return to them.
        /// </summary>
        public static Stack<GameScreen> GameScreenStack = new Stack<GameScreen>();
        // Threading
        public static ThreadPoolComponent multiThreading;
        /// <summary>
        /// Stays false while LoadEverything runs and becomes true only after every load call has
        /// returned, so a load that throws leaves it false.
        /// </summary>
        public static bool EverythingLoaded = false;
        /// <summary>
        /// A second ContentManager over the same Content folder, used only by LoadEverything, so
        /// background loading stays apart from the Content manager the intro screen loads from.
        /// </summary>
        public static ContentManager offThreadContent;
        /// <summary>
        /// Set in Initialize so static code such as LoadEverything can pass the Game instance to
        /// HSManager.
        /// </summary>
        public static Game1 game;

        public Game1()
        {
           
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            graphics.GraphicsProfile = GraphicsProfile.HiDef;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredBackBufferWidth = 1280;
            offThreadContent = new ContentManager(Services, "Content");
            Content.RootDirectory = "Content";
            multiThreading = new ThreadPoolComponent(this);
            Components.Add(multiThreading);
            GamerServicesComponent gsc = new GamerServicesComponent(this);
            Components.Add(gsc);
        }

        protected override void Initialize()
        {
            GameHelper = new Singleton();
            Introscreen = new IntroScreen();
            MainMenuScreen = new MenuScreen();
            TheStore = new Store();
            SpriteEffects = new SpriteEffectsManager();
            MainGameScreen = new MainGame();
            ModelLibrary = new GlobalModelLibrary();
            HSManager = new HighScoreManager();
            soundManager = new SoundManager();
            game = this;
            MainGameScreen.Initilize();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            Introscreen.LoadContent(Content);
            transition = new Left4Donut.FadeTransition(Content);
            // The intro is pushed before the background load is queued, so there is a screen to
            // update and draw while the assets load.
            GameScreenStack.Push(Introscreen);
            multiThreading.AddTask(LoadEverything,null,null);
        }

        public static void LoadEverything()
        {
            EverythingLoaded = false;
            soundManager.LoadContent(offThreadContent);
            ModelLibrary.Load(offThreadContent);
            MainGameScreen.LoadContent(offThreadContent);
            MainMenuScreen.LoadContent(offThreadContent);
            SpriteEffects.LoadMovieInstances(offThreadContent);
            HSManager.Initilize(game,offThreadContent);
            EverythingLoaded = true;
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            try
            {
                GameHelper.Update();
                if(GameScreenStack.Count > 0)
                    GameScreenStack.Peek().Update(gameTime);
                // When the top screen reports Quit, the background component and the high-score
                // object's hsc are disposed and their fields nulled before Exit.
                if (GameScreenStack.Peek().Quit)
                {
                    multiThreading.Dispose();
                    HSManager.hsc.Dispose();
                    multiThreading = null;
                    HSManager = null;
                    Exit();
                }
                transition.Update();
                base.Update(gameTime);
            }
            catch (System.Exception)
            {
                // Any exception from a screen or manager update drops every stacked screen and
                // restarts from the intro instead of ending the game.
                GameScreenStack.Clear();
                GameScreenStack.Push(Introscreen);
            }
        }

        protected override void Draw(GameTime gameTime)
        {

            GraphicsDevice.Clear(Color.CornflowerBlue);
            // SpriteBatch leaves its own states set; the 3D drawing expects these back.
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.RasterizerState = RasterizerState.CullNone;
            GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            try
            {
                if (GameScreenStack.Count > 0)
                    GameScreenStack.Peek().Draw(gameTime, ref spriteBatch);

                // The fade is drawn after the screen so that it covers it.
                transition.Draw(spriteBatch);

                base.Draw(gameTime);
            }
            catch (Exception)
            {
            }
        }

        public static void LastScreen()
        {
            // Popping an empty Stack throws, so a call with no screens does nothing.
            if(GameScreenStack.Count >0)
            GameScreenStack.Pop();
        }

        public static void ChangeScreen(GameScreen Screen)
        {
            
                GameScreenStack.Push(Screen);
        }
    }
}
