/*
 * Sets up the explosion particle system. Its settings are filled in InitializeSettings, and the
 * constructor runs Initialize and then LoadContent straight away, so a new instance needs no
 * further setup calls.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using AvatarHotDog;
using Avatar_Jetpack;
#endregion

namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for creating an explosion burst.
    /// </summary>
    class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(ContentManager content)
            : base(content)
        {
            Initialize();
            LoadContent();
        }

        /// <summary>
        /// Set explosion settings.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "ParticleEffects/Explosion";

            settings.MaxParticles = 500;

            // Particles last half a second. Start size is fixed at 2 and end size at 15 because
            // each min equals its max, so every particle gets the same size change.
            settings.Duration = TimeSpan.FromSeconds(.5); 

            settings.MinHorizontalVelocity = 0.05f;
            settings.MaxHorizontalVelocity = 0.15f;

            settings.MinVerticalVelocity = 0.00f;
            settings.MaxVerticalVelocity = 0.025f;

            // Gravity is a +Y vector of 5 here, unlike the smoke plume's zero gravity. Vertical
            // speed is capped at 0.025, against up to 0.15 horizontally.
            settings.Gravity = new Vector3(0,5,0);

            settings.EndVelocity = 0.45f;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 2;
            settings.MaxStartSize = 2;

            settings.MinEndSize = 15;
            settings.MaxEndSize = 15;
        }
    }
}
