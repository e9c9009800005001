/*
 * Runs the in-game screen and owns the static services the rest of the game reaches through
 * MainGame. LoadContent builds all four maps, the animation, particle and weapon managers, the
 * online game and the practice balloons, and then makes the islands map active. Each Update
 * advances the highscores, the network, the game rules, rumble and particles, and queues animation
 * and remote-player work on the shared worker queue. Draw renders the active map's 3D scene, then
 * the players and particles, then a sprite pass for effects and the HUD, and finally the menu
 * background when no session is running.
 */
using System;
using Microsoft.Xna.Framework.Content;
using AvatarHotDog;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using PririVo.Runtime.Support;

namespace Avatar_Jetpack
{
    public class MainGame : GameScreen
    {
        public static RocketMap rocketMap;
        public static SpaceMap spaceMap;
        public static IslandsMap islandsMap;
        public static CityMap cityMap;

        /// <summary>
        /// The active map sets this on its own updates. For example, CityMap sets it to 2.
        /// </summary>
        public static byte ActiveMapNumber = 0;

        public enum WeaponType
        {
            TriRocket,
            Rocket,
            Banana,
            StarPower,
            Bomb,
            None,
        }

        public static GlobalAvatarAnimations AnimationManager;
        public static WeaponManager weaponManager;
        public static ParticleEffectManager particleManager;
        public static SpriteFont Font;
        public static BoundingBoxPlacer Placer;
        public static OnlineGame ActiveGame;
        public static NetworkManager networkManager;
        public static GameMap ActiveMap;


        public static TargetBalloonManager BalloonManager;

        /// <summary>
        /// These are vibration strengths for the first player's controller. Events raise them, and
        /// UpdateRumble decays them every frame.
        /// </summary>
        public static float SmallRumble;
        public static float LargeRumble;

        public void Initilize()
        {
            networkManager = new NetworkManager();
            networkManager.Initilize();
        }

        /// <summary>
        /// Every map is created and loaded here, so switching maps later needs no further loading.
        /// </summary>
        public override void LoadContent(ContentManager Content)
        {
            cityMap = new CityMap();
            cityMap.LoadContent(Content);

            rocketMap = new RocketMap();
            rocketMap.LoadContent(Content);

            islandsMap = new IslandsMap();
            islandsMap.LoadContent(Content);

            spaceMap = new SpaceMap();
            spaceMap.LoadContent(Content);

            AnimationManager = new GlobalAvatarAnimations();
            AnimationManager.Load(Content);

            particleManager = new ParticleEffectManager();
            particleManager.InitilizeParticleStuff(Content);

            Font = Content.Load<SpriteFont>("Font");

            weaponManager = new WeaponManager();

            ActiveGame = new OnlineGame();

            BalloonManager = new TargetBalloonManager();
            Placer = new BoundingBoxPlacer();

            // The islands map is the default, and its number is set to match.
            ActiveMap = islandsMap;
            ActiveMapNumber = 1;
        }

        public override void Update(GameTime gameTime)
        {
            // Any exception anywhere in the update leaves this screen through Game1.LastScreen,
            // instead of reaching the game loop.
            try
            {
                // The highscore manager is only updated once its hsc member exists.
                if (Game1.HSManager.hsc != null)
                {
                    Game1.HSManager.Update(gameTime);
                }

                networkManager.Update(gameTime);

                ActiveGame.UpdateOverallGame();
                UpdateRumble();

                if (Game1.GameHelper.Practice)
                {
                    // In practice mode, balloon errors are caught here, so they neither end the
                    // update nor trigger the outer screen exit.
                    try
                    {
                        BalloonManager.Update(ref ActiveGame.Players[0].PRS.Position);
                    }
                    catch (Exception)
                    {
                        //silently eat the exception, its not that important
                    }
                    if (Game1.GameHelper.CheckInput(Buttons.Start))
                    {
                        ActiveGame.paused = true;
                    }
                }

                // Animation and remote-player updates are queued instead of run inline. The
                // queue's callback signature takes the two null arguments.
                Game1.multiThreading.AddTask(MainGameThreadTask, null, null);
                Game1.SpriteEffects.Update(gameTime, ActiveGame.Players[0].Camera);
                particleManager.Update(gameTime);
                ActiveMap.Update(gameTime, ActiveGame.Players[0].Camera);

                // In practice mode, Back or the keyboard B key pauses the game. In any other mode
                // it leaves the screen.
                if ((Game1.GameHelper.CheckInput(Buttons.Back))||Game1.GameHelper.CheckInput(Keys.B))
                {
                    if (Game1.GameHelper.Practice)
                    {
                        ActiveGame.paused = true;
                    }
                    else
                    {
                        Game1.LastScreen();
                    }
                }
            }
            catch (Exception e)
            {
                Game1.LastScreen();
            }
        }

        public void MainGameThreadTask()
        {
            AnimationManager.Update();
            networkManager.UpdateNonLocalPlayers();
        }

        /// <summary>
        /// Both motors are set to full strength. UpdateRumble then lets them fade.
        /// </summary>
        public static void GotHit()
        {
            LargeRumble = 1f;
            SmallRumble = 1;
        }
        public static void FiredRocket()
        {
            SmallRumble = .4f;
        }
        public static void JetPackActive()
        {
        }
        /// <summary>
        /// The values decay 10% towards zero before each vibration call. After GotHit, for example,
        /// the first frame sends 0.9 and the second sends 0.81. When rumble is disabled, the motors
        /// are stopped, but the stored values are not decayed.
        /// </summary>
        public void UpdateRumble()
        {
            try
            {
                if (Game1.GameHelper.RumbleEnabled)
                {
                    SmallRumble = MathHelper.Lerp(SmallRumble, 0, .1f);
                    LargeRumble = MathHelper.Lerp(LargeRumble, 0, .1f);
                    GamePad.SetVibration(Game1.GameHelper.FirstPlayerIndex, LargeRumble, SmallRumble);
                }
                else
                {
                    GamePad.SetVibration(Game1.GameHelper.FirstPlayerIndex, 0, 0);
                }
            }
            catch (Exception)
            {
                //silently eat the exception, its not that important
            }
        }

        

        /// <summary>
        /// All 3D content is viewed through player 0's camera, including the other players' models.
        /// </summary>
        public override void Draw(GameTime gameTime, ref SpriteBatch Sprite)
        {
            ActiveMap.DrawGame(gameTime, ActiveGame.Players[0].Camera);
            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;

            if (Game1.GameHelper.Practice)
            {
                BalloonManager.Draw(ActiveGame.Players[0].Camera);
            }


                for (int I = 0; I < ActiveGame.Players.Count; I++)
                {
                    ActiveGame.Players[I].Draw3D(ActiveGame.Players[0].Camera);
                }
            // Particles and then clouds are drawn after the players, so they layer over the 3D
            // scene.
            particleManager.Draw(ActiveGame.Players[0].Camera, gameTime);
            ActiveMap.DrawClouds(gameTime, ActiveGame.Players[0].Camera);
            // A single non-premultiplied sprite batch holds sprite effects, player overlays,
            // practice text, the pause overlay, the HUD and network text.
            Sprite.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            Game1.SpriteEffects.Draw(ref Sprite);
            
            for (int I = 0; I < ActiveGame.Players.Count; I++)
            {
                ActiveGame.Players[I].Draw2D(Sprite);
            }

            if (Game1.GameHelper.Practice)
            {
                // The balloon damage is shown multiplied by 100. For example, a Damage of 0.25 is
                // printed as "25".
                Sprite.DrawString(GlobalModelLibrary.Font, (BalloonManager.Damage * 100).ToString(), BalloonManager.box.TextPos, Color.Red, 0, Vector2.Zero, .3f, SpriteEffects.None, 0);
                BalloonManager.box.Draw(Sprite);
                if (ActiveGame.paused)
                {
                    ActiveGame.DrawPause(Sprite);
                }
            }
            ActiveGame.Players[0].DrawHUD(Sprite);
            networkManager.Draw();
            
            Sprite.End();

            //keeping the HUD off the top of the screen so I can have fast menus
            ActiveGame.Players[0].DrawOver2D(Sprite);

            //hide the menu backgroind when in a network session.
            if (networkManager.networkSession == null)
            {
                //hide the menu when in a practice game
                if (!(Game1.GameHelper.Practice && networkManager.PracticeGameActive))
                {
                    // This second batch is only opened when there is no network session and the
                    // game is not an active practice game.
                    Sprite.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    networkManager.DrawMenuBackground(Sprite);

                    // Display all message strings
                    if (Game1.GameHelper.GS.IsButtonDown(Buttons.Y))
                        networkManager.Draw();

                    Sprite.End();
                }
            }
        }

        public MainGame()
        {
            
        }
    }
}
