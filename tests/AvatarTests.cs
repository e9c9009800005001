/*
 * Checks avatar animation at two levels. AvatarAnimationTests drives a CustomAvatarAnimationPlayer
 * directly with a one-second, three-keyframe clip and traces its position and bones step by step.
 * AvatarTests runs a practice match on the shared GameHost: Invoke runs code on the game thread,
 * and WaitFor and Frame advance whole frames. It checks the falling player's drawn bones and the
 * private jetpack and bazooka matrices. Start and Leave bracket the match in try/finally, so the
 * shared host is never left inside a match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Avatar_Jetpack;
using AvatarHotDog;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework;
using Xunit;

namespace Avatar_Jetpack.Tests
{
    /// <summary>
    /// CustomAvatarAnimationPlayer plays forward and back, wraps when looping, and sets the bones
    /// from the keyframes at CurrentPosition.
    /// </summary>
    public class AvatarAnimationTests
    {
        /// <summary>
        /// Three different rotations, so each bone assertion shows exactly which keyframe was
        /// applied.
        /// </summary>
        static readonly Matrix A = Matrix.CreateRotationX(.1f), B = Matrix.CreateRotationX(.2f), C = Matrix.CreateRotationZ(.3f);

        static CustomAvatarAnimationPlayer Player()
        {
            // One second: bone 3 is A from the start and B from half way; bone 7 is C from a quarter.
            List<Keyframe> keyframes = new List<Keyframe>
            {
                new Keyframe(3, TimeSpan.Zero, A),
                new Keyframe(7, TimeSpan.FromSeconds(.25), C),
                new Keyframe(3, TimeSpan.FromSeconds(.5), B),
            };
            return new CustomAvatarAnimationPlayer("Test", TimeSpan.FromSeconds(1), keyframes);
        }

        [Fact]
        public void PlaysForwardAndBackAndTheBonesFollowTheKeyframesAtThePosition()
        {
            CustomAvatarAnimationPlayer player = Player();

            // At 0.3 s, bone 3 has passed only its 0 s keyframe (A) and bone 7 its 0.25 s keyframe
            // (C); bone 4 has no keyframes and stays Identity.
            player.Update(TimeSpan.FromSeconds(.3), true);
            Assert.Equal(TimeSpan.FromSeconds(.3), player.CurrentPosition);
            Assert.Equal(A, player.BoneTransforms[3]);
            Assert.Equal(C, player.BoneTransforms[7]);
            Assert.Equal(Matrix.Identity, player.BoneTransforms[4]);

            // 0.3 + 0.3 = 0.6 s, past bone 3's 0.5 s keyframe, so it becomes B.
            player.Update(TimeSpan.FromSeconds(.3), true);
            Assert.Equal(B, player.BoneTransforms[3]);

            // A negative elapsed time plays backwards: 0.6 − 0.4 = 0.2 s, before bone 7's first
            // keyframe, so bone 7 is back to Identity rather than keeping C.
            player.Update(TimeSpan.FromSeconds(-.4), true);
            Assert.Equal(TimeSpan.FromSeconds(.2), player.CurrentPosition);
            Assert.Equal(A, player.BoneTransforms[3]);
            Assert.Equal(Matrix.Identity, player.BoneTransforms[7]);

            // Setting CurrentPosition moves the clip without touching the bones; the zero-length
            // Update then applies the keyframes at 0.75 s.
            player.CurrentPosition = TimeSpan.FromSeconds(.75);
            player.Update(TimeSpan.Zero, true);
            Assert.Equal(B, player.BoneTransforms[3]);
            Assert.Equal(C, player.BoneTransforms[7]);
        }

        [Fact]
        public void WrapsBothWaysWhenLoopingAndStopsAtTheEndsOtherwise()
        {
            CustomAvatarAnimationPlayer player = Player();

            // Looping wraps 1.1 s to 0.1 s, which is before 0.25 s, so bone 7 is Identity.
            player.Update(TimeSpan.FromSeconds(1.1), true);
            Assert.Equal(TimeSpan.FromSeconds(.1), player.CurrentPosition);
            Assert.Equal(Matrix.Identity, player.BoneTransforms[7]);

            // 0.1 − 0.3 = −0.2 s wraps backwards to 0.8 s, past 0.5 s, so bone 3 is B.
            player.Update(TimeSpan.FromSeconds(-.3), true);
            Assert.Equal(TimeSpan.FromSeconds(.8), player.CurrentPosition);
            Assert.Equal(B, player.BoneTransforms[3]);

            // Without looping, 0.8 + 0.5 = 1.3 s clamps to the 1 s duration, and 1 − 1.5 = −0.5 s
            // clamps to zero.
            player.Update(TimeSpan.FromSeconds(.5), false);
            Assert.Equal(TimeSpan.FromSeconds(1), player.CurrentPosition);
            player.Update(TimeSpan.FromSeconds(-1.5), false);
            Assert.Equal(TimeSpan.Zero, player.CurrentPosition);
            Assert.Equal(A, player.BoneTransforms[3]);
        }
    }

    /// <summary>
    /// In a practice match the local player's bones follow the animation of its state, and the
    /// jetpack and bazooka are placed from the bone hierarchy.
    /// </summary>
    [Collection("Game")]
    public class AvatarTests
    {
        /// <summary>
        /// Reaches the player's private matrix fields read further down.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        GameHost host;

        /// <summary>
        /// xUnit supplies the one GameHost fixture shared by every test in the "Game" collection.
        /// </summary>
        public AvatarTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void AFallingPlayersLegsFlyAndItsJetpackAndBazookaFollowTheBones()
        {
            PracticeMatch.Start(host);
            AvatarPlayer player = MainGame.ActiveGame.Players[0];
            try
            {
                host.Invoke(() =>
                {
                    // Position and DesiredPosition are set together high up, with a slight
                    // downward velocity; the test then allows up to 10 frames for the state to
                    // become Flying.
                    player.PRS.Position = player.DesiredPosition = new Vector3(128, 120, 128);
                    player.Velocity = new Vector3(0, -.1f, 0);
                });
                Assert.True(host.WaitFor(() => player.CurrentAnimation == AvatarPlayer.AimationState.Flying, 10));

                // The animations advance on the worker thread after the players copy them: wait
                // for it, then put Fly half way, where its placeholder keyframes tilt the bones.
                Matrix[] fly = null;
                host.Invoke(() =>
                {
                    using (ManualResetEventSlim done = new ManualResetEventSlim())
                    {
                        // The empty task's completion callback sets the event, and the game thread
                        // blocks until it does.
                        Game1.multiThreading.AddTask(() => { }, (task, error) => done.Set(), null);
                        done.Wait();
                    }
                    GlobalAvatarAnimations.Fly.CurrentPosition = TimeSpan.FromSeconds(.75);
                    GlobalAvatarAnimations.Fly.Update(TimeSpan.Zero, true);
                    // Clone takes a snapshot, so later updates of Fly cannot change the expected
                    // values.
                    fly = (Matrix[])GlobalAvatarAnimations.Fly.BoneTransforms.Clone();
                });
                Vector3 before = player.PRS.Position;
                host.Frame();

                List<int> legs = player.BottomBones;
                // Only the leg bones below 22 are checked, and in this exact order.
                Assert.Equal(new[] { 6, 11, 16, 7, 12, 17 }, legs.Where(bone => bone < 22));
                for (int bone = 0; bone < 71; bone++)
                {
                    // Each of the 71 bones must match: leg bones take the Fly snapshot, and every
                    // other bone takes Cry's current transform.
                    Assert.Equal(legs.Contains(bone) ? fly[bone] : GlobalAvatarAnimations.Cry.BoneTransforms[bone], player.BonesToDraw[bone]);
                }
                // Without this, an Identity leg bone would make the comparison above pass
                // trivially.
                Assert.NotEqual(Matrix.Identity, fly[legs[0]]);

                Assert.True(player.PRS.Position.Y < before.Y, "the player's update stopped");
                Matrix jetpack = (Matrix)typeof(AvatarPlayer).GetField("JetPackDrawMatrix", Private).GetValue(player);
                Matrix bazooka = (Matrix)typeof(AvatarPlayer).GetField("BazookaMatrix", Private).GetValue(player);
                // The jetpack must sit 1 to 3 units from the player and the bazooka 1 to 4, near
                // the body rather than at the origin.
                Assert.InRange(Vector3.Distance(jetpack.Translation, player.PRS.Position), 1, 3);
                Assert.InRange(Vector3.Distance(bazooka.Translation, player.PRS.Position), 1, 4);
            }
            finally
            {
                PracticeMatch.Leave(host);
            }
        }
    }
}
