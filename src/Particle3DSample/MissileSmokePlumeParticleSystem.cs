/*
 * Sets up the missile smoke plume particle system. InitializeSettings supplies its values, and the
 * constructor runs Initialize and then LoadContent immediately, so the object is ready once it is
 * built.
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
    /// Custom particle system for creating a missile smoke plume.
    /// </summary>
    class MissileSmokePlumeParticleSystem : ParticleSystem
    {
        public MissileSmokePlumeParticleSystem(ContentManager content)
            : base(content)
        {
            Initialize();
            LoadContent();
        }

        /// <summary>
        /// Set missile smoke settings.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "ParticleEffects/missileSmoke";

            settings.MaxParticles = 500;

            settings.Duration = TimeSpan.FromSeconds(.5); 

            // Horizontal and vertical speeds share the same 0 to 0.25 range, so the smoke spreads
            // about as much upward as sideways.
            settings.MinHorizontalVelocity = 0.0f;
            settings.MaxHorizontalVelocity = 0.25f;

            settings.MinVerticalVelocity = 0.0f;
            settings.MaxVerticalVelocity = 0.25f;

            // Zero gravity leaves the smoke with only its start velocity, where the explosion
            // system uses an upward gravity.
            settings.Gravity = Vector3.Zero;

            settings.EndVelocity = 0.45f;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // Sizes are drawn from ranges, 0.5 to 1 at the start and 2 to 5 at the end, unlike the
            // explosion's fixed sizes.
            settings.MinStartSize = 0.5f;
            settings.MaxStartSize = 1;

            settings.MinEndSize = 2;
            settings.MaxEndSize = 5;
        }
    }
}
