using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using VolumetricCloudsSample.VolumetricClouds;

namespace Avatar_Jetpack
{
    /// <summary>
    /// A layer of eight clouds over the map, each particle drawn as a camera-facing quad cut from
    /// a 4×4 sheet of cloud sprites.
    /// </summary>
    public class CloudSystemManager
    {
        List<Cloud> Clouds = new List<Cloud>();
        BasicEffect effect;
        VertexPositionColorTexture[] Vertices;

        /// <summary>
        /// The city (map type 2) has its clouds higher, above the buildings.
        /// </summary>
        public CloudSystemManager(ContentManager Content, int mapType)
        {
            effect = new BasicEffect(Game1.graphics.GraphicsDevice);
            effect.TextureEnabled = true;
            effect.VertexColorEnabled = true;
            effect.Texture = Content.Load<Texture2D>("Clouds/CloudSprites");

            float Height = (mapType == 2) ? 220 : 160;
            int count = 0;
            for (int i = 0; i < 8; i++)
            {
                // The centres form a 4 × 2 grid: x = 32, 96, 160, 224 and z = 64, 192.
                Vector3 Center = new Vector3(32 + (i % 4) * 64, Height, 64 + (i / 4) * 128);
                // Each box is 40 × 12 × 24 around its centre.
                Cloud cloud = new Cloud(40, new BoundingBox(Center - new Vector3(20, 6, 12), Center + new Vector3(20, 6, 12)), 0, 1, 2, 3);
                cloud.LoadContent();
                Clouds.Add(cloud);
                count += cloud.partCount;
            }
            // Each particle takes six vertices. Draw relies on m_sprites never holding more
            // particles than partCount reported after LoadContent.
            Vertices = new VertexPositionColorTexture[count * 6];
        }

        public void Draw(GameTime gameTime, AvatarCamera Camera)
        {
            // With no scale in the view, its first two columns are the camera's right and up axes
            // in world space.
            Vector3 Right = new Vector3(Camera.View.M11, Camera.View.M21, Camera.View.M31);
            Vector3 Up = new Vector3(Camera.View.M12, Camera.View.M22, Camera.View.M32);
            int v = 0;
            foreach (Cloud cloud in Clouds)
            {
                foreach (ParticleVertex p in cloud.m_sprites)
                {
                    // Data.X stores the sprite index over 100, and the +0.5 rounds it. For
                    // example, 0.07 gives sprite 7 at uv (0.75, 0.25).
                    int sprite = (int)(p.Data.X * 100 + 0.5f);
                    Vector2 uv = new Vector2(sprite % 4, sprite / 4) * 0.25f;
                    // Data.Y and Data.Z are the quad's width and height, halved to offset from the
                    // centre.
                    Vector3 r = Right * p.Data.Y * 0.5f;
                    Vector3 u = Up * p.Data.Z * 0.5f;
                    Color color = p.Color * p.Data.W;
                    VertexPositionColorTexture a = new VertexPositionColorTexture(p.Position - r + u, color, uv);
                    VertexPositionColorTexture b = new VertexPositionColorTexture(p.Position + r + u, color, uv + new Vector2(0.25f, 0));
                    VertexPositionColorTexture c = new VertexPositionColorTexture(p.Position + r - u, color, uv + new Vector2(0.25f, 0.25f));
                    VertexPositionColorTexture d = new VertexPositionColorTexture(p.Position - r - u, color, uv + new Vector2(0, 0.25f));
                    // The two triangles are a-b-c and a-c-d. Winding doesn't matter because
                    // culling is off.
                    Vertices[v++] = a; Vertices[v++] = b; Vertices[v++] = c;
                    Vertices[v++] = a; Vertices[v++] = c; Vertices[v++] = d;
                }
            }

            GraphicsDevice device = Game1.graphics.GraphicsDevice;
            device.BlendState = BlendState.AlphaBlend;
            // Clouds are hidden behind terrain but write no depth, so overlapping transparent
            // quads still blend.
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.RasterizerState = RasterizerState.CullNone;
            effect.View = Camera.View;
            effect.Projection = Camera.Projection;
            effect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives(PrimitiveType.TriangleList, Vertices, 0, v / 3);
            // This restores the states later draws expect. The rasterizer stays at CullNone.
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
        }
    }
}
