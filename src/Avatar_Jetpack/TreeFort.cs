/*
 * Places a two-level tree fort from two models and builds a collision set for each level. The
 * constructor computes World from scale, X, Y and Z rotation and position, and writes it into
 * every BasicEffect of the first model. It then derives World2 for the second model 70 units
 * higher and builds both CollisionManagers from hard-coded model-space volumes. Draw only sets
 * view and projection each frame, so the meshes render with the world matrices written at
 * construction. UpdateCollsion tests the player against the first level's manager alone.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Avatar_Jetpack;


namespace Avatar_Jetpack
{
    public class TreeFort
    {
        #region Data

        /// <summary>
        /// model draws at World and model2 at World2 above it; both must use BasicEffect, or the
        /// casts in the effect loops throw.
        /// </summary>
        public Model model, model2;

        public Matrix World;
        public Matrix World2;

        public Vector3 Position = Vector3.Zero;
        public Vector3 Rotation = Vector3.Zero;
        public float Scale = 0.1f;

        /// <summary>
        /// cManager holds the lower level's volumes and cManager2 the upper level's; only cManager
        /// is used by UpdateCollsion.
        /// </summary>
        public CollisionManager cManager;
        public CollisionManager cManager2;

        #endregion

        public TreeFort(Model model, Model model2, Vector3 Position, Vector3 Rotation, float Scale)
        {
            this.Position = Position;
            this.Rotation = Rotation;
            this.Scale = Scale;

            this.model = model;
            this.model2 = model2;

            // The order is scale, then rotation about X, Y and Z, then translation, so Position is
            // applied last and is neither scaled nor rotated.
            World = Matrix.CreateScale(Scale) *
                      Matrix.CreateRotationX(Rotation.X) *
                      Matrix.CreateRotationY(Rotation.Y) *
                      Matrix.CreateRotationZ(Rotation.Z) *
                       Matrix.CreateTranslation(Position);

            
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    // EnableDefaultLighting sets up the lights, but this line then switches
                    // lighting off, so the mesh draws unlit.
                    effect.LightingEnabled = false;
                    effect.World = World;
                }

            }

            #region CollisionStuff
            // Every volume below is a model-space value multiplied by S and shifted by
            // World.Translation; Rotation is not applied to them. With Scale 0.1 and Position (0,
            // 0, 0), the outer box runs from (-4.405, -5.085, -4.51) to (4.435, 4.175, 4.63).
            float S = Scale;

            // cBox encloses the whole fort and is passed as the first argument to
            // CollisionManager.
            BoundingBox cBox = new BoundingBox(new Vector3(-44.05005f, -50.84996f, -45.09987f) * S + World.Translation, new Vector3(44.34995f, 41.75003f, 46.30013f) * S + World.Translation);
            // No spheres are added, so the manager receives an empty sphere list.
            List<BoundingSphere> cSpheres = new List<BoundingSphere>();
            List<BoundingBS> cBSs = new List<BoundingBS>();
            // Each pair is a thin floor slab plus a sphere around it, so a platform registers only
            // inside both volumes.
            cBSs.Add(new BoundingBS(new BoundingBox(new Vector3(-9.050068f, -1.299985f, -44.50001f) * S + World.Translation, new Vector3(7.549971f, 0.3000149f, -28.00001f) * S + World.Translation), new BoundingSphere(new Vector3(-0.7000668f, -0.3499849f, -36.2f) * S + World.Translation, 8.4f * S)));
            // Most slab boxes are 1.6 model units thick in Y, for example 35.94976 to 37.54976
            // here, with the paired sphere centred near the slab.
            cBSs.Add(new BoundingBS(new BoundingBox(new Vector3(26.0002f, 35.94976f, -26.15062f) * S + World.Translation, new Vector3(39.75024f, 37.54976f, -12.15062f) * S + World.Translation), new BoundingSphere(new Vector3(32.75025f, 37.54973f, -19.15049f) * S + World.Translation, 6.95001f * S)));
            cBSs.Add(new BoundingBS(new BoundingBox(new Vector3(29.20013f, 29.1997f, 13.99959f) * S + World.Translation, new Vector3(41.20016f, 31.7997f, 25.8996f) * S + World.Translation), new BoundingSphere(new Vector3(35.20004f, 30.1997f, 19.84958f) * S + World.Translation, 6.039994f * S)));
            cBSs.Add(new BoundingBS(new BoundingBox(new Vector3(-7.999987f, 25.79978f, 29.54968f) * S + World.Translation, new Vector3(6.400055f, 28f, 44.34969f) * S + World.Translation), new BoundingSphere(new Vector3(-0.8999748f, 27.29976f, 36.99957f) * S + World.Translation, 7.340003f * S)));
            cBSs.Add(new BoundingBS(new BoundingBox(new Vector3(-39.50013f, 15.74993f, 12.04965f) * S + World.Translation, new Vector3(-24.20008f, 17.34993f, 27.14965f) * S + World.Translation), new BoundingSphere(new Vector3(-31.7501f, 16.64992f, 19.64964f) * S + World.Translation, 7.599999f * S)));
            cBSs.Add(new BoundingBS(new BoundingBox(new Vector3(-41.1001f, 7.749934f, -24.55031f) * S + World.Translation, new Vector3(-26.75006f, 9.349934f, -10.20031f) * S + World.Translation), new BoundingSphere(new Vector3(-33.85007f, 8.949939f, -17.35025f) * S + World.Translation, 7.220057f * S)));
            cBSs.Add(new BoundingBS(new BoundingBox(new Vector3(-13.1f, 28.70004f, -10.24997f) * S + World.Translation, new Vector3(11.64991f, 30.30004f, 13.84992f) * S + World.Translation), new BoundingSphere(new Vector3(-0.4000034f, 28.70004f, 1.85005f) * S + World.Translation, 12.40001f * S)));
            cBSs.Add(new BoundingBS(new BoundingBox(new Vector3(-4.399979f, 35.29977f, -1.549999f) * S + World.Translation, new Vector3(3.500038f, 36.89977f, 5.299976f) * S + World.Translation), new BoundingSphere(new Vector3(-0.3499829f, 35.29977f, 2.050001f) * S + World.Translation, 3.95f * S)));
            List<BoundingBox> cBoxes = new List<BoundingBox>();
            // These five boxes go to the manager as a separate box list, apart from the
            // slab-and-sphere pairs; the fourth runs in model space from Y -50.2 up to 25.7.
            cBoxes.Add(new BoundingBox(new Vector3(-3.19986f, 17.50026f, -15.25042f) * S + World.Translation, new Vector3(2.350148f, 39.05029f, -9.850455f) * S + World.Translation));
            cBoxes.Add(new BoundingBox(new Vector3(-15.74991f, 16.30028f, 6.199581f) * S + World.Translation, new Vector3(-9.949903f, 38.70026f, 11.89955f) * S + World.Translation));
            cBoxes.Add(new BoundingBox(new Vector3(9.950135f, 17.65051f, 6.599585f) * S + World.Translation, new Vector3(14.70014f, 38.80047f, 11.39955f) * S + World.Translation));
            cBoxes.Add(new BoundingBox(new Vector3(-13f, -50.19994f, -9.8f) * S + World.Translation, new Vector3(13.500052f, 25.70003f, 14.500021f) * S + World.Translation));
            cBoxes.Add(new BoundingBox(new Vector3(-5.899996f, 25f, -4.299995f) * S + World.Translation, new Vector3(5.000032f, 36f, 7.649997f) * S + World.Translation));


            // The argument order is outer box, slab pairs, boxes, spheres; cManager2 below uses
            // the same order.
            cManager = new CollisionManager(cBox, cBSs, cBoxes, cSpheres);

            #endregion

            // Multiplying by a translation after World adds (0, 70, 0) to World's translation, so
            // model2 sits 70 world units above model whatever the Scale.
            World2 = World * Matrix.CreateTranslation(new Vector3(0, 70, 0));

            // Upper-level volumes are shifted by World2.Translation plus this offset, a net 54
            // units above the matching lower-level volume; with Scale 0.1 at the origin, the floor
            // of the upper outer box is at -5.085 + 54 = 48.915.
            Vector3 SecondLevelOffset = new Vector3(0, -16, 0);

            #region SecondLevelStuff
            List<BoundingBS> cBSs2 = new List<BoundingBS>();
            // The six upper pairs reuse the first six lower pairs, with some slab tops raised
            // slightly, such as 0.3 to 0.6 in Y here.
            cBSs2.Add(new BoundingBS(new BoundingBox(new Vector3(-9.050068f, -1.299985f, -44.50001f) * S + World2.Translation + SecondLevelOffset, new Vector3(7.549971f, 0.6000149f, -28.00001f) * S + World2.Translation + SecondLevelOffset), new BoundingSphere(new Vector3(-0.7000668f, -0.3499849f, -36.2f) * S + World2.Translation + SecondLevelOffset, 8.4f * S)));
            cBSs2.Add(new BoundingBS(new BoundingBox(new Vector3(26.0002f, 35.94976f, -26.15062f) * S + World2.Translation + SecondLevelOffset, new Vector3(39.75024f, 37.84976f, -12.15062f) * S + World2.Translation + SecondLevelOffset), new BoundingSphere(new Vector3(32.75025f, 37.54973f, -19.15049f) * S + World2.Translation+ SecondLevelOffset, 6.95001f * S)));
            cBSs2.Add(new BoundingBS(new BoundingBox(new Vector3(29.20013f, 29.1997f, 13.99959f) * S + World2.Translation+ SecondLevelOffset, new Vector3(41.20016f, 32.1f, 25.8996f) * S + World2.Translation+ SecondLevelOffset), new BoundingSphere(new Vector3(35.20004f, 30.1997f, 19.84958f) * S + World2.Translation+ SecondLevelOffset, 6.039994f * S)));
            cBSs2.Add(new BoundingBS(new BoundingBox(new Vector3(-7.999987f, 25.79978f, 29.54968f) * S + World2.Translation+ SecondLevelOffset, new Vector3(6.400055f, 27.7978f, 44.34969f) * S + World2.Translation+ SecondLevelOffset), new BoundingSphere(new Vector3(-0.8999748f, 27.29976f, 36.99957f) * S + World2.Translation+ SecondLevelOffset, 7.340003f * S)));
            cBSs2.Add(new BoundingBS(new BoundingBox(new Vector3(-39.50013f, 15.74993f, 12.04965f) * S + World2.Translation+ SecondLevelOffset, new Vector3(-24.20008f, 17.34993f, 27.14965f) * S + World2.Translation+ SecondLevelOffset), new BoundingSphere(new Vector3(-31.7501f, 16.64992f, 19.64964f) * S + World2.Translation+ SecondLevelOffset, 7.599999f * S)));
            cBSs2.Add(new BoundingBS(new BoundingBox(new Vector3(-41.1001f, 7.749934f, -24.55031f) * S + World2.Translation+ SecondLevelOffset, new Vector3(-26.75006f, 9.749934f, -10.20031f) * S + World2.Translation+ SecondLevelOffset), new BoundingSphere(new Vector3(-33.85007f, 8.949939f, -17.35025f) * S + World2.Translation+ SecondLevelOffset, 7.220057f * S)));
              
            // The upper level gets no standalone boxes or spheres.
            List<BoundingBox> cBoxes2 = new List<BoundingBox>();
            
            #region SecondLevelBounds
            BoundingBox cBox2 = new BoundingBox(new Vector3(-44.05005f, -50.84996f, -45.09987f) * S + World2.Translation + SecondLevelOffset, new Vector3(44.34995f, 41.75003f, 46.30013f) * S + World2.Translation + SecondLevelOffset);
            #endregion

            List<BoundingSphere> cSpheres2 = new List<BoundingSphere>();
            
            foreach (ModelMesh mesh in model2.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // Unlike the first model, EnableDefaultLighting is not called here; lighting
                    // is simply turned off.
                    effect.LightingEnabled = false;
                    effect.World = World2;
                }

            }
            #endregion

            cManager2 = new CollisionManager(cBox2, cBSs2, cBoxes2, cSpheres2);
            
        }

        /// <summary>
        /// Sets view and projection on every effect before drawing each mesh; the world matrices
        /// stay as written in the constructor.
        /// </summary>
        public void Draw(AvatarCamera Camera)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                }
                mesh.Draw();
            }

            foreach (ModelMesh mesh in model2.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Returns the first level's CollisionManager.CheckCollision result for the player;
        /// cManager2 is not checked here.
        /// </summary>
        public bool UpdateCollsion(AvatarHotDog.AvatarPlayer Play)
        {
            if (cManager.CheckCollision(Play))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Feeds this object's own Position, Rotation and Scale into PositionRotate, which then
        /// rebuilds World from them.
        /// </summary>
        public void UpdatePosition()
        {
            PositionRotate(ref Position, ref Rotation, ref Scale);
        }

        /// <summary>
        /// Shifts Position in X and Z only and rebuilds World; the effects and collision volumes
        /// set in the constructor are not changed by this call.
        /// </summary>
        public void Update2dPos(Vector3 inPosition)
        {
            Position.X += inPosition.X;
            Position.Z += inPosition.Z;
            World = Matrix.CreateScale(Scale) *
                         Matrix.CreateRotationX(Rotation.X) *
                         Matrix.CreateRotationY(Rotation.Y) *
                         Matrix.CreateRotationZ(Rotation.Z) *
                          Matrix.CreateTranslation(Position);
        }
        /// <summary>
        /// Adjusts the referenced values from GameHelper.GS: full left-stick deflection moves 0.1
        /// per call in X or Z, triggers and shoulders step by 0.05, and Y and A change the scale by
        /// 0.001. World is rebuilt from the fields, not the parameters, so it shows the change only
        /// when the fields themselves are passed in, as UpdatePosition does.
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
            if (Game1.GameHelper.GS.IsButtonDown(Buttons.Y))
                Scal += .001f;
            if (Game1.GameHelper.GS.IsButtonDown(Buttons.A))
                Scal -= .001f;

            World = Matrix.CreateScale(Scale) *
                      Matrix.CreateRotationX(Rotation.X) *
                      Matrix.CreateRotationY(Rotation.Y) *
                      Matrix.CreateRotationZ(Rotation.Z) *
                       Matrix.CreateTranslation(Position);

        }


    }
}
