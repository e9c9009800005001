/*
 * Sets up a particle system for short-lived smoke that rises and grows. The constructor calls
 * Initialize and LoadContent itself, so the system is ready to use once it is constructed.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system with a firey zip around a vortex effect.
    /// </summary>
    class VortexParticleSystem : ParticleSystem
    {
        #region Initialization

        public VortexParticleSystem(ContentManager content)
            : base(content)
		{

		  Initialize();
		  LoadContent();
		
		}

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "ParticleEffects/VortexSmoke";
            settings.MaxParticles = 1000;

            // Each particle lives half a second. It drifts slowly sideways, is pushed upward by
            // the positive gravity and spins at -1 to 1.
            settings.Duration = TimeSpan.FromSeconds(0.5);

            settings.MinHorizontalVelocity = 0.05f;
            settings.MaxHorizontalVelocity = 0.15f;

            settings.MinVerticalVelocity = 0.0f;
            settings.MaxVerticalVelocity = 0.025f;
            settings.Gravity = new Vector3(0, 25f, 0);
            settings.EndVelocity = 0.45f;

            settings.MinRotateSpeed = -1f;
            settings.MaxRotateSpeed = 1f;


            

            // The start and end sizes are fixed, so every particle grows from 2 to 8.
            settings.MinStartSize = 2f;
            settings.MaxStartSize = 2f;
            settings.MinEndSize = 8f;
            settings.MaxEndSize = 8f;

        }


        #endregion
    }
}
