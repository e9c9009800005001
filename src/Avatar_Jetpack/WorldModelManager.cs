using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    /// <summary>
    /// Model manager for map 0: the tree fort in the woods and the mountain base with its radio
    /// tower. Both are static so the balloon spawner can test against them.
    /// </summary>
    public class WorldModelManager : BaseModelManager
    {
        public static TreeFort treeFort;
        public static MoutainBase moutainBase;

        public WorldModelManager(ContentManager Content)
        {
            // The fort's top floor sits under the health pick-up at (132.7, 73, 134.2).
            treeFort = new TreeFort(Content.Load<Model>("WorldModels/TreeFort"), Content.Load<Model>("WorldModels/TreeFortTop"),
                new Vector3(133, 36, 132), Vector3.Zero, 1f);
            // Placed at the foot of its radio box.
            moutainBase = new MoutainBase(Content.Load<Model>("WorldModels/MoutainBase"),
                new Vector3(123.5f, 54.35f, 212.36f), Vector3.Zero, 1f);
        }

        public override bool CheckCollision(ref BoundingSphere bounds)
        {
            return treeFort.cManager.CheckCollision(ref bounds) || moutainBase.UpdateCollision(ref bounds);
        }

        public override bool CheckCameraCollision(ref Vector3 bounds)
        {
            return treeFort.cManager.CheckCameraCollision(ref bounds);
        }

        public override bool CheckBalloonCollision(ref Vector3 Position, ref Vector3 Velocity)
        {
            return treeFort.cManager.CheckBalloonCollision(ref Position, ref Velocity);
        }

        public override void CheckCollision(AvatarPlayer Play)
        {
            treeFort.UpdateCollsion(Play);
            moutainBase.UpdateCollision(Play);
        }

        public override void Draw(AvatarCamera Camera)
        {
            treeFort.Draw(Camera);
            moutainBase.Draw(Camera);
        }
    }
}
