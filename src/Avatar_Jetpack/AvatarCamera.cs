/*
 * Computes the view, projection and frustum for a chase camera that orbits the avatar. Its
 * position comes from an arc (rotation about X), a rotation (about Y) and a distance. Update keeps
 * the camera behind the avatar and pulls it closer when it hits models or sinks below the terrain
 * or platform, then eases it back out. UpdateSpawn zooms in from far away during the spawn
 * countdown. UpdateMenuCamera orbits a fixed point using presets that NextMenuStat cycles through,
 * and UpdateReflection mirrors a view vertically. Initilize must run first, since it creates
 * Projection and Frustum and loads the menu presets. All modes share cameraArc, cameraRotation and
 * cameraDistance.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AvatarHotDog;


namespace Avatar_Jetpack
{
    public class AvatarCamera
    {
        public Matrix Projection;
        public Matrix SkyProjection;
        public Matrix View;
        public Matrix World;

		public Vector3 Position;


		public BoundingFrustum Frustum;

        public float cameraArc = CameraDefaultArc;
        public float cameraRotation = CameraDefaultRotation;
        float lastCameraArc;
        bool Moving = false;
        bool UnderGroundLast = false;
        /// <summary>
        /// The default arc lies inside the range [MinCamArc, MaxCamArc] that Update clamps to.
        /// </summary>
        public const float CameraDefaultArc = -1.8669f;
        private const float CameraDefaultRotation = 3.133f;
        private const float CameraDefaultDistance = 5f;

        public bool ToClose = false;

        public float cameraDistance = CameraDefaultDistance;

        Vector3 LastPos;

        float MaxCamArc = -1f;
        float MinCamArc = -2.9f;

        public void Initilize(GraphicsDevice Device)
        {

            // Both projections use the same 45-degree field of view and near plane. The sky
            // projection only reaches further, out to 4000 instead of 1000.
            Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, Device.Viewport.AspectRatio, 0.3f, 1000.0f);
            SkyProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, Device.Viewport.AspectRatio, 0.3f, 4000.0f);
            LoadMenuCamera();
            World = Matrix.Identity;
            // Frustum is created here because Update changes its Matrix in place rather than
            // building a new one.
            Frustum = new BoundingFrustum(Matrix.Identity);
        }

        float lastCameraRotation = 0f;

        float CameraHeightOffset = 0f;

        public Vector3 AvatarPos;

        float DesiredCameraDistance = CameraDefaultDistance;

        Random rand = new Random();
        public bool LavaRising=false;
        /// <summary>
        /// Moving is true when the avatar moved more than 0.15 units, or when the arc or rotation
        /// differs from what was saved at the previous call. Collision pull-in and the terrain
        /// checks depend on this flag.
        /// </summary>
        public void Update(PosRoScale POS)
        {

            Moving = false;

            if (Vector3.Distance(LastPos, POS.Position) > .15f)
            {
                Moving = true;
            }

            LastPos = POS.Position;

            if (cameraArc != lastCameraArc)
            {
                Moving = true;
            }
            if (cameraRotation != lastCameraRotation)
            {
                Moving = true;
            }

            lastCameraArc = cameraArc;
            lastCameraRotation = cameraRotation;

            cameraArc = MathHelper.Clamp(cameraArc, MinCamArc, MaxCamArc);



            AvatarPos = POS.Position + new Vector3(0, 3f, 0);

            // Adding Pi turns the camera to face the avatar's heading from behind, so any rotation
            // input is replaced each call.
            cameraRotation = POS.Rotation.Y + MathHelper.Pi;

            if (LavaRising)
            {
                // rand.Next(-100, 100) returns -100 to 99, so dividing by 4000 gives a shake of at
                // most about ±0.025 radians.
                cameraRotation += (rand.Next(-100, 100) / 4000f);
            }

            // Grows from 0 at full distance to 1.2 as the distance nears 0. At a distance of 2.5
            // it is 0.6. A closer camera may therefore sit lower before it counts as underground.
            CameraHeightOffset = 1.2f * ((CameraDefaultDistance - cameraDistance) / CameraDefaultDistance);

            // Builds a trial position at the current distance so collision and terrain can be
            // tested before the distance is smoothed.
            Vector3 cameraPosition = new Vector3(0, cameraDistance, cameraDistance);
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationX(cameraArc));
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationY(cameraRotation));
            cameraPosition += World.Translation + POS.Position;

            if (Moving)
            {
                if (MainGame.ActiveMap.modelManager.CheckCameraCollision(ref cameraPosition))
                {
                    // Each colliding frame cuts the desired distance by 20%, so a pull-in that
                    // lasts several frames compounds.
                    DesiredCameraDistance *= 0.8f;
                }
                
            }





            float ter = MainGame.ActiveMap.GameTerrain.GetAccurateHeight(ref cameraPosition) - CameraHeightOffset;

            if (Moving)
            {
                if (MainGame.ActiveGame.Players[0].OnPlatform)
                {
                    // On a platform, the platform height replaces the terrain height, but only
                    // while moving.
                    ter = MainGame.ActiveGame.Players[0].DesiredPosition.Y - CameraHeightOffset;
                }
            }


            YOffset = 1.2f;

           ToClose = false;

            // When still, the camera stays in whichever state it was last in (under or above),
            // which prevents flicker from one state to the other. It only changes state while
            // moving. Above ter+0.1 the desired distance grows 10% per frame. Below ter it shrinks
            // 10%. Between the two it holds steady.
            if ((!Moving && UnderGroundLast && cameraPosition.Y < ter) || (Moving && cameraPosition.Y < ter))
            {

                UnderGroundLast = true;

                DesiredCameraDistance *= .9f;
            }
            else
                if ((!Moving && !UnderGroundLast && cameraPosition.Y > ter + 0.1f)||(Moving && cameraPosition.Y > ter + 0.1f))
                {
                    UnderGroundLast = false;

                    DesiredCameraDistance *= 1.1f;
                }




            // The clamp keeps the distance positive and no larger than the default of 5, so
            // growing stops at the default distance.
            DesiredCameraDistance = MathHelper.Clamp(DesiredCameraDistance, .01f, CameraDefaultDistance);

            // Moves 30% of the remaining gap each frame. From 5 toward a desired 4, the distance
            // becomes 4.7.
            cameraDistance = MathHelper.Lerp(cameraDistance, DesiredCameraDistance, .3f);

            // The position is rebuilt with the smoothed distance. The trial position above is only
            // used for the tests.
            cameraPosition = new Vector3(0, cameraDistance, cameraDistance);
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationX(cameraArc));
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationY(cameraRotation));

            cameraPosition += World.Translation + POS.Position;
            Position = cameraPosition;

            if (cameraDistance < 1.75f)
            {
                // Any distance below 1.75 is flagged for callers.
                ToClose = true;
            }

			
       // Both the eye and the target are raised by YOffset, so the view looks level toward the
       // avatar's upper body.
       View = Matrix.CreateLookAt(cameraPosition + new Vector3(0,YOffset,0), POS.Position + new Vector3(0,YOffset,0), Vector3.Up);
			Frustum.Matrix = View * Projection;

        }


        /// <summary>
        /// Holds the arc at -0.85, outside the range Update clamps to, so the next Update snaps it
        /// back to -1. The distance eases from 100 at a SpawnCount of 200 down to 5 at 0; at 100 it
        /// is 52.5. The position is built before the distance is updated, so each view uses the
        /// distance from the previous call.
        /// </summary>
        public void UpdateSpawn(PosRoScale POS, int SpawnCount)
        {

            cameraArc = -.85f;


            AvatarPos = POS.Position + new Vector3(0, 3f, 0);

            cameraRotation = POS.Rotation.Y + MathHelper.Pi;

            Vector3 cameraPosition = new Vector3(0, cameraDistance, cameraDistance);
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationX(cameraArc));
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationY(cameraRotation));
            cameraPosition += World.Translation + POS.Position;
            Position = cameraPosition;

            float ter = MainGame.ActiveMap.GameTerrain.GetAccurateHeight(ref cameraPosition);


            if (MainGame.ActiveGame.Players[0].OnPlatform)
            {
                ter = MainGame.ActiveGame.Players[0].DesiredPosition.Y;
            }


            YOffset = 1.2f;

            cameraDistance = MathHelper.Lerp(100, CameraDefaultDistance, ((200 - SpawnCount) / 200f));

            View = Matrix.CreateLookAt(cameraPosition + new Vector3(0, 1.2f, 0), POS.Position + new Vector3(0, YOffset, 0), Vector3.Up);




            Frustum = new BoundingFrustum(View * Projection);

        }


        /// <summary>
        /// Each entry holds rotation, distance, arc, turn speed, Y offset and the index of the menu
        /// map. Every call appends all eleven again.
        /// </summary>
        public void LoadMenuCamera()
        {
            cameraStats.Add(new CameraStats(5.141593f,                      120f,      -1.22f,      -.01f   ,  0f  , 2));
            cameraStats.Add(new CameraStats(6.2745924f,                     230f,      -.936f,      .008f   ,  0f  , 2));
            cameraStats.Add(new CameraStats(3.2415926f,                     160f,      -6.22f,      -.0012f ,  0f  , 2));
            cameraStats.Add(new CameraStats(CameraDefaultRotation,          150,       -.936f,      .008f   ,  0f  , 0));
            cameraStats.Add(new CameraStats(.10f,                           100f,      -6.22f,      -.0012f ,  0f  , 0));
            cameraStats.Add(new CameraStats(5.641593f,                      130f,      .501f,       .001f   ,  0f  , 0));
            cameraStats.Add(new CameraStats(9f,                              50f,       -1.22f,      .005f   ,  0f  , 0));
            cameraStats.Add(new CameraStats(.10f,                           100f,      -6.22f,      -.0012f   , 0f  , 1));
            cameraStats.Add(new CameraStats(2f,                             120f,      -1.22f,      -.01f   ,  0f  , 1));
            cameraStats.Add(new CameraStats(MathHelper.Pi,                  220f,      0,          -.01f   ,   0f  , 3));
            cameraStats.Add(new CameraStats(CameraDefaultRotation,     150,      -.936f,      .008f   ,  0f  , 3));
        }
        private float cameraMenuYOffset = 0f;

        private float CameraTurnSpeed = 0f;

		public int menuStatIndex = 0;

		private List<CameraStats> cameraStats = new List<CameraStats>();

		public float YOffset =1.2f;
		public class CameraStats
		{
            public float Rotation;
            public float Distance;
            public float Arc;
            public float Yoffset;
            public float CameraTurnSpeed;
            public int Map;

			public CameraStats(float Rotation, float Distance, float Arc, float turnspeed,float Yoff, int Map)
			{
				Yoffset = Yoff;
				this.Rotation = Rotation;
				this.Distance = Distance;
				this.Arc = Arc;
                CameraTurnSpeed = turnspeed;
				this.Map = Map;
			}
		}

		/// <summary>
		/// Steps to the next preset and wraps from the last one back to 0. It also switches the
		/// active menu map to the map the preset names.
		/// </summary>
		public void NextMenuStat()
		{
			if (menuStatIndex < cameraStats.Count - 1)
			{
				menuStatIndex++;
			}
			else
			{
				menuStatIndex = 0;
			}

			MenuScreen.ActiveMap = Game1.MainMenuScreen.Maps[cameraStats[menuStatIndex].Map];
			cameraRotation = cameraStats[menuStatIndex].Rotation;
			cameraDistance = cameraStats[menuStatIndex].Distance;
			cameraArc = cameraStats[menuStatIndex].Arc;
            CameraTurnSpeed = cameraStats[menuStatIndex].CameraTurnSpeed;
            cameraMenuYOffset = cameraStats[menuStatIndex].Yoffset;
		}

        public void UpdateMenuCamera()
        {
			// The rotation advances by the preset's turn speed and is wrapped into [-Pi, Pi] so it
			// does not grow without limit.
			cameraRotation = MathHelper.WrapAngle(cameraRotation += CameraTurnSpeed);

            Vector3 cameraPosition = new Vector3(0, cameraDistance, cameraDistance);
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationX(cameraArc));
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationY(cameraRotation));

            // The camera orbits the fixed point (132, 0, 132), raised by the preset's Y offset,
            // and always looks at that point at height 0.
            cameraPosition += new Vector3(132, cameraMenuYOffset, 132);
            Position = cameraPosition;

			View = Matrix.CreateLookAt(cameraPosition, new Vector3(132, 0, 132), Vector3.Up);

			Frustum = new BoundingFrustum(View * Projection);
        }

		/// <summary>
		/// Reflects the eye and the target across the plane y = 1 by mapping y to 2 - y, so y = 5
		/// becomes -3. Position, View and Frustum are overwritten. The arc, rotation and distance
		/// are left unchanged.
		/// </summary>
		public void UpdateReflection(Vector3 CameraPos, Vector3 AvatarPos)
		{

			Vector3 AdjustedPos = CameraPos;

			AdjustedPos.Y *= -1f;
			AdjustedPos.Y += 2;
			Vector3 AdjustedTarget = AvatarPos;

			AdjustedTarget.Y *= -1f;
			AdjustedTarget.Y += 2;
			Position = AdjustedPos;

			View = Matrix.CreateLookAt(AdjustedPos, AdjustedTarget, Vector3.Up);


			Frustum = new BoundingFrustum(View * Projection);
		}



        /// <summary>
        /// Reads the gamepad and keyboard together, so their effects add up. Within each key pair
        /// only one direction applies, and Up, Left and W win over Down, Right and S. The left
        /// trigger moves the camera out and the right trigger brings it in.
        /// </summary>
        public void MoveCamera()
        {
            cameraArc -= Game1.GameHelper.GS.ThumbSticks.Right.Y * .05f;
            cameraRotation += Game1.GameHelper.GS.ThumbSticks.Right.X * .1f;
            cameraDistance += Game1.GameHelper.GS.Triggers.Left * .1f;
            cameraDistance -= Game1.GameHelper.GS.Triggers.Right * .1f;

            if (Game1.GameHelper.KS.IsKeyDown(Keys.Up))
            {

                cameraArc -= 0.05f;

            }
            else
            {
                if (Game1.GameHelper.KS.IsKeyDown(Keys.Down))
                {

                    cameraArc += 0.05f;

                }
            }
            if (Game1.GameHelper.KS.IsKeyDown(Keys.Left))
            {

                cameraRotation += 0.1f;

            }
            else
            {
                if (Game1.GameHelper.KS.IsKeyDown(Keys.Right))
                {

                    cameraRotation -= 0.1f;

                }
            }
            if (Game1.GameHelper.KS.IsKeyDown(Keys.W))
            {

                cameraDistance += 0.1f;

            }
            else
            {
                if (Game1.GameHelper.KS.IsKeyDown(Keys.S))
                {

                    cameraDistance -= 0.1f;

                }
            }
        }



    }
}
