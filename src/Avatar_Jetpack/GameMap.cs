/*
 * Base class for a playable map: it holds the terrain, sky, ocean, model, power-up and boost
 * managers that a concrete map fills in, and its virtual hooks default to doing nothing, with
 * every collision check reporting no hit.
 */
using Microsoft.Xna.Framework.Content;
using AvatarHotDog;
using GameManagers;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Avatar_Jetpack.Ocean_and_Sky;

namespace Avatar_Jetpack
{
    public class GameMap
    {
        public TalbelioTerrainManager GameTerrain;
        public BillboardManager billboardManager;
        public SkyManager GameSky;
        public BaseOcean GameOcean;
        public BaseModelManager modelManager;
        public PowerUpManager powerUpManager;
        public UpWooshManager wooshManager;
        public Vector3 VictoryPosition = new Vector3(128, 120, 128);
        /// <summary>
        /// Lower height limit for the map; IslandsMap recomputes it on every update from the lava
        /// height.
        /// </summary>
        public float MinY = 2;

        public virtual void CheckPlayerCollision(AvatarPlayer Play) {}
        /// <summary>
        /// Returns false unless overridden, so a map without models never blocks an object.
        /// </summary>
        public virtual bool CheckObjectCollsion(ref BoundingSphere Bounds) { return false; }
        public virtual bool CheckBalloonCollision(ref Vector3 Position, ref Vector3 Velocity) { return false; }
        public virtual void Update(GameTime gameTime, AvatarCamera cam) { }
        public virtual void Draw(GameTime gameTime, AvatarCamera cam) { }
        public virtual void DrawMenu(GameTime gameTime, AvatarCamera cam) { }
        public virtual void DrawGame(GameTime gameTime, AvatarCamera cam) { }
        public virtual void DrawClouds(GameTime gameTime, AvatarCamera cam) { }
        public virtual void DrawMenuOverlay(SpriteBatch sprite) { }
    }
}
