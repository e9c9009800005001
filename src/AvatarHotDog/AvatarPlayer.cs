/*
 * Simulates, animates and draws one avatar in a jetpack arena match, either driven by a local
 * gamepad or mirrored from a network gamer. For a local player, Update reads the pad through
 * UpdateInput, moves the camera, and then UpdateMovement handles terrain, leaning, death and
 * respawn, jumping, the jetpack and finally UpdateWeapons. A remote player instead runs
 * UpdateRemoteStuff, which moves toward a DesiredPosition using the received Velocity and replays
 * any FireWeapon code. Every Update also copies animation poses into BonesToDraw and converts them
 * to world space, so Update must run before Draw3D, which attaches the jetpack and bazooka to
 * those bones. UpdateTime counts the match clock, flags every player in MainGame.ActiveGame as
 * GameOver at zero, and UpdateGameOver ranks and resets the players.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;


using Avatar_Jetpack;

namespace AvatarHotDog
{
    /// <summary>
    /// Most state is public fields that other game systems read and write directly, for example
    /// network code filling Velocity, JetPackOn, FireWeapon and JustDied on remote instances.
    /// </summary>
    public class AvatarPlayer
    {
        #region Jetpack Fuel
        /// <summary>
        /// Shared by every player; fuel refills to this value on the ground, and UpdateJetpackColor
        /// divides by it to tint the jetpack nose.
        /// </summary>
        public static int JetpackMaxFuel = 1200;
        #endregion

        #region Game World Border
        /// <summary>
        /// Arena box checked against DesiredPosition in UpdateMovement; leaving it counts as a
        /// death. MinWorld.Y is static and is overwritten each movement update with the active
        /// map's MinY.
        /// </summary>
        public static Vector3 MinWorld = new Vector3(-128, 2, -128);
        public static Vector3 MaxWorld = new Vector3(384, 380, 384);
        /// <summary>
        /// Screen-pixel positions for the 2D overlays; GameOverOffset is the per-line step of the
        /// ranking list and DrawGameOver rewrites it on every call.
        /// </summary>
        static Vector2 GameOverPos = new Vector2(300, 180);
        static Vector2 GameOverOffset = new Vector2(0, 70);
        static Vector2 DamagePos = new Vector2(148, 522);
        static Vector2 TimerPos = new Vector2(1017, 127);

        static Vector2 SongPos = new Vector2(950, 450);
        #endregion

        #region Animation State
        /// <summary>
        /// Update has a bone-copy case for each state except Punch, so in Punch the previous pose
        /// stays in BonesToDraw.
        /// </summary>
        public enum AimationState { RunForward, RunBackward, WalkForward, WalkBackward, StrafeLeft, StrafeRight, Flying, Jump, Standing, Punch, Celebrate }
        public AimationState CurrentAnimation = AimationState.Flying;
        #endregion

        #region Models
        public AvatarRenderer Renderer;
        public AvatarDescription Discription;//model to draw
        public PlayerIndex playerIndex;

        /// <summary>
        /// GS is this frame's pad state and LGS the previous one; CheckInput compares the two to
        /// detect a press edge.
        /// </summary>
        public GamePadState GS;//our entire game pad state
        public GamePadState LGS;
        public AvatarCamera Camera;

        /// <summary>
        /// LoadAvatar fills this with every bone index, so the "top" animations overwrite the whole
        /// skeleton, legs included.
        /// </summary>
        public List<int> TopBones = new List<int>();
        /// <summary>
        /// Indexes of both leg subtrees, found from the upper-leg bones through the renderer's
        /// parent table.
        /// </summary>
        public List<int> BottomBones = new List<int>();

        /// <summary>
        /// Filled by BonesToWorldSpace each Update; drawing code reads fixed entries from it (0, 5,
        /// 19 and 20) as attachment points.
        /// </summary>
        private List<Matrix> BonesTransformedToWorldSpace = new List<Matrix>();
        /// <summary>
        /// Local bone transforms for the current pose, one per bone; the renderer draws from these.
        /// </summary>
        public List<Matrix> BonesToDraw = new List<Matrix>();

        public Matrix World;
        public PosRoScale PRS;
        /// <summary>
        /// Radius 1.25 around the position; Update moves its centre to PRS.Position every frame.
        /// </summary>
        public BoundingSphere Bounds;
        #endregion

        #region Gameplay Stuff
        public MainGame.WeaponType ActiveWeapon;
        public MainGame.WeaponType ReserveWeapon;
        /// <summary>
        /// Shown on the HUD and tracker multiplied by 100; ResetPlayer sets it to 0.
        /// </summary>
        public ushort Damage = 1;
        /// <summary>
        /// Set to true only by the NetworkGamer constructor; it selects remote updating and remote
        /// drawing paths.
        /// </summary>
        private bool Remote = false;
        public int GlobalTag = 0;

        public string GamerTag = "";
        public int ID = 0;
        public TrackerBox trackerBox;
        public bool SendAvatarData = false;
        public bool AvatarLoaded = false;
        /// <summary>
        /// While Spawning is true the player is frozen and the spawn camera and stats screen are
        /// used; SpawnCount is the frame countdown that ends it.
        /// </summary>
        public bool Spawning = false;
        public int SpawnCount = 0;

        public int Kills = 0;
        public int Deaths = 0;

        public int BoostCount = 0;
        public int HealthCount = 0;
        public int ROFCount = 0;

        /// <summary>
        /// Match seconds left; UpdateTime removes one per second, and reaching 0 ends the game for
        /// everyone.
        /// </summary>
        public byte GameTimer = 240;//how long this game has left

        private Vector3 SpawnPos = Vector3.Zero;
        private float SpawnY = 0;

        /// <summary>
        /// ID of the player who last hit this one. At the end of each spawn it is set to the own
        /// ID, so dying without a hit is reported as a self kill.
        /// </summary>
        public short EnemyHitMeIndex = 0;
        private Matrix HeadMatrix;

        public Vector3 Velocity = Vector3.Zero;
        private Vector3 DrawPosition;
        public Vector3 Direction;
        /// <summary>
        /// Per-frame accelerations: while the jetpack is on, .015 up plus .01 down gives a net
        /// climb of .005 per frame.
        /// </summary>
        private Vector3 JetpackForce = new Vector3(0, .015f, 0);
        private Vector3 Gravity = new Vector3(0, -.01f, 0);

        /// <summary>
        /// Multiplier for horizontal velocity, set in UpdateMovement from the slope ahead; 1 means
        /// no effect.
        /// </summary>
        private float TerrainSlowFactor = 0;
        public bool Champion = false;

        public Vector3 DesiredPosition = Vector3.Zero;
        public bool OnGround = false;

        public int JetpackFuel = JetpackMaxFuel;
        private float ForwardBackward;
        private float StrafeLR;
        public Vector3 ForwardPos = Vector3.Zero;
        public bool OnPlatform = false;
        private float TerrainNormalY = 0;
        public Vector3 RocketDirection;

        private Vector3 NextStep = Vector3.Zero;
        
        public bool HealthActive = false;
        public bool ROFActive = false;
        public bool BoostActive = false;
        public float LeftRightRotation = 0;
        public float DesiredFrontBackRotation = 0;
        public float DesiredLeftRightRotation = 0;

        /// <summary>
        /// Milliseconds left until the next one-second tick of UpdateTime.
        /// </summary>
        float interval = 1000;

        public bool GameOver = false;
        /// <summary>
        /// Seconds of the after-match countdown shown on the game-over screen.
        /// </summary>
        public byte TimeToNextGame = 15;

        public bool Host = false;
        public int PunchCount = 0;

        public int WeaponFiredCount = 0;
        public bool JetPackOn = false;

        public bool WasOnPlatform = false;
        public bool StarPower = false;

        public float FrontBackRotation = 0;
        public bool HitWall = false;

        /// <summary>
        /// Call counter that throttles RankPlayers inside UpdateGameOver.
        /// </summary>
        int RankCount = 0;
        List<string> GameOverStrings = new List<string>();
        float GameOverScale = .5f;

        bool JetPackDeadSoundPlayed = false;
        Vector3 JetPackSmokePosition = Vector3.Zero;

        /// <summary>
        /// 3,000,000 ticks of 100 ns each is 0.3 seconds; a jump restarts the jump animation from
        /// this point.
        /// </summary>
        TimeSpan JumpStartTime = new TimeSpan(3000000);
        public int JumpCount = 0;

        /// <summary>
        /// Weapon code 0 to 4 for the shot just fired (1 rocket, 2 tri rocket, 3 vortex, 4 star
        /// power); the sbyte overload of FireActiveWeapon replays it for remote players.
        /// </summary>
        public sbyte FireWeapon = 0;
        public bool LastFireWeapon = false;

        public bool JustDied = false;
        public bool DeathMessageDisplayed = false;

        /// <summary>
        /// Set to 0 by TotalPlayerReset and to 1 while UpdateGameOver runs.
        /// </summary>
        public int DataType = 0;


        Random rand = new Random();
        #endregion

        #region Gameplay Variables
        public short NumberOfRockets = 0;
        public int StarPowerCount = 0;
        public int StarPowerFlashCount = 0;

        /// <summary>
        /// Local fire cooldown in frames, separate from WeaponFiredCount; while it is above 0
        /// Draw3D hides the bazooka.
        /// </summary>
        int WeaponFireCount = 0;

        /// <summary>
        /// Added to the wrapped camera arc to get the aiming pitch of rockets and the bazooka.
        /// </summary>
        float NormalCamOffset = 2.09f;
        Vector3 RocketPosition;
        /// <summary>
        /// Rockets spawn this far above PRS.Position.
        /// </summary>
        Vector3 RocketOffset = new Vector3(0, 2.5f, 0);

        Vector3 HotDogRotation = new Vector3(0, 0, 0);
        float HotDogScale = .03f;
        #endregion

        #region Slowly, Silly Weapon
        public bool Slowly = false;
        #endregion
        bool ShowHotDog = false;

        /// <summary>
        /// Local-player constructor. With no signed-in gamer it uses "Guest" and the default
        /// picture; if the gamertag lookup throws, "Guest" is used as well.
        /// </summary>
        public AvatarPlayer(PlayerIndex player, AvatarDescription discription, SignedInGamer gamer)
        {
            ID = 0;
            // PRS must exist before LoadAvatar, because LoadAvatar places Bounds at PRS.Position
            // and ends in a full reset that moves the player.
            PRS = new PosRoScale(Vector3.Zero, Vector3.Zero, 2);
            World = Matrix.Identity;
            playerIndex = player;
            if (gamer != null)
            {
                trackerBox = new TrackerBox(GlobalModelLibrary.TrackerBox, gamer.GetProfile().GamerPicture);
                try
                {
                    GamerTag = Gamer.SignedInGamers[playerIndex].Gamertag;
                }
                catch (Exception){GamerTag = "Guest";}
            }
            else
            {
                GamerTag = "Guest";
                trackerBox = new TrackerBox(GlobalModelLibrary.TrackerBox, GlobalModelLibrary.DefaultPicture);
            }
            LoadAvatar(discription);
            this.playerIndex = player;
            Camera = new AvatarCamera();
            Camera.Initilize(Game1.graphics.GraphicsDevice);
            AvatarLoaded = true;
        }

        /// <summary>
        /// Local constructor with a caller-supplied PRS; it always uses the default tracker
        /// picture, whatever the profile holds.
        /// </summary>
        public AvatarPlayer(PlayerIndex player, PosRoScale PRS, AvatarDescription discription)
        {
            ID = 0;
            this.PRS = PRS;
            World = Matrix.Identity;

            trackerBox = new TrackerBox(GlobalModelLibrary.TrackerBox, GlobalModelLibrary.DefaultPicture);
            try
            {
                GamerTag = Gamer.SignedInGamers[player].Gamertag;
            }
            catch (Exception){GamerTag = "Guest";}
            LoadAvatar(discription);
            this.playerIndex = player;
            Camera = new AvatarCamera();
            Camera.Initilize(Game1.graphics.GraphicsDevice);
            AvatarLoaded = true;
        }

        /// <summary>
        /// Constructor for a network gamer. Remote is set before LoadAvatar, a random avatar
        /// description is loaded, the start rotation is a half turn, and AvatarLoaded stays false.
        /// </summary>
        public AvatarPlayer(NetworkGamer gamer)
        {
            GamerTag = gamer.Gamertag;
            ID = gamer.Id;
            PRS = new PosRoScale(new Vector3(.1f, 2, .1f), new Vector3(0, MathHelper.Pi, 0), 2);
            World = Matrix.Identity;

            Remote = true;
            LoadAvatar(AvatarDescription.CreateRandom());
            playerIndex = 0;
            Camera = new AvatarCamera();
            Camera.Initilize(Game1.graphics.GraphicsDevice);

            try
            {
                // Any failure to read the gamer's profile picture falls back to the default
                // picture.
                trackerBox = new TrackerBox(GlobalModelLibrary.TrackerBox, gamer.GetProfile().GamerPicture);
            }
            catch { trackerBox = new TrackerBox(GlobalModelLibrary.TrackerBox, GlobalModelLibrary.DefaultPicture); }
            AvatarLoaded = false;

        }

        /// <summary>
        /// Rebuilds everything that depends on the avatar description: the jetpack local matrix,
        /// bounds, renderer and all bone lists, and then runs a full player reset. Calling it again
        /// discards the previous lists.
        /// </summary>
        public void LoadAvatar(AvatarDescription discription)
        {
            // Scale, then a quarter turn about Y, then offset; Update multiplies this by bone 5's
            // world matrix so the jetpack follows the body.
            JetPackMatrix = Matrix.CreateScale(JetPackScale) * Matrix.CreateRotationY(JetPackRotation) * Matrix.CreateTranslation(JetPackOffset);
            Bounds = new BoundingSphere(PRS.Position, 1.25f);

            Discription = discription;
            Renderer = new AvatarRenderer(Discription, true);

            //Resets Lists
            BonesToDraw.Clear();
            TopBones.Clear();
            BottomBones.Clear();
            BonesTransformedToWorldSpace.Clear();

            //Loads List so its complete
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                // The world and pose lists are sized to AvatarRenderer.BoneCount here, because
                // BonesToWorldSpace and the animation copies assign by index and do not add
                // entries.
                BonesTransformedToWorldSpace.Add(Matrix.Identity);
                BonesToDraw.Add(Matrix.Identity);
                TopBones.Add(i);
            }

            //Find all Bottom Bones
            BottomBones = FindInfluencedBones(AvatarBone.LegLeftUpper, Renderer.ParentBones);
            BottomBones.AddRange(FindInfluencedBones(AvatarBone.LegRightUpper, Renderer.ParentBones));

            TotalPlayerReset();
        }

        /// <summary>
        /// Match-level reset: clears scores and champion state, restarts both timers at 240 and
        /// respawns the player.
        /// </summary>
        public void TotalPlayerReset()
        {
            Kills = 0;
            Deaths = 0;
            TimeToNextGame = 240;
            GameTimer = 240;
            ResetPlayer();
            DataType = 0;
            GameOver = false;
            Champion = false;
        }

        /// <summary>
        /// Respawns at a random X and Z between 60 and 199, at a height chosen by the map number; a
        /// map number outside 0 to 3 keeps the previous SpawnY.
        /// </summary>
        public void ResetPlayer()
        {
            switch(MainGame.ActiveMapNumber)
            {
                case 0:
                    SpawnY = 40;
                    break;
                case 1:
                    SpawnY = 120;
                    break;
                case 2:
                    SpawnY = 160;
                    break;
                case 3:
                    SpawnY = 160;
                    break;
            }
            // Set before the collision tries, so the player has a position even if the first
            // CheckCollision call throws.
            PRS.Position = new Vector3(rand.Next(60, 200), SpawnY, rand.Next(60, 200));
            
            try
            {
                // Up to ten random spots are tried. CheckCollision may move PRS.Position, and an
                // unchanged position is taken as a free spot. If all ten are moved, the last
                // adjusted position is kept.
                for (int i = 0; i < 10; i++)
                {
                    SpawnPos = new Vector3(rand.Next(60, 200), SpawnY, rand.Next(60, 200));
                    PRS.Position = SpawnPos;
                    MainGame.ActiveMap.modelManager.CheckCollision(this);
                    if (PRS.Position == SpawnPos)
                        break;
                }
            }
            catch (Exception)
            {
                PRS.Position = new Vector3(rand.Next(60, 200), SpawnY, rand.Next(60, 200));
            }

            // DesiredPosition must match the new position, or UpdateMovement's lerp would drag the
            // player back toward the old spot.
            DesiredPosition = PRS.Position;
            Velocity = Vector3.Zero;
            Damage = 0;
            NumberOfRockets = 0;
            ActiveWeapon = MainGame.WeaponType.None;
            ReserveWeapon = MainGame.WeaponType.None;
            StarPower = false;
            StarPowerCount = 0;
            StarPowerFlashCount = 0;
            Spawning = true;
            // Update decrements this once per frame and resumes movement only after it drops below
            // 0, which is 201 frames after the respawn.
            SpawnCount = 200;
            JetpackFuel = JetpackMaxFuel;
            // ROFCount above 0 keeps ROFActive false in UpdatePowerUps, which selects held-trigger
            // firing in UpdateWeapons.
            ROFCount = 2;
        }

        /// <summary>
        /// Menu display: only the menu camera and a world matrix built from all three PRS
        /// rotations, with no animation or physics.
        /// </summary>
        public void UpdateMenuMode()
        {
            //Menu Mode for Players
            Camera.UpdateMenuCamera();
            World = Matrix.CreateScale(PRS.Scale) * Matrix.CreateRotationX(PRS.Rotation.X) * Matrix.CreateRotationY(PRS.Rotation.Y) * Matrix.CreateRotationZ(PRS.Rotation.Z) * Matrix.CreateTranslation(PRS.Position);
        }

        /// <summary>
        /// Per-frame entry point. Input and camera come first for a local player, then pose and
        /// bone matrices, then either local gameplay or remote mirroring, or the victory pose once
        /// the game is over.
        /// </summary>
        public void Update()
        {
            if (!Remote)
            {
                UpdateInput();
                UpdateCamera();
            }
            Bounds.Center = PRS.Position;

            DrawPosition = PRS.Position;
            DrawPosition.Y += .1f;
            // Lean (X) and roll (Z) are applied before the yaw (Y), so they tilt the avatar about
            // its own axes whatever direction it faces.
            World = Matrix.CreateScale(PRS.Scale) * Matrix.CreateRotationX(FrontBackRotation) * Matrix.CreateRotationZ(LeftRightRotation) * Matrix.CreateRotationY(PRS.Rotation.Y) * Matrix.CreateTranslation(PRS.Position);
            if (Renderer.IsLoaded)
            {
                Renderer.World = World;
                // Lifts the drawn body 0.04 units above the world matrix.
                Renderer.World *= Matrix.CreateTranslation(0, 0.04f, 0);

                switch (CurrentAnimation)
                {
                    case AimationState.Standing:
                        for (int i = 0; i < TopBones.Count; i++)
                        {
                            BonesToDraw[TopBones[i]] = GlobalAvatarAnimations.Stand.BoneTransforms[TopBones[i]];
                        }
                        break;
                    // Only the leg bones are replaced, so the upper body keeps whatever pose the
                    // previous state left.
                    case AimationState.Jump:
                        for (int i = 0; i < BottomBones.Count; i++)
                        {
                            BonesToDraw[BottomBones[i]] = GlobalAvatarAnimations.Jump.BoneTransforms[BottomBones[i]];
                        }
                        break;
                    // Order matters: the whole skeleton first takes the Cry pose, then the legs
                    // are overwritten with the Fly pose.
                    case AimationState.Flying:
                        for (int i = 0; i < TopBones.Count; i++)
                        {
                            BonesToDraw[TopBones[i]] = GlobalAvatarAnimations.Cry.BoneTransforms[TopBones[i]];
                        }

                        for (int i = 0; i < BottomBones.Count; i++)
                        {
                            BonesToDraw[BottomBones[i]] = GlobalAvatarAnimations.Fly.BoneTransforms[BottomBones[i]];
                        }
                        break;
                    case AimationState.RunForward:
                        for (int i = 0; i < TopBones.Count; i++)
                        {
                            BonesToDraw[TopBones[i]] = GlobalAvatarAnimations.RunningForward.BoneTransforms[TopBones[i]];
                        }
                        break;
                    case AimationState.RunBackward:
                        for (int i = 0; i < TopBones.Count; i++)
                        {
                            BonesToDraw[TopBones[i]] = GlobalAvatarAnimations.RunningBackward.BoneTransforms[TopBones[i]];
                        }
                        break;
                    case AimationState.WalkForward:
                        for (int i = 0; i < TopBones.Count; i++)
                        {
                            BonesToDraw[TopBones[i]] = GlobalAvatarAnimations.WalkingForward.BoneTransforms[TopBones[i]];
                        }
                        break;
                    case AimationState.WalkBackward:
                        for (int i = 0; i < TopBones.Count; i++)
                        {
                            BonesToDraw[TopBones[i]] = GlobalAvatarAnimations.WalkingBackward.BoneTransforms[TopBones[i]];
                        }
                        break;
                    case AimationState.StrafeLeft:
                        for (int i = 0; i < TopBones.Count; i++)
                        {
                            BonesToDraw[TopBones[i]] = GlobalAvatarAnimations.StrafeLeft.BoneTransforms[TopBones[i]];
                        }
                        break;
                    case AimationState.StrafeRight:
                        for (int i = 0; i < TopBones.Count; i++)
                        {
                            BonesToDraw[TopBones[i]] = GlobalAvatarAnimations.StrafeRight.BoneTransforms[TopBones[i]];
                        }
                        break;
                    case AimationState.Celebrate:
                        for (int i = 0; i < TopBones.Count; i++)
                        {
                            BonesToDraw[TopBones[i]] = GlobalAvatarAnimations.Celebrate.BoneTransforms[TopBones[i]];
                        }
                        break;
                }

                // Must follow the pose copy: the jetpack matrix and the smoke point read bone 5's
                // new world matrix, with the smoke half a unit below it.
                BonesToWorldSpace(Renderer, BonesToDraw, BonesTransformedToWorldSpace);
                JetPackDrawMatrix = JetPackMatrix * BonesTransformedToWorldSpace[5];
                JetPackSmokePosition = JetPackDrawMatrix.Translation;
                JetPackSmokePosition.Y -= 0.5f;

            }
            if (!GameOver)
            {
                if (!Remote)
                {
                    Game1.soundManager.UpdateSituational(ref DesiredPosition);
                    // SpawnCount below 0 means the spawn freeze is over. The first such frame
                    // clears the spawn and death flags so the next death is counted again.
                    if (SpawnCount < 0)
                    {
                        if (Spawning)
                        {
                            EnemyHitMeIndex = (short)ID;
                            Spawning = false;
                            DeathMessageDisplayed = false;
                            JustDied = false;
                        }
                        UpdateMovement();
                        UpdatePowerUps();
                    }
                    else
                    {
                        SpawnCount--;
                    }
                }
                else
                {
                    UpdateRemoteStuff();
                }
            }
            else
            {
                FrontBackRotation = 0;
                LeftRightRotation = 0;
                PRS.Position = MainGame.ActiveMap.VictoryPosition;
                DesiredPosition = MainGame.ActiveMap.VictoryPosition;
                Velocity = Vector3.Zero;
            }
        }

        /// <summary>
        /// Runs the match clock in one-second ticks. At about 16.7 ms per frame, a tick comes
        /// roughly every 60 frames; resetting interval to 1000 drops any overshoot.
        /// </summary>
        public void UpdateTime(GameTime gameTime)
        {
            interval -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (interval < 0)
            {
                interval = 1000;

                if (GameTimer > 0)
                {
                    // The clock only runs with more than one player or in practice mode.
                    if (MainGame.ActiveGame.Players.Count > 1 || Game1.GameHelper.Practice)
                    {
                        GameTimer--;
                    }
                }
                else
                {
                    // The first tick with GameTimer at 0 ends the game for every player, starts
                    // the celebrate animation and begins a 15 second countdown.
                    if (!GameOver)
                    {
                        TimeToNextGame = 15;
                        for (int i = 0; i < MainGame.ActiveGame.Players.Count; i++)
                        {
                            MainGame.ActiveGame.Players[i].GameOver = true;
                            MainGame.ActiveGame.Players[i].CurrentAnimation = AimationState.Celebrate;

                        }
                    }
                    GameOver = true;

                }

                // TimeToNextGame stops at 0; UpdateGameOver uses reaching it to start the next
                // match.
                if (GameOver)
                {
                    if (TimeToNextGame > 0)
                    {
                        TimeToNextGame--;
                    }
                }
            }
        }

        /// <summary>
        /// The power-up manager may raise the counts; each count then keeps its flag false for that
        /// many frames. For example, HealthCount 3 clears HealthActive for three frames, and after
        /// that the count keeps going negative while the flag stays true.
        /// </summary>
        public void UpdatePowerUps()
        {
            MainGame.ActiveMap.powerUpManager.Update(this);
            ROFActive = true;
            HealthActive = true;
            BoostActive = true;

            if (HealthCount-- > 0)
            {
                HealthActive = false;
                PowerUpManager.HealthActive = false;

            }

            if (ROFCount-- > 0)
            {
                ROFActive = false;
                PowerUpManager.RofActive = false;

            }

            if (BoostCount-- > 0)
            {
                BoostActive = false;
                PowerUpManager.BoostActive = false;
            }
        }

        /// <summary>
        /// Local-player physics for one frame: terrain slope, stick input, leaning, out-of-bounds
        /// death, ground state and animation, integration with friction, jump and jetpack, then
        /// weapons. Position moves toward DesiredPosition, which collects the velocity.
        /// </summary>
        public void UpdateMovement()
        {
            MinWorld.Y = MainGame.ActiveMap.MinY;
            float Height = MainGame.ActiveMap.GameTerrain.GetAccurateHeight(ref PRS.Position);
            // Samples the terrain two units ahead along the current velocity to detect a slope.
            NextStep = PRS.Position + (Vector3.Normalize(Velocity) * 2);
            TerrainNormalY = Avatar_Jetpack.MainGame.ActiveMap.GameTerrain.GetAccurateNormal(ref NextStep).Y;
            // A rise above 0.3 ahead while grounded and off a platform sets the slow factor to
            // minus the ahead normal's Y and raises Height. For example, normal Y 0.8 gives a
            // factor of -0.8, reversing horizontal velocity, and adds 0.8 to Height. When grounded
            // on a platform the factor keeps its last value.
            if (OnGround && Avatar_Jetpack.MainGame.ActiveMap.GameTerrain.GetAccurateHeight(ref NextStep) - Height > 0.3f)
            {
                if (!OnPlatform)
                {
                    TerrainSlowFactor = -TerrainNormalY;
                    Height += 4 * (1 - Math.Abs(TerrainNormalY));
                }
            }
            else
                TerrainSlowFactor = 1;


            // Star power doubles the stick response and counts down to its own end; the flash
            // counter cycles from 20 to 0 while it lasts.
            if (StarPower)
            {
                ForwardBackward = -GS.ThumbSticks.Left.Y / 30f;
                StrafeLR = GS.ThumbSticks.Left.X / 60f;
                StarPowerCount--;
                if (StarPowerCount < 0)
                    StarPower = false;

                StarPowerFlashCount--;
                if (StarPowerFlashCount < 0)
                    StarPowerFlashCount = 20;
            }
            else
            {
                // Negated because forward is -Z. A full stick gives 1/60 forward and 1/120
                // sideways of velocity per frame.
                ForwardBackward = -GS.ThumbSticks.Left.Y / 60f;
                StrafeLR = GS.ThumbSticks.Left.X / 120f;
            }

            // Leaning only happens in the air. The target angle in radians comes from the stick,
            // and each frame the rotation moves 4% of the way toward it.
            if (!OnGround && !OnPlatform && !HitWall)
            {
                // While already leaning back with the jetpack on, the forward target is doubled.
                if (FrontBackRotation < 0 && JetPackOn)
                {
                    DesiredFrontBackRotation = ForwardBackward * 50;
                }
                else
                {

                    DesiredFrontBackRotation = ForwardBackward * 25;
                }
                DesiredLeftRightRotation = -StrafeLR * 45;

                FrontBackRotation = MathHelper.Lerp(FrontBackRotation, DesiredFrontBackRotation, .04f);
                LeftRightRotation = MathHelper.Lerp(LeftRightRotation, DesiredLeftRightRotation, .04f);
            }
            else
            {
                FrontBackRotation = 0;
                LeftRightRotation = 0;
            }



            // Leaving the arena box counts as a death.
            if (DesiredPosition.X > MaxWorld.X
                || DesiredPosition.X < MinWorld.X
                || DesiredPosition.Z > MaxWorld.Z
                || DesiredPosition.Z < MinWorld.Z
                || DesiredPosition.Y > MaxWorld.Y
                || DesiredPosition.Y < MinWorld.Y)
            {

				if(DesiredPosition.Y < 10)
					Game1.soundManager.SplashSound();
 
                JustDied = true;
                // DeathMessageDisplayed makes sure each death is counted once; it is cleared only
                // when the next spawn freeze ends.
                if (!DeathMessageDisplayed)
                {
                    Deaths++;
                    DeathMessageDisplayed = true;
                    // The kill message names the player whose ID matches EnemyHitMeIndex; if no
                    // player matches, no message is added.
                    if (EnemyHitMeIndex != ID)
                    {
                        for (int i = 0; i < MainGame.ActiveGame.Players.Count; i++)
                        {
                            if (EnemyHitMeIndex == MainGame.ActiveGame.Players[i].ID)
                                MainGame.networkManager.AddMessage(MainGame.ActiveGame.Players[i].GamerTag + " Pwned " + this.GamerTag, GlobalModelLibrary.NotificationColor);
                        }
                    }
                    else
                    {
                        MainGame.networkManager.AddMessage(GamerTag + " Self Pwned", GlobalModelLibrary.NotificationColor);
                        MainGame.networkManager.ActivateIcon(NetworkManager.IconType.selfPwn);
                    }
                }
                // The rest of this method keeps running this frame from the new spawn position.
                ResetPlayer();
                stopFiring();
                MainGame.networkManager.AddMessage("Respawning....", Color.White);
            }

            OnGround = true;
            // More than 2 units above the terrain height, and not on a platform, counts as
            // airborne.
            if (!OnPlatform && PRS.Position.Y - 2 > Height)
            {
                OnGround = false;
                CurrentAnimation = AimationState.Flying;
            }
            else
            {
                if (GS.ThumbSticks.Left.Length() < .1f && Velocity.Length() < 0.5)
                {
                    CurrentAnimation = AimationState.Standing;
                }
                else
                {
                    // StrafeLR is already half the scale of ForwardBackward, so this compares the
                    // raw stick values. For example, stick (0.6, 0.5) gives 0.005 against 0.0042,
                    // so the strafe animation plays.
                    if (Math.Abs(StrafeLR) > Math.Abs(ForwardBackward * .5f))
                    {
                        if (GS.ThumbSticks.Left.X > 0)
                        {
                            CurrentAnimation = AimationState.StrafeRight;
                        }
                        else
                        {
                            CurrentAnimation = AimationState.StrafeLeft;
                        }
                    }
                    else
                    {
                        if (Math.Abs(GS.ThumbSticks.Left.Y) > 0.5f)
                        {
                            if (GS.ThumbSticks.Left.Y < 0)
                            {
                                CurrentAnimation = AimationState.RunBackward;
                            }
                            else
                            {
                                CurrentAnimation = AimationState.RunForward;
                            }
                        }
                        else
                        {
                            if (GS.ThumbSticks.Left.Y < 0)
                            {
                                CurrentAnimation = AimationState.WalkBackward;
                            }
                            else
                            {
                                CurrentAnimation = AimationState.WalkForward;
                            }
                        }
                    }
                }
            }

            // WasOnPlatform holds last frame's OnGround, so the landing sound plays only on the
            // frame the player goes from air to ground.
            if (WasOnPlatform != OnGround)
            {
                if (OnGround)
                {
                    Avatar_Jetpack.Game1.soundManager.HitPlatform(this);
                }
            }
            WasOnPlatform = OnGround;

            Velocity.X *= TerrainSlowFactor;
            Velocity.Z *= TerrainSlowFactor;
            DesiredPosition += Velocity;
            // The drawn position closes half the gap to DesiredPosition each frame, which smooths
            // sudden changes such as HitTree pushes.
            PRS.Position = Vector3.Lerp(PRS.Position, DesiredPosition, .5f);
            // Ground contact refills the fuel and allows the dead-jetpack sound again; ground
            // friction (0.925) is stronger than air friction (0.975).
            if (OnGround)
            {
                JetpackFuel = JetpackMaxFuel;
                JetPackDeadSoundPlayed = false;
                Velocity *= 0.925f;
            }
            else
            {
                Velocity *= 0.975f;
            }
            Direction = Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(PRS.Rotation.Y));
            // A point six units ahead of DesiredPosition in the facing direction.
            ForwardPos = DesiredPosition + (Direction * 6);

            if (Game1.GameHelper.Inverted)
                Camera.cameraArc += GS.ThumbSticks.Right.Y / 30f;
            else
                Camera.cameraArc -= GS.ThumbSticks.Right.Y / 30f;
            
            // Input and gravity are added after integration, so they move the player on the next
            // frame.
            Velocity += Vector3.Transform(new Vector3(StrafeLR, 0, ForwardBackward), Matrix.CreateRotationY(PRS.Rotation.Y));
            // Keeps the target from sinking below the terrain, including the raised Height on
            // steep slopes.
            DesiredPosition.Y = Math.Max(Height, DesiredPosition.Y);
            Velocity += Gravity;
            
            
            // A jump plays the Jump animation for 20 frames. The 1.5 upward impulse comes when the
            // counter reaches 1, which is 19 frames after the press.
            if(JumpCount > 0)
            {
                JumpCount--;
                CurrentAnimation = AimationState.Jump;
                
                if (JumpCount == 1)
                    Velocity += new Vector3(0, 1.5f, 0);
            }

            PRS.Rotation.Y -= GS.ThumbSticks.Right.X / 17f;

            JetPackOn = false;
            // Stick clicks use CheckInput, so holding a stick gives one jump, and only from the
            // ground.
            if (OnGround && (CheckInput(Buttons.RightStick) || CheckInput(Buttons.LeftStick)))
            {
                JumpCount = 20;
                GlobalAvatarAnimations.Jump.CurrentPosition = JumpStartTime;
            }

            // Thrust works while any fuel is left and LT or A is held. Fuel drops here only while
            // BoostActive is true, by 3 per frame, and the dead sound plays once until the next
            // landing.
            if (JetpackFuel > 0 && (GS.IsButtonDown(Buttons.LeftTrigger) || GS.IsButtonDown(Buttons.A)))
            {
                
                MainGame.JetPackActive();
                if (OnGround)
                    Velocity += new Vector3(0, .07f, 0);

                if (BoostActive)
                    JetpackFuel -= 3;
                if (JetpackFuel <= 0)
                {
                    if (!JetPackDeadSoundPlayed)
                    {
                        Game1.soundManager.PlayJetpackDead();
                        JetPackDeadSoundPlayed = true;
                    }
                }
                
                Game1.soundManager.PlayerInstance.Resume();
                Velocity += JetpackForce;
                // Smoke spawns at the jetpack nozzle point shifted by this frame's velocity and
                // moves with the player's velocity.
                Vector3 temp = JetPackSmokePosition + Velocity;
                MainGame.particleManager.AddJetPackSmoke(ref temp, ref Velocity);
                JetPackOn = true;
            }
            else
			{
                
                Game1.soundManager.PlayerInstance.Pause();
			}
            

            // Fuel recovers 2 per frame when neither thrust input is held.
            if (GS.IsButtonUp(Buttons.LeftTrigger) && GS.IsButtonUp(Buttons.A))
            {
                if (JetpackFuel < JetpackMaxFuel)
                    JetpackFuel += 2;
            }
            UpdateWeapons();
        }
        
        /// <summary>
        /// Runs each frame during the game-over screen. When the countdown ends, or GameTimer is
        /// above 30, the local high score is saved outside practice and every player is reset.
        /// RankPlayers runs once every 32 calls.
        /// </summary>
        public void UpdateGameOver()
        {
            DataType = 1;
            if (TimeToNextGame < 1 || GameTimer > 30)
            {
                if (!Game1.GameHelper.Practice)
                    Game1.HSManager.AddHighScore(Kills, Game1.GameHelper.FirstPlayerIndex);
                TotalPlayerReset();
                for (int i = 0; i < MainGame.ActiveGame.Players.Count; i++)
                {
                    MainGame.ActiveGame.Players[i].TotalPlayerReset();
                }
            }


            if (RankCount++ > 30)
            {
                RankCount = 0;
                RankPlayers();
            }
        }

        /// <summary>
        /// Selection sort by Kills, highest first, that rebuilds the ranking strings. On a tie the
        /// earliest player in list order wins, and zero-kill players keep list order. For example,
        /// kills [2,5,5] rank players 1, 2 and then 0.
        /// </summary>
        public void RankPlayers()
        {
            GameOverStrings = new List<string>();
            List<int> PlayersLeft = new List<int>();
            for (int i = 0; i < MainGame.ActiveGame.Players.Count; i++)
            {
                PlayersLeft.Add(i);
            }
            for (int iteration = 0; iteration < MainGame.ActiveGame.Players.Count; iteration++)
            {
                int KillCount = 0;
                int LeaderIndex = 0;

                for (int i = 0; i < PlayersLeft.Count; i++)
                {
                    if (MainGame.ActiveGame.Players[PlayersLeft[i]].Kills > KillCount)
                    {
                        KillCount = MainGame.ActiveGame.Players[PlayersLeft[i]].Kills;
                        LeaderIndex = i;
                    }
                }
                GameOverStrings.Add(MainGame.ActiveGame.Players[PlayersLeft[LeaderIndex]].GamerTag + " " + MainGame.ActiveGame.Players[PlayersLeft[LeaderIndex]].Kills.ToString() + " PTS " + MainGame.ActiveGame.Players[PlayersLeft[LeaderIndex]].Deaths.ToString() + " Deaths");
                // Only the first pick, made while no player has been removed, is flagged as
                // champion; this method never clears the flag.
                if (PlayersLeft.Count == MainGame.ActiveGame.Players.Count)
                {
                    MainGame.ActiveGame.Players[PlayersLeft[LeaderIndex]].Champion = true;
                }
                PlayersLeft.RemoveAt(LeaderIndex);
            }
        }

        /// <summary>
        /// Draws into a batch the caller has already begun. The ranking list uses half scale and 70
        /// px spacing, or quarter scale and 23 px spacing above six lines. Each line is drawn in
        /// black one pixel down and right first, as a shadow.
        /// </summary>
        public void DrawGameOver(SpriteBatch sprite)
        {
            sprite.Draw(GlobalModelLibrary.HUD, Vector2.Zero, Color.White);
            sprite.DrawString(GlobalModelLibrary.Font, TimeToNextGame.ToString(), TimerPos, Color.Black, 0, Vector2.Zero, .77f, SpriteEffects.None, 0);
            
			sprite.Draw(GlobalModelLibrary.WinScreen, Vector2.Zero, Color.White);
            if (GameOverStrings.Count > 6)
            {
                GameOverScale = .25f;
                GameOverOffset = new Vector2(0, 23f);
            }
            else
            {
                GameOverScale = .5f;
                GameOverOffset = new Vector2(0, 70f);
            }
            for (int i = 0; i < GameOverStrings.Count; i++)
            {
                sprite.DrawString(GlobalModelLibrary.Font, GameOverStrings[i], GameOverPos + (i * GameOverOffset) + Vector2.One, Color.Black, 0, Vector2.Zero, GameOverScale, SpriteEffects.None, 0);

                sprite.DrawString(GlobalModelLibrary.Font, GameOverStrings[i], GameOverPos + (i * GameOverOffset), GlobalModelLibrary.NotificationColor, 0, Vector2.Zero, GameOverScale, SpriteEffects.None, 0);
            }

        }

        /// <summary>
        /// Mirrors a network player between updates. Horizontal movement always follows Velocity,
        /// vertical only while Flying, and the drawn position closes 10% of the gap per frame.
        /// Weapon replay and death messages are also handled here.
        /// </summary>
        private void UpdateRemoteStuff()
        {
            DesiredPosition.X += Velocity.X;
            DesiredPosition.Z += Velocity.Z;
            if (CurrentAnimation == AimationState.Flying)
            {
                DesiredPosition.Y += Velocity.Y;
            }

            PRS.Position = Vector3.Lerp(PRS.Position, DesiredPosition, .1f);
            // The tracker box is positioned with the camera of the player at index 0 in the active
            // game.
            trackerBox.Update(ref PRS.Position, MainGame.ActiveGame.Players[0].Camera);

            if (JetPackOn)
                MainGame.particleManager.AddJetPackSmoke(ref JetPackSmokePosition, ref Velocity);

            if (WeaponFiredCount > 0)
                WeaponFiredCount--;

            // A received weapon code is replayed at most once every 30 frames; the sbyte overload
            // of FireActiveWeapon does not change WeaponFiredCount.
            if (FireWeapon > 0)
            {
                if (WeaponFiredCount < 1)
                {
                    WeaponFiredCount = 30;
                    FireActiveWeapon(FireWeapon);
                }
            }

            // The network sets JustDied; DeathMessageDisplayed makes the kill credit, the respawn
            // countdown and the message happen once per death.
            if (JustDied)
            {
                if (!DeathMessageDisplayed)
                {
                    DeathMessageDisplayed = true;
                    // Only the player at index 0 gets a kill added here when its ID matches the
                    // hitter.
                    if (EnemyHitMeIndex == MainGame.ActiveGame.Players[0].ID)
                    {
                        MainGame.ActiveGame.Players[0].Kills++;
                    }
                    SpawnCount = 200;
                    Spawning = true;
                    bool found = false;

                    if (EnemyHitMeIndex != ID && EnemyHitMeIndex != 69)
                    {
                        for (int i = 0; i < MainGame.ActiveGame.Players.Count; i++)
                        {
                            if (EnemyHitMeIndex == MainGame.ActiveGame.Players[i].ID)
                            {
                                found = true;
                                MainGame.networkManager.AddMessage(MainGame.ActiveGame.Players[i].GamerTag + " Pwned " + this.GamerTag, GlobalModelLibrary.NotificationColor);
                                if(i ==0)
                                {
                                    MainGame.networkManager.ActivateIcon(NetworkManager.IconType.kill);
                                }
                            }
                        }
                    }
                    else
                    {
                        found = true;
                        // Hitter index 69 reports a fixed bot name and sets the balloon manager's
                        // DontFireUntil0Count to 600.
                        if (EnemyHitMeIndex == 69)
                        {
                            MainGame.networkManager.AddMessage("RoboBoiseBot Pwned " + this.GamerTag, GlobalModelLibrary.NotificationColor);
                            TargetBalloonManager.DontFireUntil0Count = 600;
                        }
                        else
                        {
                            MainGame.networkManager.AddMessage(GamerTag + " Self Pwned", GlobalModelLibrary.NotificationColor);
                            MainGame.networkManager.ActivateIcon(NetworkManager.IconType.selfPwn);
                        }
                    }

                    if (!found)
                    {
                        MainGame.networkManager.AddMessage("Death not recorded", Color.Green);
                    }

                }
            }

            if (SpawnCount < 0)
                Spawning = false;
            else 
                SpawnCount--;
        }

        /// <summary>
        /// Moves and turns the player directly from the keyboard, ten times faster with Left Shift.
        /// It changes PRS.Position but not DesiredPosition, so UpdateMovement's lerp pulls the
        /// player back.
        /// </summary>
        public void UpdateKeyboardMovement()
        {
            float amount = .05f;
            if (Keyboard.GetState().IsKeyDown(Keys.LeftShift))
            {
                amount *= 10f;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Q))
            {
                PRS.Rotation.Y += amount;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.E))
            {
                PRS.Rotation.Y -= amount;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Down))
            {
                PRS.Position.Y -= amount;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Up))
            {
                PRS.Position.Y += amount;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.D))
            {
                PRS.Position.X -= amount;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.A))
            {
                PRS.Position.X += amount;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.W))
            {
                PRS.Position.Z -= amount;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.S))
            {
                PRS.Position.Z += amount;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Left))
            {
                Camera.cameraDistance += amount;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Right))
            {
                Camera.cameraDistance -= amount;
            }
        }

        /// <summary>
        /// Pushes the movement target one unit straight away from the tree.
        /// </summary>
        public void HitTree(Vector3 TreePos)
        {
            DesiredPosition += Vector3.Normalize(PRS.Position - TreePos);
        }

        /// <summary>
        /// During the spawn freeze the camera gets the remaining SpawnCount; otherwise it follows
        /// PRS.
        /// </summary>
        public void UpdateCamera()
        {
            if (Spawning)
                Camera.UpdateSpawn(PRS, SpawnCount);
            else
                Camera.Update(PRS);
        }


        /// <summary>
        /// Fills an empty reserve slot with one of the weapon values 0 to 3; a held reserve is
        /// kept.
        /// </summary>
        public void GetNewWeapon()
        {
            if (ReserveWeapon == MainGame.WeaponType.None)
            {
                ReserveWeapon = (MainGame.WeaponType)rand.Next(4);
            }
        }

        /// <summary>
        /// Clears the shot code and both weapon counters, so a respawned player starts with no
        /// cooldown.
        /// </summary>
        private void stopFiring()
        {
            FireWeapon = 0;
            WeaponFireCount = 0;
            WeaponFiredCount = 0;
        }
        

        /// <summary>
        /// WeaponFiredCount keeps FireWeapon set for a few frames after a shot, then clears it.
        /// WeaponFireCount is the cooldown. With ROFActive each shot needs a fresh trigger press
        /// and 30 frames; otherwise a held trigger fires every 15 frames.
        /// </summary>
        public void UpdateWeapons()
        {
            if (WeaponFiredCount > 0)
                WeaponFiredCount--;
            
            if(WeaponFiredCount < 1)
                FireWeapon = 0;

            if (WeaponFireCount > 0)
                WeaponFireCount--;

            if (ROFActive)
            {
                if (CheckInput(Buttons.RightTrigger))
                {
                    if (WeaponFireCount < 1)
                    {
                        MainGame.FiredRocket();
                        FireActiveWeapon(MainGame.WeaponType.Rocket);
                        WeaponFireCount = 30;
                    }
                }
            }
            else
            {
                if (GS.IsButtonDown(Buttons.RightTrigger))
                {
                    if (WeaponFireCount < 1)
                    {
                        MainGame.FiredRocket();
                        FireActiveWeapon(MainGame.WeaponType.Rocket);
                        WeaponFireCount = 15;
                    }
                }
            }
        }

        /// <summary>
        /// Replays a weapon code for a remote player. The wrapped camera arc plus NormalCamOffset
        /// gives the pitch, and Up is rotated by yaw and pitch; a total of 0 gives pitch -π/2,
        /// turning Up into (0,0,-1) before the yaw. Codes outside 1 to 4 do nothing.
        /// </summary>
        public void FireActiveWeapon(sbyte Weapon)
        {

            float Angle = MathHelper.WrapAngle(Camera.cameraArc) + NormalCamOffset;
            RocketDirection = Vector3.Transform(Vector3.Up, Matrix.CreateFromYawPitchRoll(PRS.Rotation.Y, -MathHelper.PiOver2 - Angle, 0));
            RocketPosition = PRS.Position + RocketOffset;

            switch (Weapon)
            {
                case 1:
                        MainGame.weaponManager.FireMonoRocket(ref RocketPosition, ref RocketDirection, (short)ID);
                    break;
                case 2:
                        MainGame.weaponManager.FireTriRocket(ref RocketPosition, ref RocketDirection, (short)ID);
                    break;
                case 3:
                        MainGame.weaponManager.AddVortex(ref RocketPosition);
                    break;
                case 4:
                        StarPower = true;
                        StarPowerCount = 300;
                    break;

            }
        }

        /// <summary>
        /// Local firing with the same aiming. It sets FireWeapon to the code the sbyte overload
        /// uses for this weapon and keeps it for 10 frames. In practice mode rockets target
        /// balloons instead of players.
        /// </summary>
        public void FireActiveWeapon(MainGame.WeaponType Type)
        {
            float Angle = MathHelper.WrapAngle(Camera.cameraArc) + NormalCamOffset;
            RocketDirection = Vector3.Transform(Vector3.Up, Matrix.CreateFromYawPitchRoll(PRS.Rotation.Y, -MathHelper.PiOver2 - Angle, 0));
            RocketPosition = PRS.Position + RocketOffset;

            WeaponFiredCount = 10;

            switch(Type)
            {
                case MainGame.WeaponType.Rocket:
                    FireWeapon = 1;
                    if (Game1.GameHelper.Practice)
                        MainGame.weaponManager.FireRocketAtBalloon(ref RocketPosition, ref RocketDirection);
                    else
                        MainGame.weaponManager.FireMonoRocket(ref RocketPosition, ref RocketDirection, (short)ID);
                break;
                case MainGame.WeaponType.TriRocket:
                    FireWeapon = 2;
                    MainGame.weaponManager.FireTriRocket(ref RocketPosition, ref RocketDirection, (short)ID);
                break;
                case MainGame.WeaponType.Banana:
                    FireWeapon = 3;
                    MainGame.weaponManager.AddVortex(ref RocketPosition);
                break;
                case MainGame.WeaponType.StarPower:
                    FireWeapon = 4;
                    StarPower = true;
                    StarPowerCount = 300;
                break;
            }
        }
        #region Renderings
        /// <summary>
        /// Hidden while the camera is too close. Remote players are not drawn during their spawn
        /// freeze, but a spawning local player is. After the match only the champion is drawn, with
        /// the jetpack but no bazooka.
        /// </summary>
        public void Draw3D(AvatarCamera camera)
        {
            if (!GameOver)
            {
                if (!Camera.ToClose)
                {
                    if (!Spawning || !Remote)
                    {
                        this.Renderer.View = camera.View;
                        this.Renderer.Projection = camera.Projection;
                        if (Renderer != null)
                        this.Renderer.Draw(BonesToDraw, new AvatarExpression());
                        
                        DrawJetPack(camera);
                        // The bazooka is hidden during the fire cooldown.
                        if (WeaponFireCount < 1)
                        {
                            if (!Remote)
                                DrawBazooka(camera);
                            else
                                DrawBazookaRemote(camera);
                        }
                    }
                }
            }
            else
            {
                if (Champion)
                {
                    if (Renderer != null)
                    {
                        this.Renderer.View = camera.View;
                        this.Renderer.Projection = camera.Projection;
                        this.Renderer.Draw(BonesToDraw, new AvatarExpression());
                    }
                    DrawJetPack(camera);
                }
            }
        }

        /// <summary>
        /// Begins and ends its own sprite batch. It is drawn only for a local player, and only on
        /// the game-over screen, during the spawn freeze or while a shoulder button is held; the
        /// practice pause overlay is added inside the same batch.
        /// </summary>
        public void DrawOver2D(SpriteBatch Sprite)
        {
            if (!Remote)
            {
                if (GameOver || Spawning || GS.IsButtonDown(Buttons.LeftShoulder) || GS.IsButtonDown(Buttons.RightShoulder))
                {

                    Sprite.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                    if (GameOver)
                    {
                        DrawGameOver(Sprite);
                    }
                    else if (Spawning || GS.IsButtonDown(Buttons.LeftShoulder) || GS.IsButtonDown(Buttons.RightShoulder))
                    {
                        MainGame.ActiveGame.DrawStats(Sprite);
                    }
                    if (Game1.GameHelper.Practice)
                    {
                        if (MainGame.ActiveGame.paused)
                        {
                            MainGame.ActiveGame.DrawPause(Sprite);
                        }
                    }
                    Sprite.End();
                }
            }
        }

        /// <summary>
        /// Draws into a batch the caller has begun. It is hidden during the spawn freeze and after
        /// the game, and the timer shows only when the clock is running.
        /// </summary>
        public void DrawHUD(SpriteBatch Sprite)
        {
            if (!GameOver && !Spawning)
            {
                Sprite.Draw(GlobalModelLibrary.HUD, Vector2.Zero, Color.White);
                if (Game1.GameHelper.RadioOn)
                {
                    Sprite.Draw(GlobalModelLibrary.RadioOverlay, Vector2.Zero, Color.White);
                    Sprite.DrawString(GlobalModelLibrary.Font, Game1.soundManager.GetSongName(), SongPos, Color.White, 0, Vector2.Zero, .3f, SpriteEffects.None, 0);
                }

                Sprite.DrawString(GlobalModelLibrary.Font, (Damage * 100).ToString(), DamagePos, Color.Black, 0, Vector2.Zero, .77f, SpriteEffects.None, 0);

                if(MainGame.ActiveGame.Players.Count > 1 || Game1.GameHelper.Practice)
                    Sprite.DrawString(GlobalModelLibrary.Font, GameTimer.ToString(), TimerPos, Color.Black, 0, Vector2.Zero, .77f, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// For remote players only: the damage value in red at the tracker box, then the box
        /// itself.
        /// </summary>
        public void Draw2D(SpriteBatch Sprite)
        {
            if (Remote && !GameOver && !Spawning)
            {
                Sprite.DrawString(GlobalModelLibrary.Font, (Damage * 100).ToString(), trackerBox.TextPos, Color.Red, 0, Vector2.Zero, .3f, SpriteEffects.None, 0);
                trackerBox.Draw(Sprite);
            }
        }

        public void DrawActiveWeapons(AvatarCamera Camera)
        {
            switch(ActiveWeapon)
            {
                case MainGame.WeaponType.Rocket:
                    DrawMonoMissile(Camera);
                break;
                case MainGame.WeaponType.Banana:
                    DrawMonoMissile(Camera);
                break;
                case MainGame.WeaponType.TriRocket:
                    if (NumberOfRockets > 0)
                        DrawTriMissiles(Camera);
                break;

            }
        }

        /// <summary>
        /// Draws the rocket model at HotDogScale, attached to bone 19's world matrix so it follows
        /// that bone.
        /// </summary>
        public void DrawMonoMissile(AvatarCamera Camera)
        {
            Matrix WMatrix = Matrix.CreateScale(HotDogScale);

            foreach (ModelMesh mesh in GlobalModelLibrary.Rocket.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();

                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                    effect.World = WMatrix * BonesTransformedToWorldSpace[19];
                }

                mesh.Draw();
            }
        }

        public void DrawTriMissiles(AvatarCamera Camera)
        {

        }

        /// <summary>
        /// Spins the model 0.1 radians per call, wrapped to ±π, and attaches it to bone 0's world
        /// matrix.
        /// </summary>
        public void RenderTriMissiles(AvatarCamera Camera, Model model)
        {
            HotDogRotation.Y = MathHelper.WrapAngle(HotDogRotation.Y - .1f);
            Matrix WMatrix = Matrix.CreateScale(HotDogScale) * Matrix.CreateRotationY(HotDogRotation.Y);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();

                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                    effect.World = WMatrix * BonesTransformedToWorldSpace[0];
                }

                mesh.Draw();
            }

        }

        private Matrix JetPackDrawMatrix = Matrix.Identity;
        private Matrix JetPackMatrix = Matrix.Identity;
        private Vector3 JetPackOffset = new Vector3(0.0036f, -0.023f, -0.219f);
        private float JetPackScale = 0.0165f;
        private float JetPackRotation = MathHelper.PiOver2;
        

        Color JetpackColor = new Color(0, 234, 255);

        byte ColorByte = 255;
        byte ColorCount = 0;
        /// <summary>
        /// Fades the nose from cyan at full fuel to red when empty. For example, fuel 600 gives 127
        /// and the colour (128,127,127). Below 40, which is about 188 fuel, it flashes: 11 calls
        /// cyan, then 10 calls the fuel colour.
        /// </summary>
        private void UpdateJetpackColor()
        {
            ColorByte = (byte)((float)Math.Max(JetpackFuel, 0) / JetpackMaxFuel * 255);
            if (ColorByte < 40)
            {
                if (ColorCount++ > 10)
                {
                    JetpackColor.G = ColorByte;
                    JetpackColor.B = ColorByte;
                    JetpackColor.R = (byte)(255 - ColorByte);
                }
                else
                {
                    JetpackColor.G = 255;
                    JetpackColor.B = 255;
                    JetpackColor.R = 0;
                }
                if (ColorCount > 20)
                    ColorCount = 0;
            }
            else
            {
                JetpackColor.G = ColorByte;
                JetpackColor.B = ColorByte;
                JetpackColor.R = (byte)(255 - ColorByte);
            }
        }

        /// <summary>
        /// Draws the jetpack body and then the tinted nose with JetPackDrawMatrix from the last
        /// Update; the colour step runs once per draw.
        /// </summary>
        public void DrawJetPack(AvatarCamera Camera)
        {
            UpdateJetpackColor();

            foreach (ModelMesh mesh in GlobalModelLibrary.JetPack.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                    effect.World = JetPackDrawMatrix;
                }

                mesh.Draw();
            }

            foreach (ModelMesh mesh in GlobalModelLibrary.JetPackNose.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.View = Camera.View;
                    effect.DiffuseColor = JetpackColor.ToVector3();
                    effect.Projection = Camera.Projection;
                    effect.World = JetPackDrawMatrix;
                }

                mesh.Draw();
            }
        }

        private Matrix BazookaMatrix = Matrix.Identity;
        private Vector3 BazookaOffset = new Vector3(0, 0.2f, 0);
        private float BazookaScale = 0.07f;
        private float BazookaRotation = MathHelper.PiOver2;


        /// <summary>
        /// The local bazooka uses the camera's pitch and yaw, placed 0.2 above bone 20's position;
        /// only the bone's translation is used, not its rotation.
        /// </summary>
        public void DrawBazooka(AvatarCamera Camera)
        {
            BazookaMatrix = Matrix.CreateScale(BazookaScale) * 
                            Matrix.CreateRotationX(Camera.cameraArc + NormalCamOffset) * 
                            Matrix.CreateRotationY(Camera.cameraRotation) * 
                            Matrix.CreateTranslation(BonesTransformedToWorldSpace[20].Translation + BazookaOffset);

            foreach (ModelMesh mesh in GlobalModelLibrary.Rocket.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                    effect.World = BazookaMatrix;
                }

                mesh.Draw();
            }
        }

        /// <summary>
        /// The remote bazooka takes the pitch from this player's own Camera arc, not the viewing
        /// camera's, and the yaw from PRS turned by a half turn.
        /// </summary>
        public void DrawBazookaRemote(AvatarCamera Camera)
        {
            BazookaMatrix = Matrix.CreateScale(BazookaScale) * Matrix.CreateRotationX(this.Camera.cameraArc + NormalCamOffset) * Matrix.CreateRotationY(PRS.Rotation.Y + MathHelper.Pi) * Matrix.CreateTranslation(BonesTransformedToWorldSpace[20].Translation + BazookaOffset);

            foreach (ModelMesh mesh in GlobalModelLibrary.Rocket.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.View = Camera.View;
                    effect.Projection = Camera.Projection;
                    effect.World = BazookaMatrix;
                }

                mesh.Draw();
            }

        }

        #endregion
        /// <summary>
        /// True only on the frame a button goes down, so UpdateInput must run exactly once per
        /// frame before it.
        /// </summary>
        public bool CheckInput(Buttons button)
        {
            return GS.IsButtonDown(button) && LGS.IsButtonUp(button);
        }
        /// <summary>
        /// The previous state must be saved before reading the new one, or CheckInput never sees a
        /// press.
        /// </summary>
        public void UpdateInput()
        {
            LGS = GS;
            GS = GamePad.GetState(playerIndex);
        }

        /// <summary>
        /// Edits the PRS passed in from Game1.GameHelper's pad rather than this player's. The
        /// sticks and triggers act every frame they are held; the shoulders act once per press.
        /// </summary>
        public void PositionRotate(ref PosRoScale PRS)
        {
            PRS.Position.X += Game1.GameHelper.GS.ThumbSticks.Left.X / 10;
            if (Game1.GameHelper.GS.Triggers.Left > 0)
            {
                PRS.Position.Y += .05f;
            }
            if (Game1.GameHelper.CheckInput(Buttons.LeftShoulder))
            {
                PRS.Position.Y -= .05f;
            }
            PRS.Position.Z += Game1.GameHelper.GS.ThumbSticks.Left.Y / 10;

            PRS.Rotation.X += Game1.GameHelper.GS.ThumbSticks.Right.X / 10;
            if (Game1.GameHelper.GS.Triggers.Right > 0)
            {
                PRS.Rotation.Y += .05f;
            }
            if (Game1.GameHelper.CheckInput(Buttons.RightShoulder))
            {
                PRS.Rotation.Y -= .05f;
            }
            PRS.Rotation.Z += Game1.GameHelper.GS.ThumbSticks.Right.Y / 10;

            if (Game1.GameHelper.GS.IsButtonDown(Buttons.Y))
            {
                PRS.Scale += .001f;
            }
            if (Game1.GameHelper.GS.IsButtonDown(Buttons.A))
            {
                PRS.Scale -= .001f;
            }
        }

        /// <summary>
        /// Each bone's world matrix is its local pose times its bind pose times its parent's world
        /// matrix. Root bones use renderer.World, so the results already include the avatar's
        /// placement. boneToUpdate must already hold BoneCount entries.
        /// </summary>
        static void BonesToWorldSpace(AvatarRenderer renderer, List<Matrix> localTransforms, List<Matrix> boneToUpdate)
        {
            IList<Matrix> bindPose = renderer.BindPose;
            IList<Matrix> boneTransforms = localTransforms;
            IList<int> parentBones = renderer.ParentBones;

            // We bones are ordered such that parent bones precede their
            // children, so we can simply loop over the bone array from
            // beginning to end and be guaranteed to hit all the parent
            // bones before their children. Transforming the bone matrices
            // from skeleton space to world space is then simply a case of
            // concatenating the absolute bone transform with the parent
            // bone matrix. We are not required to calculate the inverse
            // bind pose matrix in this sample as we explicitly stored the
            // bind pose matrices together with the original and animated
            // bone transforms.
            for (int bone = 0; bone < AvatarRenderer.BoneCount; bone++)
            {
                Matrix parentBoneTransform = (parentBones[bone] == -1) ?
                                            renderer.World : boneToUpdate[parentBones[bone]];

                boneToUpdate[bone] = Matrix.Multiply(Matrix.Multiply(boneTransforms[bone],
                                                           bindPose[bone]), parentBoneTransform);
            }
        }

        /// <summary>
        /// Builds the subtree under avatarBone: starting with that bone, each later bone whose
        /// parent is already in the list is added. For example, if bone 12's parent is the start
        /// bone and bone 15's parent is 12, both are added.
        /// </summary>
        private List<int> FindInfluencedBones(AvatarBone avatarBone, ReadOnlyCollection<int> parentBones)
        {
            List<int> influencedBones = new List<int>();

            influencedBones.Add((int)avatarBone);

            // Because of how the renderer orders the bones, we can assume that no bone will be preceded by any of it's children,
            // and so we can loop through the parent bone array once to determine which bones are influenced by our bone
            for (int i = influencedBones[0] + 1; i < parentBones.Count; i++)
            {
                if (influencedBones.Contains(parentBones[i]))
                    influencedBones.Add(i);
            }

            return influencedBones;
        }
    }
}
