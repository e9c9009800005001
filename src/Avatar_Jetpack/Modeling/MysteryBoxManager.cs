/*
 * Keeps four spinning boxes at fixed world positions, each paired by index with a bounding sphere
 * of radius 1 in Bounds. Update turns each box about its Y axis, moves its sphere to the box's
 * position and rebuilds the box's world matrix. Draw renders the shared MysteryBox model once per
 * box using the camera's view and projection. Boxes and Bounds must stay the same length and
 * order, because Update walks both with a single index.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using AvatarHotDog;
#endregion

namespace Avatar_Jetpack.Modeling
{
    public class MysteryBoxManager
    {
        public List<DrawModel> Boxes;

        public List<BoundingSphere> Bounds;
        /// <summary>
        /// Reusable scratch sphere; BoundingSphere is a struct, so storing it into Bounds copies it
        /// and one instance serves every box.
        /// </summary>
        BoundingSphere TempBoundingSphere;

        public MysteryBoxManager()
        {
            Boxes = new List<DrawModel>();

            Bounds = new List<BoundingSphere>();

            Boxes.Add(new DrawModel(new Vector3(95, 1, 125), Vector3.Zero, 0.05f, false));
            Boxes.Add(new DrawModel(new Vector3(100, 1, 165), Vector3.Zero, 0.05f, false));
            Boxes.Add(new DrawModel(new Vector3(165, 1, 160), Vector3.Zero, 0.05f, false));
            Boxes.Add(new DrawModel(new Vector3(157, 1, 103), Vector3.Zero, 0.05f, false));

            for (int i = 0; i < Boxes.Count; i++)
            {
                Bounds.Add(new BoundingSphere(Boxes[i].Position, 1));
            }

            TempBoundingSphere = new BoundingSphere(Vector3.Zero, 1);
        }

        public void ResetBox(int BoxIndex)
        {
            // Only the box moves down 7 units; its sphere in Bounds catches up on the next Update,
            // and an index outside Boxes throws.
            Boxes[BoxIndex].Position.Y -= 7f;
        }

        public void Update()
        {



            for (int i = 0; i < Boxes.Count; i++)
            {
                // Adds 0.07 radians per call and wraps the angle back into the range from minus pi
                // to pi so it never grows without limit.
                Boxes[i].Rotation.Y = MathHelper.WrapAngle(Boxes[i].Rotation.Y + 0.07f);

                TempBoundingSphere.Center = Boxes[i].Position;

                // Replaces the list element by index, so Bounds keeps its length and its pairing
                // with Boxes.
                Bounds[i] = TempBoundingSphere;
                Boxes[i].UpdateWorld();
            }
        }

        public void Draw(AvatarCamera Camera)
        {
            // Loops run mesh, then effect, then box, so view, projection and lighting are set once
            // per effect and only World changes between the per-box draws.
            foreach (ModelMesh currentmesh in GlobalModelLibrary.MysteryBox.Meshes)
            {
                foreach (BasicEffect currenteffect in currentmesh.Effects)
                {
                    currenteffect.View = Camera.View;
                    currenteffect.Projection = Camera.Projection;
                    currenteffect.EnableDefaultLighting();

                    for (int i = 0; i < Boxes.Count; i++)
                    {

                        currenteffect.World = Boxes[i].World;
                        currentmesh.Draw();
                    }

                }
            }
        }
    }
}
