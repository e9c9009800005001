#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Avatar_Jetpack;
#endregion

namespace Particle3DSample
{
    /// <summary>
    /// Base of the particle systems: keeps a fixed ring of particles, retires each after the
    /// settings' Duration and draws the live ones as quads with the particle effect.
    /// </summary>
    public abstract class ParticleSystem
    {
        #region Fields

        ParticleSettings settings = new ParticleSettings();
        ContentManager content;
        GraphicsDevice device;
        Effect particleEffect;
        VertexDeclaration vertexDeclaration;

        // Four vertices (one per corner) and six indices per particle.
        ParticleVertex[] particles;
        short[] indices;

        // Live particles run from firstActive up to firstFree, wrapping round the ring.
        int firstActive;
        int firstFree;

        float currentTime;

        static Random random = new Random();

        #endregion

        #region Initialization

        /// <summary>
        /// Stores the content manager; the subclass calls Initialize and LoadContent.
        /// </summary>
        protected ParticleSystem(ContentManager content)
        {
            this.content = content;
        }

        /// <summary>
        /// Reads the settings and builds an empty ring of MaxParticles quads.
        /// </summary>
        public void Initialize()
        {
            InitializeSettings(settings);

            particles = new ParticleVertex[settings.MaxParticles * 4];
            indices = new short[settings.MaxParticles * 6];
            short[] quad = { 0, 1, 2, 0, 2, 3 };

            for (int i = 0; i < particles.Length; i++)
                particles[i].Corner = new Vector2(i % 4 % 3 == 0 ? -1 : 1, i % 4 < 2 ? -1 : 1);

            for (int i = 0; i < indices.Length; i++)
                indices[i] = (short)(i / 6 * 4 + quad[i % 6]);

            firstActive = firstFree = 0;
        }

        /// <summary>
        /// Fills in the settings of a particular system.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);

        /// <summary>
        /// Loads the effect and texture and sets the effect's fixed parameters.
        /// </summary>
        public void LoadContent()
        {
            device = Game1.graphics.GraphicsDevice;
            vertexDeclaration = new VertexDeclaration(ParticleVertex.SizeInBytes, ParticleVertex.VertexElements);

            // Each system gets its own copy, as the parameters differ between systems.
            particleEffect = content.Load<Effect>("ParticleEffects/particle").Clone();
            particleEffect.CurrentTechnique = particleEffect.Techniques["Particles"];

            EffectParameterCollection parameters = particleEffect.Parameters;
            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(0f);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(Vector4.One);
            parameters["MaxColor"].SetValue(Vector4.One);
            parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            parameters["Texture"].SetValue(content.Load<Texture2D>(settings.TextureName));
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Advances the clock and retires the particles older than Duration.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            while (firstActive != firstFree &&
                   currentTime - particles[firstActive * 4].Time >= settings.Duration.TotalSeconds)
            {
                firstActive = (firstActive + 1) % settings.MaxParticles;
            }
        }

        /// <summary>
        /// Sets the camera the particles are drawn from.
        /// </summary>
        public void SetCamera(Matrix view, Matrix projection)
        {
            particleEffect.Parameters["View"].SetValue(view);
            particleEffect.Parameters["Projection"].SetValue(projection);
        }

        /// <summary>
        /// Alpha blending and a read-only depth buffer for the systems drawn after this call.
        /// </summary>
        public void SetParticleRenderStates(GraphicsDevice device)
        {
            device.BlendState = BlendState.NonPremultiplied;
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.RasterizerState = RasterizerState.CullNone;
        }

        /// <summary>
        /// Puts back the default render states.
        /// </summary>
        public void ResetRenderStates()
        {
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
        }

        /// <summary>
        /// Draws the live particles.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            int active = firstActive, free = firstFree;

            if (active == free)
                return;

            particleEffect.Parameters["ViewportScale"].SetValue(new Vector2(0.5f / device.Viewport.AspectRatio, -0.5f));
            particleEffect.Parameters["CurrentTime"].SetValue(currentTime);

            foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
            {
                pass.Apply();

                if (active < free)
                {
                    DrawParticles(active, free);
                }
                else
                {
                    DrawParticles(active, settings.MaxParticles);
                    if (free > 0)
                        DrawParticles(0, free);
                }
            }
        }

        /// <summary>
        /// Draws the particles from first up to end as two triangles each.
        /// </summary>
        void DrawParticles(int first, int end)
        {
            device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, particles, 0, particles.Length,
                                             indices, first * 6, (end - first) * 2, vertexDeclaration);
        }

        #endregion

        #region Particles

        /// <summary>
        /// Adds a particle with a random spread on top of the given velocity; nothing is added
        /// while the ring is full.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            int nextFree = (firstFree + 1) % settings.MaxParticles;

            if (nextFree == firstActive)
                return;

            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity,
                                                       settings.MaxHorizontalVelocity,
                                                       (float)random.NextDouble());
            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;

            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity,
                                          settings.MaxVerticalVelocity,
                                          (float)random.NextDouble());

            Color randomValues = new Color(random.Next(256), random.Next(256),
                                           random.Next(256), random.Next(256));

            for (int i = firstFree * 4; i < firstFree * 4 + 4; i++)
            {
                particles[i].Position = position;
                particles[i].Velocity = velocity;
                particles[i].Random = randomValues;
                particles[i].Time = currentTime;
            }

            firstFree = nextFree;
        }

        #endregion
    }
}
