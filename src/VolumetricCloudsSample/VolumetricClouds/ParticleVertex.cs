using Microsoft.Xna.Framework;

namespace VolumetricCloudsSample.VolumetricClouds
{
    /// <summary>
    /// One cloud particle: Data holds the sprite number/100 in X, the scale in Y and Z and the
    /// dissipation in W.
    /// </summary>
    public struct ParticleVertex
    {
        public Vector3 Position;
        public Color Color;
        public Vector4 Data;
    }
}
