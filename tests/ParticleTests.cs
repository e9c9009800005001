/*
 * Checks the explosion ParticleSystem by reading its private fields through reflection:
 * currentTime, firstActive, firstFree and the settings with Duration and MaxParticles. Live works
 * out how many particles occupy the circular buffer from its two indices. The constructor runs
 * before each test and waits until earlier explosions have retired, so every test starts with an
 * empty ring. Explosions are added and drawn inside host.Invoke, then the tests watch frames go by
 * while the main menu stays on top.
 */
using System.Collections.Generic;
using System.Reflection;
using Avatar_Jetpack;
using Microsoft.Xna.Framework;
using Particle3DSample;
using Xunit;

namespace Avatar_Jetpack.Tests
{
    /// <summary>
    /// Particles the game adds are live for their system's Duration and then retired, frame by
    /// frame behind the menu, in a ring of MaxParticles that wraps round.
    /// </summary>
    [Collection("Game")]
    public class ParticleTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        GameHost host;
        ParticleSystem explosions;
        ParticleSettings settings;

        public ParticleTests(GameHost host)
        {
            this.host = host;
            host.ToMainMenu();
            explosions = (ParticleSystem)typeof(ParticleEffectManager).GetField("ExplosionParticles", Private).GetValue(MainGame.particleManager);
            settings = (ParticleSettings)typeof(ParticleSystem).GetField("settings", Private).GetValue(explosions);
            Assert.True(host.WaitFor(() => Live() == 0, 600), "earlier explosions did not retire");
        }

        [Fact]
        public void AnExplosionIsLiveForItsDurationThenRetiredBehindTheMenu()
        {
            float born = 0;
            Vector3 position = new Vector3(128, 40, 128);
            host.Invoke(() =>
            {
                MainGame.particleManager.AddExplosion(ref position);
                // The start time is read in the same call that adds the explosion, so ages count
                // from its birth.
                born = Field<float>("currentTime");
            });

            // One sample of age and live count is recorded per poll, and sampling stops at the
            // first empty ring.
            List<(double Age, int Live)> seen = new List<(double, int)>();
            host.WaitFor(() =>
            {
                seen.Add((Field<float>("currentTime") - born, Live()));
                return seen[seen.Count - 1].Live == 0;
            }, 3000);

            double duration = settings.Duration.TotalSeconds;
            // At least one sample must fall within the lifetime, or the next assertion would prove
            // nothing about live particles.
            Assert.Contains(seen, s => s.Age > 0 && s.Age < duration);
            // Each explosion shows 4 live particles until it reaches Duration, and none after
            // that.
            Assert.All(seen, s => Assert.Equal(s.Age < duration ? 4 : 0, s.Live));
            Assert.Same(Game1.MainMenuScreen, Game1.GameScreenStack.Peek());
        }

        [Fact]
        public void AFullRingDropsNewParticlesAndWrapsOnceTheOldestRetire()
        {
            bool wrapped = false;
            for (int fill = 0; fill < 2; fill++)
            {
                host.Invoke(() =>
                {
                    Vector3 position = new Vector3(128, 40, 128);
                    // Adding one explosion more than MaxParticles/4 asks for more particles than
                    // fit. With 100 slots, 26 explosions request 104 particles but only 99 are
                    // kept: equal indices mean empty, so one slot always stays free.
                    for (int i = 0; i < settings.MaxParticles / 4 + 1; i++)
                    {
                        MainGame.particleManager.AddExplosion(ref position);
                    }
                    Assert.Equal(settings.MaxParticles - 1, Live());
                    // The second fill starts where the first one stopped, so firstFree runs past
                    // the end and drops below firstActive.
                    wrapped |= Field<int>("firstFree") < Field<int>("firstActive");

                    AvatarCamera camera = new AvatarCamera();
                    camera.View = Matrix.CreateLookAt(new Vector3(128, 60, 180), position, Vector3.Up);
                    camera.Projection = Matrix.CreatePerspectiveFieldOfView(1, 16 / 9f, 1, 1000);
                    MainGame.particleManager.Draw(camera, new GameTime());
                });
                Assert.True(host.WaitFor(() => Live() == 0, 3000), "the full ring did not retire");
            }
            Assert.True(wrapped);
            Assert.Same(Game1.MainMenuScreen, Game1.GameScreenStack.Peek());
        }

        int Live()
        {
            // The free index minus the active index, modulo the ring size, gives the count. For
            // example, with 100 slots, firstActive 90 and firstFree 5 give (5 - 90 + 100) % 100 =
            // 15.
            return (Field<int>("firstFree") - Field<int>("firstActive") + settings.MaxParticles) % settings.MaxParticles;
        }

        T Field<T>(string name)
        {
            // This reads a private field of the explosion system and casts it to the type asked
            // for.
            return (T)typeof(ParticleSystem).GetField(name, Private).GetValue(explosions);
        }
    }
}
