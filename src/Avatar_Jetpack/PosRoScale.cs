using Microsoft.Xna.Framework;

namespace Avatar_Jetpack
{
    /// <summary>
    /// A position, a rotation (Euler angles in radians) and a uniform scale.
    /// </summary>
    public class PosRoScale
    {
        public Vector3 Position;
        public Vector3 Rotation;
        public float Scale;

        public PosRoScale(Vector3 position, Vector3 rotation, float scale)
        {
            Position = position;
            Rotation = rotation;
            Scale = scale;
        }
    }
}
