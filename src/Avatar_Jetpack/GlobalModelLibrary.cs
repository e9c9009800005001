using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Jetpack
{
    /// <summary>
    /// The font, textures, colours and models shared by every screen and map. Load runs on the
    /// loading thread before the maps load, since they read it.
    /// </summary>
    public class GlobalModelLibrary
    {
        #region Fonts and Colors
        public static SpriteFont Font;
        public static Color NotificationColor = Color.Orange;
        public static Color BlueColor = new Color(40, 110, 220);
        #endregion

        #region Textures
        public static Texture2D HTP, Pause, CityPostCard, TrackerBox, TrackerArrow, DefaultPicture, HUD, WinScreen, RadioOverlay;
        public static Texture2D MainMenuUnselected, MainMenuSelected, MainMenuOptionsUnselected, MainMenuOptionsSelected;
        #endregion

        #region Models
        public static Model Rocket, JetPack, JetPackNose, Heart, PowerUpRing, MysteryBox, Car;
        #endregion

        /// <summary>
        /// Loads everything above from Content.
        /// </summary>
        public void Load(ContentManager Content)
        {
            // The ContentManager caches by asset name, so calling Load again returns the same
            // objects. A missing asset throws and leaves the later fields unset.
            Font = Content.Load<SpriteFont>("Font");

            // Paths are relative to Content.RootDirectory.
            HTP = Content.Load<Texture2D>("Textures/HTP");
            Pause = Content.Load<Texture2D>("Textures/Pause");
            CityPostCard = Content.Load<Texture2D>("Textures/CityPostCard");
            TrackerBox = Content.Load<Texture2D>("Textures/TrackerBox");
            TrackerArrow = Content.Load<Texture2D>("Textures/TrackerArrow");
            DefaultPicture = Content.Load<Texture2D>("Textures/DefaultPicture");
            HUD = Content.Load<Texture2D>("Textures/HUD");
            WinScreen = Content.Load<Texture2D>("Textures/WinScreen");
            RadioOverlay = Content.Load<Texture2D>("Textures/RadioOverlay");
            MainMenuUnselected = Content.Load<Texture2D>("Textures/MainMenuUnselected");
            MainMenuSelected = Content.Load<Texture2D>("Textures/MainMenuSelected");
            MainMenuOptionsUnselected = Content.Load<Texture2D>("Textures/MainMenuOptionsUnselected");
            MainMenuOptionsSelected = Content.Load<Texture2D>("Textures/MainMenuOptionsSelected");

            Rocket = Content.Load<Model>("Models/Rocket");
            JetPack = Content.Load<Model>("Models/JetPack");
            JetPackNose = Content.Load<Model>("Models/JetPackNose");
            Heart = Content.Load<Model>("Models/Heart");
            PowerUpRing = Content.Load<Model>("Models/PowerUpRing");
            MysteryBox = Content.Load<Model>("Models/MysteryBox");
            Car = Content.Load<Model>("Models/Car");
        }
    }
}
