/*
 * Configures the volcano smoke particles, which use the jetpack smoke texture with small, slow
 * starting motion and puffs that grow large. The constructor runs Initialize and LoadContent
 * itself, so the system is ready as soon as it is built.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Particle3DSample
{
    class VolcanoParticleSystem : ParticleSystem
    {
        public VolcanoParticleSystem(ContentManager content) : base(content)
        {
            Initialize();
            LoadContent();
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "ParticleEffects/JetPackSmoke";

            // Up to 3000 particles can exist at once, and each lives for 2 seconds.
            settings.MaxParticles = 3000;

            settings.Duration = TimeSpan.FromSeconds(2);
                        
            settings.MinHorizontalVelocity = .1f;
            settings.MaxHorizontalVelocity = .3f;
            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = .025f;

            settings.EndVelocity = .45f;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 10;
            settings.MaxStartSize = 10;

            // Every particle starts at size 10 and grows to between 50 and 74 by the end of its
            // life.
            settings.MinEndSize = 50;
            settings.MaxEndSize = 74;
        }
    }
}
