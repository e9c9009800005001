/*
 * Sets up and runs map 3, the space level. LoadContent builds the sky, the space model manager,
 * power-ups, terrain and updraft vents, and the overrides send collision tests and drawing through
 * them. Update marks map 3 as active and turns off lava rising for the first player's camera.
 * Player collision uses the platform test, and Draw renders the sky, weapons, models, power-ups
 * and vents.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    /// <summary>
    /// Map number 3: the space sky and the grid of platforms and cubes.
    /// </summary>
    public class SpaceMap : GameMap
    {
        public void LoadContent(ContentManager Content)
        {
            GameSky = new SkyManager();
            GameSky.LoadContent(Content, 3);
            modelManager = new SpaceModelManager(Content);
            powerUpManager = new PowerUpManager(3);
            GameTerrain = new TalbelioTerrainManager(Content, 3, Content.Load<Effect>("Terrain/Series4Effects"));
            wooshManager = new UpWooshManager(Content.Load<Model>("WorldModels/Boost"), 3);
        }

        public override void Update(GameTime gameTime, AvatarCamera cam)
        {
            MainGame.ActiveMapNumber = 3;
            MainGame.ActiveGame.Players[0].Camera.LavaRising = false;
        }

        /// <summary>
        /// The grid is stood on from above and from below alike.
        /// </summary>
        public override void CheckPlayerCollision(AvatarPlayer Play)
        {
            // The platform test runs before the vent lift is added to the player's velocity.
            modelManager.CheckPlatformCollision(Play);
            wooshManager.CheckCollsion(Play);
        }

        public override bool CheckObjectCollsion(ref BoundingSphere Bounds)
        {
            // Spheres are tested against the space models alone.
            return modelManager.CheckCollision(ref Bounds);
        }

        public override void Draw(GameTime gameTime, AvatarCamera cam)
        {
            GameSky.Draw(gameTime, cam);
            // Reset to opaque after the sky, so the models that follow draw without blending.
            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            MainGame.weaponManager.Draw(cam);
            modelManager.Draw(cam);
            powerUpManager.Draw(cam);
            wooshManager.DrawWooshes(cam);
        }

        /// <summary>
        /// The menu and the game draw this map the same way, and unlike map 0 no fog distance is
        /// set here.
        /// </summary>
        public override void DrawMenu(GameTime gameTime, AvatarCamera cam)
        {
            Draw(gameTime, cam);
        }

        public override void DrawGame(GameTime gameTime, AvatarCamera cam)
        {
            Draw(gameTime, cam);
        }
    }
}
