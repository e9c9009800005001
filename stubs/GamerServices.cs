// Stands in for the Xbox-only part of Microsoft.Xna.Framework.GamerServices (gamers, profiles and
// the Guide) that MonoGame lacks. Nobody is signed in unless a test calls SignedInGamer.SignIn, the
// Guide shows nothing, and the game stays in trial mode unless a test sets Guide.IsTrialMode.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Gives the shared gamer picture a blank 64x64 texture once the graphics device exists.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        /// <summary>
        /// Makes the component for the game.
        /// </summary>
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Creates the blank gamer picture.
        /// </summary>
        public override void Initialize()
        {
            Gamer.Profile.GamerPicture = new Texture2D(Game.GraphicsDevice, 64, 64);
            base.Initialize();
        }
    }

    /// <summary>
    /// A gamer's profile; every gamer shares one.
    /// </summary>
    public class GamerProfile
    {
        /// <summary>
        /// Blank until GamerServicesComponent is initialized, null before.
        /// </summary>
        public Texture2D GamerPicture;
    }

    /// <summary>
    /// A gamer, signed in here or joined to a network session.
    /// </summary>
    public abstract class Gamer
    {
        #region Fields
        internal static GamerProfile Profile = new GamerProfile();
        internal static List<SignedInGamer> SignedIn = new List<SignedInGamer>();

        /// <summary>
        /// The gamers signed in on this machine, in sign-in order.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers = new SignedInGamerCollection(SignedIn);

        /// <summary>
        /// The gamer's name.
        /// </summary>
        public string Gamertag;
        #endregion

        /// <summary>
        /// Returns the gamer's profile.
        /// </summary>
        public GamerProfile GetProfile()
        {
            return Profile;
        }
    }

    /// <summary>
    /// What a signed-in gamer may do.
    /// </summary>
    public class GamerPrivileges
    {
        /// <summary>
        /// May play online.
        /// </summary>
        public bool AllowOnlineSessions = true;
    }

    /// <summary>
    /// A gamer's game settings.
    /// </summary>
    public class GameDefaults
    {
        /// <summary>
        /// Look up and down are swapped.
        /// </summary>
        public bool InvertYAxis;
    }

    /// <summary>
    /// A gamer signed in on a controller of this machine.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        #region Fields
        /// <summary>
        /// The controller the gamer signed in on.
        /// </summary>
        public PlayerIndex PlayerIndex;

        /// <summary>
        /// The gamer's avatar.
        /// </summary>
        public AvatarDescription Avatar = AvatarDescription.CreateRandom();

        /// <summary>
        /// What the gamer may do.
        /// </summary>
        public GamerPrivileges Privileges = new GamerPrivileges();

        /// <summary>
        /// The gamer's game settings.
        /// </summary>
        public GameDefaults GameDefaults = new GameDefaults();

        /// <summary>
        /// Signed in to Xbox LIVE.
        /// </summary>
        public bool IsSignedInToLive = true;

        /// <summary>
        /// A guest of another gamer.
        /// </summary>
        public bool IsGuest;
        #endregion

        /// <summary>
        /// For tests: signs a LIVE gamer with online rights in on the controller and returns it.
        /// </summary>
        public static SignedInGamer SignIn(PlayerIndex index, string gamertag)
        {
            SignedInGamer gamer = new SignedInGamer();
            gamer.PlayerIndex = index;
            gamer.Gamertag = gamertag;
            SignedIn.Add(gamer);
            return gamer;
        }

        /// <summary>
        /// For tests: signs out whoever is signed in on the controller.
        /// </summary>
        public static void SignOut(PlayerIndex index)
        {
            SignedIn.Remove(SignedInGamers[index]);
        }
    }

    /// <summary>
    /// The signed-in gamers, by position and by controller.
    /// </summary>
    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        /// <summary>
        /// Wraps the list of signed-in gamers.
        /// </summary>
        public SignedInGamerCollection(IList<SignedInGamer> list)
            : base(list)
        {
        }

        /// <summary>
        /// The gamer at the position in sign-in order.
        /// </summary>
        public new SignedInGamer this[int index]
        {
            get { return Items[index]; }
        }

        /// <summary>
        /// The gamer signed in on the controller, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                    if (gamer.PlayerIndex == index)
                        return gamer;
                return null;
            }
        }
    }

    /// <summary>
    /// The icon of a message box.
    /// </summary>
    public enum MessageBoxIcon { Alert }

    /// <summary>
    /// The console's system dialogs; none is shown here.
    /// </summary>
    public static class Guide
    {
        #region Fields
        /// <summary>
        /// A dialog is open; never here.
        /// </summary>
        public static bool IsVisible;

        /// <summary>
        /// The game is not bought. Only a test may set it.
        /// </summary>
        public static bool IsTrialMode = true;
        #endregion

        /// <summary>
        /// Shows nothing and completes at once through the callback.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            TaskCompletionSource<int?> done = new TaskCompletionSource<int?>(state);
            done.SetResult(null);
            callback(done.Task);
            return done.Task;
        }

        /// <summary>
        /// No button was chosen: returns null.
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return null;
        }

        /// <summary>
        /// Shows nothing.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        /// <summary>
        /// Shows nothing; the game stays in trial mode.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Shows nothing.
        /// </summary>
        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
        }
    }
}
