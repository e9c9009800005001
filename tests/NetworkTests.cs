/*
 * Plays both of NetworkManager's match types by driving the menu and pad through the host. The
 * practice test waits out the fly-in and moves, flies, steers the right stick toward the bot's
 * balloon each frame, fires until the bot is hit, forces the ranking, then pauses and leaves. The
 * online test signs in gamer One and turns off trial mode, then has the game host a session and
 * joins gamer Two to it in process. Send and LastPosition write and read packets field by field in
 * the order NetworkManager uses. The finally block signs the gamers out and restores trial mode.
 */
using System;
using System.Reflection;
using Avatar_Jetpack;
using Avatar_Jetpack.GameScreens.MenuScreens;
using AvatarHotDog;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace Avatar_Jetpack.Tests
{
    /// <summary>
    /// NetworkManager's two matches, entered from the main menu: the practice match against the
    /// bot, and the online match in which a second gamer of the in-process session stands for
    /// the other machine, sending and reading packets in NetworkManager's layout.
    /// </summary>
    [Collection("Game")]
    public class NetworkTests
    {
        GameHost host;

        public NetworkTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void PracticeFliesInMovesFliesFiresHitsTheBotEndsInTheRankingAndPausesBackToTheMenu()
        {
            host.ToMainMenu();
            host.Choose(MenuScreenOptionManger.GenericOptions.SecondOption);
            Assert.True(host.WaitFor(() => Game1.GameScreenStack.Peek() == Game1.MainGameScreen, 120), "Practice did not enter the game");
            // Right after entering, the practice flag is set but the match is not active yet; it
            // becomes active only after the fly-in.
            Assert.True(Game1.GameHelper.Practice);
            Assert.False(MainGame.networkManager.PracticeGameActive);
            AvatarPlayer player = MainGame.ActiveGame.Players[0];
            Assert.True(host.WaitFor(() => MainGame.networkManager.PracticeGameActive && !player.Spawning, 600), "the player did not spawn after the fly-in");

            Vector3 start = player.DesiredPosition;
            host.Pad(leftStick: new Vector2(0, 1));
            host.Frame(30);
            // Only X and Z are compared, so height changes do not count as movement.
            Assert.True(Vector2.Distance(new Vector2(start.X, start.Z), new Vector2(player.DesiredPosition.X, player.DesiredPosition.Z)) > 1, "the left stick did not move the player");

            host.Pad(Buttons.LeftTrigger);
            Assert.True(host.WaitFor(() => player.JetPackOn && player.Velocity.Y > 0, 300), "the left trigger did not lift the player");

            // Aim at the bot with the right stick and pull the right trigger afresh now and then.
            bool fired = false;
            for (int i = 0; i < 3000 && !TargetBalloonManager.BotActive; i++)
            {
                Vector2 aim = Vector2.Zero;
                host.Invoke(() =>
                {
                    // The direction runs from a point 2.5 units above the player's position to the
                    // first balloon's centre.
                    Vector3 to = Vector3.Normalize(MainGame.BalloonManager.Balloons[0].Center - player.PRS.Position - new Vector3(0, 2.5f, 0));
                    // This is the yaw error: Atan2(-x, -z) is the heading of the target, with -Z
                    // as forward, minus the player's yaw, wrapped into [-π, π]. A balloon straight
                    // along -Z gives Atan2(0, 1) = 0.
                    float yaw = MathHelper.WrapAngle((float)Math.Atan2(-to.X, -to.Z) - player.PRS.Rotation.Y);
                    // The pitch error combines the target's elevation, a fixed offset and the
                    // camera's current arc.
                    float arc = -(float)Math.Asin(to.Y) - 2.09f - player.Camera.cameraArc;
                    // This is proportional steering, with each stick axis clamped to [-1, 1]. For
                    // example, a yaw error of 0.05 gives a stick X of -0.4. The vertical axis is
                    // negated when the controls are inverted.
                    aim = new Vector2(MathHelper.Clamp(-yaw * 8, -1, 1), MathHelper.Clamp(-arc * 15 * (Game1.GameHelper.Inverted ? -1 : 1), -1, 1));
                    // The flag latches once any balloon-hunting rocket exists, even if it has
                    // since gone.
                    fired |= MainGame.weaponManager.Rockets.Exists(r => r.BalloonHunter);
                });
                // The trigger is pulled only on frames 39, 79, 119 and so on.
                host.Pad(rightStick: aim, rightTrigger: i % 40 == 39 ? 1 : 0);
                host.Frame();
            }
            Assert.True(fired, "the right trigger fired no rocket");
            Assert.True(TargetBalloonManager.BotActive, "no rocket hit the bot");

            host.Pad();
            // Cutting the timer to 1 ends the match within a few updates.
            host.Invoke(() => player.GameTimer = 1);
            Assert.True(host.WaitFor(() => player.GameOver && player.Champion, 20000), "the timer did not end in the ranking");

            // Each button is held for one frame and released for the next, so the game sees a
            // separate press every time.
            host.Pad(Buttons.Start);
            host.Frame();
            host.Pad();
            host.Frame();
            Assert.True(MainGame.ActiveGame.paused, "Start did not pause");
            host.Pad(Buttons.B);
            host.Frame();
            host.Pad();
            host.Frame();
            Assert.False(MainGame.ActiveGame.paused, "B did not resume");
            host.Pad(Buttons.Start);
            host.Frame();
            host.Pad();
            host.Frame();
            host.Pad(Buttons.A);
            host.Frame();
            host.Pad();
            host.Frame();
            Assert.Same(Game1.MainMenuScreen, Game1.GameScreenStack.Peek());
        }

        [Fact]
        public void OnlineMatchTradesMovesWithASecondGamerCreditsTheShooterOncePerDeathAndDropsWhoLeaves()
        {
            host.ToMainMenu();
            host.Invoke(() =>
            {
                // Both states are set on the game's side before choosing Online, and the finally
                // block reverses both.
                Guide.IsTrialMode = false;
                SignedInGamer.SignIn(PlayerIndex.One, "One");
            });
            try
            {
                host.Choose(MenuScreenOptionManger.GenericOptions.FirstOption);
                Assert.True(host.WaitFor(() => MainGame.networkManager.networkSession != null, 120), "Online Multiplayer made no session");
                Assert.Same(Game1.MainGameScreen, Game1.GameScreenStack.Peek());
                Assert.False(Game1.GameHelper.Practice);

                LocalNetworkGamer two = null;
                host.Invoke(() =>
                {
                    SignedInGamer.SignIn(PlayerIndex.Two, "Two");
                    // This takes the first session found, the one the game has just hosted.
                    NetworkSession session = NetworkSession.Join(NetworkSession.Find(NetworkSessionType.PlayerMatch, 1, null)[0]);
                    two = session.LocalGamers.Find(g => g.Gamertag == "Two");
                });
                Assert.True(host.WaitFor(() => MainGame.ActiveGame.Players.Count == 2, 10), "the joined gamer got no player");
                AvatarPlayer local = MainGame.ActiveGame.Players[0];
                AvatarPlayer remote = MainGame.ActiveGame.Players[1];
                Assert.Equal("Two", remote.GamerTag);

                // Two sees the local player move.
                Assert.True(host.WaitFor(() => !local.Spawning, 600), "the local player did not spawn");
                // Draining the queue first makes the later comparison use only positions sent
                // after the stick moved.
                Vector3 before = LastPosition(two);
                host.Pad(leftStick: new Vector2(0, 1));
                host.Frame(30);
                host.Pad();
                Assert.True(Vector3.Distance(before, LastPosition(two)) > 1, "Two did not see the local player move");

                // The local game sees Two move, and loads Two's avatar.
                Vector3 there = new Vector3(100, 60, 120);
                // The packet carries an avatar payload with justDied false, and Two's own Id as
                // hitBy.
                Send(two, true, there, false, two.Id);
                Assert.True(host.WaitFor(() => Vector3.Distance(remote.PRS.Position, there) < 1, 300), "the local game did not see Two move");
                Assert.True(remote.AvatarLoaded);

                // Two, once spawned, is drawn through the local camera, and its engine, straight
                // ahead of the local player, is heard in the middle.
                Assert.True(host.WaitFor(() => !remote.Spawning, 300), "Two did not spawn");
                host.Invoke(() =>
                {
                    remote.Draw3D(local.Camera);
                    // Drawing the remote player sets the View of the shared rocket model's first
                    // effect from the camera passed in.
                    Assert.Equal(local.Camera.View, ((BasicEffect)GlobalModelLibrary.Rocket.Meshes[0].Effects[0]).View);

                    // The local player stands 10 units along +Z from Two with yaw 0, so it faces
                    // -Z toward Two; a pan of 0 means the engine is heard in the centre.
                    local.DesiredPosition = remote.DesiredPosition + new Vector3(0, 0, 10);
                    local.PRS.Rotation.Y = 0;
                    remote.JetPackOn = true;
                    Game1.soundManager.UpdateEnemySounds();
                    // The list of engine sounds is private, and each entry exposes its
                    // SoundEffectInstance through a field named Instance.
                    object engines = typeof(SoundManager).GetField("EnemyInstances", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game1.soundManager);
                    object engine = ((System.Collections.IList)engines)[0];
                    SoundEffectInstance instance = (SoundEffectInstance)engine.GetType().GetField("Instance").GetValue(engine);
                    Assert.Equal(0, instance.Pan, 2);
                });

                // Two reports dying to the local player's rocket in several packets: one kill.
                short shooter = (short)local.ID;
                for (int i = 0; i < 5; i++)
                {
                    // Five packets in a row all carry justDied true with the local player as
                    // shooter.
                    Send(two, false, there, true, shooter);
                    host.Frame(3);
                }
                Assert.True(host.WaitFor(() => local.Kills == 1, 30), "the kill did not count for the shooter");
                host.Frame(10);
                // Ten more frames pass and the count stays at 1, so repeated packets for one death
                // add nothing.
                Assert.Equal(1, local.Kills);
                // A packet with justDied false comes between the deaths, so the next justDied true
                // counts as a new death and gives 2.
                Send(two, false, there, false, two.Id);
                host.Frame(3);
                Send(two, false, there, true, shooter);
                Assert.True(host.WaitFor(() => local.Kills == 2, 30), "the next death did not count");

                host.Invoke(() => SignedInGamer.SignOut(PlayerIndex.Two));
                Assert.True(host.WaitFor(() => MainGame.ActiveGame.Players.Count == 1, 10), "the gamer who left kept a player");

                host.Pad(Buttons.Back);
                host.Frame();
                host.Pad();
                host.Frame();
                Assert.Same(Game1.MainMenuScreen, Game1.GameScreenStack.Peek());
            }
            finally
            {
                host.Invoke(() =>
                {
                    // Two may already be signed out if the test reached its sign-out step, so
                    // sign-out happens only if Two is still there.
                    if (Gamer.SignedInGamers[PlayerIndex.Two] != null)
                        SignedInGamer.SignOut(PlayerIndex.Two);
                    SignedInGamer.SignOut(PlayerIndex.One);
                    Guide.IsTrialMode = true;
                });
            }
        }


        /// <summary>
        /// Reads every packet waiting for the gamer and returns the last position sent.
        /// </summary>
        Vector3 LastPosition(LocalNetworkGamer gamer)
        {
            // Starting from NaN means that, when no packet arrives, any Distance check against the
            // result is false and fails.
            Vector3 position = new Vector3(float.NaN);
            host.Invoke(() =>
            {
                PacketReader reader = new PacketReader();
                NetworkGamer sender;
                while (gamer.IsDataAvailable)
                {
                    gamer.ReceiveData(reader, out sender);
                    // The avatar flag comes first; when it is set, an Int32 length and that many
                    // bytes are skipped. Only the position after them is read, and the rest of
                    // each packet is ignored.
                    if (reader.ReadBoolean())
                        reader.ReadBytes(reader.ReadInt32());
                    position = reader.ReadVector3();
                }
            });
            return position;
        }

        /// <summary>
        /// Sends one packet in NetworkManager's layout as the gamer: standing still at position.
        /// </summary>
        void Send(LocalNetworkGamer gamer, bool avatar, Vector3 position, bool justDied, short hitBy)
        {
            host.Invoke(() =>
            {
                // Every field is written in NetworkManager's read order with its exact type, so
                // any change in order or width there must be mirrored here.
                PacketWriter writer = new PacketWriter();
                writer.Write(avatar);
                if (avatar)
                {
                    // The avatar payload is a length of 1 followed by a single byte.
                    writer.Write(1);
                    writer.Write(new byte[] { 7 });
                }
                writer.Write(position);
                // The three floats are zero and the camera arc is the default, which, together
                // with the zero vector and Standing, stands the gamer still.
                writer.Write(0f);
                writer.Write(0f);
                writer.Write(0f);
                writer.Write(AvatarCamera.CameraDefaultArc);
                writer.Write(Vector3.Zero);
                writer.Write((byte)AvatarPlayer.AimationState.Standing);
                writer.Write((sbyte)0);
                writer.Write(false);
                writer.Write(justDied);
                writer.Write(hitBy);
                writer.Write(0);
                // This Int32 is 1 only on packets that report a death.
                writer.Write(justDied ? 1 : 0);
                writer.Write((ushort)0);
                // The last two bytes are fixed values sent with every packet.
                writer.Write((byte)240);
                writer.Write((byte)15);
                gamer.SendData(writer, SendDataOptions.None);
            });
        }
    }
}
