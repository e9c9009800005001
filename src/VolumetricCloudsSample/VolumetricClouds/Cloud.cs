/*
 * Cloud variant that replaces the random value in each particle's Data.X with values supplied by
 * the caller, cycled in order across the particles. The base class's positions, scale and
 * dissipation are kept.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace VolumetricCloudsSample.VolumetricClouds
{
    public class Cloud : BaseCloud
    {
        #region defs

        #endregion

        #region fields
        private int[] spriteIndex;
        #endregion

        #region properties
        #endregion

        #region contructors/destructors

        /// <summary>
        /// Keeps the caller's array. If no values are passed and the cloud has particles,
        /// BuildCloud reads spriteIndex[0] of an empty array and throws.
        /// </summary>
        public Cloud(int particleCount, BoundingBox volume, params int[] spriteIndex) : base(particleCount, volume)
        {
            this.spriteIndex = spriteIndex;
        }
        #endregion

        #region methods
        protected override void BuildCloud()
        {
            base.BuildCloud();

            // j wraps to 0 after the last value. Example: values 3 and 7 over five particles give
            // Data.X of 0.03, 0.07, 0.03, 0.07, 0.03.
            for (int i = 0, j = 0; i < m_sprites.Length; i++, j++)
            {
                if (!(j < spriteIndex.Length)) j = 0;
                m_sprites[i].Data = new Vector4((spriteIndex[j] / 100f), m_sprites[i].Data.Y, m_sprites[i].Data.Z, m_sprites[i].Data.W);
            }
        }
        #endregion
    }
}
