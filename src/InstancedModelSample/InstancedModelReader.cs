/*
 * Rebuilds only the mesh arrays. The returned model has no GPU buffers until its Initialize is
 * called with a device. existingInstance is ignored, and each read makes a new model.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace InstancedModelSample
{
    /// <summary>
    /// Reads an InstancedModel: vertex count, the VertexPositionNormalTexture vertices, index
    /// count, then the indices.
    /// </summary>
    public class InstancedModelReader : ContentTypeReader<InstancedModel>
    {
        protected override InstancedModel Read(ContentReader input, InstancedModel existingInstance)
        {
            InstancedModel model = new InstancedModel();
            model.Vertices = new VertexPositionNormalTexture[input.ReadInt32()];
            for (int i = 0; i < model.Vertices.Length; i++)
                model.Vertices[i] = new VertexPositionNormalTexture(input.ReadVector3(), input.ReadVector3(), input.ReadVector2());
            model.Indices = new int[input.ReadInt32()];
            for (int i = 0; i < model.Indices.Length; i++)
                model.Indices[i] = input.ReadInt32();
            return model;
        }
    }
}
