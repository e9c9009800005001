using System;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// One bone's transform at one time of a custom avatar animation.
    /// </summary>
    public class Keyframe
    {
        #region Fields
        /// <summary>
        /// The bone's index.
        /// </summary>
        public int Bone;

        /// <summary>
        /// When in the animation.
        /// </summary>
        public TimeSpan Time;

        /// <summary>
        /// The bone's transform.
        /// </summary>
        public Matrix Transform;
        #endregion

        /// <summary>
        /// Makes the keyframe.
        /// </summary>
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }
    }
}
