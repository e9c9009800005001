// Stands in for the Xbox avatar part of Microsoft.Xna.Framework.GamerServices that MonoGame lacks:
// the renderer draws nothing, and preset animations advance time over 71 identity bones.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The bones the game picks out by name; the value is the bone's index.
    /// </summary>
    public enum AvatarBone
    {
        HipLeft = 2,
        HipRight = 3,
        LegLeftUpper = 6,
        LegRightUpper = 7
    }

    /// <summary>
    /// The preset animations the game plays.
    /// </summary>
    public enum AvatarAnimationPreset { Clap, Celebrate, MaleAngry }

    /// <summary>
    /// A face to draw; there is none here.
    /// </summary>
    public struct AvatarExpression
    {
    }

    /// <summary>
    /// The look of an avatar.
    /// </summary>
    public class AvatarDescription
    {
        /// <summary>
        /// The look as bytes, as sent to other gamers; empty here.
        /// </summary>
        public byte[] Description = new byte[0];

        public AvatarDescription()
        {
        }

        /// <summary>
        /// The avatar whose bytes another gamer sent.
        /// </summary>
        public AvatarDescription(byte[] data)
        {
            Description = data;
        }

        /// <summary>
        /// Returns a new avatar.
        /// </summary>
        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription();
        }
    }

    /// <summary>
    /// Draws nothing; holds the 71-bone skeleton, parents before children.
    /// </summary>
    public class AvatarRenderer
    {
        #region Skeleton
        /// <summary>
        /// The number of bones of every avatar.
        /// </summary>
        public const int BoneCount = 71;

        // Rows { parent, x, y, z }: the bone's parent and its offset from it. Rows 22 to 26 are the
        // five kinds of end bone (left and right fingers, face, left and right toes) that bones 22
        // to 70 take in turn.
        static readonly float[,] Skeleton =
        {
            { -1, 0, 0, 0 },        // 0 root, at the feet
            { 0, 0, .85f, 0 },      // 1 lower back
            { 1, .1f, 0, 0 },       // 2 left hip
            { 1, -.1f, 0, 0 },      // 3 right hip
            { 1, 0, .15f, 0 },      // 4 upper back
            { 4, 0, .2f, 0 },       // 5 chest
            { 2, 0, -.05f, 0 },     // 6 left upper leg
            { 3, 0, -.05f, 0 },     // 7 right upper leg
            { 5, 0, .2f, 0 },       // 8 neck
            { 5, .05f, .15f, 0 },   // 9 left collar
            { 5, -.05f, .15f, 0 },  // 10 right collar
            { 6, 0, -.4f, 0 },      // 11 left lower leg
            { 7, 0, -.4f, 0 },      // 12 right lower leg
            { 8, 0, .1f, 0 },       // 13 head
            { 9, .1f, 0, 0 },       // 14 left shoulder
            { 10, -.1f, 0, 0 },     // 15 right shoulder
            { 11, 0, -.4f, 0 },     // 16 left ankle
            { 12, 0, -.4f, 0 },     // 17 right ankle
            { 14, .25f, 0, 0 },     // 18 left elbow
            { 15, -.25f, 0, 0 },    // 19 right elbow
            { 19, -.25f, 0, 0 },    // 20 right wrist
            { 18, .25f, 0, 0 },     // 21 left wrist
            { 21, .05f, 0, 0 },     // left fingers
            { 20, -.05f, 0, 0 },    // right fingers
            { 13, 0, .05f, 0 },     // face
            { 16, 0, 0, .05f },     // left toes
            { 17, 0, 0, .05f },     // right toes
        };

        static readonly List<int> Parents = new List<int>();
        static readonly List<Matrix> Pose = new List<Matrix>();

        static AvatarRenderer()
        {
            for (int bone = 0; bone < BoneCount; bone++)
            {
                int row = bone < 22 ? bone : 22 + (bone - 22) % 5;
                Parents.Add((int)Skeleton[row, 0]);
                Pose.Add(Matrix.CreateTranslation(Skeleton[row, 1], Skeleton[row, 2], Skeleton[row, 3]));
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Each bone's place relative to its parent.
        /// </summary>
        public ReadOnlyCollection<Matrix> BindPose = Pose.AsReadOnly();

        /// <summary>
        /// Each bone's parent; -1 for the root.
        /// </summary>
        public ReadOnlyCollection<int> ParentBones = Parents.AsReadOnly();

        /// <summary>
        /// Where the avatar stands.
        /// </summary>
        public Matrix World = Matrix.Identity;

        /// <summary>
        /// The camera's view.
        /// </summary>
        public Matrix View = Matrix.Identity;

        /// <summary>
        /// The camera's projection.
        /// </summary>
        public Matrix Projection = Matrix.Identity;

        /// <summary>
        /// The avatar is ready to draw; always.
        /// </summary>
        public bool IsLoaded = true;
        #endregion

        /// <summary>
        /// Makes a renderer for the avatar.
        /// </summary>
        public AvatarRenderer(AvatarDescription description, bool useLoadingEffect = true)
        {
        }

        /// <summary>
        /// Draws nothing.
        /// </summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }
    }

    /// <summary>
    /// A preset animation: time moves over 71 identity bones.
    /// </summary>
    public class AvatarAnimation
    {
        #region Fields
        /// <summary>
        /// How long the animation runs.
        /// </summary>
        public TimeSpan Length = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Where the animation is.
        /// </summary>
        public TimeSpan CurrentPosition;

        /// <summary>
        /// Each bone's transform; identity.
        /// </summary>
        public ReadOnlyCollection<Matrix> BoneTransforms = Enumerable.Repeat(Matrix.Identity, AvatarRenderer.BoneCount).ToList().AsReadOnly();
        #endregion

        /// <summary>
        /// Makes the preset animation.
        /// </summary>
        public AvatarAnimation(AvatarAnimationPreset preset)
        {
        }

        /// <summary>
        /// Moves the position by elapsed, wrapping when looping and stopping at the ends otherwise.
        /// </summary>
        public void Update(TimeSpan elapsed, bool loop)
        {
            long ticks = CurrentPosition.Ticks + elapsed.Ticks;
            if (loop)
                ticks = (ticks % Length.Ticks + Length.Ticks) % Length.Ticks;
            else
                ticks = Math.Clamp(ticks, 0, Length.Ticks);
            CurrentPosition = new TimeSpan(ticks);
        }
    }
}
