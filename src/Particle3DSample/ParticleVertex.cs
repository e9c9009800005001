using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Particle3DSample
{
    /// <summary>
    /// Custom vertex format structure for describing particles to the
    /// graphics processor.
    /// </summary>
    struct ParticleVertex
    {
        // Stores the starting position of the particle.
        public Vector3 Position;

        // Stores the starting velocity of the particle.
        public Vector3 Velocity;

        // Four random values, used to make each particle look slightly different.
        public Color Random;

        // The time (in seconds) at which this particle was created.
        public float Time;

        // Which corner of the particle's quad this vertex is, each coordinate -1 or 1.
        public Vector2 Corner;

        // Describe the layout of this vertex structure.
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, VertexElementFormat.Vector3,
                                    VertexElementUsage.Position, 0),

            new VertexElement(sizeof(float) * 3, VertexElementFormat.Vector3,
                                    VertexElementUsage.Normal, 0),

            new VertexElement(sizeof(float) * 6, VertexElementFormat.Color,
                                    VertexElementUsage.Color, 0),

            new VertexElement(sizeof(float) * 7, VertexElementFormat.Single,
                                    VertexElementUsage.TextureCoordinate, 0),

            new VertexElement(sizeof(float) * 8, VertexElementFormat.Vector2,
                                    VertexElementUsage.TextureCoordinate, 1)
        };


        // Describe the size of this vertex structure.
        public const int SizeInBytes = sizeof(float) * 10;
    }
}
