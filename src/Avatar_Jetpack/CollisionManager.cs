#region File Description
//-----------------------------------------------------------------------------
// CollisionManager.cs
//
//-----------------------------------------------------------------------------
#endregion


#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;

#endregion

namespace Avatar_Jetpack
{
    public class CollisionManager
    {
        #region Fields

        public BoundingSphere BigSphere;
        public BoundingBox BigBox;

        /// <summary>
        /// Platform shapes are tested through their own Check method. A hit makes the body stand on
        /// the top of the entry's Box instead of being pushed out through the nearest face.
        /// </summary>
        public BoundingBS[] BSs;
        /// <summary>
        /// Solid boxes are resolved by pushing the position onto the nearest face. The point and
        /// camera checks test all of these except the last 18 entries.
        /// </summary>
        public BoundingBox[] SubBoxes;
        /// <summary>
        /// These shapes only report a hit; no check moves anything for them.
        /// </summary>
        public BoundingSphere[] SubSpheres;

        /// <summary>
        /// Scratch values shared by the three resolving methods. Each overlapping box resets dist,
        /// index and count before its face search, so nothing carries over between boxes or between
        /// calls.
        /// </summary>
        Vector3 Min, Max, Pos;
        float Temp, dist = 100;
        int count = 0, index = 0;

        /// <summary>
        /// Result flag shared by the resolving methods. Each of them clears it first, so a hit from
        /// a previous call is not reported again.
        /// </summary>
        bool ToReturn = false;


        #endregion



        #region Methods

        /// <summary>
        /// Copies the three lists into arrays, so later changes to the lists do not reach the
        /// manager. A null list throws here.
        /// </summary>
        public CollisionManager(BoundingBox BigBox,
            List<BoundingBS> BS,
            List<BoundingBox> Boxes, List<BoundingSphere> Spheres)
        {
            this.BigBox = BigBox;

            BSs = BS.ToArray();
            SubBoxes = Boxes.ToArray();
            SubSpheres = Spheres.ToArray();

        }

        /// <summary>
        /// Resolves the player against every shape by editing play.Velocity, play.DesiredPosition,
        /// play.HitWall and play.OnPlatform. It returns true when a box or sphere overlaps
        /// play.Bounds; a platform hit alone returns false. OnPlatform is only ever set to true
        /// here, never cleared.
        /// </summary>
        public bool CheckCollision(AvatarHotDog.AvatarPlayer play)
        {
            ToReturn = false;
            // HitWall is reset on every call, so it reflects only the box hits of this call.
            play.HitWall = false;
            if (BigBox.Contains(play.Bounds) != ContainmentType.Disjoint)
            {
                for (int i = 0; i < BSs.Length; i++)
                {
                    if (BSs[i].Check(ref play.Bounds))
                    {
                        // Any downward speed is cut to zero, while upward speed passes through
                        // unchanged.
                        play.Velocity.Y = Math.Max(play.Velocity.Y, 0);

                        // The snap happens only when the vertical speed is now exactly zero,
                        // meaning the player was falling or at rest. It places the player 0.2
                        // below the top of the platform's box. A rising player keeps its height.
                        if (play.Velocity.Y == 0)
                        {
                            play.DesiredPosition.Y = BSs[i].Box.Max.Y - 0.2f;
                        }
                        play.OnPlatform = true;
                    }


                }




                for (int i = 0; i < SubBoxes.Length; i++)
                {
                    // Overlap is tested with Bounds, but the face search below reads
                    // DesiredPosition. Earlier boxes in this same loop may already have moved that
                    // position.
                    if (SubBoxes[i].Contains(play.Bounds) != ContainmentType.Disjoint)
                    {
                        Min = SubBoxes[i].Min;
                        Max = SubBoxes[i].Max;
                        Pos = play.DesiredPosition;

                        // dist starts at 100, so a face counts only if it lies nearer than 100
                        // units. If all six faces are 100 or more away, index stays 0, no case
                        // runs and the position is left alone, yet the hit is still reported.
                        dist = 100; index = 0; count = 0;

                        // Faces are numbered 1 to 6 as min X, max X, min Y, max Y, min Z and max
                        // Z; the strict < keeps the earlier face on a tie. Example: box
                        // (0,0,0)-(10,5,10) and position (3,4.8,6) give distances 3, 7, 4.8, 0.2,
                        // 6 and 4, so index becomes 4, the top face.
                        Temp = Math.Abs(Pos.X - Min.X);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.X - Max.X);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Y - Min.Y);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Y - Max.Y);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Z - Min.Z);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Z - Max.Z);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }
                        // With offset 0 the position is placed exactly on the chosen face.
                        float offset = 0;
                        // Each case uses Min or Max, so the coordinate only moves outward to the
                        // face and is never pulled back when already outside it. Continuing the
                        // example, case 4 sets Y to Max(5, 4.8) = 5 and sets OnPlatform. Side
                        // faces set HitWall, and the bottom face sets neither flag.
                        switch (index)
                        {
                            case 1: play.DesiredPosition.X = Math.Min(Min.X - offset, play.DesiredPosition.X); play.HitWall = true; break;
                            case 2: play.DesiredPosition.X = Math.Max(Max.X + offset, play.DesiredPosition.X); play.HitWall = true; break;
                            case 3: play.DesiredPosition.Y = Math.Min(Min.Y - offset, play.DesiredPosition.Y); break;
                            case 4: play.DesiredPosition.Y = Math.Max(Max.Y + offset, play.DesiredPosition.Y); play.OnPlatform = true; break;

                            case 5: play.DesiredPosition.Z = Math.Min(Min.Z - offset, play.DesiredPosition.Z); play.HitWall = true; break;

                            case 6: play.DesiredPosition.Z = Math.Max(Max.Z + offset, play.DesiredPosition.Z); play.HitWall = true; break;

                        }

                        ToReturn = true;
                    }
                }

                // Sphere hits are checked after all box pushes are done. The first one returns
                // true at once and leaves the player unchanged.
                for (int i = 0; i < SubSpheres.Length; i++)
                {
                    if (SubSpheres[i].Contains(play.Bounds) != ContainmentType.Disjoint)
                    {

                        return true;

                    }
                }


            }
            return ToReturn;
        }

        /// <summary>
        /// Takes the same steps and sets the same flags as CheckCollision, with one difference: a
        /// position nearest a box's bottom face is lifted to the box's top instead of pushed below
        /// it.
        /// </summary>
        public bool CheckPlatformCollision(AvatarHotDog.AvatarPlayer play)
        {
            ToReturn = false;
            play.HitWall = false;
            if (BigBox.Contains(play.Bounds) != ContainmentType.Disjoint)
            {
                for (int i = 0; i < BSs.Length; i++)
                {
                    if (BSs[i].Check(ref play.Bounds))
                    {
                        play.Velocity.Y = Math.Max(play.Velocity.Y, 0);

                        if (play.Velocity.Y == 0)
                        {
                            play.DesiredPosition.Y = BSs[i].Box.Max.Y - 0.2f;
                        }
                        play.OnPlatform = true;
                    }


                }




                for (int i = 0; i < SubBoxes.Length; i++)
                {
                    if (SubBoxes[i].Contains(play.Bounds) != ContainmentType.Disjoint)
                    {
                        Min = SubBoxes[i].Min;
                        Max = SubBoxes[i].Max;
                        Pos = play.DesiredPosition;

                        dist = 100; index = 0; count = 0;

                        Temp = Math.Abs(Pos.X - Min.X);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.X - Max.X);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Y - Min.Y);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Y - Max.Y);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Z - Min.Z);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Z - Max.Z);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }
                        float offset = 0;
                        switch (index)
                        {
                            case 1: play.DesiredPosition.X = Math.Min(Min.X - offset, play.DesiredPosition.X); play.HitWall = true; break;
                            case 2: play.DesiredPosition.X = Math.Max(Max.X + offset, play.DesiredPosition.X); play.HitWall = true; break;
                            // Example: a box with Y from 0 to 5, and a position at Y 0.1 whose X
                            // and Z faces are farther away, gives index 3. Y then becomes Max(5,
                            // 0.1) = 5, without setting OnPlatform.
                            case 3: play.DesiredPosition.Y = Math.Max(Max.Y + offset, play.DesiredPosition.Y); break;
                            case 4: play.DesiredPosition.Y = Math.Max(Max.Y + offset, play.DesiredPosition.Y); play.OnPlatform = true; break;

                            case 5: play.DesiredPosition.Z = Math.Min(Min.Z - offset, play.DesiredPosition.Z); play.HitWall = true; break;

                            case 6: play.DesiredPosition.Z = Math.Max(Max.Z + offset, play.DesiredPosition.Z); play.HitWall = true; break;

                        }

                        ToReturn = true;
                    }
                }

                for (int i = 0; i < SubSpheres.Length; i++)
                {
                    if (SubSpheres[i].Contains(play.Bounds) != ContainmentType.Disjoint)
                    {

                        return true;

                    }
                }


            }
            return ToReturn;
        }

        /// <summary>
        /// Builds a radius-2 sphere at Position and runs the same platform, nearest-face and sphere
        /// steps. Results go into the caller's Position and Velocity instead of player fields, and
        /// no flags are set.
        /// </summary>
        public bool CheckBalloonCollision(ref Vector3 Position, ref Vector3 Velocity)
        {
            ToReturn = false;
            // The sphere is built once from the incoming Position, and later pushes do not move
            // it. Later boxes are therefore tested against the original spot, while the face
            // search reads the updated Position.
            BoundingSphere bounds = new BoundingSphere(Position, 2f);
            if (BigBox.Contains(bounds) != ContainmentType.Disjoint)
            {
                for (int i = 0; i < BSs.Length; i++)
                {
                    if (BSs[i].Check(ref bounds))
                    {
                        Velocity.Y = Math.Max(Velocity.Y, 0);

                        if (Velocity.Y == 0)
                        {
                            // Like the player, the balloon is set 0.2 below the platform top only
                            // when its vertical speed ends at zero.
                            Position.Y = BSs[i].Box.Max.Y - 0.2f;
                        }
                    }


                }






                for (int i = 0; i < SubBoxes.Length; i++)
                {
                    if (SubBoxes[i].Contains(bounds) != ContainmentType.Disjoint)
                    {
                        Min = SubBoxes[i].Min;
                        Max = SubBoxes[i].Max;
                        Pos = Position;

                        dist = 100; index = 0; count = 0;

                        Temp = Math.Abs(Pos.X - Min.X);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.X - Max.X);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Y - Min.Y);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Y - Max.Y);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Z - Min.Z);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }

                        Temp = Math.Abs(Pos.Z - Max.Z);
                        count++;
                        if (Temp < dist)
                        {
                            dist = Temp;
                            index = count;
                        }
                        float offset = 0;
                        switch (index)
                        {
                            case 1: Position.X = Math.Min(Min.X - offset, Position.X); break;
                            case 2: Position.X = Math.Max(Max.X + offset, Position.X); break;
                            case 3: Position.Y = Math.Min(Min.Y - offset, Position.Y); break;
                            case 4: Position.Y = Math.Max(Max.Y + offset, Position.Y); break;

                            case 5: Position.Z = Math.Min(Min.Z - offset, Position.Z); break;

                            case 6: Position.Z = Math.Max(Max.Z + offset, Position.Z); break;

                        }

                        ToReturn = true;
                    }
                }

                for (int i = 0; i < SubSpheres.Length; i++)
                {
                    if (SubSpheres[i].Contains(bounds) != ContainmentType.Disjoint)
                    {

                        return true;

                    }
                }


            }
            return ToReturn;
        }



        /// <summary>
        /// Pure test that changes nothing. It returns true at the first overlap, checking
        /// platforms, then boxes, then spheres.
        /// </summary>
        public bool CheckCollision(ref BoundingSphere bounds)
        {
            if (BigBox.Contains(bounds) != ContainmentType.Disjoint)
            {
                for (int i = 0; i < BSs.Length; i++)
                {
                    if (BSs[i].Check(ref bounds))
                    {
                        return true;
                    }
                }
                for (int i = 0; i < SubBoxes.Length; i++)
                {
                    if (SubBoxes[i].Contains(bounds) != ContainmentType.Disjoint)
                    {
                        return true;
                    }
                }
                for (int i = 0; i < SubSpheres.Length; i++)
                {
                    if (SubSpheres[i].Contains(bounds) != ContainmentType.Disjoint)
                    {
                        return true;
                    }
                }


            }
            return false;
        }

        /// <summary>
        /// Point test against SubBoxes only; platforms and spheres are ignored.
        /// </summary>
        public bool CheckCollision(ref Vector3 bounds)
        {
            if (BigBox.Contains(bounds) != ContainmentType.Disjoint)
            {
                // The last 18 boxes are skipped. With 18 or fewer boxes the loop runs zero times
                // and the result is false.
                for (int i = 0; i < SubBoxes.Length - 18; i++)
                {
                    if (SubBoxes[i].Contains(bounds) != ContainmentType.Disjoint)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Like the point test, but a box counts only when its top is more than 4 above the camera
        /// point.
        /// </summary>
        public bool CheckCameraCollision(ref Vector3 bounds)
        {
            if (BigBox.Contains(bounds) != ContainmentType.Disjoint)
            {
                for (int i = 0; i < SubBoxes.Length - 18; i++)
                {
                    if (SubBoxes[i].Contains(bounds) != ContainmentType.Disjoint)
                    {
                        // Example: a point at Y 3 inside a box whose top is at 6 gives 3, which is
                        // not more than 4, so the search moves on to the next box. A top at 8
                        // gives 5 and returns true.
                        if (SubBoxes[i].Max.Y - bounds.Y > 4)
                            return true;

                        
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
