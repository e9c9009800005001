using System;
using System.Collections.Generic;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// A custom avatar animation as loaded from content.
    /// </summary>
    public class CustomAvatarAnimationData
    {
        #region Fields
        /// <summary>
        /// The animation's name.
        /// </summary>
        public string Name;

        /// <summary>
        /// How long the animation runs.
        /// </summary>
        public TimeSpan Length;

        /// <summary>
        /// The bone keyframes, in time order.
        /// </summary>
        public List<Keyframe> Keyframes;
        #endregion
    }
}
