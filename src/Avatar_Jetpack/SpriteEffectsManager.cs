/*
 * Keeps two lists of sprite-sheet animations placed in the world. Update projects each active
 * entry's 3D Offset to screen space through the camera and advances it, and Draw copies its
 * current source rectangle to its destination in white. Entries flagged done are skipped but stay
 * in the lists. The Add methods don't touch the lists; they pass the position to the sound and
 * particle managers.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace Avatar_Jetpack
{
    public class SpriteEffectsManager
    {
        List<MovieInstance> RockExplosions = new List<MovieInstance>();
        List<MovieInstance> Explosions = new List<MovieInstance>();

        Texture2D RockExplosion;
        Texture2D ExplosionTexture;
        public SpriteEffectsManager()
        {
        }
        public void LoadMovieInstances(ContentManager Content)
        {
        }
        public void Update(GameTime gameTime,AvatarCamera Cam)
        {
            for (int i = 0; i < RockExplosions.Count; i++)
            {
                if (!RockExplosions[i].done)
                {
                    // The identity world matrix means Offset is taken as a world position already;
                    // the projected depth is passed on along with X and Y.
                    Vector3 Screenpos = Game1.graphics.GraphicsDevice.Viewport.Project(RockExplosions[i].Offset, Cam.Projection, Cam.View, Matrix.Identity);
                    RockExplosions[i].Update(gameTime,Screenpos);
                }
            }
            for (int i = 0; i < Explosions.Count; i++)
            {
                if (!Explosions[i].done)
                {
                    Vector3 Screenpos = Game1.graphics.GraphicsDevice.Viewport.Project(Explosions[i].Offset, Cam.Projection, Cam.View, Matrix.Identity);
                    Explosions[i].Update(gameTime, Screenpos);
                }

            }
        }
        /// <summary>
        /// SpriteBatch.Draw requires the caller to have called Begin on this batch and to call End
        /// afterwards.
        /// </summary>
        public void Draw(ref SpriteBatch spriteBatch)
        {
            for (int i = 0; i < RockExplosions.Count; i++)
            {
                if (!RockExplosions[i].done)
                {
                    spriteBatch.Draw(RockExplosions[i].Sprite, RockExplosions[i].destinationRect, RockExplosions[i].sourceRect,
                                       Color.White);
                }

            }
            for (int i = 0; i < Explosions.Count; i++)
            {
                if (!Explosions[i].done)
                {
                    spriteBatch.Draw(Explosions[i].Sprite, Explosions[i].destinationRect, Explosions[i].sourceRect,
                                       Color.White);
                }

            }
        }

        public void AddRockExplosion(Vector3 Pos)
        {
            // Pos is a by-value parameter, so anything the managers change through the ref stays
            // in this copy and never reaches the caller.
            Game1.soundManager.AddExplosionSound(ref Pos);
            MainGame.particleManager.AddExplosion(ref Pos);
        }
        public void AddExplosion(Vector3 Pos)
        {
            Game1.soundManager.AddExplosionSound(ref Pos);
            MainGame.particleManager.AddExplosion(ref Pos);
        }
    }
}
