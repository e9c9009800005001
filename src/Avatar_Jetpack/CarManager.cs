/*
 * Runs looping lanes of traffic cars, plus short-lived cars that zoom in and out at each lane's
 * edge, and resolves collisions between the lane cars and the player. The constructor fills the
 * shared static Cars list with twelve cars and spaces them along their lanes. Each Update then
 * moves every car; a car wraps back past its lane's end and, on crossing the draw limit, asks
 * AddZoomInandOutCars to spawn a pair of ZoomCar objects into the static ZCars list. Zoom cars
 * speed up or slow down geometrically and are dropped once they reach the visible lane window,
 * travel far enough away, or slow below one unit per update. Draw renders only the zoom cars,
 * while CheckCollision tests the player or a sphere against each lane car's bounding box and
 * pushes the player out through the nearest box face.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    /// <summary>
    /// One instance drives updates and collisions, but the car lists and tuning values it uses are
    /// static, so constructing a second instance replaces the lists the first relies on.
    /// </summary>
    public class CarManager
    {
      
        /// <summary>
        /// Lane cars, kept for the life of the manager. Index 0 is a type 3 car, and Update copies
        /// its Z position into LeadCarPosition.
        /// </summary>
        public static List<Car> Cars;
        /// <summary>
        /// Transient cars added in pairs by AddZoomInandOutCars and removed by Update once InUse
        /// goes false; it must exist before any lane car updates, which is why the constructor
        /// creates it first.
        /// </summary>
        public static List<ZoomCar> ZCars;


        /// <summary>
        /// Scratch values reused by CheckCollision for the hit car's box corners, the player's
        /// position and the nearest-face search; they carry no meaning between calls.
        /// </summary>
        Vector3 Min;
        Vector3 Max;
        Vector3 Pos;
        float dist;
        int index;
        int count;
        bool ToReturn;
        float Temp;
        /// <summary>
        /// Fills Cars in the order four type 3, four type 2, four type 1, so cars are spaced by
        /// list index rather than by index within a type; no type 4 lane car is made.
        /// </summary>
        public CarManager(ContentManager Content)
        {
            ZCars = new List<ZoomCar>();
            Cars = new List<Car>(); 
            for (int i = 0; i < 4; i++)
            {
                Cars.Add(new Car(3));
            }
            for (int i = 0; i < 4; i++)
            {
                Cars.Add(new Car(2));
            }
            for (int i = 0; i < 4; i++)
            {
                Cars.Add(new Car(1));
            }

            // With a lead position of 0, car i sits 100*i along its lane before wrapping. For
            // example, the type 2 car at index 4 gets X=400, which exceeds 342.5, so it is pulled
            // back by 392.5 to 7.5.
            SetCarPositions(0);           
        }
        /// <summary>
        /// Starting speed of the zoom car that enters from -650. At a 0.75 decay per update it
        /// covers 158.25/(1-0.75)=633 units in total, so it can close in no further than -17 on its
        /// axis.
        /// </summary>
        static float BackZCarVelo1 = 158.25f;
        static float BackZCarVelo2 = 158.25f;
        static float BackZCarVelo3 = 158.25f;
        static float BackZCarVelo4 = 158.25f;

        /// <summary>
        /// Lane ends: a lane car past its MaxPos is moved back by MaxPos+50. For example, a type 1
        /// car at X=359.5 lands at -49.5.
        /// </summary>
        static float MaxPos1 = 359f;
        static float MaxPos2 = 342.5f;
        static float MaxPos3 = 350f;
        static float MaxPos4 = 350f;
        
        /// <summary>
        /// Visible window per lane: a lane car passing MaxDrawPos triggers a zoom pair, and a zoom
        /// car inside the open range (MinDrawPos, MaxDrawPos) is removed.
        /// </summary>
        static float MaxDrawPos1 = 351.75f;
        static float MinDrawPos1 = -58f;
        static float MaxDrawPos2 = 325f;
        static float MinDrawPos2 = -46.5f;
        static float MaxDrawPos3 = 345f;
        static float MinDrawPos3 = -75f;
        static float MaxDrawPos4 = 325f;
        static float MinDrawPos4 = -75f;

        /// <summary>
        /// Gap between consecutive entries of Cars at placement time, measured along each car's own
        /// lane axis.
        /// </summary>
        static float DesiredSpacing = 100f;
        static float CarHeight = 70;
        /// <summary>
        /// Base speed scaled per type, giving per-update speeds of 1 (type 1), 2 (type 2), 0.25
        /// (type 3) and 3 (type 4).
        /// </summary>
        static float CarSpeed = 1f;
        static float ZoomSpeed = 0f;
        /// <summary>
        /// Adds one zoom car at -650 on the lane axis, which the ZoomCar constructor treats as
        /// incoming and slowing, and one at the lane's MaxDrawPos, treated as outgoing and speeding
        /// up. Lanes 1 and 2 run along X, lanes 3 and 4 along Z, and an unknown type adds nothing.
        /// </summary>
        public static void AddZoomInandOutCars(int type)
        {
          
            switch(type)
            {
                case 1:
                    ZCars.Add(new ZoomCar(new Vector3(-650f, CarHeight, 70), type));
                    ZCars.Add(new ZoomCar(new Vector3(MaxDrawPos1, CarHeight, 70f), type));
                    break;
                case 2: 
                    

                    ZCars.Add(new ZoomCar(new Vector3(-650f, CarHeight - 5, 186f), type));
                    ZCars.Add(new ZoomCar(new Vector3(MaxDrawPos2, CarHeight - 5f, 186), type)); 
                    break;
                case 3:
                    ZCars.Add(new ZoomCar(new Vector3(70, CarHeight + 35, -650), type));
                    ZCars.Add(new ZoomCar(new Vector3(70, CarHeight + 35f, MaxDrawPos3), type));
                    break;
                case 4:

                    ZCars.Add(new ZoomCar(new Vector3(186, CarHeight - 20f, -650), type));
                    ZCars.Add(new ZoomCar(new Vector3(186, CarHeight + 20, MaxDrawPos4), type)); 
                    break;
            }
        }

        /// <summary>
        /// Lane cars are updated first, so any zoom cars they spawn this frame are already in ZCars
        /// and get their first move in the second loop.
        /// </summary>
        public void Update()
        {
            // Takes the Z of Cars[0], a type 3 car, and casts it to short, which drops the
            // fraction; for example, 12.75 becomes 12.
            LeadCarPosition = (short)Cars[0].Position.Z;
            for (int i = 0; i < Cars.Count; i++)
            {
                Cars[i].Update();
            }
            for (int i = 0; i < ZCars.Count; i++)
            {
                ZCars[i].Update();
                if (!ZCars[i].InUse)
                {
                    // Stepping i back after RemoveAt stops the element that shifted into slot i
                    // from being skipped.
                    ZCars.RemoveAt(i);
                    i--;
                }
            }
          
        }
        /// <summary>
        /// Only zoom cars are drawn here; lane cars are not rendered by this method.
        /// </summary>
        public void Draw(AvatarCamera camera)
        {
            for (int i = 0; i < ZCars.Count; i++)
            {
                if(ZCars[i] != null)
                ZCars[i].Draw(camera);
            }
        }
        /// <summary>
        /// Rebuilds every lane car's position from a lead offset, giving car i the offset plus
        /// 100*i along its axis; velocities and the draw flags are left unchanged.
        /// </summary>
        public static void SetCarPositions(short LeadCarPos)
        {
            for (int i = 0; i < Cars.Count; i++)
            {
                Cars[i].SetPostition(LeadCarPos, i);
            }
        }
        /// <summary>
        /// Half-extents of a lane car's box. X-lane cars are 22 long in X and 12.5 in Z, Z-lane
        /// cars the reverse, and both are 5 tall.
        /// </summary>
        public static Vector3 OffsetXType = new Vector3(11f, 2.5f, 6.25f);
        public static Vector3 OffsetZType = new Vector3(6.25f,2.5f,11f);

        public static short LeadCarPosition;

        /// <summary>
        /// A lane car moving at constant velocity along X (types 1 and 2) or Z (types 3 and 4),
        /// wrapping at its lane end and keeping a box for collision.
        /// </summary>
        public class Car
        {
            public Vector3 Position;
            public Vector3 Velocity;
            public Matrix World;
            public int Type;
            public Car(int type)
            {
                Type = type;
                Position = Vector3.Zero;
                // The box starts with the X-lane extents for every type; Update replaces it with
                // the lane's own extents on the first step.
                box = new BoundingBox(Position - OffsetXType, Position + OffsetXType);
                switch (Type)
                {
                    case 1:
                        Velocity = new Vector3(CarSpeed, 0, 0);
                        // The 0.25 scale is applied before CreateWorld, so the model is shrunk and
                        // then oriented. X-lane cars face Backward and Z-lane cars face Left, and
                        // the translation is overwritten on each Update.
                        World = Matrix.CreateScale(.25f) * Matrix.CreateWorld(Position, Vector3.Backward, Vector3.Up);
                       
                        break;
                    case 2:
                        Velocity = new Vector3(CarSpeed * 2, 0, 0);
                        World = Matrix.CreateScale(.25f) * Matrix.CreateWorld(Position, Vector3.Backward, Vector3.Up);

                        break;
                    case 3:
                        Velocity = new Vector3(0, 0, CarSpeed / 4);
                        World = Matrix.CreateScale(.25f) * Matrix.CreateWorld(Position, Vector3.Left, Vector3.Up);
                        break;
                    case 4:
                        
                        Velocity = new Vector3(0, 0, CarSpeed * 3);
                        World = Matrix.CreateScale(.25f) * Matrix.CreateWorld(Position, Vector3.Left, Vector3.Up);


                        break;
                }
               
            }
            /// <summary>
            /// Places the car at the lead offset plus 100*index on its lane axis, with the other
            /// coordinates fixed per lane, and applies a single pull-back of MaxPos+50 when that
            /// slot lies past the lane end.
            /// </summary>
            public void SetPostition(short LeadCarPos, int index)
            {
                switch (Type)
                {
                    case 1:

                        Position = new Vector3(LeadCarPos + (DesiredSpacing * index), CarHeight, 70);
                        if (Position.X > MaxPos1)
                        {
                            Position.X -= (MaxPos1 + 50);
                        } 
                        break;
                    case 2:


                        Position = new Vector3(LeadCarPos + (DesiredSpacing * index), CarHeight - 5f, 186);
                        if (Position.X > MaxPos2)
                        {
                            Position.X -= (MaxPos2 + 50);
                        }
                        break;
                    case 3:

                        Position = new Vector3(70, CarHeight + 35, LeadCarPos + (DesiredSpacing * index));
                        if (Position.Z > MaxPos3)
                        {
                            Position.Z -= (MaxPos3 + 50);
                        }
                        break;
                    case 4:

                        Position = new Vector3(186f, CarHeight - 20f, LeadCarPos + (DesiredSpacing * index));
                        if (Position.Z > MaxPos4)
                        {
                            Position.Z -= (MaxPos4 + 50);
                        }
                        break;
                }
            }

            public void Update()
            {
                // The world translation and the box are taken from the position before the wrap
                // below, so on the frame a car wraps they still show it past the lane end.
                Position += Velocity;
                World.Translation = Position;
              
                switch (Type)
                {
                    case 1:
                          box.Max = Position + OffsetXType;
                          box.Min = Position - OffsetXType;
                        // The wrap is checked before the draw limit. In lane 1 a car wrapped from
                        // above 359 lands near -50, and it spawns its pair only while its X is
                        // between 351.75 and 359.
                        if (Position.X > MaxPos1)
                        {
                            Position.X -= (MaxPos1+50);
                        }
                        // draw acts as an edge trigger. The first update past MaxDrawPos spawns
                        // one zoom pair and clears the flag, and the flag is set again only after
                        // the car is back below that limit, so each pass spawns one pair.
                        if (Position.X > MaxDrawPos1)
                        {
                            if (draw)
                            {
                                CarManager.AddZoomInandOutCars(Type);
                            }
                            draw = false;
                        }
                        else
                        { 
                            draw = true;
                        }
                        break;
                    case 2:

                         box.Max = Position +OffsetXType;
                        box.Min = Position - OffsetXType;
                        if (Position.X > MaxPos2)
                        {
                            Position.X -= (MaxPos2+50);
                        }
                        if (Position.X > MaxDrawPos2)
                        {
                            if (draw)
                            {
                                CarManager.AddZoomInandOutCars(Type);
                            }
                            draw = false;
                        }
                        else
                        {
                            draw = true;
                        }
                        break;
                    case 3:

                       box.Max = Position +OffsetZType;
                        box.Min = Position - OffsetZType;
                        if (Position.Z > MaxPos3)
                        {
                            Position.Z -= (MaxPos3 + 50);
                        }
                        if (Position.Z > MaxDrawPos3)
                        {
                            if(draw)
                            CarManager.AddZoomInandOutCars(Type);
                            draw = false;
                        }
                        else
                        {
                            draw = true;
                        }
                        break;
                    case 4:

                        box.Max = Position + OffsetZType;
                        box.Min = Position - OffsetZType;
                        if (Position.Z > MaxPos4)
                        {
                            Position.Z -= (MaxPos4 + 50);
                        }
                        if (Position.Z > MaxDrawPos4)
                        {
                            if (draw)
                                CarManager.AddZoomInandOutCars(Type);
                            draw = false;
                        }
                        else
                        {
                            draw = true;
                        }
                        break;

                }
            }
            /// <summary>
            /// Edge-trigger flag for zoom spawning. It is false by default, so a car placed beyond
            /// its draw limit spawns nothing until it has wrapped.
            /// </summary>
            bool draw;
            public BoundingBox box;
            /// <summary>
            /// Writes this car's world matrix and the camera matrices into the shared car model's
            /// effects before drawing each mesh. The effects are shared by every car drawn with
            /// that model, so they must be set just before each draw. Each effect must be a
            /// BasicEffect, or the foreach cast throws.
            /// </summary>
            public void Draw(AvatarCamera Camera)
            {
              
                foreach (ModelMesh mesh in GlobalModelLibrary.Car.Meshes)
                {

                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.LightingEnabled = false;
                        effect.World = World;
                        
                        effect.View = Camera.View;
                        effect.Projection = Camera.Projection;
                       
                    }
                    mesh.Draw(); 
                   
                }
                
               
            }
        }

        /// <summary>
        /// A short-lived car whose speed changes geometrically, carrying a passing car into or out
        /// of the visible lane.
        /// </summary>
        public class ZoomCar
        {
            public Vector3 Position;
            public Vector3 Velocity;
            public Matrix World;
            public int Type;
            public bool InUse = false;
            public bool Slowing = false;
            /// <summary>
            /// Direction follows the sign of the lane coordinate. A positive value means the car
            /// starts at the far draw limit and accelerates from 1; otherwise it starts behind and
            /// decelerates from 158.25.
            /// </summary>
            public ZoomCar(Vector3 Position, int Type)
            {
                this.Type = Type;
                InUse = true;
                this.Position = Position;
                switch (Type)
                {
                    case 1:
                        if (Position.X > 0)
                        {
                            Velocity = new Vector3(1f, 0f, 0);
                            Slowing = false;
                        }
                        else
                        {
                            Velocity = new Vector3(BackZCarVelo1, 0, 0);
                            Slowing = true;
                        }
                        World = Matrix.CreateScale(.25f) * Matrix.CreateWorld(Position, Vector3.Backward, Vector3.Up);
                        break;
                    case 2:
                        if (Position.X > 0)
                        {
                            Velocity = new Vector3(1f, 0f, 0f);
                            Slowing = false;
                        }
                        else
                        {
                            Velocity = new Vector3(BackZCarVelo2, 0, 0);
                            Slowing = true;
                        }
                        World = Matrix.CreateScale(.25f) * Matrix.CreateWorld(Position, Vector3.Backward, Vector3.Up);
                        break;
                    case 3:
                        if (Position.Z > 0)
                        {
                            Velocity = new Vector3(0f, 0f, 1f);
                            Slowing = false;
                        }
                        else 
                        {
                            Velocity = new Vector3(0, 0, BackZCarVelo3);
                            Slowing = true;
                        }
                        World = Matrix.CreateScale(.25f) * Matrix.CreateWorld(Position, Vector3.Left, Vector3.Up);
                        
                        break;
                    case 4:
                         if (Position.Z > 0)
                        {
                            Velocity = new Vector3(0f, 0f, 1f);
                            Slowing = false;
                        }
                        else
                        {
                            Velocity = new Vector3(0, 0, BackZCarVelo4);
                            Slowing = true;
                        }
                        World = Matrix.CreateScale(.25f) * Matrix.CreateWorld(Position, Vector3.Left, Vector3.Up);


                        break;
                }
               
            }
            public void SetPostition(ref Vector3 LeadCarPos, int index)
            {
            }
            /// <summary>
            /// Moves by the current velocity before scaling it, so after n updates an incoming car
            /// has travelled 633*(1-0.75^n) and an outgoing one 4*(1.25^n-1).
            /// </summary>
            public void Update()
            {
                Position += Velocity;
                if (Slowing)
                {
                    Velocity *= .75f;
                }
                else
                {
                    Velocity *= 1.25f;
                }
                switch (Type)
                {
                    case 1:
                         
                        // Any of three tests ends the car: reaching the visible window, going 650
                        // past the draw limit, or slowing below 1. In lane 1 the incoming car
                        // first passes -58 on its tenth update, at about -52.6, and the outgoing
                        // car clears 1001.75 on its 23rd.
                        if (Position.X > MinDrawPos1 && Position.X < MaxDrawPos1)
                        {
                            InUse = false;
                        }
                        if (Position.X > MaxDrawPos1 +(650))
                        {
                            InUse = false;
                        }
                        if (Velocity.X < 1)
                        {
                            InUse = false;
                        }
                        break;
                    case 2:
                        if (Position.X > MinDrawPos2 && Position.X < MaxDrawPos2)
                        {
                            InUse = false;
                        }
                        if (Position.X > MaxDrawPos2 + (650))
                        {
                            InUse = false;
                        }
                        if (Velocity.X < 1)
                        {
                            InUse = false;
                        }
                        break;
                    case 3:
                        if (Position.Z > MinDrawPos3 && Position.Z < MaxDrawPos3)
                        {
                            InUse = false;
                        }
                        if (Position.Z > MaxDrawPos3 + (650))
                        {
                            InUse = false;
                        }
                        if (Velocity.Z < 1)
                        {
                            InUse = false;
                        }
                        break;
                    case 4:
                        if (Position.Z > MinDrawPos4 && Position.Z < MaxDrawPos4)
                        {
                            InUse = false;
                        }
                        if (Position.Z > MaxDrawPos4 + (650))
                        {
                            InUse = false;
                        }
                        if (Velocity.Z < 1)
                        {
                            InUse = false;
                        }
                        break;
                }
                // The translation is set even for a car just marked not in use, but
                // CarManager.Update removes it in the same pass, before the next draw.
                World.Translation = Position;
            }
            /// <summary>
            /// Uses the same shared-effect drawing as Car.Draw, with this zoom car's world matrix.
            /// </summary>
            public void Draw(AvatarCamera Camera)
            {
                foreach (ModelMesh mesh in GlobalModelLibrary.Car.Meshes)
                {

                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.LightingEnabled = false;
                        effect.World = World;

                        effect.View = Camera.View;
                        effect.Projection = Camera.Projection;
                       
                        
                    }
                    mesh.Draw();
                }
            }
        }
        
        /// <summary>
        /// Handles only the first lane car whose box touches the player's bounds. It carries the
        /// player along that car's lane velocity, pushes the desired position out through the box
        /// face nearest to it, and returns true; it returns false if no box is touched.
        /// </summary>
        public bool CheckCollision(AvatarPlayer play)
        {
            for (int i = 0; i < Cars.Count; i++)
            {

                if (Cars[i].box.Contains(play.Bounds) != ContainmentType.Disjoint)
                {
                    // Types 3 and 4 move in Z, so only their Z speed is added; other types add
                    // their X speed.
                    if(Cars[i].Type > 2)
                        play.DesiredPosition.Z += Cars[i].Velocity.Z;
                        else
                        { play.DesiredPosition.X += Cars[i].Velocity.X; }
                    Min = Cars[i].box.Min;
                    Max = Cars[i].box.Max;
                    Pos = play.DesiredPosition;
                    // Faces are numbered 1 to 6 as min X, max X, min Y, max Y, min Z, max Z. The
                    // strict < keeps the earlier face on a tie, and if no face is within 100 the
                    // index stays 0 and no push is made.
                    dist = 100;
                    index = 0;
                    count = 0;
                    // For example, a type 1 car at X=100 has a box spanning X 89..111, Y
                    // 67.5..72.5 and Z 63.75..76.25. A desired position of (90,70,70) after the
                    // carry is 1 from min X and farther from every other face, so face 1 wins and
                    // X becomes min(88.8, 90) = 88.8.
                    Temp = Math.Abs(Pos.X - Min.X);
                     
                    count++;
                    if (Temp < dist)
                    {
                        dist = Temp;
                        index = count;
                    }
                    Temp =Math.Abs( Pos.X - Max.X);
                     
                    count++;
                    if (Temp < dist)
                    {
                        dist = Temp;
                        index =  count ;
                    }
                    Temp =Math.Abs(Pos.Y - Min.Y);
                   
                    count++;
                    if (Temp < dist)
                    {
                        dist = Temp;
                        index =  count; 
                    }

                    Temp =Math.Abs(Pos.Y - Max.Y);
                   
                    count++;
                    if (Temp < dist)
                    {
                        dist = Temp;
                        index =  count; 
                    }

                    Temp =Math.Abs(Pos.Z - Min.Z);
                     
                    count++;
                    if (Temp < dist)
                    {
                        dist = Temp;
                        index =  count; 
                    }
                    Temp =Math.Abs(Pos.Z - Max.Z);
                  
                    count++;
                    if (Temp < dist)
                    {
                        dist = Temp;
                        index = count; 
                    }
                    // Gap left between the box and the player after the push; map 0 uses none.
                    float offset = .2f;
                    if (MainGame.ActiveMapNumber == 0)
                    {
                        offset = 0f;
                    }
                    // Each case only moves the player outward: Math.Min or Math.Max leaves the
                    // position alone if it is already beyond the chosen face plus the gap.
                    switch (index)
                    {
                        case 1:
                            play.DesiredPosition.X = Math.Min(Min.X-offset, play.DesiredPosition.X);
                            break;
                        case 2:
                            play.DesiredPosition.X = Math.Max(Max.X + offset, play.DesiredPosition.X);
                            break;
                        case 3:
                            play.DesiredPosition.Y = Math.Max(Max.Y + offset, play.DesiredPosition.Y);

                            break;
                        case 4:
                            play.DesiredPosition.Y = Math.Max(Max.Y + offset, play.DesiredPosition.Y);
                            // Landing on the top face marks the player as standing on a platform.
                            play.OnPlatform = true;
                            break;
                        case 5:
                            play.DesiredPosition.Z = Math.Min(Min.Z - offset, play.DesiredPosition.Z);
                            
                            break;
                        case 6:
                            play.DesiredPosition.Z = Math.Max(Max.Z + offset, play.DesiredPosition.Z);
                             
                            break;
                    }

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Reports whether the sphere touches any lane car's box, without moving anything; zoom
        /// cars are never tested.
        /// </summary>
        public bool CheckCollision(ref BoundingSphere bounds)
        {
            for (int i = 0; i < Cars.Count; i++)
            {

                if (Cars[i].box.Contains(bounds) != ContainmentType.Disjoint)
                { 

                    return true;


                }
            }
            return false;
        }
    }
}
