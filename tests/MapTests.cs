using Avatar_Jetpack;
using Avatar_Jetpack.GameScreens.MenuScreens;
using AvatarHotDog;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Avatar_Jetpack.Tests
{
    /// <summary>
    /// The four maps (tree fort, islands, city, space) answer the collision calls of the match:
    /// players land on their ground, the health pick-up halves damage, vents lift players and
    /// rockets, and rockets and the bot's balloon meet each map's solids.
    /// </summary>
    [Collection("Game")]
    public class MapTests
    {
        GameHost host;

        public MapTests(GameHost host)
        {
            this.host = host;
        }

        [Fact]
        public void APlayerDroppedOnEveryMapLandsOnItsGroundInAPracticeMatch()
        {
            PracticeMatch.Start(host);
            AvatarPlayer player = MainGame.ActiveGame.Players[0];
            // A spot on each map, in Maps order, and the height of the ground there: the fort's
            // middle floor, the islands' terrain, a city pavement, the space grid's floor.
            Vector3[] spots = { new Vector3(125, 90, 125), new Vector3(128, 90, 128), new Vector3(18, 70, 18), new Vector3(60, 90, 60) };
            float[] grounds = { 66.3f, MainGame.islandsMap.GameTerrain.GetAccurateHeight(ref spots[1]), 50.85f, 60.5f };
            // The raw height of a grid point far from the origin is the interpolated one.
            Vector3 grid = new Vector3(200, 0, 100);
            Assert.Equal(MainGame.islandsMap.GameTerrain.GetAccurateHeight(ref grid), MainGame.islandsMap.GameTerrain.GetHeight(ref grid));
            try
            {
                for (int i = 0; i < spots.Length; i++)
                {
                    GameMap map = Game1.MainMenuScreen.Maps[i];
                    int deaths = player.Deaths;
                    host.Invoke(() =>
                    {
                        MainGame.ActiveMap = map;
                        // The islands' lava rises after 2000 updates of a match: start calm.
                        IslandsMap.LavaWaitCount = 0;
                        LavaOcean.LavaHeight = 0;
                        player.PRS.Position = player.DesiredPosition = spots[i];
                        player.Velocity = Vector3.Zero;
                    });
                    host.Frame(400);

                    Assert.Same(Game1.MainGameScreen, Game1.GameScreenStack.Peek());
                    Assert.True(player.OnGround, map.GetType().Name);
                    Assert.InRange(player.PRS.Position.Y, grounds[i] - 0.5f, grounds[i] + 0.1f);
                    Assert.Equal(deaths, player.Deaths);
                }

                // On the ground, the left stick pushed fully forward runs forward.
                host.Pad(leftStick: new Vector2(0, 1));
                host.Frame(2);
                host.Pad();
                Assert.Equal(AvatarPlayer.AimationState.RunForward, player.CurrentAnimation);
            }
            finally
            {
                host.Invoke(() => MainGame.ActiveMap = MainGame.islandsMap);
                PracticeMatch.Leave(host);
            }
        }

        [Fact]
        public void TheHealthPickUpHalvesDamageAndIsLeftInPlaceWithNoDamage()
        {
            PracticeMatch.Start(host);
            AvatarPlayer player = MainGame.ActiveGame.Players[0];
            try
            {
                foreach (ushort damage in new ushort[] { 0, 8 })
                {
                    host.Invoke(() =>
                    {
                        player.Damage = damage;
                        player.PRS.Position = player.DesiredPosition = MainGame.ActiveMap.powerUpManager.HealthPosition;
                        player.Velocity = Vector3.Zero;
                    });
                    host.Frame();
                    Assert.Equal(damage / 2, player.Damage);
                    Assert.Equal(damage > 0, player.HealthCount > 0);
                }
            }
            finally
            {
                PracticeMatch.Leave(host);
            }
        }

        [Fact]
        public void VentsLiftPlayersAndRocketsInsideTheirColumnOnlyOnEveryMap()
        {
            host.ToMainMenu();
            host.Invoke(() =>
            {
                AvatarPlayer player = new AvatarPlayer(PlayerIndex.Four, new PosRoScale(Vector3.Zero, Vector3.Zero, 1f), AvatarDescription.CreateRandom());
                foreach (GameMap map in Game1.MainMenuScreen.Maps)
                {
                    Vector3 inside = map.wooshManager.Woshes[0].Position + new Vector3(0, 10, 0);
                    Vector3 beside = inside + new Vector3(20, 0, 0);
                    Vector3 forward = Vector3.Forward;
                    foreach (Vector3 spot in new[] { inside, beside })
                    {
                        float lift = spot == inside ? .03f : 0;
                        player.Bounds.Center = player.PRS.Position = player.DesiredPosition = spot;
                        player.Velocity = Vector3.Zero;
                        map.CheckPlayerCollision(player);
                        Assert.Equal(lift, player.Velocity.Y);

                        Vector3 at = spot;
                        WeaponManager.Rocket rocket = new WeaponManager.Rocket(ref at, ref forward, -1, 0);
                        map.wooshManager.CheckCollsion(rocket);
                        Assert.Equal(spot.Y + lift * 10, rocket.Position.Y, 3);
                    }
                }
            });
        }

        [Fact]
        public void RocketsAndTheBotsBalloonMeetEachMapsSolidsAndPassOpenAir()
        {
            host.ToMainMenu();
            host.Invoke(() =>
            {
                // A rocket's bounds in the fort's trunk, in the mountain's radio mast, on a city
                // pavement, on the space grid's floor, on the face of its middle cube and inside it.
                Vector3[] solids = { new Vector3(133, 40, 134), new Vector3(123.5f, 100, 212.36f), new Vector3(18, 50, 18), new Vector3(60, 60, 60), new Vector3(128, 180, 128), new Vector3(128, 160, 128) };
                GameMap[] owners = { MainGame.rocketMap, MainGame.rocketMap, MainGame.cityMap, MainGame.spaceMap, MainGame.spaceMap, MainGame.spaceMap };
                for (int i = 0; i < solids.Length; i++)
                {
                    BoundingSphere rocket = new BoundingSphere(solids[i], 2f);
                    Assert.True(owners[i].CheckObjectCollsion(ref rocket), solids[i].ToString());
                }
                foreach (GameMap map in Game1.MainMenuScreen.Maps)
                {
                    BoundingSphere rocket = new BoundingSphere(new Vector3(60, 150, 100), 2f);
                    Assert.False(map.CheckObjectCollsion(ref rocket), map.GetType().Name);
                }

                // The bot's balloon is pushed out of the fort's trunk and onto a pavement.
                Vector3 balloon = new Vector3(121, 30, 134);
                Vector3 velocity = Vector3.Zero;
                Assert.True(MainGame.rocketMap.CheckBalloonCollision(ref balloon, ref velocity));
                Assert.Equal(120f, balloon.X, 3);
                balloon = new Vector3(18, 50.5f, 18);
                Assert.True(MainGame.cityMap.CheckBalloonCollision(ref balloon, ref velocity));
                Assert.Equal(50.85f, balloon.Y, 3);
            });
        }
    }

    /// <summary>
    /// Enters and leaves a practice match through the main menu, as a player does.
    /// </summary>
    static class PracticeMatch
    {
        /// <summary>
        /// Main menu, Practice; returns once the local player has spawned.
        /// </summary>
        public static void Start(GameHost host)
        {
            host.ToMainMenu();
            host.Choose(MenuScreenOptionManger.GenericOptions.SecondOption);
            Assert.True(host.WaitFor(() => Game1.GameScreenStack.Peek() == Game1.MainGameScreen && MainGame.networkManager.PracticeGameActive
                && !MainGame.ActiveGame.Players[0].Spawning, 1000), "the practice match did not start");
        }

        /// <summary>
        /// B pauses the match and A on the pause screen goes back to the menu.
        /// </summary>
        public static void Leave(GameHost host)
        {
            host.Keys(Keys.B);
            host.Frame();
            host.Keys();
            host.Pad(Buttons.A);
            host.Frame(2);
            host.Pad();
            host.Frame();
            Assert.Same(Game1.MainMenuScreen, Game1.GameScreenStack.Peek());
        }
    }
}
