using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// Plays a custom avatar animation: the keyframes are in time order, and each bone takes the
    /// last keyframe at or before CurrentPosition (identity where it has none).
    /// </summary>
    public class CustomAvatarAnimationPlayer
    {
        #region Fields
        /// <summary>
        /// Where the animation is; the bones follow at the next Update.
        /// </summary>
        public TimeSpan CurrentPosition;

        /// <summary>
        /// The 71 bones' transforms at CurrentPosition.
        /// </summary>
        public Matrix[] BoneTransforms = new Matrix[AvatarRenderer.BoneCount];

        TimeSpan Length;
        List<Keyframe> Keyframes;
        #endregion

        /// <summary>
        /// Makes a player for the animation; Length must be above zero.
        /// </summary>
        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            Length = length;
            Keyframes = keyframes;
            Update(TimeSpan.Zero, true);
        }

        /// <summary>
        /// Moves the position by time (back when negative), wrapping when looping and stopping at
        /// the ends otherwise, then sets the bones.
        /// </summary>
        public void Update(TimeSpan time, bool loop)
        {
            long ticks = CurrentPosition.Ticks + time.Ticks;
            if (loop)
                ticks = (ticks % Length.Ticks + Length.Ticks) % Length.Ticks;
            else
                ticks = Math.Clamp(ticks, 0, Length.Ticks);
            CurrentPosition = new TimeSpan(ticks);

            // Built aside and swapped in whole, since players copy the bones on another thread.
            Matrix[] bones = new Matrix[BoneTransforms.Length];
            for (int bone = 0; bone < bones.Length; bone++)
                bones[bone] = Matrix.Identity;
            foreach (Keyframe keyframe in Keyframes)
            {
                if (keyframe.Time > CurrentPosition)
                    break;
                bones[keyframe.Bone] = keyframe.Transform;
            }
            BoneTransforms = bones;
        }
    }
}
