#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
#endregion

namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for the rising smoke behind jetpacks.
    /// </summary>
    class SmokePlumeParticleSystem : ParticleSystem
    {
        /// <summary>
        /// Initializes and loads its own content, like the other systems.
        /// </summary>
        public SmokePlumeParticleSystem(ContentManager content)
            : base(content)
        {
            Initialize();
            LoadContent();
        }

        /// <summary>
        /// Set smoke plume settings.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "ParticleEffects/JetPackSmoke";

            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(1);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0.5f;

            settings.MinVerticalVelocity = 0.5f;
            settings.MaxVerticalVelocity = 1;

            // Positive Y gravity makes the smoke rise.
            settings.Gravity = new Vector3(0, 2, 0);

            settings.EndVelocity = 0.75f;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 1;
            settings.MaxStartSize = 2;

            settings.MinEndSize = 4;
            settings.MaxEndSize = 8;
        }
    }
}
