/*
 * Builds a cloud as an array of particle vertices scattered at random through the bounding volume
 * given to the constructor. Each particle carries the cloud colour and a data vector holding a
 * small index value, the scale and the dissipation. The constructor only records settings and an
 * instance number. The particles are created when LoadContent seeds the random generator and calls
 * the overridable BuildCloud, so LoadContent must run before m_sprites is used.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace VolumetricCloudsSample.VolumetricClouds
{
    public class BaseCloud : VolumusObject
    {
        #region defs
        public ParticleVertex[] m_sprites;
        public Color particleColor;
        public int partCount;
        private System.Random rnd;
        #endregion

        #region fields
        protected int myID = 0;
        public float particleScale = 0;
        protected float disipation = 1.0f;
        public bool DrawBoundingBox = false;
        /// <summary>
        /// Read for each particle in BuildCloud, so it must be set before LoadContent to take
        /// effect.
        /// </summary>
        public Color CloudColor = Color.White;
        /// <summary>
        /// Counts constructed clouds across all instances. myID takes the value after the
        /// increment, so the first cloud gets 1.
        /// </summary>
        protected static int instance = 0;
        #endregion
        
        #region properties
        #endregion 

        #region contructors/destructors
        public BaseCloud(int particleCount, BoundingBox volume) : base(volume)
        {
            instance++;
            myID = instance;

            myPosition = Vector3.Zero;
            myScale = Vector3.One;
            myRotation = Quaternion.Identity;           
            
            partCount = particleCount;
            particleColor = Color.White;
        }
        #endregion
            
        #region methods
        public virtual void UnloadContent()
        {
        }

        public virtual void LoadContent()
        {
            // The seed is the current tick count truncated to int. The 15 ms pause means a
            // LoadContent that runs right after this one reads a later tick count, and so gets a
            // different seed.
            rnd = new Random((int)System.DateTime.Now.Ticks);
            System.Threading.Thread.Sleep(15);

            BuildCloud();         
        }

        /// <summary>
        /// Needs rnd from LoadContent; if this is called before that, rnd is null and the call
        /// throws.
        /// </summary>
        protected virtual void BuildCloud()
        {
            m_sprites = new ParticleVertex[partCount];

            for (int i = 0; i < m_sprites.Length; i++)
            {
                float x = MathHelper.Lerp(volume.Min.X, volume.Max.X, (float)rnd.NextDouble());
                float y = MathHelper.Lerp(volume.Min.Y, volume.Max.Y, (float)rnd.NextDouble());
                float z = MathHelper.Lerp(volume.Min.Z, volume.Max.Z, (float)rnd.NextDouble());
                m_sprites[i].Position = new Vector3(x, y, z);
                m_sprites[i].Color = CloudColor;
                
                // A scale of 0 means unset. On the first particle it becomes the length of the
                // volume's diagonal divided by 4.5; for example, (0,0,0)-(4,4,7) has a diagonal of
                // 9, giving 2. A scale set before loading is kept.
                if (particleScale == 0) particleScale = Vector3.Distance(volume.Min, volume.Max) / 4.5f;
                int cls = (int)((16.0f / volume.Max.Y) * y);
                m_sprites[i].Data = new Vector4(cls / 100f, particleScale, particleScale, disipation);
                // X holds a random whole number from 0 to 15 divided by 100 (0.00 to 0.15). Y and
                // Z hold the particle scale, and W holds the dissipation.
                m_sprites[i].Data = new Vector4(rnd.Next(0, 16) / 100f, particleScale, particleScale, disipation);
            }
        }

        public virtual void Update(GameTime gameTime)
        {
        }
        #endregion
    }
}
