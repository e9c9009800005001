/*
 * Rebuilds a CustomAvatarAnimationData from a content stream by reading its fields in the order
 * they were written. Keyframes are appended in stream order, so the time order the player relies
 * on comes from the writer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// Reads a CustomAvatarAnimationData: Name, Length ticks, keyframe count, then each
    /// keyframe's Bone, Time ticks and Transform.
    /// </summary>
    public class CustomAvatarAnimationReader : ContentTypeReader<CustomAvatarAnimationData>
    {
        protected override CustomAvatarAnimationData Read(ContentReader input, CustomAvatarAnimationData existingInstance)
        {
            CustomAvatarAnimationData data = new CustomAvatarAnimationData();
            data.Name = input.ReadString();
            data.Length = new TimeSpan(input.ReadInt64());
            int count = input.ReadInt32();
            data.Keyframes = new List<Keyframe>(count);
            // C# evaluates arguments left to right, so each keyframe's bone index, time ticks and
            // matrix are read in that stream order.
            for (int i = 0; i < count; i++)
                data.Keyframes.Add(new Keyframe(input.ReadInt32(), new TimeSpan(input.ReadInt64()), input.ReadMatrix()));
            return data;
        }
    }
}
