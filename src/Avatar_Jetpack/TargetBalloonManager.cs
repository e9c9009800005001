/*
 * Runs one avatar-shaped target bot whose hit volume is the single sphere kept in Balloons.
 * ResetBalloons picks a random start point clear of the active map's collision and aims the first
 * waypoint near the player. Each Update runs UpdateAI (steering toward waypoints and possibly
 * firing rockets), poses the skeleton with the upper body from one animation and the legs from
 * another, and attaches a jetpack to a bone. It then removes the sphere when the player touches it
 * or it leaves world bounds, counting the latter as a kill, and respawns the bot once the list is
 * empty. It reads shared state from MainGame throughout, so Players[0], the active map and the
 * managers must exist before ResetBalloons or Update run.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Avatar_Jetpack
{
    public class TargetBalloonManager
    {
        /// <summary>
        /// World-space matrix per bone, rebuilt by BonesToWorldSpace each frame the avatar is
        /// loaded; entry 5 anchors the jetpack.
        /// </summary>
        List<Matrix> BonesTransformedToWorldSpace = new List<Matrix>();
        /// <summary>
        /// Local bone transforms passed to the renderer; Update overwrites every entry each frame.
        /// </summary>
        public List<Matrix> BonesToDraw = new List<Matrix>();
        /// <summary>
        /// Holds at most one sphere of radius 2, kept on the bot's position by UpdateAI; emptied by
        /// contact or leaving bounds.
        /// </summary>
        public List<BoundingSphere> Balloons;
        public TrackerBox box;
        Random rand = new Random();

        /// <summary>
        /// The bot's world position, moved by Velocity each AI step and copied into Balloons[0].
        /// </summary>
        Vector3 RandoPos;
        AvatarRenderer Rando;
        Vector3 Direction = new Vector3();
        Vector3 LookingDirection = new Vector3();
        /// <summary>
        /// Frames left before the bot may fire again; set to 60–109 after each shot.
        /// </summary>
        int FireCount = 0;
        public Vector3 Velocity = Vector3.Zero;
        public List<int> TopBones = new List<int>();
        public List<int> BottomBones = new List<int>();

        Matrix JetPackDrawMatrix = Matrix.Identity;
        Matrix JetPackMatrix = Matrix.Identity;
        Vector3 JetPackOffset = new Vector3(0.0036f, -0.023f, -0.219f);
        float JetPackScale = .0165f;
        float JetPackRotation = MathHelper.Pi / 2.0f;
        Vector3 JetPackSmokePosition = Vector3.Zero;

        public ushort Damage = 0;

        /// <summary>
        /// Static, so one setting covers every instance; the practice menu sets it false, which
        /// disables firing.
        /// </summary>
        public static bool BotActive = false;
        /// <summary>
        /// Set to 400 on each reset and decremented only on frames where the fire cooldown has
        /// expired and BotActive is true, giving a grace period before the first shot.
        /// </summary>
        public static int DontFireUntil0Count = 0;
        /// <summary>
        /// Magnitude of the velocity the bot eases toward while chasing a waypoint.
        /// </summary>
        private float Speed = .4f;
        private enum AIState {FreeRoam = 0, Attack, Run}
        AIState State = AIState.Attack;
        Vector3 TargetPos;

        /// <summary>
        /// Consecutive frames the bot has hit map geometry; reset on any frame without a collision.
        /// </summary>
        private int collisionCount = 0;

        /// <summary>
        /// GetRandoOffset divides random values in [-5000, 5000) by OffsetFactor, so each aim
        /// offset component lies in [-0.05, 0.05).
        /// </summary>
        private int OffsetRange = 5000;
        private float OffsetFactor = 100000.0f;

        Matrix World = Matrix.CreateScale(.1f);

        public TargetBalloonManager()
        {
            Rando = new AvatarRenderer(AvatarDescription.CreateRandom());
            Balloons = new List<BoundingSphere>();
            box = new TrackerBox(GlobalModelLibrary.TrackerBox, GlobalModelLibrary.TrackerArrow);

            // BonesToWorldSpace indexes these lists up to AvatarRenderer.BoneCount, so they
            // must hold at least that many entries.
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                BonesTransformedToWorldSpace.Add(Matrix.Identity);
                BonesToDraw.Add(Matrix.Identity);
                // TopBones lists every bone, so the upper-body animation is copied to all bones
                // first and the leg bones are then overwritten.
                TopBones.Add(i);
            }
            //Add lower bodies bones
            BottomBones = (FindInfluencedBones(AvatarBone.HipLeft, Rando.ParentBones));
            BottomBones.AddRange(FindInfluencedBones(AvatarBone.HipRight, Rando.ParentBones));

            // Row-vector order: scale, turn a quarter turn about Y, then offset; Update multiplies
            // by a bone's world matrix so the pack follows that bone.
            JetPackMatrix = Matrix.CreateScale(JetPackScale) * Matrix.CreateRotationY(JetPackRotation) * Matrix.CreateTranslation(JetPackOffset);
        }

        public void ResetBalloons(int ResetCount)
        {
            Vector3 Target = Vector3.Zero;
            Damage = 0;
            int x = 0;

            Velocity = Vector3.Zero;
            // Restarts the grace period before the respawned bot can fire.
            DontFireUntil0Count = 400;

            // On map 2, heights are absolute (100–179 at first); each candidate is tested with a
            // radius-10 sphere against the city models, up to 10 retries, and the last candidate
            // is kept even if it still collides.
            if (MainGame.ActiveMapNumber == 2)
            {

                Target = new Vector3(rand.Next(50, 200), 0, rand.Next(50, 200));
                Target.Y = rand.Next(100, 180);
                Balloons = new List<BoundingSphere>();
                Balloons.Add(new BoundingSphere(Target, 2));
                BoundingSphere CheckSphere = new BoundingSphere(Balloons[0].Center, 10);

                while (x < 10 && MainGame.cityMap.modelManager.CheckCollision(ref CheckSphere))
                {
                    x++;
                    Target = new Vector3(rand.Next(50, 200), 0, rand.Next(50, 200));
                    // Retries on this map use a lower band of 50–119.
                    Target.Y = rand.Next(50, 120);
                    Balloons = new List<BoundingSphere>();
                    Balloons.Add(new BoundingSphere(Target, 2));
                    CheckSphere = new BoundingSphere(Balloons[0].Center, 10);
                }
            }
            else if (MainGame.ActiveMapNumber == 3)
            {

                // Map 3 places the bot without any collision test.
                Target = new Vector3(rand.Next(50, 200), 0, rand.Next(50, 200));
                Target.Y = rand.Next(100, 180);
                Balloons = new List<BoundingSphere>();
                Balloons.Add(new BoundingSphere(Target, 2));
            }
            else
            {
                Target = new Vector3(rand.Next(50, 200), 0, rand.Next(50, 200));
                // Other maps set height relative to the terrain, 10–59 above ground, and retry
                // against the tree fort and mountain base with a radius-20 sphere.
                Target.Y = MainGame.ActiveMap.GameTerrain.GetAccurateHeight(ref Target) + rand.Next(10, 60);
                Balloons = new List<BoundingSphere>();
                Balloons.Add(new BoundingSphere(Target, 2));
                BoundingSphere CheckSphere = new BoundingSphere(Balloons[0].Center, 20);

                while (x < 10 && (WorldModelManager.treeFort.cManager.CheckCollision(ref CheckSphere) || WorldModelManager.moutainBase.UpdateCollision(ref CheckSphere)))
                {
                    x++;
                    Target = new Vector3(rand.Next(50, 200), 0, rand.Next(50, 200));
                    Target.Y = MainGame.ActiveMap.GameTerrain.GetAccurateHeight(ref Target) + rand.Next(15, 60);
                    Balloons = new List<BoundingSphere>();
                    Balloons.Add(new BoundingSphere(Target, 2));
                    CheckSphere = new BoundingSphere(Balloons[0].Center, 20);
                }
            }

            RandoPos = Target;
            Rando.World = Matrix.CreateScale(2) * Matrix.CreateTranslation(Target);
            // The first waypoint is aimed at the player's desired position, so Players[0] must
            // already exist.
            FindNewTargetPos(ref MainGame.ActiveGame.Players[0].DesiredPosition, 0);

        }

        public void Update(ref Vector3 PlayerPos)
        {
            // The bot freezes while the game is paused or the player is out.
            if (!MainGame.ActiveGame.paused && !MainGame.ActiveGame.Players[0].GameOver)
            {
                UpdateAI(ref PlayerPos);
            }

            // A disconnected controller or an open Guide pauses the game from here.
            if (!Game1.GameHelper.GS.IsConnected || Guide.IsVisible)
            {
                MainGame.ActiveGame.paused = true;
            }

            int x = 0;
            for (; x < TopBones.Count; x++)
            {
                BonesToDraw[TopBones[x]] = GlobalAvatarAnimations.Cry.BoneTransforms[TopBones[x]];
            }
            for (x = 0; x < BottomBones.Count; x++)
            {
                BonesToDraw[BottomBones[x]] = GlobalAvatarAnimations.Fly.BoneTransforms[BottomBones[x]];
            }

            // Until the avatar is loaded the world matrices keep their previous values, identity
            // at first.
            if (Rando.IsLoaded)
            {
                BonesToWorldSpace(Rando, BonesToDraw, BonesTransformedToWorldSpace);
            }

            // The jetpack rides the bone at index 5, and its smoke starts half a unit below the
            // pack.
            JetPackDrawMatrix = JetPackMatrix * BonesTransformedToWorldSpace[5];
            JetPackSmokePosition = JetPackDrawMatrix.Translation;
            JetPackSmokePosition.Y -= .5f;

            box.Update(ref RandoPos, MainGame.ActiveGame.Players[0].Camera);

            // Touching the sphere removes it, and the empty list triggers a respawn below in the
            // same frame.
            for (x = 0; x < Balloons.Count; x++)
            {
                if (MainGame.ActiveGame.Players[0].Bounds.Intersects(Balloons[x]))
                {
                    Balloons.RemoveAt(x);
                }
            }

            for (x = 0; x < Balloons.Count; x++)
            {
                Vector3 Position = Balloons[x].Center;
                // Leaving any world bound counts as a kill for Players[0], with a message and kill
                // icon.
                if (Position.X > AvatarHotDog.AvatarPlayer.MaxWorld.X || Position.X < AvatarHotDog.AvatarPlayer.MinWorld.X
                    || Position.Z > AvatarHotDog.AvatarPlayer.MaxWorld.Z || Position.Z < AvatarHotDog.AvatarPlayer.MinWorld.Z
                    || Position.Y > AvatarHotDog.AvatarPlayer.MaxWorld.Y || Position.Y < AvatarHotDog.AvatarPlayer.MinWorld.Y)
                {
                    MainGame.ActiveGame.Players[0].Kills++;
                    MainGame.networkManager.AddMessage(MainGame.ActiveGame.Players[0].GamerTag + " Pwned RoboBoiseBot", Color.White);
                    MainGame.networkManager.ActivateIcon(NetworkManager.IconType.kill);//Icon is activated
                    Balloons.RemoveAt(x);
                }
            }

            // An empty list respawns the bot; otherwise jetpack smoke is emitted straight down.
            if (Balloons.Count < 1)
            {
                ResetBalloons(0);
            }

            else
            {
                Vector3 FireDirection = new Vector3(0, -10, 0);
                MainGame.particleManager.AddJetPackSmoke(ref JetPackSmokePosition, ref FireDirection);
            }
        }

        public void UpdateAI(ref Vector3 PlayerPos)
        {
            float X = 0.0f;
            float Z = 0.0f;
            float Y = 0.0f;
            State = AIState.Attack;

            float PlayerDistance = Vector3.Distance(RandoPos, PlayerPos);
            Vector3.Subtract(ref PlayerPos, ref RandoPos, out LookingDirection);
            LookingDirection.Normalize();

            switch (State)
            {
                case AIState.FreeRoam:

                    break;
                case AIState.Attack:
                    // Within 5 units of its waypoint, the bot picks a new one around the player.
                    if (Vector3.Distance(RandoPos, TargetPos) < 5)
                    {
                        FindNewTargetPos(ref PlayerPos, 0);
                    }
                    Vector3 Direction;
                    Vector3.Subtract(ref TargetPos, ref RandoPos, out Direction);
                    Direction.Normalize();
                    this.Direction = Direction;
                    Vector3 Goto = this.Direction * Speed;
                    // Each step moves velocity 5% toward the goal, so from rest the first step's
                    // speed is 0.02 rather than 0.4.
                    Velocity = Vector3.Lerp(Velocity, Goto, .05f);

                    // The post-decrement lets FireCount drop below zero first; a shot also needs
                    // the grace count expired, the player within 150 units and not spawning.
                    if (FireCount-- < 0 && BotActive)
                    {
                        if (DontFireUntil0Count-- < 0)
                        {
                            if (PlayerDistance < 150 && !MainGame.ActiveGame.Players[0].Spawning)
                            {
                                FireCount = rand.Next(50) + 60;
                                // A small random offset spreads shots around the exact line to the
                                // player.
                                Vector3 AimDirection = LookingDirection + GetRandoOffset();
                                MainGame.weaponManager.FireMonoRocket(ref RandoPos, ref AimDirection, 69);
                            }
                        }
                    }
                    break;
                case AIState.Run:

                    break;
            }

            // Yaw that turns the avatar to face the player; X and Z stay 0, so only this rotation
            // applies.
            Y = -(float)Math.Atan2(LookingDirection.X, -LookingDirection.Z);

            RandoPos += Velocity;

            // On collision the bot is nudged up 0.1 per frame; on the 41st straight colliding
            // frame it picks a waypoint around its own position.
            if (MainGame.ActiveMap.CheckBalloonCollision(ref RandoPos, ref Velocity))
            {
                collisionCount++;
                RandoPos.Y += .1f;
                if (collisionCount > 40)
                {
                    FindNewTargetPos(ref RandoPos, 0);
                    collisionCount = 0;
                }
            }
            else collisionCount = 0;
            if (Balloons.Count > 0)
            {
                // Keeps the hit sphere on the bot after it moves.
                Balloons[0] = new BoundingSphere(RandoPos, 2);
            }
            Rando.World = Matrix.CreateScale(2) * Matrix.CreateRotationX(X) * Matrix.CreateRotationZ(Z) * Matrix.CreateRotationY(Y) * Matrix.CreateTranslation(RandoPos);
        }

        private Vector3 GetRandoOffset()
        {
            return new Vector3(rand.Next(-OffsetRange, OffsetRange) / OffsetFactor, rand.Next(-OffsetRange, OffsetRange) / OffsetFactor, rand.Next(-OffsetRange, OffsetRange) / OffsetFactor);
        }

        private void FindNewTargetPos(ref Vector3 PlayerPosition, int Counter)
        {
            // The candidate waypoint is 25 units from the given position in a random direction.
            TargetPos = PlayerPosition + GetRandomDirection() * 25;
            Boolean ResetPos = false;
            if (MainGame.ActiveMap.GameTerrain.GetAccurateHeight(ref TargetPos) > TargetPos.Y)
            {
                ResetPos = true;
            }
            // The collision test uses a sphere at the new waypoint, of the bot's radius, or of
            // radius 1 when there is no bot.
            BoundingSphere CheckSphere = new BoundingSphere(TargetPos, 1);
            if (Balloons.Count > 0)
                CheckSphere = new BoundingSphere(TargetPos, Balloons[0].Radius);
            Vector3 Zero = Vector3.Zero;
            if (MainGame.ActiveMap.CheckBalloonCollision(ref CheckSphere.Center, ref Zero))
            {
                ResetPos = true;
            }
            // A rejected point (below terrain or colliding) is retried up to five more times, then
            // the waypoint falls back to the given position itself.
            if (ResetPos && Counter < 5)
            {
                Counter++;
                FindNewTargetPos(ref PlayerPosition, Counter);
            }
            else if (ResetPos) TargetPos = PlayerPosition;
        }

        private Vector3 GetRandomDirection()
        {
            Vector3 Direction = new Vector3();
            // Each component is in [-1, 0.999] before normalising to unit length.
            Direction.X = rand.Next(-1000, 1000) / 1000.0f;
            Direction.Y = rand.Next(-1000, 1000) / 1000.0f;
            Direction.Z = rand.Next(-1000, 1000) / 1000.0f;
            Direction.Normalize();
            return Direction;
        }

        public void Draw(AvatarCamera Camera)
        {
            Rando.View = Camera.View;
            Rando.Projection = Camera.Projection;
            // Draws the avatar with this frame's bone pose, then the jetpack with the same camera.
            Rando.Draw(BonesToDraw, new AvatarExpression());
            DrawJetPack(Camera);
        }

        public void DrawJetPack(AvatarCamera Camera)
        {
            foreach (ModelMesh mesh in GlobalModelLibrary.JetPack.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // Effect settings are written every draw, so the pack always uses the latest
                    // camera and bone matrix.
                    effect.EnableDefaultLighting();
                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                    effect.World = JetPackDrawMatrix;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Each bone's world matrix is local pose × bind pose × parent world, with root bones using
        /// the renderer's World. This gives current-frame parents only when every parent's index is
        /// below its child's, as the loop order needs.
        /// </summary>
        private static void BonesToWorldSpace(AvatarRenderer renderer, List<Matrix> localTransforms, List<Matrix> boneToUpdate)
        {

            IList<Matrix> bindPose = renderer.BindPose;
            IList<Matrix> finalPose = localTransforms;
            IList<int> parentBones = renderer.ParentBones;
            // Instance all bones.
            for (int bone = 0; bone < AvatarRenderer.BoneCount; bone++)
            {
                // Look up our parent bone transform.
                Matrix parentTransform = (parentBones[bone] == -1) ? renderer.World : boneToUpdate[parentBones[bone]];

                boneToUpdate[bone] = Matrix.Multiply(Matrix.Multiply(finalPose[bone], bindPose[bone]), parentTransform);
            }
        }

        /// <summary>
        /// Starts from the given bone and scans forward, adding any bone whose parent is already
        /// listed; one pass finds every descendant only when children follow their parents.
        /// </summary>
        private List<int> FindInfluencedBones(AvatarBone avatarBone, System.Collections.ObjectModel.ReadOnlyCollection<int> parentBones)
        {
            List<int> ret = new List<int>();
            ret.Add((int)avatarBone);
            for (int i = ret[0] + 1; i < parentBones.Count; i++)
            {
                if (ret.Contains(parentBones[i]))
                    ret.Add(i);
            }
            return ret;
        }
    }
}
