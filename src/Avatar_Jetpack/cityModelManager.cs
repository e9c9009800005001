/*
 * Builds and tests the solid parts of map 2. These are a 4-by-4 grid of pavement pieces, drawn as
 * instances, and a collision manager built from their bounds. The city's cars are tested alongside
 * through CityMap's static car manager. Sphere and player tests check the pavements and then the
 * cars, while camera and balloon tests check only the pavements. Draw renders the pavements alone.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using AvatarHotDog;
using InstancedModelSample;

namespace Avatar_Jetpack
{
    /// <summary>
    /// Model manager for map 2: the pavements on the city blocks between the two roads on each
    /// axis (70 and 186), and the city's cars.
    /// </summary>
    public class cityModelManager : BaseModelManager
    {
        SideWalkManager sideWalks;
        CollisionManager cManager;

        public cityModelManager(ContentManager Content)
        {
            sideWalks = new SideWalkManager(Content.Load<InstancedModel>("WorldModels/SideWalk"));

            // Four pieces a side, at height 50 under the boost vents.
            float[] Spots = { 18, 102, 154, 238 };
            // Every pairing of the four spots gives 16 pieces. For example, x = 1 and z = 2 place
            // one at (102, 50, 154).
            for (int x = 0; x < Spots.Length; x++)
                for (int z = 0; z < Spots.Length; z++)
                    sideWalks.AddSideWalkObject(new Vector3(Spots[x], 50, Spots[z]));

            // The first argument is the box from (-10, -10, -10) to (512, 500, 512). Only the
            // pavement bounds are passed in as solids, and the other two lists are empty.
            cManager = new CollisionManager(new BoundingBox(new Vector3(-10f, -10f, -10f), new Vector3(512, 500, 512)),
                new List<BoundingBS>(), sideWalks.Bounds, new List<BoundingSphere>());
        }

        public override bool CheckCollision(ref BoundingSphere bounds)
        {
            // The || stops at the first hit, so the cars are tested only when no pavement is hit.
            return cManager.CheckCollision(ref bounds) || CityMap.carManager.CheckCollision(ref bounds);
        }

        public override bool CheckCameraCollision(ref Vector3 bounds)
        {
            return cManager.CheckCameraCollision(ref bounds);
        }

        public override bool CheckBalloonCollision(ref Vector3 Position, ref Vector3 Velocity)
        {
            return cManager.CheckBalloonCollision(ref Position, ref Velocity);
        }

        public override void CheckCollision(AvatarPlayer Play)
        {
            cManager.CheckCollision(Play);
            // Both calls run every time, so the pavements and the cars both act on the player in
            // the same frame.
            CityMap.carManager.CheckCollision(Play);
        }

        public override void Draw(AvatarCamera Camera)
        {
            sideWalks.Draw(Camera);
        }
    }
}
