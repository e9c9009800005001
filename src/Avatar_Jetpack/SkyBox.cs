/*
 * Draws an environment cube around the camera with a custom effect and keeps its fog in step with
 * GlobalShaderFog. LoadContent must run first: it loads the model, a cloned effect and a cube
 * texture chosen by map type, and starts with fog off. UpdateShader copies the current global fog
 * state into the effect. Draw places the cube at the camera each frame and draws it with that
 * effect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Avatar_Jetpack
{
    public class SkyBox
    {
        private Model skyboxMesh;

        public Vector3 myPosition= new Vector3(0,-20,0);
        public Quaternion myRotation = Quaternion.Identity;
        public Vector3 myScale = new Vector3(55,55,55);

        public AvatarCamera Cam;
        public TextureCube environ;
        Effect shader;

        public SkyBox()
        {
        }

        public void LoadContent(ContentManager Content,int MapType)
        {
            skyboxMesh = Content.Load<Model>("SkyBox/skyboxModel");
         
            // Clone gives this skybox its own Effect, so parameters set here don't change the
            // instance the ContentManager caches for other loads of the same asset.
            shader = Content.Load<Effect>("SkyBox/skybox").Clone();
            // Map type 3 selects one cube texture; every other value falls back to the other.
            if (MapType == 3)
            {
                environ = Content.Load<TextureCube>("SkyBox/SpaceSphere1");
            }
            else
            {
                environ = Content.Load<TextureCube>("SkyBox/RocketSky");
            }
            shader.Parameters["surfaceTexture"].SetValue(environ);

            shader.Parameters["fog"].SetValue(false);
            shader.Parameters["fogColor"].SetValue(Color.White.ToVector4());
            shader.Parameters["fogNear"].SetValue(GlobalShaderFog.FogNear);
            shader.Parameters["fogFar"].SetValue(GlobalShaderFog.FogFar);
            shader.Parameters["fogAltitudeScale"].SetValue(GlobalShaderFog.FogAltitudeScale);
            shader.Parameters["fogThinning"].SetValue(GlobalShaderFog.FogThining);
        }
        public void UpdateShader()
        {
            shader.Parameters["surfaceTexture"].SetValue(environ);
            shader.Parameters["fog"].SetValue(GlobalShaderFog.FogOn);
            shader.Parameters["fogColor"].SetValue(GlobalShaderFog.FogColor.ToVector4());
            shader.Parameters["fogNear"].SetValue(GlobalShaderFog.FogNear);
            shader.Parameters["fogFar"].SetValue(GlobalShaderFog.FogFar);
            shader.Parameters["fogAltitudeScale"].SetValue(GlobalShaderFog.FogAltitudeScale);
            shader.Parameters["fogThinning"].SetValue(GlobalShaderFog.FogThining);
        }

        public void Draw(GameTime gameTime, AvatarCamera Cam)
        {
            
            // Translating by the camera position plus myPosition keeps the cube centred on the
            // viewer, 20 units lower, so it never gets closer as the camera moves.
            Matrix World = Matrix.CreateScale(myScale)*
                Matrix.CreateFromQuaternion(myRotation) *
                Matrix.CreateTranslation(Cam.Position+myPosition);
           
            shader.Parameters["World"].SetValue(World);
            shader.Parameters["View"].SetValue(Cam.View);
            shader.Parameters["Projection"].SetValue(Cam.SkyProjection);
            shader.Parameters["EyePosition"].SetValue(Cam.Position);

            for (int i = 0; i < shader.CurrentTechnique.Passes.Count; i++)
            {
                for (int m = 0; m < skyboxMesh.Meshes.Count; m++)
                {
                    ModelMesh mesh = skyboxMesh.Meshes[m];
                    for (int j = 0; j < mesh.MeshParts.Count; j++)
                        mesh.MeshParts[j].Effect = shader;

                    mesh.Draw();
                }
            }
        }

    }
}
