/*
 * Implements the lava-island map. LoadContent builds a LavaOcean, sky, clouds, models, power-ups,
 * terrain and boost wooshes, passing set number 1 where a constructor takes one. Update runs a
 * repeating lava cycle driven by the static LavaWaitCount, setting LavaOcean.LavaHeight and the
 * first player's LavaRising flag and raising MinY to follow the lava. Collision calls are
 * forwarded to the model and woosh managers, and both drawing entry points set a fog distance
 * before sharing one Draw pass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using AvatarHotDog;
using GameManagers;

namespace Avatar_Jetpack
{
    public class IslandsMap : GameMap
    {
        Vector3 CenterVolcanoPos = new Vector3(128,40,128);
        public static short LavaWaitCount = 0;
        /// <summary>
        /// the manager for the clouds
        /// </summary>
        public static CloudSystemManager cloudManager;

        public void LoadContent(ContentManager Content)
        {
            GameOcean = new LavaOcean();
            GameOcean.LoadContent(Content);
            GameSky = new SkyManager();
            GameSky.LoadContent(Content, 1);
            cloudManager = new CloudSystemManager(Content, 1);
            modelManager = new IslandModelManager(Content);
            powerUpManager = new PowerUpManager(1);
            GameTerrain = new TalbelioTerrainManager(Content, 1, Content.Load<Effect>("Terrain/Island4Effects"));
            wooshManager = new UpWooshManager(Content.Load<Model>("WorldModels/Boost"), 1);
        }

        public override void Update(GameTime gameTime, AvatarCamera cam)
        {
            MainGame.ActiveMapNumber = 1;
            UpdateLavaSituation();
            GameOcean.Update(cam);
            // Cleared on every update and set again only in the two phases where the lava height
            // changes.
            MainGame.ActiveGame.Players[0].Camera.LavaRising = false;
            // The test uses the value before the increment, while the branches below see the value
            // after it; the counter climbs to 5501 and then restarts at 0.
            if (LavaWaitCount++ > 5500)
                LavaWaitCount = 0;
            else if (LavaWaitCount > 5000)
            {
                MainGame.ActiveGame.Players[0].Camera.LavaRising = true;
                // Descent: a count of 5001 gives 499/25 = 19.96 and 5500 gives 0, lowering the
                // lava by 0.04 per update.
                LavaOcean.LavaHeight = (500 - (LavaWaitCount - 5000)) / 25f;
            }
            else if (LavaWaitCount == 5000)
                MainGame.networkManager.AddMessage("Warning Lava Level Desending", GlobalModelLibrary.NotificationColor);
            else if (LavaWaitCount > 2500)
            {}
            else if (LavaWaitCount > 2000)
            {
                MainGame.ActiveGame.Players[0].Camera.LavaRising = true;
                // Rise: 2001 gives 0.04 and 2500 gives 500/25 = 20; from 2501 up to 5000 no branch
                // changes the height, so the lava holds at 20.
                LavaOcean.LavaHeight = (LavaWaitCount - 2000)/25f;
            }
            else if (LavaWaitCount == 2000)
                MainGame.networkManager.AddMessage("Warning Lava Level Rising", GlobalModelLibrary.NotificationColor);
            // Keeps the floor 3 units above the lava, for example 23 while LavaHeight is 20.
            MinY = LavaOcean.LavaHeight + 3;
        }

        public void UpdateLavaSituation()
        {
            byte value = MainGame.ActiveGame.Players[0].GameTimer;
        }

        public override bool CheckBalloonCollision(ref Vector3 Position, ref Vector3 Velocity)
        {
            return modelManager.CheckBalloonCollision(ref Position, ref Velocity);
        }

        public override void CheckPlayerCollision(AvatarPlayer Play)
        {
            modelManager.CheckCollision(Play);
            wooshManager.CheckCollsion(Play);
        }

        public override bool CheckObjectCollsion(ref BoundingSphere Bounds)
        {
            return modelManager.CheckCollision(ref Bounds);
        }

        public override void Draw(GameTime gameTime, AvatarCamera cam)
        {
            GameSky.Draw(gameTime, cam);
            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            GameTerrain.Draw(cam);
            MainGame.weaponManager.Draw(cam);
            // Weapons are drawn between the terrain and the models, so Opaque is set again before
            // the models.
            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            modelManager.Draw(cam);
            powerUpManager.Draw(cam);
            wooshManager.DrawWooshes(cam);
            // The lava surface is drawn last with alpha blending so it blends over the geometry
            // already drawn beneath it.
            Game1.graphics.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            GameOcean.Draw(gameTime, cam);
        }

        public override void DrawMenu(GameTime gameTime, AvatarCamera cam)
        {
            // The menu view uses a fog distance of 500, against 200 in play, on both the terrain
            // and lava effects before the shared Draw.
            GameTerrain.effect.Parameters["FogDistance"].SetValue(500);
            GameOcean.WaterEffect.Parameters["FogDistance"].SetValue(500);
            this.Draw(gameTime, cam);
        }

        public override void DrawGame(GameTime gameTime, AvatarCamera cam)
        {
            GameTerrain.effect.Parameters["FogDistance"].SetValue(200);
            GameOcean.WaterEffect.Parameters["FogDistance"].SetValue(200);
            Draw(gameTime, cam);
        }
        public override void DrawClouds(GameTime gameTime, AvatarCamera cam)
        {
            cloudManager.Draw(gameTime, cam);
        }

        public override void DrawMenuOverlay(SpriteBatch sprite)
        {
        }
    
    }
}
