/*
 * Places one mountain model in the world and keeps collision volumes for it. The constructor
 * builds World from scale, then X, Y and Z rotations, then translation, and seeds every mesh
 * effect with it. Draw re-sends World, View and Projection before each mesh is drawn.
 * UpdateCollision pushes a player's desired position out of RadioBox through the nearest face,
 * while the sphere overload only reports overlap. UpdatePosition, PositionRotate and Update2dPos
 * change the placement and rebuild World, which later Draw calls pick up.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    public class MoutainBase
    {
        public Model model;
        public Vector3 Position = Vector3.Zero;
        public Vector3 Rotation = Vector3.Zero;
        public float Scale = .1f;
        public Matrix World;
        public BoundingSphere BigSphere;
        public BoundingBox RadioBox;
        public BoundingBox[] Boxes;
        public BoundingSphere[] Spheres;
        public CollisionManager cManager;

        public MoutainBase(Model model,Vector3 Position,Vector3 Rotation,float Scale)
        {
            this.Position = Position;
            this.Rotation = Rotation;
            this.Scale = Scale;
            this.model = model;

            World = Matrix.CreateScale(Scale) *
                Matrix.CreateRotationX(Rotation.X) *
                Matrix.CreateRotationY(Rotation.Y) *
                Matrix.CreateRotationZ(Rotation.Z) *
                Matrix.CreateTranslation(Position);

            // The centre is World.Translation, which equals Position because translation is
            // applied last; with the default Scale of 0.1 the radius is 2.2396.
            BigSphere = new BoundingSphere(World.Translation, 22.396f * Scale);
            // Corners are fixed world values that ignore Position, Rotation and Scale: min (120.5,
            // -45.65, 209.36) and max (126.5, 154.6, 215.36), widened by 3 on X and Z and extended
            // 100 down on Y.
            RadioBox = new BoundingBox(new Vector3(123.5f, 54.35f, 212.36f) - new Vector3(3, 100, 3),
                                new Vector3(123.5f, 154.6f, 212.36f) + new Vector3(3, 0, 3));

            
              // Lighting and fog are switched off here. World, View and Projection are set in
              // each frame.
              foreach (ModelMesh mesh in model.Meshes)
            {
                // The foreach casts each effect to BasicEffect, so a model using another effect
                // type makes this throw InvalidCastException.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.LightingEnabled = false;
                    effect.FogEnabled = false;
                   
                    effect.World = World;
                }
            
              }
        }
        public void Draw(AvatarCamera Camera)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = World;
                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                  

                }
                
                mesh.Draw();
            }

        }
        
        /// <summary>
        /// Acts only when the player's Bounds touch or lie inside RadioBox. It measures the desired
        /// position's distance to the six face planes, numbered 1 -X, 2 +X, 3 -Y, 4 +Y, 5 -Z, 6 +Z,
        /// and clamps that coordinate just outside the nearest one. It returns false in every case;
        /// its only effect is on the player.
        /// </summary>
        public bool UpdateCollision(AvatarPlayer play)
        {
            if (RadioBox.Contains(play.Bounds) != ContainmentType.Disjoint)
            {

                Vector3 min, max;
                min = RadioBox.Min;
                max = RadioBox.Max;
                Vector3 PlayerPosition = play.DesiredPosition;
                // A distance of 100 or more is never chosen, so if all six are that far, plane
                // stays 0 and the switch leaves the player alone; the strict < keeps the earlier
                // face on a tie.
                float dist = 100;
                int plane = 0;
                int face = 0;
                float Dist = Math.Abs(PlayerPosition.X - min.X);
                face++;
                if (Dist < dist)
                {
                    dist = Dist;
                    plane = face;
                }
                Dist = Math.Abs(PlayerPosition.X - max.X);
                face++;
                if (Dist < dist)
                {
                    dist = Dist;
                    plane = face;
                }

                Dist = Math.Abs(PlayerPosition.Y - min.Y);
                face++;
                if (Dist < dist)
                {
                    dist = Dist;
                    plane = face;
                }
                Dist = Math.Abs(PlayerPosition.Y - max.Y);
                face++;
                if (Dist < dist)
                {
                    dist = Dist;
                    plane = face;
                }

                Dist = Math.Abs(PlayerPosition.Z- min.Z);
                face++;
                if (Dist < dist)
                {
                    dist = Dist;
                    plane = face;
                }
                Dist = Math.Abs(PlayerPosition.Z - max.Z);
                face++;
                if (Dist < dist)
                {
                    dist = Dist;
                    plane = face;
                }
                // Example: desired position (123, 154.5, 212) gives distances 2.5, 3.5, 200.15,
                // 0.1, 2.64 and 3.36, so face 4 wins and Y becomes max(154.85, 154.5) = 154.85
                // with OnPlatform set.
                float range = .25f;
                switch (plane)
                {
                    case 1:
                        // Min and Max only move the coordinate out of the box, never further in:
                        // here X ends at most min.X - 0.25.
                        play.DesiredPosition.X = Math.Min(min.X - range, play.DesiredPosition.X);
                        break;

                    case 2:
                        play.DesiredPosition.X = Math.Max(max.X + range, play.DesiredPosition.X);
                        break;

                    case 3:
                        play.DesiredPosition.Y = Math.Min(min.Y - range, play.DesiredPosition.Y);
                        break;
                    case 4:
                        play.DesiredPosition.Y = Math.Max(max.Y + range, play.DesiredPosition.Y);
                        // The top face is the only case that marks the player as standing on a
                        // platform.
                        play.OnPlatform = true;
                        break;

                    case 5:
                        play.DesiredPosition.Z = Math.Min(min.Z - range, play.DesiredPosition.Z);
                        break;

                    case 6:
                        play.DesiredPosition.Z = Math.Max(max.Z + range, play.DesiredPosition.Z);
                        break;

                }

            }




             return false;
        }

        public bool UpdateCollision(ref BoundingSphere Bounds)
        {
            if (RadioBox.Contains(Bounds) != ContainmentType.Disjoint)
            {
                return true;  
            }


            return false;
        }
        public void UpdatePosition()
        {
            // Editing runs only while Y is held, and PositionRotate also raises Scale by 0.001 per
            // call while Y is down, so the scale grows each frame spent editing.
            if (Game1.GameHelper.GS.IsButtonDown(Buttons.Y))
            {
               PositionRotate(ref Position,ref Rotation,ref Scale);
            }
        }
        /// <summary>
        /// Shifts the object only on X and Z. The world matrix is rebuilt, and Draw hands it to the
        /// mesh effects.
        /// </summary>
        public void Update2dPos(Vector3 inPosition)
        { 
            // Y is left as is, and BigSphere and RadioBox are not recomputed, so the collision
            // volumes stay where the constructor put them.
            Position.X += inPosition.X;
            Position.Z += inPosition.Z;
             World = Matrix.CreateScale(Scale) *
                Matrix.CreateRotationX(Rotation.X) *
                Matrix.CreateRotationY(Rotation.Y) *
                Matrix.CreateRotationZ(Rotation.Z) *
                Matrix.CreateTranslation(Position);
        }
        public void PositionRotate(ref Vector3 Pos,ref Vector3 Rot,ref float Scal)
        {
            // The stick value is divided by 10, so full deflection moves 0.1 per call; the left
            // trigger raises Y and the left shoulder lowers it, by 0.05 each.
            Pos.X += Game1.GameHelper.GS.ThumbSticks.Left.X / 10;
            if (Game1.GameHelper.GS.Triggers.Left > 0)
            {
                Pos.Y += 0.05f;
            }
            if (Game1.GameHelper.GS.IsButtonDown(Buttons.LeftShoulder))
            {
                Pos.Y -= 0.05f;
            }
            Pos.Z += Game1.GameHelper.GS.ThumbSticks.Left.Y / 10;

            if (Game1.GameHelper.GS.IsButtonDown(Buttons.Y))
            {
                Scal += .001f;
            }
            if (Game1.GameHelper.GS.IsButtonDown(Buttons.A))
            {
                Scal -= .001f;
            }
            // World is rebuilt from the object's own fields, not from the ref parameters, so new
            // values reach World only when the refs point at those fields, as in UpdatePosition.
            World = Matrix.CreateScale(Scale) *
                            Matrix.CreateRotationX(Rotation.X) *
                            Matrix.CreateRotationY(Rotation.Y) *
                            Matrix.CreateRotationZ(Rotation.Z) *
                            Matrix.CreateTranslation(Position);
        }
    }
}
