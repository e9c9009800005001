/*
 * Places a fixed set of UpWoosher points for the chosen map, checks the player and rockets against
 * each one, and draws them all with one model. The player overload of CheckCollsion also keeps a
 * call counter that makes the points emit vortex smoke through MainGame.particleManager on only
 * some calls. Each UpWoosher supplies its own Position and World; the manager only loops over
 * them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using AvatarHotDog;
using Particle3DSample;
using Avatar_Jetpack;


namespace Avatar_Jetpack
{
    public class UpWooshManager
    {
        public Model WooshModel;

        public List<UpWoosher> Woshes = new List<UpWoosher>();

        /// <summary>
        /// Passed by ref to every smoke emission, giving the smoke a +Y velocity of 5.
        /// </summary>
        public Vector3 WooshVelocity = new Vector3(0, 5, 0);

        int WooshCount = 0;
        public UpWooshManager(Model WooshModel, int MapType)
        {
            this.WooshModel = WooshModel;

            // MapType 0 and 1 get three points, 2 and 3 get four; any other value leaves the list
            // empty, so collision checks and drawing do nothing.
            switch (MapType)
            {
                case 0:
                    {
                        Woshes.Add(new UpWoosher(new Vector3(170, 7, 55)));
                        Woshes.Add(new UpWoosher(new Vector3(75, 28, 235)));
                        Woshes.Add(new UpWoosher(new Vector3(60, 7, 100)));
                    }
                    break;
                case 1:
                    {
                        Woshes.Add(new UpWoosher(new Vector3(134, 21, 80)));
                        Woshes.Add(new UpWoosher(new Vector3(66, 16.5f, 152)));
                        Woshes.Add(new UpWoosher(new Vector3(170, 25, 186)));
                    }
                    break;
                case 2:
                    {
                        Woshes.Add(new UpWoosher(new Vector3(114, 51, 114)));
                        Woshes.Add(new UpWoosher(new Vector3(150, 51, 120)));
                        Woshes.Add(new UpWoosher(new Vector3(124, 51, 150)));
                        Woshes.Add(new UpWoosher(new Vector3(154, 51, 154)));
                    }
                    break;
                case 3:
                    {
                        Woshes.Add(new UpWoosher(new Vector3(8, 62, 8)));
                        Woshes.Add(new UpWoosher(new Vector3(248, 62, 248)));
                        Woshes.Add(new UpWoosher(new Vector3(8, 62, 248)));
                        Woshes.Add(new UpWoosher(new Vector3(248, 62, 8)));
                    }
                    break;
            }
        }
        public void CheckCollsion(AvatarPlayer play)
        {

            for (int i = 0; i < Woshes.Count; i++)
            {
                Woshes[i].UpdateCollsion(play);

                // The counter rises 0, 1, ..., 6 over successive calls. Calls made at 6 and 7 emit
                // smoke, and the post-increment test 7 > 6 then resets it to 0, so smoke comes out
                // on 2 of every 8 calls.
                if (WooshCount > 5)
                {
                    MainGame.particleManager.AddVortexSmoke(ref Woshes[i].Position, ref WooshVelocity);
                }
            }

            if (WooshCount++ > 6)
            {
                WooshCount = 0;

            }
        }
        /// <summary>
        /// Rockets are only tested against each point; this overload neither emits smoke nor
        /// touches WooshCount.
        /// </summary>
        public void CheckCollsion(WeaponManager.Rocket Rocket)
        {
            for (int i = 0; i < Woshes.Count; i++)
            {
                Woshes[i].UpdateCollsion(Rocket);
            }
        }

        /// <summary>
        /// View, Projection and disabled lighting are set once per effect, then the same mesh is
        /// drawn once per point with that point's World swapped in.
        /// </summary>
        public void DrawWooshes(AvatarCamera Camera)
        {
            foreach (ModelMesh mesh in WooshModel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;

                    effect.LightingEnabled = false;

                    for (int i = 0; i < Woshes.Count; i++)
                    {
                        effect.World = Woshes[i].World;
                        mesh.Draw();
                    }
                }
            }
        }
    }
}
