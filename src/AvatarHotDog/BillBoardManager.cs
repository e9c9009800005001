using System;
using System.Collections.Generic;
using System.Linq;

using Avatar_Jetpack;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarHotDog
{
    public partial class BillboardManager
    {
        #region Variables
        // Vertices used to render an XNA tree. The 6 vertices will create two triangles
        VertexBuffer treeVertexBuffer;

        // Vertices used to render an XNA tree. The 6 vertices will create two triangles
        VertexBuffer BigGrassBuffer;

        VertexDeclaration BigGrassDeclaration;

        VertexDeclaration treeVertexDeclaration;

        VertexBuffer treeShadowVertexBuffer;

        VertexDeclaration treeShadowVertexDeclaration;

        // Texture used for all trees

        Texture2D treeTexture;
        Texture2D grassTexture;
        Texture2D bushTexture;

        // Model Used for BillBoards
        Effect bbEffect;
        Effect bbEffect2;
        Effect bbShadowEffect;
        Effect bbGrass;
        Matrix EffectBillboard = Matrix.Identity;

        /// <summary>
        /// One buffer and declaration per 8×8-unit grass cell, so 32 cells of 8 span 0 to 256 on
        /// each axis. A cell whose buffer is null is skipped when drawing.
        /// </summary>
        VertexBuffer[,] grassVertexBuffer = new VertexBuffer[32,32];
        VertexDeclaration[,] grassVertexDeclaration = new VertexDeclaration[32, 32];

        List<Vector3> TreeList = new List<Vector3>();
        List<Vector3> ShadowTreeList = new List<Vector3>();

        TalbelioTerrainManager terrain;

        Vector3 MenuDefaultLocation = new Vector3(14.916f, 0f, 55.44566f);

        /// <summary>
        /// Upper bound on the trees GenerateTreePositions2 accepts, counted in scan order.
        /// </summary>
        int maxTrees = 60;


        List<Vector3>[,] GrassListGrid = new List<Vector3>[32,32];
/// <summary>
/// 8×8 cells of 32 units each, indexed by (int)X / 32 and (int)Z / 32, so tree positions must stay
/// within 0 to 255.
/// </summary>
public List<Vector3>[,] TreeListGrid = new List<Vector3>[8,8];

        #endregion

        #region Billboard Generation

        /// <summary>
        /// will generate tree positions across the terrain
        /// </summary>
        /// <param name="frequency">chance threshold for a tree on each spot</param>
        private List<Vector3> GenerateTreePositions(int frequency)
        {
            List<Vector3> list = new List<Vector3>();
            Random random = new Random();
            // For ever 1x1 spot on the terrain
            for (int x = 1; x < 512; x++)
                for (int y = 1; y < 512; y++)
                {
                    Vector3 location = new Vector3(x,0,y);
                    // Values run from 0.00 to 9.99 in steps of 0.01. A frequency of 1 gives a 10%
                    // chance per spot, and 10 or more accepts every spot.
                    float rnd = random.Next(1000)/100f;

                    if (rnd < frequency)
                    {
                        // Only spots whose height lies strictly between 0.5 and 6 get a tree.
                        if (terrain.GetHeight(ref location) > .5 && terrain.GetHeight(ref location) < 6)
                        {
                            Vector3 nl = new Vector3(x+1, 0, y+1);
                            // Skips slopes. The height must change by less than 0.2 toward the
                            // diagonal neighbour one unit away.
                            if (Math.Abs(terrain.GetAccurateHeight(ref location) - terrain.GetAccurateHeight(ref nl)) < 0.2f)
                            {
                                // Runs once, so there is one tree per accepted spot.
                                for (int z = 0; z < 1; z++)
                                {
                                    // randoms to offset by
                                    float r1 = (float)random.Next(1000) / 1000;
                                    float r2 = (float)random.Next(1000) / 1000;

                                    Vector3 p1 = new Vector3(x + r1, 0f, y + r2);
                                    float h1 = terrain.GetAccurateHeight(ref p1);
                                    Vector3 p2 = new Vector3(p1.X + 1f, 0f, p1.Z + 1f);
                                    float h2 = terrain.GetAccurateHeight(ref p2);
                                    // Uses the lower of the two heights so the base does not hang
                                    // above the downhill side.
                                    p1.Y = Math.Min(h1, h2);
                                    list.Add(p1);
                                }
                            }
                        }
                    }
                }

            return list;
        }
        /// <summary>
        /// will generate tree positions around the centre of the terrain
        /// </summary>
        /// <param name="frequency">chance threshold for a tree on each spot</param>
        private List<Vector3> GenerateTreePositions2(int frequency)
        {
            List<Vector3> list = new List<Vector3>();
            int i = 0;
            Random random = new Random();
            // For ever 1x1 spot on the terrain
            for (int x = 1; x < 256; x++)
                for (int y = 1; y < 256; y++)
                {
                    // Values run from 0.00 to 99.99, so a frequency of 1 gives about a 1% chance
                    // per spot.
                    float rnd = random.Next(10000) / 100f;

                    if (rnd < frequency)
                    {
                        Vector3 location = new Vector3(x, 0, y);
                        location.Y = terrain.GetAccurateHeight(ref location);
                        // Positions stay on whole units, so ConvertTreesToGrid gets integer X and
                        // Z from 1 to 255.
                        if (location.Y > 1)
                        {
                            // Keeps trees within 40 units of (132, 132), measured flat.
                            if (Vector3.Distance(new Vector3(location.X, 0, location.Z), new Vector3(132, 0, 132)) < 40)
                            {
                                // Once maxTrees is reached, every later spot in the scan is
                                // dropped. With many candidates the trees therefore gather at
                                // lower X.
                                if (i < maxTrees)
                                {
                                    i++;
                                    list.Add(location);
                                    // A copy of each accepted position, kept for the shadow
                                    // billboard buffer.
                                    ShadowTreeList.Add(new Vector3(location.X, location.Y, location.Z));
                                }
                            }
                        }
                    }
                }

            return list;
        }
        private void GenerateBigGrassPositions(int frequency)
        {
            List<Vector3> list = new List<Vector3>();
            Random random = new Random();
            // For ever 1x1 spot on the terrain
            for (int x = 1; x < 256; x++)
                for (int y = 1; y < 256; y++)
                {
                    // Values run from 0.00 to 59.99, so a frequency of 1 gives about a 1 in 60
                    // chance per spot.
                    float rnd = random.Next(6000) / 100f;

                    if (rnd < frequency)
                    {

                        Vector3 location = new Vector3(x + (random.Next(-100, 100) / 100f), 0, y + (random.Next(-100, 100) / 100f));
                        location.Y = terrain.GetAccurateHeight(ref location);
                        if (location.Y > 1)
                        {
                            // Grass stays within 30 units of (132, 132), inside the 40-unit tree
                            // circle.
                            if (Vector3.Distance(new Vector3(location.X, 0, location.Z), new Vector3(132, 0, 132)) < 30)
                                    list.Add(location);
                        }
                    }
                }

            CreateBillboardVerticesFromList(ref BigGrassBuffer, ref BigGrassDeclaration, list);
        }
        private void CreateBillboardVerticesFromList(ref VertexBuffer buffer, ref VertexDeclaration declaration, List<Vector3> treeList)
        {
            // An empty list leaves buffer and declaration untouched. A buffer that is still null
            // is skipped by SetBuffersAndDraw.
            if (treeList.Count > 0)
            {
                // Every tree is made from a quad - which is created from two
                // triangles - so there are six vertices per tree. The position
                // of every vertex of a tree is the same - so the only thing
                // that differs from vertex-to-vertex is the texture coordinate. 
                VertexPositionTexture[] billboardVertices = new VertexPositionTexture[treeList.Count * 6];

                // put the billboard corners in the vertices.
                int i = 0;
                foreach (Vector3 currentV3 in treeList)
                {
                    // The two triangles share the (0,0)-(1,1) diagonal. The texture corner is the
                    // only per-vertex difference, so the effect must place each corner from it.
                    billboardVertices[i++] = new VertexPositionTexture(
                        currentV3, new Vector2(0, 0));

                    billboardVertices[i++] = new VertexPositionTexture(
                        currentV3, new Vector2(1, 0));

                    billboardVertices[i++] = new VertexPositionTexture(
                        currentV3, new Vector2(1, 1));

                    billboardVertices[i++] = new VertexPositionTexture(
                        currentV3, new Vector2(0, 0));

                    billboardVertices[i++] = new VertexPositionTexture(
                        currentV3, new Vector2(1, 1));

                    billboardVertices[i++] = new VertexPositionTexture(
                        currentV3, new Vector2(0, 1));
                }

                // The buffer is sized exactly to the vertices, e.g. 60 trees give 360 vertices.
                // Draw code derives the triangle count back from VertexCount, so no spare space
                // may be added.
                buffer = new VertexBuffer(Game1.graphics.GraphicsDevice, typeof(VertexPositionTexture),
                    billboardVertices.Length,
                    BufferUsage.None);
                buffer.SetData(billboardVertices);

                declaration = VertexPositionTexture.VertexDeclaration;
            }
        }

        #endregion

        #region Loading/Unloading
        // Load the textures and initialize the vertex buffers
        public void LoadBillBoards(ContentManager Content, TalbelioTerrainManager Terrain, TreeManager trees)
        {
            // Must be set first, because every generator below samples terrain heights.
            terrain = Terrain;
            treeVertexBuffer = null;

            // Create vertices for tree billboards
            TreeList = GenerateTreePositions2(1);
            // TreeManager gets the same positions and raises each by 5 for the model.
            trees.SetTrees(TreeList);            
            // Needs TreeList filled first, since it rebuilds every cell from it.
            ConvertTreesToGrid();
            // Built from the ShadowTreeList entries that GenerateTreePositions2 has just appended.
            CreateBillboardVerticesFromList(
                ref treeShadowVertexBuffer, ref treeShadowVertexDeclaration, ShadowTreeList);
            
            GenerateGrassPositions(1);
            GenerateBigGrassPositions(1);

            bbEffect = Content.Load<Effect>("Billboard/bbEffect");
            treeTexture = Content.Load<Texture2D>("Billboard/Tree1");
            grassTexture = Content.Load<Texture2D>("Billboard/Grass");
            bushTexture = Content.Load<Texture2D>("Billboard/Bush");
           
            bbEffect.CurrentTechnique = bbEffect.Techniques["CylBillboard"];


            bbEffect.Parameters["xWorld"].SetValue(Matrix.CreateScale(1f));
            // Rotation axis for the cylindrical billboard technique points straight up, so quads
            // turn only around Y.
            bbEffect.Parameters["xAllowedRotDir"].SetValue(new Vector3(0, 1, 0));
            bbEffect.Parameters["xBillboardTexture"].SetValue(treeTexture);
        }
        private void ConvertTreesToGrid()
        {
            for (int x = 0; x < 8; x++)
                for (int z = 0; z < 8; z++)
                {
                    TreeListGrid[x, z] = new List<Vector3>();
                }
            for (int i = 0; i < TreeList.Count; i++)
            {
                // The cast applies before the division, e.g. X = 140.0 gives cell 4. An X or Z of
                // 256 or more would fall outside the grid.
                TreeListGrid[(int)TreeList[i].X / 32, (int)TreeList[i].Z / 32].Add(TreeList[i]);
            }
        }
        
        #endregion

        #region Method Calls
        public void PredrawBillboards(AvatarCamera Cam, AvatarPlayer Player)
        {
            bbEffect.Parameters["xFrustrum"].SetValue(Cam.Frustum.Matrix);
            bbEffect.Parameters["xCamPos"].SetValue(Cam.Position);

            // Below height 40 the grass cell follows the point ahead of the player. Higher up it
            // falls back to cell (0, 0).
            if (Player.PRS.Position.Y < 40)			
            {
                // Cells are 8 units wide, e.g. ForwardPos.X = 100 gives cell 12.
                xPos = (int)Player.ForwardPos.X / 8;
                yPos = (int)Player.ForwardPos.Z / 8;
            }
            else
            {
                xPos = 0;
                yPos = 0;
            }
        }

        /// <summary>
        /// Written by both PredrawBillboards and Draw with the same cell rule.
        /// </summary>
        int xPos, yPos;
        public void Draw(AvatarPlayer Player)
        {
            DrawTreeBillboards();
            if (Player.PRS.Position.Y < 40)			
            {
                xPos = (int)Player.ForwardPos.X / 8;
                yPos = (int)Player.ForwardPos.Z / 8;
            }
            else
            {
                xPos = 0;
                yPos = 0;
            }

        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Alpha-Test effects cause ugly lines, where pixels with alpha = 0
        /// when performing alpha comparison on float values. So raise the
        /// reference alpha beyond the alpha test threshold and allow alpha
        /// blending to selectively reduce destination alpha back to 0 where
        /// it belongs.
        /// </summary>
        private void SetRenderStates()
        {
            Game1.graphics.GraphicsDevice.BlendState = BlendState.AlphaBlend;
        }

        /// <summary>
        /// Reset to default states, since SpriteBatch leaves the RenderState
        /// in a mess when it's done.
        /// </summary>
        private void ResetRenderState()
        {
            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;

            Game1.graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
        }
        private void SetBuffersAndDraw(ref VertexBuffer buffer, ref VertexDeclaration declaration)
        {
            if (buffer != null)
            {
                bbEffect.CurrentTechnique.Passes[0].Apply();


                Game1.graphics.GraphicsDevice.SetVertexBuffer(buffer);



                // Six vertices per quad, so the vertex count divided by 3 is the triangle count,
                // e.g. 360 vertices give 120 triangles.
                Game1.graphics.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList,
                    0, buffer.VertexCount / 3);
            }
        }
    #endregion

        #region Draw Functions

        private void DrawGrassBillboards(ref int xPos, ref int yPos)
        {
            bbEffect.CurrentTechnique.Passes[0].Apply();

            // Covers cells xPos-2 through xPos+1, and likewise in Z, for at most 4×4 cells,
            // clamped at 0.
            for (int x = Math.Max(0, xPos - 2); x < Math.Min(31, xPos + 2); x++)
                for (int z = Math.Max(0, yPos - 2); z < Math.Min(31, yPos + 2); z++)
                {
                    if (grassVertexBuffer[x, z] != null)
                    {
                        Game1.graphics.GraphicsDevice.SetVertexBuffer(grassVertexBuffer[x, z]);

                        Game1.graphics.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList,
                            0, grassVertexBuffer[x, z].VertexCount / 3);
                    }
                }
        }
        #endregion
    }
}
