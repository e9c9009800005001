using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarHotDog
{
    public partial class BillboardManager
    {
        #region Grass Generation
        /// <summary>
        /// Scatters grass within 40 units of (132, 132) on ground above height 1 and builds one
        /// buffer per 8×8-unit cell. A frequency of 1 gives about a 10% chance per spot.
        /// </summary>
        private void GenerateGrassPositions(int frequency)
        {
            Random random = new Random();
            for (int x = 0; x < 32; x++)
                for (int z = 0; z < 32; z++)
                    GrassListGrid[x, z] = new List<Vector3>();

            for (int x = 1; x < 256; x++)
                for (int y = 1; y < 256; y++)
                {
                    if (random.Next(1000) / 100f < frequency)
                    {
                        Vector3 location = new Vector3(x + (float)random.NextDouble(), 0, y + (float)random.NextDouble());
                        location.Y = terrain.GetAccurateHeight(ref location);
                        if (location.Y > 1 && Vector3.Distance(new Vector3(location.X, 0, location.Z), new Vector3(132, 0, 132)) < 40)
                            GrassListGrid[x / 8, y / 8].Add(location);
                    }
                }

            for (int x = 0; x < 32; x++)
                for (int z = 0; z < 32; z++)
                    CreateBillboardVerticesFromList(ref grassVertexBuffer[x, z], ref grassVertexDeclaration[x, z], GrassListGrid[x, z]);
        }
        #endregion

        #region Draw Passes
        /// <summary>
        /// Draws a tree billboard at every tree position.
        /// </summary>
        private void DrawTreeBillboards()
        {
            SetRenderStates();
            bbEffect.Parameters["xBillboardTexture"].SetValue(treeTexture);
            SetBuffersAndDraw(ref treeShadowVertexBuffer, ref treeShadowVertexDeclaration);
            ResetRenderState();
        }

        /// <summary>
        /// Draws the grass cells around the player and the big grass, with whatever alpha states
        /// the caller has set (TreeManager calls it inside each of its two passes).
        /// </summary>
        public void DrawBillBoardPass()
        {
            bbEffect.Parameters["xBillboardTexture"].SetValue(grassTexture);
            DrawGrassBillboards(ref xPos, ref yPos);
            bbEffect.Parameters["xBillboardTexture"].SetValue(bushTexture);
            SetBuffersAndDraw(ref BigGrassBuffer, ref BigGrassDeclaration);
        }
        #endregion
    }
}
