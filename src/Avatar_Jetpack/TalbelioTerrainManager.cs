/*
 * Builds a heightfield terrain from a grayscale texture and textures it with four materials
 * blended by height. It also draws the terrain and answers height and normal queries for world
 * positions. The constructor picks the assets by map type and must run its steps in order.
 * LoadHeightData sizes the grid and fills heightData. The vertex, index and normal passes build
 * the mesh and fill NormalMap. The data is then uploaded to GPU buffers and the effect parameters
 * are set. Both draw overloads share the cloned effect and buffers. The query methods read
 * heightData and NormalMap on a grid whose points are 2 world units apart.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Avatar_Jetpack
{
    public class TalbelioTerrainManager
    {
        #region Terrain Variables
        /// <summary>
        /// Replaced by the height map's size in LoadHeightData. The query methods clamp to 0..127
        /// regardless of these fields, so they reach the whole grid only when the map is 128 by
        /// 128.
        /// </summary>
        int terrainWidth = 128;
        int terrainLength = 128;

        Texture2D grassTexture;
        Texture2D sandTexture;
        Texture2D rockTexture;
        Texture2D snowTexture;
        public Effect effect;
        /// <summary>
        /// Sent to the effect only in the constructor, so later changes to this field do not reach
        /// the shader unless xLightDirection is set again.
        /// </summary>
        public Vector3 LightDirection = new Vector3(49.15f, 0.45f, -25.30f);

        VertexBuffer terrainVertexBuffer;
        IndexBuffer terrainIndexBuffer;
        VertexDeclaration terrainVertexDeclaration;

        /// <summary>
        /// Indexed [x, z] in grid units; after LoadHeightData every value lies between 0 and 55.
        /// </summary>
        float[,] heightData;
        /// <summary>
        /// Same [x, z] indexing as heightData; filled by CalculateNormals with unit-length vertex
        /// normals.
        /// </summary>
        Vector3[,] NormalMap;

        int noVertices;
        int noTriangles;
        #endregion
        public TalbelioTerrainManager(ContentManager Content, int MapType, Effect E)
        {
            // The effect is cloned so this terrain's parameter values stay separate from the
            // effect passed in and from other users of it.
            effect = E.Clone();
            //Load textures
            rockTexture = Content.Load<Texture2D>("Terrain/rock");
            Texture2D heightMap;

            // Cases 2 and 3 load identical assets, and any value outside 0..3 falls back to the
            // same set as case 0.
            switch (MapType)
            {
                case 0:
                    heightMap = Content.Load<Texture2D>("Terrain/CraterIsland2");

                    grassTexture = Content.Load<Texture2D>("Terrain/newGrass");
                    sandTexture = Content.Load<Texture2D>("Terrain/newSand");
                    rockTexture = Content.Load<Texture2D>("Terrain/rock");
                    snowTexture = Content.Load<Texture2D>("Terrain/sandTest");

                    break;
                case 1:
                    heightMap = Content.Load<Texture2D>("Terrain/Archipelago");

                    grassTexture = Content.Load<Texture2D>("Terrain/LavaGrass");
                    sandTexture = Content.Load<Texture2D>("Terrain/LavaSand");
                    snowTexture = Content.Load<Texture2D>("Terrain/LavaGrass");
                    rockTexture = Content.Load<Texture2D>("Terrain/LavaGrass");

                    break;

                case 2:
                    heightMap = Content.Load<Texture2D>("Terrain/Flat");
                    rockTexture = Content.Load<Texture2D>("Terrain/rock");
                    grassTexture = Content.Load<Texture2D>("Terrain/newGrass");
                    sandTexture = Content.Load<Texture2D>("Terrain/newSand");
                    snowTexture = Content.Load<Texture2D>("Terrain/sandTest");
                    break;

                case 3:
                    heightMap = Content.Load<Texture2D>("Terrain/Flat");
                    rockTexture = Content.Load<Texture2D>("Terrain/rock");
                    grassTexture = Content.Load<Texture2D>("Terrain/newGrass");
                    sandTexture = Content.Load<Texture2D>("Terrain/newSand");
                    snowTexture = Content.Load<Texture2D>("Terrain/sandTest");
                    break;

                default:
                    heightMap = Content.Load<Texture2D>("Terrain/CraterIsland2");

                    grassTexture = Content.Load<Texture2D>("Terrain/newGrass");
                    rockTexture = Content.Load<Texture2D>("Terrain/rock");
                    sandTexture = Content.Load<Texture2D>("Terrain/newSand");
                    snowTexture = Content.Load<Texture2D>("Terrain/sandTest");

                    break;

            }
            


            //Setup vertex and index buffers
            LoadHeightData(heightMap);

            //Setup the buffers and textures, the terrain effect etc.
            VertexMultitextured[] vertices = SetUpTerrainVertices();
            int[] indices = SetUpTerrainIndices();
            // This needs the index list to know which vertices share triangles, and it also fills
            // NormalMap, so GetAccurateNormal has data only once this step has run.
            vertices = CalculateNormals(vertices, indices);
            CopyToTerrainBuffers(vertices, indices);
            terrainVertexDeclaration = terrainVertexBuffer.VertexDeclaration;

            //Set the render state
            effect.CurrentTechnique = effect.Techniques["MultiTextured"];
            // The slot order matches the blend weights built in SetUpTerrainVertices: X, Y, Z and
            // W peak at heights 0, 15, 30 and 46 and weight sand, grass, rock and snow.
            effect.Parameters["xTexture0"].SetValue(sandTexture);
            effect.Parameters["xTexture1"].SetValue(grassTexture);
            effect.Parameters["xTexture2"].SetValue(rockTexture);
            effect.Parameters["xTexture3"].SetValue(snowTexture);
            effect.Parameters["xEnableLighting"].SetValue(true);
            effect.Parameters["xAmbient"].SetValue(0.4f);
            effect.Parameters["xLightDirection"].SetValue(LightDirection);
            Matrix World = Matrix.Identity;
            effect.Parameters["xWorld"].SetValue(World);

            //Setup once
            noVertices = terrainVertexBuffer.VertexCount;
            // Each triangle uses three indices; a 128 by 128 map gives 96774 indices and 32258
            // triangles.
            noTriangles = terrainIndexBuffer.IndexCount /
              3;
        }

        /// <summary>
        /// Draw the terrain using Avatar's Viewing Camera
        /// </summary>
        /// <param name="Camera">Avatar's Viewing Camera</param>
        public void Draw(AvatarCamera Camera)
        {
            // Sets clockwise culling for the terrain pass and switches to CullNone afterwards, so
            // callers always find culling off after this returns, whatever it was before.
            Game1.graphics.GraphicsDevice.RasterizerState = RasterizerState.CullClockwise;
            
            // Camera position and combined matrix are set on every call, because the same effect
            // is also drawn through the other overload with a different matrix.
            effect.Parameters["xCamPos"].SetValue(Camera.Position);
            effect.Parameters["xFrustum"].SetValue(Camera.Frustum.Matrix);

            foreach (EffectPass P in effect.CurrentTechnique.Passes)
            {
                P.Apply();
                Game1.graphics.GraphicsDevice.SetVertexBuffer(terrainVertexBuffer);

                Game1.graphics.GraphicsDevice.Indices = terrainIndexBuffer;
                Game1.graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                                       0, 0, noTriangles);
            }
            Game1.graphics.GraphicsDevice.RasterizerState = RasterizerState.CullNone;

        }

        /// <summary>
        /// Draw the terrain with only a frustum (For the Reflection Camera)
        /// </summary>
        /// <param name="Frustum">World * Camera.View * Camera.Projection</param>
        public void Draw(Matrix Frustum)
        {
            Game1.graphics.GraphicsDevice.RasterizerState = RasterizerState.CullClockwise;
            // Only the matrix changes here; xCamPos keeps whatever the camera overload last set.
            effect.Parameters["xFrustum"].SetValue(Frustum);

            foreach (EffectPass P in effect.CurrentTechnique.Passes)
            {
                
                P.Apply();
                Game1.graphics.GraphicsDevice.SetVertexBuffer(terrainVertexBuffer);

                Game1.graphics.GraphicsDevice.Indices = terrainIndexBuffer;
                Game1.graphics.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                                       0, 0, noTriangles);
            }
            Game1.graphics.GraphicsDevice.RasterizerState = RasterizerState.CullNone;

        }

        /// <summary>
        /// Pulled off the internet these two functions return the height of the terrain at a specific Vector3
        /// </summary>
        public float GetHeight(ref Vector3 Pos)
        {
            // Returns the raw sample of the grid point at or below the position, with no
            // interpolation; grid points are 2 units apart.
            float Height = heightData[(int)MathHelper.Clamp(Pos.X / 2, 0, 127), (int)MathHelper.Clamp(Pos.Z / 2, 0, 127)];
            return Height;
        }
        /// <summary>
        /// Pulled off the internet these two functions return the accurate height of the terrain at a specific Vector3
        /// Calculated by interpolating dependant on the local position within the triangle
        /// </summary>
        public float GetAccurateHeight(ref Vector3 Position)
        {
            // Positions with Y at or below -1 skip the lookup and report height 0.
            if (Position.Y > -1)
            {


                // Fractions of the 2-unit grid cell. At X=10.5, Z=20.4 they are 0.25 and 0.2, and
                // the cell's corners are [5,10], [6,10], [5,11] and [6,11].
                float ToX = Position.X / 2 - (int)(Position.X / 2);
                float ToZ = Position.Z / 2 - (int)(Position.Z / 2);


                // Right and Top are clamped as well, so on the last row or column both corners of
                // a pair are the same grid point.
                int Left = (int)MathHelper.Clamp((Position.X) / 2, 0, 127), Right = (int)MathHelper.Clamp((Position.X) / 2 + 1, 0, 127);
                int Bottom = (int)MathHelper.Clamp((Position.Z) / 2, 0, 127), Top = (int)MathHelper.Clamp((Position.Z) / 2 + 1, 0, 127);
                // With corner heights 10, 14, 12 and 20 (bottom-left, bottom-right, top-left,
                // top-right) and fractions 0.25 and 0.2, the X blends give 11 and 14, and the
                // result is 11.6.
                float BottomLeft = heightData[Left, Bottom];
                float BottomRight = heightData[Right, Bottom];
                float TopLeft = heightData[Left, Top];
                float TopRight = heightData[Right, Top];
                // The corners are blended along X, then along Z.
                float Height = MathHelper.Lerp(MathHelper.Lerp(BottomLeft, BottomRight, ToX), MathHelper.Lerp(TopLeft, TopRight, ToX), ToZ);
                return Height;
            }
            else
                return 0;
        }


        /// <summary>
        /// Bilinearly blends the four stored vertex normals around the position, in the same way
        /// GetAccurateHeight blends heights. The result is not renormalized, so it can be shorter
        /// than unit length where neighbouring normals differ. Positions with Y at or below -1 get
        /// Vector3.Zero.
        /// </summary>
        public Vector3 GetAccurateNormal(ref Vector3 Position)
        {
            if (Position.Y > -1)
            {
                float ToX = Position.X / 2 - (int)(Position.X / 2);
                float ToZ = Position.Z / 2 - (int)(Position.Z / 2);
                
                int Left = (int)MathHelper.Clamp((Position.X) / 2, 0, 127), Right = (int)MathHelper.Clamp((Position.X) / 2 + 1, 0, 127);
                int Bottom = (int)MathHelper.Clamp((Position.Z) / 2, 0, 127), Top = (int)MathHelper.Clamp((Position.Z) / 2 + 1, 0, 127);
                LowV3 = Vector3.Lerp(NormalMap[Left, Bottom], NormalMap[Right, Bottom], ToX);
                HighV3 = Vector3.Lerp(NormalMap[Left, Top], NormalMap[Right, Top], ToX);
                outNormal = Vector3.Lerp(LowV3, HighV3, ToZ);
                return outNormal;
            }
            else
                return Vector3.Zero;

        }
        /// <summary>
        /// Scratch fields that hold the intermediate and final vectors of the most recent
        /// GetAccurateNormal call.
        /// </summary>
        Vector3 outNormal, LowV3, HighV3;

        /*
         * 
         * Terrain Generation Functions!
         * 
         */

        /// <summary>
        /// Loads the height map texture
        /// </summary>
        /// <param name="heightMap"></param>
        void LoadHeightData(Texture2D heightMap)
        {
            float minHeight = float.MaxValue;
            float maxHeight = float.MinValue;

            terrainWidth = heightMap.Width;
            terrainLength = heightMap.Height;

            // GetData fills this row by row, so pixel (x, y) sits at index x + y * width; the same
            // layout is used for the vertex array.
            Color[] heightMapColors = new Color[terrainWidth * terrainLength];

            heightMap.GetData(heightMapColors);
            NormalMap = new Vector3[terrainWidth, terrainLength];
            heightData = new float[terrainWidth, terrainLength];

            for (int x = 0; x < terrainWidth; ++x)
            {
                for (int y = 0; y < terrainLength; ++y)
                {

                    heightData[x, y] = heightMapColors[x + y * terrainWidth].R;


                    if (heightData[x, y] < minHeight)
                        minHeight = heightData[x, y];

                    if (heightData[x, y] > maxHeight)
                        maxHeight = heightData[x, y];
                }
            }

            for (int x = 0; x < terrainWidth; ++x)
            {
                for (int y = 0; y < terrainLength; ++y)
                    heightData[x, y] = (heightData[x, y] - minHeight) /
                        (maxHeight - minHeight) * 55f;
            }
        }

        /// <summary>
        /// Gets the vertex positions of the map using the height map texture
        /// </summary>
        /// <returns></returns>
        VertexMultitextured[] SetUpTerrainVertices()
        {
            VertexMultitextured[] terrainVertices = new
                                    VertexMultitextured[terrainWidth * terrainLength];
            for (int x = 0; x < terrainWidth; x++)
            {
                for (int y = 0; y < terrainLength; y++)
                {
                    terrainVertices[x + y * terrainWidth].Position
                      = new Vector3(x * 2, heightData[x, y], y * 2);
                    terrainVertices[x + y * terrainWidth].TextureCoordinate.X
                      = x / 55f;
                    terrainVertices[x + y * terrainWidth].TextureCoordinate.Y
                      = y / 55f;
                    
                    // Each weight is a tent around a centre height: 0, 15, 30 and 46, with
                    // half-widths 9, 10, 9 and 10, clamped to 0..1. At height 24, grass gets 1 -
                    // 9/10 = 0.1, rock gets 1 - 6/9 ≈ 0.33, and sand and snow get 0.
                    terrainVertices[x + y * terrainWidth].TexWeights.X = MathHelper.Clamp(1-(Math.Abs(heightData[x, y] - 0) / 9), 0, 1);
                    terrainVertices[x + y * terrainWidth].TexWeights.Y = MathHelper.Clamp(1 - (Math.Abs(heightData[x, y] - 15) / 10), 0, 1);
                    terrainVertices[x + y * terrainWidth].TexWeights.Z = MathHelper.Clamp(1 - (Math.Abs(heightData[x, y] - 30) / 9), 0, 1);
                    terrainVertices[x + y * terrainWidth].TexWeights.W = MathHelper.Clamp(1 - (Math.Abs(heightData[x, y] - 46) / 10), 0, 1);

                    // Across the 0..55 height range at least one tent is always positive, so this
                    // sum is never zero. Dividing by it makes the four weights add up to 1; the
                    // height-24 example becomes about 0.23 grass and 0.77 rock.
                    float toadd = terrainVertices[x + y * terrainWidth].TexWeights.X;
                    toadd += terrainVertices[x + y * terrainWidth].TexWeights.Y;
                    toadd += terrainVertices[x + y * terrainWidth].TexWeights.Z;
                    toadd += terrainVertices[x + y * terrainWidth].TexWeights.W;




                    terrainVertices[x + y * terrainWidth].TexWeights.X /= toadd;
                    terrainVertices[x + y * terrainWidth].TexWeights.Y /= toadd;
                    terrainVertices[x + y * terrainWidth].TexWeights.Z /= toadd;
                    terrainVertices[x + y * terrainWidth].TexWeights.W /= toadd;


                }

            }
            return terrainVertices;
        }


        /*SetUpTerrainIndices() method call:*/

        int[] SetUpTerrainIndices()
        {
            int[] indices =
                       new int[(terrainWidth - 1) * (terrainLength - 1) * 6];
            int counter = 0;
            for (int y = 0; y < terrainLength - 1; y++)
            {
                for (int x = 0; x < terrainWidth - 1; x++)
                {
                    int lowerLeft = x + y * terrainWidth;
                    int lowerRight = (x + 1) + y * terrainWidth;
                    int topLeft = x + (y + 1) * terrainWidth;
                    int topRight = (x + 1) + (y + 1) * terrainWidth;
                    // Both triangles of a cell keep the same winding, and the CullClockwise
                    // setting in Draw depends on it; changing the order flips which side of the
                    // terrain is culled.
                    indices[counter++] = topLeft;
                    indices[counter++] = lowerRight;
                    indices[counter++] = lowerLeft;
                    indices[counter++] = topLeft;
                    indices[counter++] = topRight;
                    indices[counter++] = lowerRight;
                }
            }
            return indices;
        }


        /*CalculateNormals() method call*/

        VertexMultitextured[] CalculateNormals(VertexMultitextured[] vertices, int[] indices)
        {
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].Normal = new Vector3(0, 0, 0);
            for (int i = 0; i < indices.Length / 3; i++)
            {
                int index1 = indices[i * 3];
                int index2 = indices[i * 3 + 1];
                int index3 = indices[i * 3 + 2];
                Vector3 side1 = vertices[index1].Position -
                    vertices[index3].Position;
                Vector3 side2 = vertices[index1].Position -
                    vertices[index2].Position;
                Vector3 normal = Vector3.Cross(side1, side2);
                vertices[index1].Normal += normal;
                vertices[index2].Normal += normal;
                vertices[index3].Normal += normal;
            }
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].Normal.Normalize();

            // The loop names are swapped relative to the other methods, but NormalMap[y, x] reads
            // vertex y + x * width, so it uses the same [x, z] layout as heightData.
            for (int x = 0; x < terrainLength; x++)
                for (int y = 0; y < terrainWidth; y++)
                    NormalMap[y, x] = vertices[y + x * terrainWidth].Normal;
            return vertices;
        }





        /// <summary>
        /// Uploads the finished arrays into write-only GPU buffers with 32-bit indices; the vertex
        /// declaration comes from VertexElements, so it must match the struct layout.
        /// </summary>
        void CopyToTerrainBuffers(VertexMultitextured[] vertices,
                         int[] indices)
        {
            terrainVertexBuffer = new VertexBuffer(Game1.graphics.GraphicsDevice,
                         new VertexDeclaration(VertexMultitextured.VertexElements), vertices.Length,
                         BufferUsage.WriteOnly);
            terrainVertexBuffer.SetData(vertices);
            terrainIndexBuffer = new IndexBuffer(Game1.graphics.GraphicsDevice,
                         IndexElementSize.ThirtyTwoBits, indices.Length,
                         BufferUsage.WriteOnly);
            terrainIndexBuffer.SetData(indices);
        }


        /// <summary>
        /// 14 floats per vertex: position and normal take 3 each, and the texture coordinate and
        /// blend weights take 4 each. The byte offsets 0, 12, 24 and 40 in VertexElements follow
        /// the field order, and the blend weights reach the shader as the second texture
        /// coordinate.
        /// </summary>
        public struct VertexMultitextured
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Vector4 TextureCoordinate;
            public Vector4 TexWeights;

            public static int SizeInBytes = 14 * 4;
            public static VertexElement[] VertexElements = new VertexElement[]
      {
				new VertexElement(0, VertexElementFormat.Vector3,
							VertexElementUsage.Position, 0),
				new VertexElement(sizeof(float) * 3,
							VertexElementFormat.Vector3,
								VertexElementUsage.Normal, 0),
				new VertexElement(sizeof(float) * 6,
							VertexElementFormat.Vector4,
								VertexElementUsage.TextureCoordinate, 0),
				new VertexElement(sizeof(float) * 10,
							VertexElementFormat.Vector4,
								VertexElementUsage.TextureCoordinate, 1)
       };
        }
    }
}
