#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Particle3DSample
{
    /// <summary>
    /// Settings a particle system fills in through InitializeSettings.
    /// </summary>
    public class ParticleSettings
    {
        #region Fields

        /// <summary>
        /// Texture every particle of the system is drawn with.
        /// </summary>
        public string TextureName = null;

        /// <summary>
        /// How many particles can be alive at once.
        /// </summary>
        public int MaxParticles = 100;

        /// <summary>
        /// How long a particle lives before it is retired.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Range of the random sideways speed added to each particle.
        /// </summary>
        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;

        /// <summary>
        /// Range of the random upward speed added to each particle.
        /// </summary>
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        /// <summary>
        /// Constant acceleration on every particle.
        /// </summary>
        public Vector3 Gravity = Vector3.Zero;

        /// <summary>
        /// Part of its start velocity a particle keeps at the end of its life.
        /// </summary>
        public float EndVelocity = 1;

        /// <summary>
        /// Range of the spin speed, in radians per second.
        /// </summary>
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        /// <summary>
        /// Range of the size a particle starts with.
        /// </summary>
        public float MinStartSize = 1;
        public float MaxStartSize = 1;

        /// <summary>
        /// Range of the size a particle ends with.
        /// </summary>
        public float MinEndSize = 1;
        public float MaxEndSize = 1;

        #endregion
    }
}
