/*
 * Builds one static set of avatar animations and advances them by a fixed frame step. Load fills
 * the static fields from presets and from custom keyframe assets, so it must run before Update,
 * which would otherwise call Update on null fields. Several backward or mirrored moves reuse a
 * forward asset and are stepped with a negated time, and Fly advances at half the step of the
 * others.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using CustomAvatarAnimation;
namespace Avatar_Jetpack
{
    public class GlobalAvatarAnimations
    {
        public static AvatarAnimation Celebrate;
        public static AvatarAnimation Cry;
        public static CustomAvatarAnimationPlayer RunningForward;
        public static CustomAvatarAnimationPlayer WalkingForward;
        public static CustomAvatarAnimationPlayer RunningBackward;
        public static CustomAvatarAnimationPlayer WalkingBackward;
        public static CustomAvatarAnimationPlayer StrafeLeft;
        public static CustomAvatarAnimationPlayer StrafeRight;
        public static CustomAvatarAnimationPlayer Fly;
        public static CustomAvatarAnimationPlayer Jump;
        public static AvatarAnimation Stand;
        /// <summary>
        /// TicksPerSecond is 10,000,000, so after integer division Time is 166,666 ticks (about
        /// 16.7 ms, one frame at 60 per second) and HalfTime is 83,333 ticks.
        /// </summary>
        TimeSpan HalfTime = new TimeSpan(TimeSpan.TicksPerSecond / 60 / 2);
        TimeSpan Time = new TimeSpan(TimeSpan.TicksPerSecond / 60);

        public void Load(ContentManager Content)
        {
            Cry = new AvatarAnimation(AvatarAnimationPreset.Clap);
            // Cry holds the Clap preset and starts a third of the way into its length; Update in
            // this class does not advance it.
            Cry.CurrentPosition = new TimeSpan(Cry.Length.Ticks / 3);
            
            Celebrate = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
            Stand = new AvatarAnimation(AvatarAnimationPreset.MaleAngry);

            CustomAvatarAnimationData temp;

            temp = Content.Load<CustomAvatarAnimationData>(@"CustomAnimations/Run");
            RunningForward = new CustomAvatarAnimationPlayer(temp.Name, temp.Length, temp.Keyframes);

            temp = Content.Load<CustomAvatarAnimationData>(@"CustomAnimations/Jump");
            Jump = new CustomAvatarAnimationPlayer(temp.Name, temp.Length, temp.Keyframes);

            temp = Content.Load<CustomAvatarAnimationData>(@"CustomAnimations/Swim Freestyle");
            Fly = new CustomAvatarAnimationPlayer(temp.Name, temp.Length, temp.Keyframes);
            
            // Backward running uses the same Run asset as RunningForward, built into a separate
            // player object; Update steps it with -Time instead of Time.
            temp = Content.Load<CustomAvatarAnimationData>(@"CustomAnimations/Run");
            RunningBackward = new CustomAvatarAnimationPlayer(temp.Name, temp.Length, temp.Keyframes);
            
            temp = Content.Load<CustomAvatarAnimationData>(@"CustomAnimations/Walk");
            WalkingForward = new CustomAvatarAnimationPlayer(temp.Name, temp.Length, temp.Keyframes);
            
            temp = Content.Load<CustomAvatarAnimationData>(@"CustomAnimations/Walk");
            WalkingBackward = new CustomAvatarAnimationPlayer(temp.Name, temp.Length, temp.Keyframes);

            temp = Content.Load<CustomAvatarAnimationData>(@"CustomAnimations/Strafe Left");
            StrafeLeft = new CustomAvatarAnimationPlayer(temp.Name, temp.Length, temp.Keyframes);
            // StrafeRight is also built from the Strafe Left asset; Update gives it -Time against
            // StrafeLeft's +Time.
            temp = Content.Load<CustomAvatarAnimationData>(@"CustomAnimations/Strafe Left");
            StrafeRight = new CustomAvatarAnimationPlayer(temp.Name, temp.Length, temp.Keyframes);
        }


        public void Update()
        {
            // The XNA AvatarAnimation objects are passed true for looping, so they wrap around at
            // their end.
            Celebrate.Update(Time, true);
            Stand.Update(Time, true);

            RunningForward.Update(Time, true);
            RunningBackward.Update(-Time, true);

            WalkingForward.Update(Time, true);
            Jump.Update(Time, true);
            
            WalkingBackward.Update(-Time, true);

            StrafeLeft.Update((Time), true);
            StrafeRight.Update(-(Time), true);
            // Fly gets HalfTime, so it moves at half the rate of the other players.
            Fly.Update(HalfTime, true);

        }
    }
}
