/*
 * Builds the level's static wireframe as one line-list vertex array, together with axis-aligned
 * boxes used for collision. The constructor creates a BasicEffect and calls GenerateGrids, which
 * clears the lists and adds a floor grid, sixteen rising edge platforms, five cubes and a top
 * platform, then freezes the vertices into an array. Each GenerateGrid call adds one thin slab to
 * Bounds, and each GenerateCube call adds one box to NoRocketCubes, which CheckRocketCollision
 * tests spheres against. Draw sends the whole array in one call per effect pass, treating each
 * consecutive vertex pair as a segment.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace Avatar_Jetpack
{
    public class VertexGrid
    {
        /// <summary>
        /// Single effect created once and reused for every Draw call.
        /// </summary>
        BasicEffect effect;
        /// <summary>
        /// Final vertex array drawn by Draw; it is filled only at the end of GenerateGrids.
        /// </summary>
        VertexPositionColor[] cubeLineVertices;

        //generates bounding box per grid
        public List<BoundingBox> Bounds;
        /// <summary>
        /// Staging list where every two consecutive entries form one line segment, so each
        /// generator adds vertices in pairs to keep the count even.
        /// </summary>
        List<VertexPositionColor> VPCList;
        /// <summary>
        /// Boxes filled by GenerateCube and scanned by CheckRocketCollision.
        /// </summary>
        public List<BoundingBox> NoRocketCubes;

        Color BlueColor = new Color(159, 255, 250);
        Color selColor = Color.Green;
        Color RedOrangeColor = new Color(253, 79, 23);
        Color YellowColor = new Color(255, 250, 195);

        /// <summary>
        /// Floor center; with a 256 by 256 grid the floor spans 0 to 256 in X and Z at height 60.
        /// </summary>
        Vector3 CenterPos = new Vector3(128, 60f, 128);

        public VertexGrid()
        {
            // Requires Game1.graphics and its device to exist before any VertexGrid is built.
            effect = new BasicEffect(Game1.graphics.GraphicsDevice);
            GenerateGrids();
        }

        /// <summary>
        /// Generates several grids forming the level geometry
        /// </summary>
        public void GenerateGrids()
        {
            // Fresh lists make a repeat call rebuild the level instead of appending a second copy.
            Bounds = new List<BoundingBox>();
            NoRocketCubes = new List<BoundingBox>();
            VPCList = new List<VertexPositionColor>();

            //center grid
            GenerateGrid(CenterPos, 256, 256, 32, 32, BlueColor);

            //sets panel heights
            float height = 70f;

            //algorithm sets panels around the edges of the big grid
            //front
            for (int i = 32; i < 256; i+=64){
                // The height is incremented inside the argument, so the first platform sits at 80
                // and each later one 10 higher; this front row lies at Z 16 with X 32, 96, 160 and
                // 224.
                GeneratePlatformGrid(new Vector3(i, height += 10f, 16f), BlueColor);
            }
            //right
            for (int i = 32; i < 256; i += 64)
            {
                // Continues the climb at heights 120 to 150 along X 240.
                GeneratePlatformGrid(new Vector3(240, height += 10f, i), BlueColor);
            }
            //back
            for (int i = 240; i >= 32; i -= 64)
            {
                // Runs X downward from 240 to 48, so the climb keeps circling the floor in one
                // direction.
                GeneratePlatformGrid(new Vector3(i, height += 10f, 240), BlueColor);
            }
            //left
            for (int i = 240; i >= 32; i -= 64)
            {
                // Left row reaches 230 on the sixteenth platform.
                GeneratePlatformGrid(new Vector3(16, height += 10f, i), BlueColor);
            }

            //non-rocket middle cubes
            GenerateCube(new Vector3(16, 228, 48), 32, 32, 4, 4, RedOrangeColor);
            GenerateCube(new Vector3(16, 198, 240), 32, 32, 4, 4, RedOrangeColor);
            GenerateCube(new Vector3(240, 118, 32), 32, 32, 4, 4, RedOrangeColor);
            GenerateCube(new Vector3(240,158, 240), 32, 32, 4, 4, RedOrangeColor);
            // Large central cube: 80 units wide with 10 divisions, giving 8-unit spacing.
            GenerateCube(new Vector3(128, 100, 128), 80, 80, 10, 10, RedOrangeColor);
            // This 32 by 32 platform at height 140 lies within the footprint of the central cube,
            // whose volume spans heights 100 to 180.
            GeneratePlatformGrid(new Vector3(128,140, 128), BlueColor);
          

            //final conversion
            cubeLineVertices = VPCList.ToArray();
        }

        /// <summary>
        /// Generates a 32x32 16x16 panel grid for a platform
        /// </summary>
        /// <param name="Position"></param>
        public void GeneratePlatformGrid(Vector3 Position, Color color)
        {
            // 32 units with 16 divisions gives 2-unit spacing, so 17 lines each way, or 34
            // segments.
            GenerateGrid(Position, 32, 32, 16, 16, color);
        }

        /// <summary>
        /// Generates a standard cube composed of grids
        /// </summary>
        /// <param name="Position"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <param name="Rows"></param>
        /// <param name="Columns"></param>
        /// <param name="color"></param>
        public void GenerateCube(Vector3 Position, int Width, int Height, int Rows, int Columns, Color color)
        {
            Color col = color;

            // Integer division; the shown calls give 32/4 = 8 and 80/10 = 8.
            int rowSpacing = Width / Columns;
            int columnSpacing = Height / Rows;

            // X and Z are centered on Position, but Y is the base, so the cube rests on Position.Y
            // and rises by Height. For (16, 228, 48) with size 32, the no-rocket box spans (0,
            // 228, 32) to (32, 260, 64).
            float XStart = Position.X - Width / 2f;
            float ZStart = Position.Z - Height / 2f;
            float YStart = Position.Y;

            //doesnt allow rockets to go here
            NoRocketCubes.Add(new BoundingBox(Position - new Vector3(Width / 2, 0, Height / 2), Position + new Vector3(Width / 2, Height, Height / 2)));

            //bottom
            for (int i = 0; i <= Rows; i++)
            {
                // Bottom face: lines parallel to Z at each X step, adding Rows + 1 segments.
                VPCList.Add(new VertexPositionColor(new Vector3(XStart+i*rowSpacing, YStart, ZStart), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + i * rowSpacing, YStart, ZStart + Height), col));
            }

            // Bottom face: lines parallel to X at each Z step.
            for (int i = 0; i <= Columns; i++)
            {
                VPCList.Add(new VertexPositionColor(new Vector3(XStart, YStart, ZStart + i * columnSpacing), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + Width, YStart, ZStart + i * columnSpacing), col));
            }
            //top
            for (int i = 0; i <= Rows; i++)
            {
                // Top face repeats the bottom face's pattern at YStart + Height.
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + i * rowSpacing, YStart + Height, ZStart), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + i * rowSpacing, YStart + Height, ZStart + Height), col));
            }
            for (int i = 0; i <= Columns; i++)
            {
                VPCList.Add(new VertexPositionColor(new Vector3(XStart, YStart + Height, ZStart + i * columnSpacing), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + Width, YStart + Height, ZStart + i * columnSpacing), col));
            }

            //front
            for (int i = 0; i <= Rows; i++)
            {
                // Front face at ZStart: vertical lines at each X step.
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + i * rowSpacing, YStart + Height, ZStart), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + i * rowSpacing, YStart, ZStart), col));
            }

            for (int i = 0; i <= Columns; i++)
            {
                // Front face: horizontal lines at each Y step.
                VPCList.Add(new VertexPositionColor(new Vector3(XStart, YStart + i * columnSpacing, ZStart), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + Width, YStart + i * columnSpacing, ZStart), col));
            }
               //back
            for (int i = 0; i <= Rows; i++)
            {
                // Back face uses ZStart + Width, and the right face uses XStart + Height; in every
                // shown call Width equals Height, so these land on the cube's far sides.
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + i * rowSpacing, YStart + Height, ZStart + Width), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + i * rowSpacing, YStart, ZStart + Width), col));
            }

            for (int i = 0; i <= Columns; i++)
            {
                VPCList.Add(new VertexPositionColor(new Vector3(XStart, YStart + i * columnSpacing, ZStart + Width), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + Width, YStart + i * columnSpacing, ZStart + Width), col));
            }
               //left
            for (int i = 0; i <= Rows; i++)
            {
                // Left face at XStart: vertical lines at each Z step.
                VPCList.Add(new VertexPositionColor(new Vector3(XStart, YStart + Height, ZStart + i * rowSpacing), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart, YStart, ZStart + i * rowSpacing), col));
            }

            for (int i = 0; i <= Columns; i++)
            {
                // Left face: horizontal lines at each Y step.
                VPCList.Add(new VertexPositionColor(new Vector3(XStart, YStart + i * columnSpacing, ZStart), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart, YStart + i * columnSpacing, ZStart + Width), col));
            }
               //right
            for (int i = 0; i <= Rows; i++)
            {
                // Right face at XStart + Height; across all twelve loops a 4 by 4 cube adds 12 × 5
                // = 60 segments.
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + Height, YStart + Height, ZStart + i * rowSpacing), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + Height, YStart, ZStart + i * rowSpacing), col));
            }

            for (int i = 0; i <= Columns; i++)
            {
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + Height, YStart + i * columnSpacing, ZStart), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + Height, YStart + i * columnSpacing, ZStart + Width), col));
            }
        }

        /// <summary>
        /// Generates a flat panel grid
        /// </summary>
        /// <param name="Position"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <param name="Rows"></param>
        /// <param name="Columns"></param>
        /// <param name="color"></param>
        public void GenerateGrid(Vector3 Position, int Width, int Height, int Rows, int Columns, Color color)
        {
            Color col = color;
            // Same integer spacing as in the cube; the floor's 256/32 gives 8.
            int rowSpacing = Width / Columns;
            int columnSpacing = Height / Rows;

            float XStart = Position.X - Width / 2f;
            float ZStart = Position.Z - Height / 2f;
            float YStart = Position.Y;
            
            // The collision slab reaches 1 unit below the grid plane and 0.5 above it; for the
            // floor it runs from (0, 59, 0) to (256, 60.5, 256).
            Bounds.Add(new BoundingBox(Position - new Vector3(Width / 2, 1, Height / 2), Position + new Vector3(Width / 2, 0.5f, Height / 2)));

            for (int i = 0; i <= Rows; i++)
            {
                // Lines parallel to Z at each X step, from one edge of the grid to the other.
                VPCList.Add(new VertexPositionColor(new Vector3(XStart+i*rowSpacing, YStart, ZStart), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + i * rowSpacing, YStart, ZStart + Height), col));
            }

            for (int i = 0; i <= Columns; i++)
            {
                // Lines parallel to X at each Z step.
                VPCList.Add(new VertexPositionColor(new Vector3(XStart, YStart, ZStart + i * columnSpacing), col));
                VPCList.Add(new VertexPositionColor(new Vector3(XStart + Width, YStart, ZStart + i * columnSpacing), col));
            }
        }

        /// <summary>
        /// Checks whether the given bounds intersect a cube that rockets may not enter
        /// </summary>
        /// <param name="Bounds"></param>
        /// <returns></returns>
        public bool CheckRocketCollision(ref BoundingSphere Bounds)
        {
            // Inside this method, Bounds names the sphere parameter, not the grid-slab list; the
            // loop returns on the first cube hit.
            for (int i = 0; i < NoRocketCubes.Count; i++)
            {
                // A sphere touching a cube or lying wholly inside it is reported.
                if (NoRocketCubes[i].Contains(Bounds) != ContainmentType.Disjoint)
                {
                    return true;
                }
            }
            return false;
        }

        public void Draw(AvatarCamera Camera)
        {
            // Identity world matrix, because the vertices are already stored in world coordinates.
            effect.World = Matrix.Identity;
            effect.View = Camera.View;
            effect.Projection = Camera.Projection;
            // Uses each vertex's own color instead of a single material color.
            effect.VertexColorEnabled = true;
            foreach(EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // A line list uses two vertices per line, so the primitive count is half the array
                // length; for example, 34 vertices draw 17 lines.
                Game1.graphics.GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, cubeLineVertices, 0, cubeLineVertices.Length / 2);
            }
        }

    }
}
