/*
 * Shows a full-screen song credits image. The player leaves with B or Back, which returns to the
 * previous menu screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Content;
using Highscores;

namespace Avatar_Jetpack.GameScreens.MenuScreens
{
    public class AboutMusicScreen : GameScreen
    {
        Texture2D BackgroundTexture;
        public override void LoadContent(ContentManager Content)
        {
            BackgroundTexture = Content.Load<Texture2D>("Textures/SongCredits");
        }
        public override void Update(GameTime gameTime)
        {
            // Either button sends the player back. There is no other exit from this screen.
            if (Game1.GameHelper.CheckInput(Buttons.B) || Game1.GameHelper.CheckInput(Buttons.Back))
            {
                MenuScreen.LastScreen();
            }
        }
        public override void Draw(GameTime gameTime, ref SpriteBatch Sprite)
        {
            Sprite.Draw(BackgroundTexture, Vector2.Zero, Color.White);
        }
    }
}
