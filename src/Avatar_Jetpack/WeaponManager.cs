/*
 * Runs rockets and vortexes for a match. The fire methods cast a ray from the shooter and take the
 * first target in list order whose widened sphere it crosses, then add a rocket that homes on that
 * index. Update moves and expires rockets, then resolves hits with balloons in practice mode,
 * wooshes, other rockets, terrain and map models, and finally handles player-to-player pushes and
 * punches and rocket hits on players. A hit only sets LifeTime to -1; the rocket is removed in the
 * first pass of the next Update. Players, balloons, particles, explosions and sound come from the
 * static MainGame and Game1 objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Avatar_Jetpack.Particles;
using Avatar_Jetpack.Modeling;
using Microsoft.Xna.Framework.GamerServices;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    public partial class WeaponManager
    {
        /// <summary>
        /// Live rockets; Update walks this in several passes each frame, and Reset replaces it with
        /// an empty list.
        /// </summary>
        public List<Rocket> Rockets = new List<Rocket>();
        List<Vortex> Vortexes = new List<Vortex>();
        private Random rand = new System.Random();
        public MysteryBoxManager MBoxManager;

        /// <summary>
        /// A fired rocket: it flies along Direction at Speed and, while TargetIndex names an
        /// existing player or balloon, steers toward it.
        /// </summary>
        public class Rocket
        {
            public ushort Damage = 0;
            /// <summary>
            /// Shooter's ID, copied into the EnemyHitMeIndex of any player this rocket hits.
            /// </summary>
            public short FirerIndex = 0;
            public float Speed = 0;
            public float TurnSpeed = 0;
            public Vector3 Position;
            public Vector3 Direction;
            private Vector3 DesiredDirection;
            /// <summary>
            /// Index into MainGame.ActiveGame.Players, or into the balloon list for a balloon
            /// hunter; -1 means no steering.
            /// </summary>
            private int TargetIndex;
            /// <summary>
            /// Counts down once per Update from 200; a negative value marks the rocket for removal,
            /// and collisions force it to -1.
            /// </summary>
            public int LifeTime;
            public Matrix World;
            public BoundingSphere Bounds;

            public bool BalloonHunter = false;
            
            /// <summary>
            /// Player-hunting rocket; Bounds is a sphere of radius 2, and World scales the model to
            /// a tenth and turns it to face -Direction.
            /// </summary>
            public Rocket(ref Vector3 Position, ref Vector3 Direction, int TargetIndex, short FirerIndex)
            {
                this.FirerIndex = FirerIndex;
                this.Position = Position;
                DesiredDirection = Direction;
                this.Direction = Direction;
                this.TargetIndex = TargetIndex;
                LifeTime = 200;
                Bounds = new BoundingSphere(Position, 2f);
                World = Matrix.CreateScale(0.1f) * Matrix.CreateWorld(Position, -Direction, Vector3.Up);
            }

            /// <summary>
            /// Balloon-hunting rocket; FirerIndex keeps its default of 0.
            /// </summary>
            public Rocket(ref Vector3 Position, ref Vector3 Direction, int TargetIndex)
            {
                BalloonHunter = true;
                this.Position = Position;
                DesiredDirection = Direction;
                this.Direction = Direction;
                this.TargetIndex = TargetIndex;
                LifeTime = 200;
                Bounds = new BoundingSphere(Position, 2f);
                World = Matrix.CreateScale(0.1f) * Matrix.CreateWorld(Position, -Direction, Vector3.Up);
            }


            /// <summary>
            /// Moves before steering, so a change of direction shows only from the next update on.
            /// </summary>
            public void Update()
            {
                LifeTime--;
                Position += Direction * Speed;

                if (!BalloonHunter)
                {
                    if (TargetIndex != -1)
                    {
                        // The range check covers a target list that has shrunk since firing; a
                        // stale index then leaves the rocket flying straight.
                        if (MainGame.ActiveGame.Players.Count > TargetIndex)
                        {
                            DesiredDirection = Vector3.Normalize(MainGame.ActiveGame.Players[TargetIndex].PRS.Position - Position);
                            // For unit vectors a distance below 1 means less than 60 degrees
                            // apart, so a target behind the rocket is not chased; inside that cone
                            // Lerp turns a TurnSpeed fraction of the way each update.
                            if (Vector3.Distance(Direction, DesiredDirection) < 1)
                                Direction = Vector3.Lerp(Direction, DesiredDirection, TurnSpeed);
                        }
                    }
                }
                else
                {
                    if (TargetIndex != -1)
                    {
                        if (MainGame.BalloonManager.Balloons.Count > TargetIndex)
                        {
                            DesiredDirection = Vector3.Normalize(MainGame.BalloonManager.Balloons[TargetIndex].Center - Position);
                            if (Vector3.Distance(Direction, DesiredDirection) < 1)
                                Direction = Vector3.Lerp(Direction, DesiredDirection, TurnSpeed);
                        }
                    }
                    
                }

                // Bounds and World follow the new position, so later collision checks and drawing
                // see this frame's move.
                Bounds.Center = Position;

                World = Matrix.CreateScale(0.1f) * Matrix.CreateWorld(Position, -Direction, Vector3.Up);
            }
        }

        /// <summary>
        /// A fixed point that spins a smoke emitter around itself on every update; Bounds is a
        /// sphere of radius 14.
        /// </summary>
        public class Vortex
        {
            public int LifeTime = 0;
            public Vector3 Position;
            public Vector3 EmitterPosition;
            public Vector3 EmitterVelocity;
            public float RotationY;
            public BoundingSphere Bounds;

            public Vortex(ref Vector3 Position)
            {
                LifeTime = 0;
                this.Position = Position;
                RotationY = 0;
                Bounds = new BoundingSphere(Position, 14f);
            }

            public void Update()
            {
                LifeTime++;
                // RotationY grows by 0.1 radians per update, putting the emitter on a circle of
                // radius 2 around Position, about 63 updates per turn.
                EmitterPosition = Position + Vector3.Transform(Vector3.Right, Matrix.CreateRotationY(MathHelper.WrapAngle(RotationY += 0.1f))) * 2f;
                EmitterVelocity = Vector3.Normalize(Vector3.Subtract(EmitterPosition, EmitterVelocity));

                MainGame.particleManager.AddVortexSmoke(ref EmitterPosition, ref EmitterVelocity);
            }
        }
        
        /// <summary>
        /// Scratch sphere shared by both fire methods; its centre and radius are rewritten for each
        /// candidate.
        /// </summary>
        BoundingSphere TargetBounds = new BoundingSphere(Vector3.Zero, 25f);
        Ray RocketRay;
        Vector3 TargetPos;

        /// <summary>
        /// Sets each effect's camera and lighting once, then draws the same mesh once per rocket
        /// with that rocket's World, so all rockets share one model; any drawing exception is
        /// swallowed.
        /// </summary>
        public void DrawRockets(AvatarCamera Camera)
        {
            try
            {
                foreach (ModelMesh mesh in GlobalModelLibrary.Rocket.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.View = Camera.View;
                        effect.Projection = Camera.Projection;
                        effect.EnableDefaultLighting();

                        for (int i = 0; i < Rockets.Count; i++)
                        {
                            effect.World = Rockets[i].World;
                            mesh.Draw();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public WeaponManager()
        {
            Reset();
        }

        /// <summary>
        /// Also empties the vortex list through LoadVortexes, so one call clears all weapon state.
        /// </summary>
        public void Reset()
        {
            Rockets = new List<Rocket>();
            MBoxManager = new MysteryBoxManager();
            LoadVortexes();
        }

        /// <summary>
        /// Clamp bounds for the widened target sphere used by both fire methods.
        /// </summary>
        private float MaxTargetRadius = 40f;
        private float MinTargetRadius = 5f;
        
        public void Update()
        {
            MBoxManager.Update();
            UpdateVortexes();

            // Expiry pass: a rocket marked -1 by last frame's collisions is decremented and moved
            // once more and leaves smoke before it is removed here.
            for (int i = 0; i < Rockets.Count; i++)
            {
                Rockets[i].Update();
                MainGame.particleManager.AddMissileSmoke(ref Rockets[i].Position);
                // The index steps back after a removal, so the rocket that moves into slot i is
                // updated in this frame too.
                if (Rockets[i].LifeTime < 0)
                    Rockets.RemoveAt(i--);
            }

            

            // Collision pass; a rocket marked dead here stays in the list until the next Update.
            for (int i = 0; i < Rockets.Count; i++)
            {
                //We have a few collision checks to make for the Balloons
                //In the Modemap for now there is only the Water and Walls
                //that need to be checked for.

                if (Game1.GameHelper.Practice)
                {
                    for (int j = 0; j < MainGame.BalloonManager.Balloons.Count; j++)
                    {
                        if (Rockets[i].Bounds.Intersects(MainGame.BalloonManager.Balloons[j]))
                        {
                            // Rockets whose FirerIndex is 69 pass through balloons.
                            if (Rockets[i].FirerIndex != 69)
                            {
                                // A balloon hit switches on the target balloon bot.
                                TargetBalloonManager.BotActive = true;
                                MainGame.BalloonManager.Damage += Rockets[i].Damage;
                                Vector3 NewVelocity = Vector3.Normalize(MainGame.BalloonManager.Balloons[j].Center - Rockets[i].Position);
                                // Damage builds up on the balloon manager, so each hit knocks the
                                // balloon harder. Example: direction (0.6, -0.8, 0) and Damage 10
                                // give (6, -8, 0); Y becomes 16, so (6, 16, 0) is added.
                                NewVelocity *= MainGame.BalloonManager.Damage;
                                NewVelocity.Y = Math.Abs(NewVelocity.Y * 2f);
                                MainGame.BalloonManager.Velocity += NewVelocity;
                                Game1.SpriteEffects.AddExplosion(Rockets[i].Position - Rockets[i].Direction);
                                Rockets[i].LifeTime = -1;
                            }
                        }
                    }
                }

                MainGame.ActiveMap.wooshManager.CheckCollsion(Rockets[i]);

                //Rocket to Rocket
                    for (int x = i; x < Rockets.Count; x++)
                    {
                        // x starts at i, so each pair is tested once; a hit marks both rockets and
                        // stops the search for more partners of rocket i.
                        if (x != i)
                        {
                            if (Rockets[i].Bounds.Intersects(Rockets[x].Bounds))
                            {
                                Game1.SpriteEffects.AddExplosion(Rockets[i].Position - Rockets[i].Direction);
                                Game1.SpriteEffects.AddExplosion(Rockets[x].Position - Rockets[i].Direction);
                                Rockets[x].LifeTime = -1;
                                Rockets[i].LifeTime = -1;
                                break;
                            }
                        }
                    }

                //Rocket to Water Collision
                if (Rockets[i].Position.Y < MainGame.ActiveMap.GameTerrain.GetAccurateHeight(ref Rockets[i].Position))
                {
                    // Dropping below the terrain height counts as a ground hit; under a height of
                    // 4 the rock explosion is used instead of the plain one.
                    if (Rockets[i].Position.Y < 4)
                    {
                        Game1.SpriteEffects.AddRockExplosion(Rockets[i].Position - Rockets[i].Direction);
                    }
                    else
                    {
                        Game1.SpriteEffects.AddExplosion(Rockets[i].Position - Rockets[i].Direction);
                    }
                    Rockets[i].LifeTime = -1;
                }

                //Rocket to Wall Collision
                if (Rockets[i].LifeTime < 195)
                {
                    // Tested only once LifeTime is below 195, so map models are ignored for the
                    // first five updates after firing.
                    if (MainGame.ActiveMap.modelManager.CheckCollision(ref Rockets[i].Bounds))
                    {
                        Game1.SpriteEffects.AddExplosion(Rockets[i].Position - Rockets[i].Direction);
                        Rockets[i].LifeTime = -1;
                    }
                }
            }

            
            // Every ordered pair of players is visited, so each of two overlapping players in turn
            // pushes itself away from the other.
            for (int p = 0; p < MainGame.ActiveGame.Players.Count; p++)
            {

                    for (int i = 0; i < MainGame.ActiveGame.Players.Count; i++)
                    {
                        if (p != i)
                        {
                            if (MainGame.ActiveGame.Players[p].Bounds.Intersects(MainGame.ActiveGame.Players[i].Bounds))
                            {
                                Vector3 pushvector = MainGame.ActiveGame.Players[p].PRS.Position - MainGame.ActiveGame.Players[i].PRS.Position;
                                // If both positions coincide, normalizing the zero vector yields
                                // NaN, the length test below fails, and neither push nor punch
                                // applies.
                                pushvector.Normalize();

                                if (pushvector.Length() > 0)
                                {
                                    // Only the punch state of the attacker p is checked; the state
                                    // of the victim i does not matter.
                                    if (MainGame.ActiveGame.Players[p].CurrentAnimation == AvatarPlayer.AimationState.Punch)
                                    {
                                        
                                        // Amount this person is facing the victim:
                                        if (Vector3.Distance(MainGame.ActiveGame.Players[p].Direction, pushvector) < 1f)
                                        {
                                            Game1.SpriteEffects.AddExplosion(MainGame.ActiveGame.Players[p].PRS.Position);

                                            MainGame.ActiveGame.Players[i].EnemyHitMeIndex = (short)MainGame.ActiveGame.Players[p].ID;

                                            // Each punch adds 5 damage, capped at 90.
                                            MainGame.ActiveGame.Players[i].Damage += 5;
                                            if (MainGame.ActiveGame.Players[i].Damage > 90)
                                                MainGame.ActiveGame.Players[i].Damage = 90;

                                            // Amount of force is determined by the punchee's Damage:
                                            Vector3 Force = Vector3.Normalize(MainGame.ActiveGame.Players[i].DesiredPosition - MainGame.ActiveGame.Players[p].DesiredPosition);
                                            // Knockback grows with the victim's damage. Example:
                                            // unit force (0.8, 0.6, 0) and Damage 40 give (32, 24,
                                            // 0); Y doubles to 48, and half of that, (16, 24, 0),
                                            // is added to Velocity.
                                            Force *= MainGame.ActiveGame.Players[i].Damage;
                                            Force.Y = Math.Abs(Force.Y * 2);
                                            MainGame.ActiveGame.Players[i].Velocity += Force / 2;
                                        }
                                    }

                                    // Moves p a fifth of a unit away from i on every update they
                                    // overlap, whether or not a punch landed.
                                    MainGame.ActiveGame.Players[p].DesiredPosition += pushvector / 5f;
                                }
                            }
                        }
                    }

                    // Any result but Disjoint counts, so partial overlap is enough and full
                    // containment is not needed.
                    for (int i = 0; i < Rockets.Count; i++)
                    {
                        // Check to see if *this* avatar is near this *rocket*:
                        if (MainGame.ActiveGame.Players[p].Bounds.Contains(Rockets[i].Bounds) != ContainmentType.Disjoint)
                        {
                            // LifeTime drops to 199 in the update that first moves the rocket, so
                            // a rocket can hit a player only from its second update on.
                            if (Rockets[i].LifeTime < 199)
                            {
                                Game1.SpriteEffects.AddExplosion(Rockets[i].Position - Rockets[i].Direction);

                                // Get hurt:
                                MainGame.ActiveGame.Players[p].EnemyHitMeIndex = Rockets[i].FirerIndex;
                                MainGame.ActiveGame.Players[p].Damage += Rockets[i].Damage;

                                

                                if (p == 0)
                                {
                                    MainGame.GotHit();
                                }

                                if (MainGame.ActiveGame.Players[p].Damage > 90)
                                    MainGame.ActiveGame.Players[p].Damage = 90;

                                // Same knockback as a punch: the direction from rocket to player,
                                // scaled by the player's capped damage, with Y made upward and
                                // doubled, then halved.
                                Vector3 NewVelocity = Vector3.Normalize(MainGame.ActiveGame.Players[p].DesiredPosition - Rockets[i].Position);
                                NewVelocity *= MainGame.ActiveGame.Players[p].Damage;
                                NewVelocity.Y = Math.Abs(NewVelocity.Y * 2);
                                MainGame.ActiveGame.Players[p].Velocity += NewVelocity / 2;

                                // And detonate.
                                Rockets[i].LifeTime = -1;
                            }
                        }
                    }
            }
        }

        public void Draw(AvatarCamera Camera)
        {
            DrawRockets(Camera);        
        }

        /// <summary>
        /// Picks the first balloon in list order, not the nearest, whose widened sphere the firing
        /// ray crosses; if none qualifies the rocket gets index -1, which Rocket.Update treats as
        /// no target.
        /// </summary>
        public void FireRocketAtBalloon(ref Vector3 Pos, ref Vector3 Dir)
        {
            int indexoftarget = -1;

            Game1.soundManager.RocketFire();
            RocketRay = new Ray(Pos, Dir);

            for (int i = 0; i < MainGame.BalloonManager.Balloons.Count; i++)
            {

                // A balloon centred exactly on the firing point is skipped.
                if (MainGame.BalloonManager.Balloons[i].Center != Pos)
                {
                    TargetBounds.Center = MainGame.BalloonManager.Balloons[i].Center;
                    // The radius is the distance minus 5, clamped to 5..40: a distance of 8 gives
                    // 5, 30 gives 25 and 100 gives 40, so a distant target is easier to lock.
                    TargetBounds.Radius = Math.Max(MinTargetRadius, Math.Min((Vector3.Distance(Pos, MainGame.BalloonManager.Balloons[i].Center) - MinTargetRadius), MaxTargetRadius));
                    if (RocketRay.Intersects(TargetBounds).HasValue)
                    {
                        indexoftarget = i;
                        break;
                    }
                }
            }

            Rockets.Add(new MonoRocket(ref Pos, ref Dir, indexoftarget));
        }

        /// <summary>
        /// Sum of absolute component differences; (1, 0, 0) against (0, 1, 0) gives 2.
        /// </summary>
        private float DifferenceBetweenDirection(ref Vector3 Dir1, ref Vector3 Dir2)
        {
            return Math.Abs(Dir1.X - Dir2.X) + Math.Abs(Dir1.Y - Dir2.Y) + Math.Abs(Dir1.Z - Dir2.Z);
        }

        public void FireTriRocket(ref Vector3 Pos, ref Vector3 Dir, short fireindex)
        {
        }

        /// <summary>
        /// Same lock-on rule as for balloons, but it skips players still spawning and the player
        /// whose ID equals fireindex, so the shooter cannot lock onto itself.
        /// </summary>
        public void FireMonoRocket(ref Vector3 Pos, ref Vector3 Dir, short fireindex)
        {
            int indexoftarget = -1;

            Game1.soundManager.RocketFire();
            RocketRay = new Ray(Pos, Dir);

            for (int i = 0; i < MainGame.ActiveGame.Players.Count; i++)
            {
                if (MainGame.ActiveGame.Players[i].Spawning == false)
                {
                    TargetPos = MainGame.ActiveGame.Players[i].PRS.Position;

                    if (fireindex != MainGame.ActiveGame.Players[i].ID)
                    {
                        TargetBounds.Center = TargetPos;
                        TargetBounds.Radius = Math.Max(MinTargetRadius, Math.Min((Vector3.Distance(Pos, TargetPos) - MinTargetRadius), MaxTargetRadius));
                        if (RocketRay.Intersects(TargetBounds).HasValue)
                        {
                            indexoftarget = i;
                            break;
                        }
                    }
                }
            }

            Rockets.Add(new MonoRocket(ref Pos, ref Dir, indexoftarget, fireindex));
        }

        /// <summary>
        /// Empties the list; no vortex exists again until AddVortex is called.
        /// </summary>
        public void LoadVortexes()
        {
            Vortexes.Clear();
        }

        public void AddVortex(ref Vector3 Position)
        {
            Vortexes.Add(new Vortex(ref Position));
        }

        public void UpdateVortexes()
        {
            for (int i = 0; i < Vortexes.Count; i++)
                Vortexes[i].Update();
        }
    }
}
