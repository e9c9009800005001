/*
 * Builds and runs the city map, which is the map that marks itself as active map 2. LoadContent
 * must run before anything else because it creates every manager the other methods use. Several of
 * those managers are also given the value 2. Each frame, Update queues the car simulation on the
 * shared worker queue. Collision queries go to the model manager, and player collisions also go to
 * the boost rings. Both DrawMenu and DrawGame call PreDraw on the model manager before the shared
 * Draw pass. Clouds are drawn separately through DrawClouds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Avatar_Jetpack
{
    public class CityMap : GameMap
    {
        /// <summary>
        /// These are static, so they are shared by every CityMap instance and replaced each time
        /// LoadContent runs.
        /// </summary>
        public static CloudSystemManager cloudManager;
        public static CarManager carManager;

        public void LoadContent(ContentManager Content)
        {
            carManager = new CarManager(Content);
            GameOcean = new LavaOcean();
            GameOcean.LoadContent(Content);
            GameSky = new SkyManager();
            GameSky.LoadContent(Content, 2);

            cloudManager = new CloudSystemManager(Content, 2);

            modelManager = new cityModelManager(Content);
            powerUpManager = new PowerUpManager(2);

            GameTerrain = new TalbelioTerrainManager(Content, 2,Content.Load<Effect>("Terrain/Series4Effects"));
            wooshManager = new UpWooshManager(Content.Load<Model>("WorldModels/Boost"), 2);
        }

        

        public override void Update(GameTime gameTime, AvatarCamera cam)
        {
            // The active map number is set again on every update, so it changes to 2 as soon as
            // this map starts updating, whatever value LoadContent in MainGame gave it.
            MainGame.ActiveMapNumber=2;
            // The car update is queued on Game1.multiThreading rather than called directly, so it
            // runs whenever that queue executes it.
            Game1.multiThreading.AddTask(carManager.Update, null, null);
            MainGame.ActiveGame.Players[0].Camera.LavaRising = false;

        }

        public override void CheckPlayerCollision(AvatarHotDog.AvatarPlayer Play)
        {
            modelManager.CheckCollision(Play);
            wooshManager.CheckCollsion(Play);
        }

        public override bool CheckBalloonCollision(ref Vector3 Position, ref Vector3 Velocity)
        {
            return modelManager.CheckBalloonCollision(ref Position, ref Velocity);
        }

        public override bool CheckObjectCollsion(ref BoundingSphere Bounds)
        {
            return modelManager.CheckCollision(ref Bounds);
        }

        public override void Draw(GameTime gameTime, AvatarCamera cam)
        {

            // The sky is drawn first, then the blend state is set to opaque before each group of
            // solid objects.
            GameSky.Draw(gameTime, cam);
            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            MainGame.weaponManager.Draw(cam);
            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            modelManager.Draw(cam);
            carManager.Draw(cam);
            powerUpManager.Draw(cam);
            wooshManager.DrawWooshes(cam);
            // Alpha blending is switched on only after all the opaque drawing, so that DrawLast
            // renders over the finished scene.
            Game1.graphics.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            modelManager.DrawLast(cam);
            


        }

        public override void DrawMenu(GameTime gameTime, AvatarCamera cam)
        {
            // PreDraw always runs before the shared Draw, in the menu path and the game path
            // alike.
            modelManager.PreDraw(cam);
            Draw(gameTime, cam);
        }

        public override void DrawGame(GameTime gameTime, AvatarCamera cam)
        {
            modelManager.PreDraw(cam);
            Draw(gameTime, cam);
        }

        public override void DrawClouds(GameTime gameTime, AvatarCamera cam)
        {
            cloudManager.Draw(gameTime, cam);
        }

        public override void DrawMenuOverlay(SpriteBatch sprite)
        {
            sprite.Draw(GlobalModelLibrary.CityPostCard, Vector2.Zero, Color.White);
        }

    }
}
