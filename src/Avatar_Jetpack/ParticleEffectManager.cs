/*
 * Owns five particle systems for jetpack smoke, missile smoke, vortex smoke, explosions and
 * volcano smoke. Game code adds particles through the Add methods. Update advances every system
 * once per frame. Draw gives each system the camera matrices and renders all of them inside one
 * shared render-state bracket. InitilizeParticleStuff must run before Update, Draw or any Add
 * call, because it creates the systems.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Particle3DSample;
using Avatar_Jetpack;

namespace Avatar_Jetpack
{
    //http://create.msdn.com/it-it/education/catalog/sample/3D_particle
    //this class is only for object types that are always being created and destroyed,
    //objects with long lifespans that may also be destroyed ie models in the game should
    //remain in a dynamic list and not be managed by a ParticleManager
    public class ParticleEffectManager
    {
        ParticleSystem JetPackParticles;
        ParticleSystem MissileSmokePlumeParticles;
        ParticleSystem VortexParticles;
        ParticleSystem ExplosionParticles;
        ParticleSystem VolcanoParticles;
        Effect particleEffect;
        /// <summary>
        /// A fixed upward velocity that every volcano particle receives.
        /// </summary>
        Vector3 Velo = new Vector3(0, 20, 0);

        public void InitilizeParticleStuff(ContentManager Content)
        {
            particleEffect = Content.Load<Effect>("ParticleEffects/particle");

            JetPackParticles = new SmokePlumeParticleSystem(Content);
            MissileSmokePlumeParticles = new MissileSmokePlumeParticleSystem(Content);
            VortexParticles = new VortexParticleSystem(Content);

            // Initialise the explosion effects.
            ExplosionParticles = new ExplosionParticleSystem(Content);
            // Each system's Initialize is called explicitly after construction.
            VolcanoParticles = new VolcanoParticleSystem(Content);
            VolcanoParticles.Initialize();
            MissileSmokePlumeParticles.Initialize();
            JetPackParticles.Initialize();
            VortexParticles.Initialize();
            ExplosionParticles.Initialize();
            
        }

        public void Update(GameTime gameTime)
        {
            JetPackParticles.Update(gameTime);
            MissileSmokePlumeParticles.Update(gameTime);
            VortexParticles.Update(gameTime);
            ExplosionParticles.Update(gameTime);
            VolcanoParticles.Update(gameTime);
        }

        //must call SetParticleRenderStates to be able to alpha, blend, or use zbuffer - that goes for any particlesystem
        public void Draw(AvatarCamera Cam,GameTime gameTime)
        {
            // Every system needs the current view and projection before it draws, so all five are
            // updated each frame.
            JetPackParticles.SetCamera(Cam.View, Cam.Projection);
            MissileSmokePlumeParticles.SetCamera(Cam.View, Cam.Projection);
            VortexParticles.SetCamera(Cam.View, Cam.Projection);
            ExplosionParticles.SetCamera(Cam.View, Cam.Projection);
            VolcanoParticles.SetCamera(Cam.View, Cam.Projection);

            // The render states are set once, through the jetpack system, and reset after the last
            // draw, so all five systems share that state.
            JetPackParticles.SetParticleRenderStates(Game1.graphics.GraphicsDevice);
            VortexParticles.Draw(gameTime);
            JetPackParticles.Draw(gameTime);
            ExplosionParticles.Draw(gameTime);
            MissileSmokePlumeParticles.Draw(gameTime);
            VolcanoParticles.Draw(gameTime);
            JetPackParticles.ResetRenderStates();
            
        }

        /// <summary>
        /// The position and velocity are passed by ref, but they are only read here.
        /// </summary>
        public void AddVortexSmoke(ref Vector3 Position, ref Vector3 Velocity)
        {
            VortexParticles.AddParticle(Position,Velocity);
        }

        public void AddMissileSmoke(ref Vector3 Position)
        {
            MissileSmokePlumeParticles.AddParticle(Position, Vector3.Zero);
        }

        public void AddJetPackSmoke(ref Vector3 Position, ref Vector3 Velocity)
        {
            JetPackParticles.AddParticle(Position, Velocity);
        }

        //lava smoke
        public void AddVolcanoSmoke(ref Vector3 Position)
        {
            VolcanoParticles.AddParticle(Position, Velo);
        }

         //explosion
        public void AddExplosion(ref Vector3 Position)
        {
            // Each explosion adds four particles at the same point with zero velocity.
            for (int i = 0; i < 4; i++)
            {
                ExplosionParticles.AddParticle(Position, Vector3.Zero);
            }
        }
    
    }
}
