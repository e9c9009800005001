using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    /// <summary>
    /// Draws lava as one large textured quad with the Lava4Effects shader. Its world matrix comes
    /// from TalbelioPRO and is raised by LavaHeight.
    /// </summary>
    public class LavaOcean : Ocean_and_Sky.BaseOcean
    {
        #region Fields
        //Ocean
        private AvatarCamera ReflectionCam = new AvatarCamera();
        private PosRoScale WaterPRO = new PosRoScale(new Vector3(128, -5.525f, 128), new Vector3((float)Math.PI, -(float)Math.PI / 2, 0), 1);
        private PosRoScale BigWaterPRO = new PosRoScale(new Vector3(108.1f, -8.18f, 136.3f), new Vector3((float)Math.PI, -(float)Math.PI / 2, 0), 3);
        private PosRoScale TalbelioPRO = new PosRoScale(new Vector3(-612, 3, -200), new Vector3(0, 0, 0), 1);

        //Temporary
        public List<Vector2> DrawPoints = new List<Vector2>();

        RenderTarget2D reflectionRenderTarget;
        RenderTarget2D refractionRenderTraget;
        Texture2D refractionMap;
        Texture2D LavaTexture;

        float time = 0;
        float waterHeight = 0;

        //To store the clip plane and create it only once
        Plane refractionPlane;
        Plane refractionPlan2;

        Matrix waterMatrix = Matrix.Identity;

        bool reflectionsDone = false;

        Texture2D ReflectionMap;

        VertexBuffer waterVertexBuffer;
        VertexDeclaration waterVertexDeclaration;

        Texture2D waterBumpMap;
        #endregion

#pragma warning disable 0169 
        /// <summary>
        /// Static, so it is shared by every LavaOcean. Each Draw adds it to the Y translation, so
        /// changing it moves the lava without reloading.
        /// </summary>
        public static float LavaHeight = 0f;
        Vector3 lightDirection = new Vector3(0.1f, -0.1f, -0.1f);

        #region XNA Override Methods
        public override void LoadContent(ContentManager Content)
        {
            waterBumpMap = Content.Load<Texture2D>("Ocean/waterbump");

            WaterEffect = Content.Load<Effect>("Ocean/Lava4Effects");
            LavaTexture = Content.Load<Texture2D>("Ocean/lava");

            waterMatrix = Matrix.Identity;

            // The translation of an identity matrix, so this is 0. It must be set before
            // SetUpWaterVertices, which builds the quad at this height.
            waterHeight = waterMatrix.Translation.Y;

            SetUpWaterVertices();
            waterVertexDeclaration = VertexPositionTexture.VertexDeclaration;
            refractionRenderTraget = new RenderTarget2D(Game1.graphics.GraphicsDevice,
                Game1.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
                Game1.graphics.GraphicsDevice.PresentationParameters.BackBufferHeight, false,
                SurfaceFormat.Color, DepthFormat.Depth24);

            reflectionRenderTarget = new RenderTarget2D(Game1.graphics.GraphicsDevice,
                Game1.graphics.GraphicsDevice.PresentationParameters.BackBufferWidth,
                Game1.graphics.GraphicsDevice.PresentationParameters.BackBufferHeight, false,
                SurfaceFormat.Color, DepthFormat.Depth24);

            ReflectionCam = new AvatarCamera();
            ReflectionCam.Initilize(Game1.graphics.GraphicsDevice);

            //Update PRS
            waterMatrix = Matrix.CreateScale(TalbelioPRO.Scale) *
                                              Matrix.CreateRotationX(TalbelioPRO.Rotation.X) *
                                              Matrix.CreateRotationY(TalbelioPRO.Rotation.Y) *
                                              Matrix.CreateRotationZ(TalbelioPRO.Rotation.Z) *
                                              Matrix.CreateTranslation(TalbelioPRO.Position);

            // Runs last because it reads the loaded bump map, lava texture and the waterMatrix
            // built just above.
            SetUpWater();
        }

        public void Predraw(GameTime gameTime, AvatarCamera Camera)
        {
        }

        public override void Draw(GameTime gameTime, AvatarCamera Camera)
        {
            // Tenths of a second: 2.5 s of game time gives 25, and the shader receives half of
            // that, 12.5.
            time = (float)gameTime.TotalGameTime.TotalMilliseconds / 100.0f;

            //Update PRS
            waterMatrix = Matrix.CreateScale(TalbelioPRO.Scale) *
                                              Matrix.CreateRotationX(TalbelioPRO.Rotation.X) *
                                              Matrix.CreateRotationY(TalbelioPRO.Rotation.Y) *
                                              Matrix.CreateRotationZ(TalbelioPRO.Rotation.Z) *
                                              Matrix.CreateTranslation(TalbelioPRO.Position + new Vector3(0,LavaHeight,0));

            // Set every frame so LavaHeight changes show. With scale 1 and zero rotation the quad
            // just moves to (-612, 3 + LavaHeight, -200).
            WaterEffect.Parameters["xWorld"].SetValue(waterMatrix);

            DrawWater(time, Camera, ReflectionCam);
        }

        public override void Update(AvatarCamera Cam)
        {
            // This reflection camera's frustum is what DrawWater passes as xReflectionFrustrum.
            ReflectionCam.UpdateReflection(Cam.Position, Cam.AvatarPos);
        }
        #endregion

        #region Draw methods 
        //Draw methods
        private void DrawRefractionMap(GameTime gameTime, ref AvatarCamera Cam)
        {
            // The first plane keeps y at or below waterHeight + 3. The flipped second plane keeps
            // y at or above waterHeight - 1. XNA 4.0 has no device clip planes, so neither is applied.
            refractionPlane = CreatePlane(waterHeight + 3, new Vector3(0, -1, 0), false, Cam);
            refractionPlan2 = CreatePlane(waterHeight - 1, new Vector3(0, -1, 0), true, Cam);

            Game1.graphics.GraphicsDevice.SetRenderTarget(refractionRenderTraget);
            Game1.graphics.GraphicsDevice.Clear(ClearOptions.Target |
                                                ClearOptions.DepthBuffer, new Color(0.067f, 0.194f, 0.213f), 1.0f, 0);
            // Max keeps, per channel, the larger of the terrain colour and the cleared colour.
            Game1.graphics.GraphicsDevice.BlendState = new BlendState { ColorBlendFunction = BlendFunction.Max, AlphaBlendFunction = BlendFunction.Max };
            MainGame.ActiveMap.GameTerrain.Draw(Cam);
            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;

            Game1.graphics.GraphicsDevice.SetRenderTarget(null);
            // Read only after the target is detached from the device.
            refractionMap = refractionRenderTraget;
        }

        private void DrawReflectionMap(GameTime gameTime, ref AvatarCamera Cam)
        {
            //Same for reflection map
            Plane reflectionPlane = CreatePlane(waterHeight - 0.5f, new Vector3(0, -1, 0), true, Cam);
            // A flipped plane at waterHeight - 0.5 would keep what lies at or above that height; XNA
            // 4.0 has no device clip planes to apply it. Only the sky is drawn into this map.

            //Set the foll and reflection map as render targets
            //We set the texture 2d as the render target in order to modify it later
            //The depth variable is set for the depth effect it gives
            Game1.graphics.GraphicsDevice.SetRenderTarget(reflectionRenderTarget);

            //We can call clear when we want to
            Game1.graphics.GraphicsDevice.Clear(ClearOptions.Target |
                                                ClearOptions.DepthBuffer, Color.White, 1.0f, 0);

            MainGame.ActiveMap.GameSky.Draw(gameTime, Cam);
            Game1.graphics.GraphicsDevice.BlendState = BlendState.Opaque;

            Game1.graphics.GraphicsDevice.SetRenderTarget(null);
            ReflectionMap = reflectionRenderTarget;
        }

        /// <summary>
        /// 300 for menus and 200 in play. Until this is called, the 500 set in SetUpWater applies.
        /// </summary>
        public void SetFog(bool Menu)
        {
            if (Menu)
            {
                WaterEffect.Parameters["FogDistance"].SetValue(300);
            }
            else
            {
                WaterEffect.Parameters["FogDistance"].SetValue(200);
            }
        }

        //Technical methods
        //Does Plane Math to remove certain pixels that are outside the range of vision by the camera
        private Plane CreatePlane(float height, Vector3 planeNormalDirection, bool clipSide, AvatarCamera Camera)
        {
            // Normalised so that height is a distance along the normal.
            planeNormalDirection.Normalize();

            Vector4 planeCoeffs = new Vector4(planeNormalDirection, height);
            // Negating all four coefficients keeps the other side of the same plane. For example,
            // (0,-1,0,4) keeps y ≤ 4, and the negated plane keeps y ≥ 4.
            if (clipSide) planeCoeffs *= -1;

            // The device tests clip planes in clip space, so the plane is moved there by the
            // inverse-transpose of the camera's combined matrix.
            Matrix worldViewProjection = Matrix.Invert(Camera.Frustum.Matrix);
            worldViewProjection = Matrix.Transpose(worldViewProjection);
            planeCoeffs = Vector4.Transform(planeCoeffs, worldViewProjection);
            Plane finalPlane = new Plane(planeCoeffs);

            return finalPlane;
        }

        //We create the vertex buffer for the plane
        private void SetUpWaterVertices()
        {
            // The quad covers 2048 × 2048 units on X and Z from the origin, as two triangles of
            // three vertices.
            int terrainWidth = 2048;
            int terrainHeight = 2048;

            VertexPositionTexture[] waterVertices = new VertexPositionTexture[6];

            waterVertices[0] = new VertexPositionTexture(new Vector3(0, waterHeight, 0), new Vector2(0, 1));
            waterVertices[2] = new VertexPositionTexture(new Vector3(0, waterHeight, terrainHeight), new Vector2(0, 0));
            waterVertices[1] = new VertexPositionTexture(new Vector3(terrainWidth, waterHeight, terrainHeight), new Vector2(1, 0));
            waterVertices[3] = new VertexPositionTexture(new Vector3(0, waterHeight, 0), new Vector2(0, 1));
            waterVertices[5] = new VertexPositionTexture(new Vector3(terrainWidth, waterHeight, terrainHeight), new Vector2(1, 0));
            waterVertices[4] = new VertexPositionTexture(new Vector3(terrainWidth, waterHeight, 0), new Vector2(1, 1));

            // 6 vertices × 20 bytes each = 120 bytes.
            waterVertexBuffer = new VertexBuffer(Game1.graphics.GraphicsDevice, typeof(VertexPositionTexture), waterVertices.Length, BufferUsage.WriteOnly);

            waterVertexBuffer.SetData(waterVertices);
        }

        //We set the parameters and start the shader
        private void SetUpWater()
        {
            //Set the effect properties
            WaterEffect.CurrentTechnique = WaterEffect.Techniques["Water"];
            WaterEffect.Parameters["xWaterBumpMap"].SetValue(waterBumpMap);
            WaterEffect.Parameters["xWaveLength"].SetValue(0.05f);
            WaterEffect.Parameters["xWaveHeight"].SetValue(1f);
            WaterEffect.Parameters["xWindForce"].SetValue(0.0005f);
            WaterEffect.Parameters["xWindDirection"].SetValue(Vector3.Forward);
            WaterEffect.Parameters["xLightDirection"].SetValue(new Vector3(0f, -2f, 2f));
            WaterEffect.Parameters["FogDistance"].SetValue(500);
            WaterEffect.Parameters["xWorld"].SetValue(waterMatrix);
            // xReflectionMap receives the lava colour texture.
            WaterEffect.Parameters["xReflectionMap"].SetValue(LavaTexture);
        }

        //Draw the water with the effect
        private void DrawWater(float time, AvatarCamera cam, AvatarCamera ReflectCam)
        {
            // Alpha blending stays enabled after this method returns, so later draws inherit it.
            Game1.graphics.GraphicsDevice.BlendState = BlendState.AlphaBlend;

            WaterEffect.Parameters["xFrustrum"].SetValue(cam.Frustum.Matrix);
            WaterEffect.Parameters["xReflectionFrustrum"].SetValue(ReflectCam.Frustum.Matrix);
            WaterEffect.Parameters["xCamPos"].SetValue(cam.Position);
            WaterEffect.Parameters["xTime"].SetValue(time * 0.5f);

            foreach (EffectPass pass in WaterEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                //set up to draw quad
                Game1.graphics.GraphicsDevice.SetVertexBuffer(waterVertexBuffer);
                // The buffer holds 6 vertices, which gives 2 triangles.
                Game1.graphics.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, waterVertexBuffer.VertexCount / 3);
            }
        }
        #endregion

        public void DrawTerrain(AvatarCamera cam)
        {
          
        }
    }
}
