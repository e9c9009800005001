/*
 * Sets up and runs map 0. LoadContent builds the sky, terrain, fort and mountain models,
 * power-ups, updraft vents, trees and billboards, and the overrides then pass collision tests and
 * drawing to those managers. Update marks map 0 as the active map and turns off lava rising for
 * the first player's camera on every call. DrawMenu and DrawGame differ only in the terrain fog
 * distance they set before the shared Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using AvatarHotDog;
using InstancedModelSample;

namespace Avatar_Jetpack
{
    /// <summary>
    /// Map number 0: the tree fort and mountain island, with the woods around (132, 0, 132).
    /// </summary>
    public class RocketMap : GameMap
    {
        /// <summary>
        /// Kept as a field so Draw can draw the trees and the billboard loader can be handed the
        /// same manager.
        /// </summary>
        public TreeManager treeManager;

        public void LoadContent(ContentManager Content)
        {
            GameSky = new SkyManager();
            GameSky.LoadContent(Content, 0);
            modelManager = new WorldModelManager(Content);
            powerUpManager = new PowerUpManager(0);
            GameTerrain = new TalbelioTerrainManager(Content, 0, Content.Load<Effect>("Terrain/Series4Effects"));
            wooshManager = new UpWooshManager(Content.Load<Model>("WorldModels/Boost"), 0);
            treeManager = new TreeManager(Content.Load<InstancedModel>("WorldModels/Tree"));
            billboardManager = new BillboardManager();
            // Takes the terrain and tree manager built above, so it has to come after them.
            billboardManager.LoadBillBoards(Content, GameTerrain, treeManager);
        }

        public override void Update(GameTime gameTime, AvatarCamera cam)
        {
            MainGame.ActiveMapNumber = 0;
            MainGame.ActiveGame.Players[0].Camera.LavaRising = false;
        }

        public override void CheckPlayerCollision(AvatarPlayer Play)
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
            GameSky.Draw(gameTime, cam);
            // Reset to opaque after the sky, so the solid geometry that follows draws without
            // blending whatever state was left before.
            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            GameTerrain.Draw(cam);
            MainGame.weaponManager.Draw(cam);
            modelManager.Draw(cam);
            powerUpManager.Draw(cam);
            wooshManager.DrawWooshes(cam);
            // Billboards are prepared for the first player's view before the trees and drawn after
            // them, so the trees fall between the two billboard steps.
            billboardManager.PredrawBillboards(cam, MainGame.ActiveGame.Players[0]);
            treeManager.DrawTrees(cam);
            billboardManager.Draw(MainGame.ActiveGame.Players[0]);
        }

        public override void DrawMenu(GameTime gameTime, AvatarCamera cam)
        {
            GameTerrain.effect.Parameters["FogDistance"].SetValue(500f);
            Draw(gameTime, cam);
        }

        public override void DrawGame(GameTime gameTime, AvatarCamera cam)
        {
            // The fog distance stays set on the effect between frames, so each entry point sets
            // its own: 500 for the menu view and 200 in play.
            GameTerrain.effect.Parameters["FogDistance"].SetValue(200f);
            Draw(gameTime, cam);
        }
    }
}
