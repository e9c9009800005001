using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace InstancedModelSample
{
    /// <summary>
    /// A mesh loaded from content and drawn once for each world matrix given to DrawInstances.
    /// </summary>
    public class InstancedModel
    {
        #region Fields
        /// <summary>
        /// The mesh as read from content; Initialize puts it into buffers.
        /// </summary>
        public VertexPositionNormalTexture[] Vertices;
        public int[] Indices;

        VertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;
        BasicEffect effect;
        #endregion

        /// <summary>
        /// Makes the buffers and the effect; call before DrawInstances.
        /// </summary>
        public void Initialize(GraphicsDevice device)
        {
            vertexBuffer = new VertexBuffer(device, typeof(VertexPositionNormalTexture), Vertices.Length, BufferUsage.WriteOnly);
            vertexBuffer.SetData(Vertices);
            indexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, Indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData(Indices);
            effect = new BasicEffect(device);
            effect.EnableDefaultLighting();
        }

        /// <summary>
        /// Draws the mesh once at each of the transforms.
        /// </summary>
        public void DrawInstances(Matrix[] instanceTransforms, Matrix view, Matrix projection)
        {
            GraphicsDevice device = effect.GraphicsDevice;
            device.SetVertexBuffer(vertexBuffer);
            device.Indices = indexBuffer;
            effect.View = view;
            effect.Projection = projection;
            foreach (Matrix world in instanceTransforms)
            {
                effect.World = world;
                effect.CurrentTechnique.Passes[0].Apply();
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, Indices.Length / 3);
            }
        }
    }
}
