/*
 * Holds one model's position, rotation and scale, turns them into a World matrix, and draws the
 * model with a camera's View and Projection. Every place that builds World uses the same order:
 * scale, then X, Y and Z rotation, then translation. Code that edits Position, Rotation or Scale
 * directly must call UpdateWorld before Draw, or the old World is used. PositionRotate changes the
 * transform from the stick, trigger and button readings on GameHelper.GS.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using static Avatar_Jetpack.Game1;
using Microsoft.Xna.Framework.Input;
using Avatar_Jetpack;

namespace AvatarHotDog
{
    public class DrawModel
    {
        /// <summary>
        /// Stays null when the constructor without a model is used; Draw walks model.Meshes, so it
        /// must be assigned first.
        /// </summary>
        public Model model;
        public Matrix World;

        public Vector3 Position = new Vector3(0.0893f, 3, 14.82617f);
        public Vector3 Rotation = new Vector3(0, -4.5499f, 0);
        public float Scale = 0.1f;
        /// <summary>
        /// Copied to every BasicEffect's LightingEnabled on each Draw.
        /// </summary>
        bool Lighted = false;
        public DrawModel(Vector3 Position, Vector3 Rotation, float Scale, bool Lighted)
        {
            this.Lighted = Lighted;
            this.Position = Position;
            this.Rotation = Rotation;
            this.Scale = Scale;
            this.model = null;
            World = Matrix.CreateScale(Scale) * Matrix.CreateRotationX(Rotation.X) * Matrix.CreateRotationY(Rotation.Y) * Matrix.CreateRotationZ(Rotation.Z) * Matrix.CreateTranslation(Position);

        }
        public DrawModel(Model model, Vector3 Position, Vector3 Rotation, float Scale, bool Lighted)
        {
            this.Lighted = Lighted;
            this.Position = Position;
            this.Rotation = Rotation;
            this.Scale = Scale;
            this.model = model;
            World = Matrix.CreateScale(Scale) * Matrix.CreateRotationX(Rotation.X) * Matrix.CreateRotationY(Rotation.Y) * Matrix.CreateRotationZ(Rotation.Z) * Matrix.CreateTranslation(Position);
            // Only when lighting is asked for are the model's BasicEffects given white ambient and
            // diffuse colour with per-pixel lighting; these values stay set on the effects
            // afterwards.
            if (Lighted)
            {
                foreach (ModelMesh mesh in model.Meshes)
                {

                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.LightingEnabled = Lighted;

                        effect.AmbientLightColor = Color.White.ToVector3();
                        effect.DiffuseColor = Color.White.ToVector3();
                        effect.PreferPerPixelLighting = true;
                    }
                    mesh.Draw();
                }
            }

        }

        public void UpdateWorld()
        {
            World = Matrix.CreateScale(Scale) * Matrix.CreateRotationX(Rotation.X) * Matrix.CreateRotationY(Rotation.Y) * Matrix.CreateRotationZ(Rotation.Z) * Matrix.CreateTranslation(Position);
        }

        /// <summary>
        /// Every effect of every mesh gets this object's World and the camera matrices before its
        /// mesh is drawn, so two objects holding the same Model can each be drawn in turn with
        /// their own transform.
        /// </summary>
        public void Draw(AvatarCamera Camera)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {

                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.LightingEnabled = Lighted;
                    effect.World = World;
                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                    
                }
                mesh.Draw();
            }
        }
        public void UpdatePosition()
        {
            PositionRotate(ref Position, ref Rotation, ref Scale);
        }
        public void Update2dPos(Vector3 inPosition)
        {
            // Only X and Z change and the Y of inPosition is ignored, so the model slides across
            // the ground plane by the given offset.
            Position.X += inPosition.X;
            Position.Z += inPosition.Z;
            World = Matrix.CreateScale(Scale) * Matrix.CreateRotationX(Rotation.X) * Matrix.CreateRotationY(Rotation.Y) * Matrix.CreateRotationZ(Rotation.Z) * Matrix.CreateTranslation(Position);

        }
        /// <summary>
        /// Each call moves by a tenth of a stick's deflection: a full left stick to the right (X =
        /// 1) adds 0.1 to Pos.X. Triggers and shoulder buttons step Y or rotation Y by 0.05, and
        /// holding B or A changes the scale by 0.001 per call.
        /// </summary>
        public void PositionRotate(ref Vector3 Pos, ref Vector3 Rot, ref float Scal)
        {
            Pos.X += GameHelper.GS.ThumbSticks.Left.X / 10;
            if (GameHelper.GS.Triggers.Left > 0)
            {
                Pos.Y += 0.05f;
            }
            if (GameHelper.GS.IsButtonDown(Buttons.LeftShoulder))
            {
                Pos.Y -= 0.05f;
            }

            Pos.Z += GameHelper.GS.ThumbSticks.Left.Y / 10;
            
            Rot.X += GameHelper.GS.ThumbSticks.Right.X / 10;
            if(GameHelper.GS.Triggers.Right>0)
            { 
            Rot.Y += 0.05f;
            }
            if(GameHelper.GS.IsButtonDown(Buttons.RightShoulder))
            { 
            Rot.Y -= 0.05f;
            }

            Rot.Z += GameHelper.GS.ThumbSticks.Right.Y / 10;
            if (GameHelper.GS.IsButtonDown(Buttons.B))
            {
                Scal += 0.001f;
            }
            if (GameHelper.GS.IsButtonDown(Buttons.A))
            {
                Scal -= 0.001f;
            }
            
            // The matrix is built from the Position, Rotation and Scale fields, not from the ref
            // arguments; UpdatePosition passes those same fields, so its edits appear here.
            World = Matrix.CreateScale(Scale) * Matrix.CreateRotationX(Rotation.X) * Matrix.CreateRotationY(Rotation.Y) * Matrix.CreateRotationZ(Rotation.Z) * Matrix.CreateTranslation(Position);
        }
        
    }
}
