/*
 * Places repeated sidewalk tiles that are drawn as one instanced model. Each AddSideWalkObject
 * call records a collision box, four lamp points at the tile's corners and a world matrix. It then
 * rebuilds WorldArray, which Draw hands to the instanced model in a single call. WorldArray stays
 * null until the first tile is added.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Avatar_Jetpack;

namespace Avatar_Jetpack
{
    public class SideWalkManager
    {

        #region Data

        public InstancedModelSample.InstancedModel model;

        public List<Matrix> Worlds;
        public Matrix[] WorldArray;

        /// <summary>
        /// Rotation and Scale are not used when building tile matrices; AddSideWalkObject applies a
        /// fixed 0.25 scale.
        /// </summary>
        public Vector3 Rotation = new Vector3(0,-4.5499F,0f);
        public float Scale = 0.1f;

        public List<BoundingBox> Bounds;
        public List<Vector3> Points;

        /// <summary>
        /// Half-extents of each tile's box: 26 units each way in X and Z, and 0.85 up and down.
        /// </summary>
        private Vector3 BoxOffsets = new Vector3(26, .85F, 26);
        private Vector3 LampOffsets = new Vector3(23, 1, 23);
             
        #endregion

        public SideWalkManager(InstancedModelSample.InstancedModel Model)
        {
            model = Model;
            model.Initialize(Game1.graphics.GraphicsDevice);
            Points = new List<Vector3>();
            Bounds = new List<BoundingBox>();
            Worlds = new List<Matrix>();
        }

        public void AddSideWalkObject(Vector3 Position)
        {
            // Example: a tile at (100, 0, 100) gets a box from (74, -0.85, 74) to (126, 0.85,
            // 126).
            Bounds.Add(new BoundingBox(Position - BoxOffsets, Position+BoxOffsets));

            // The four points are added in the order +X+Z, +X-Z, -X-Z, -X+Z, each raised by 1; for
            // a tile at (100, 0, 100) they are (123,1,123), (123,1,77), (77,1,77) and (77,1,123).
            Vector3 tmpPos = Position;
            tmpPos.X += LampOffsets.X;
            tmpPos.Z += LampOffsets.Z;
            tmpPos.Y += LampOffsets.Y;
            Points.Add(tmpPos);

            tmpPos = Position;
            tmpPos.X += LampOffsets.X;
            tmpPos.Z -= LampOffsets.Z;
            tmpPos.Y += LampOffsets.Y;
            Points.Add(tmpPos);

            tmpPos = Position;
            tmpPos.X -= LampOffsets.X;
            tmpPos.Z -= LampOffsets.Z;
            tmpPos.Y += LampOffsets.Y;
            Points.Add(tmpPos);

            tmpPos = Position;
            tmpPos.X -= LampOffsets.X;
            tmpPos.Z += LampOffsets.Z;
            tmpPos.Y += LampOffsets.Y;
            Points.Add(tmpPos);


            Worlds.Add(Matrix.CreateScale(0.25f) * Matrix.CreateTranslation(Position));
            // The array is rebuilt from the list on every add, so each add costs more as the tile
            // count grows; WorldArray holds every tile added so far.
            WorldArray = Worlds.ToArray();

        }
      
        public void UpdateWorld()
        {
        }

        public void Draw(AvatarCamera Camera)
        {
            model.DrawInstances(WorldArray, Camera.View, Camera.Projection);
        }

        public void UpdatePosition()
        {
        }

        public void Update2dPos(Vector3 inPosition)
        {
        }
        /// <summary>
        /// Nudges the referenced values from the gamepad state in GameHelper.GS on each call: full
        /// stick deflection moves 0.1 per call, triggers and shoulders step Y by 0.05, and B and A
        /// change the scale by 0.001.
        /// </summary>
        public void PositionRotate(ref Vector3 Pos, ref Vector3 Rot, ref float Scal)
        {
            Pos.X += Game1.GameHelper.GS.ThumbSticks.Left.X / 10;
            if (Game1.GameHelper.GS.Triggers.Left > 0)
                Pos.Y += 0.05f;
            if (Game1.GameHelper.GS.IsButtonDown(Buttons.LeftShoulder))
                Pos.Y -= 0.05f;
            Pos.Z += Game1.GameHelper.GS.ThumbSticks.Left.Y / 10;
            Rot.X += Game1.GameHelper.GS.ThumbSticks.Right.X / 10;
            if (Game1.GameHelper.GS.Triggers.Right > 0)
                Rot.Y += 0.05f;
            if (Game1.GameHelper.GS.IsButtonDown(Buttons.RightShoulder))
                Rot.Y -= 0.05f;
            Rot.Z += Game1.GameHelper.GS.ThumbSticks.Right.Y / 10;
            if (Game1.GameHelper.GS.IsButtonDown(Buttons.B))
                Scal += .001f;
            if (Game1.GameHelper.GS.IsButtonDown(Buttons.A))
                Scal -= .001f;
        }
    }
}
