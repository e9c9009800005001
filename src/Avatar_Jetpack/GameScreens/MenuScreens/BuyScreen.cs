/*
 * Shows the purchase screen while the game runs in trial mode. Pressing X opens the platform store
 * for the first player. The screen closes on B or Back, or as soon as trial mode ends.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Avatar_Jetpack.GameScreens.MenuScreens
{
    public class BuyScreen : GameScreen
    {
        Texture2D BackgroundTexture;

        public override void LoadContent(ContentManager Content)
        {
            BackgroundTexture = Content.Load<Texture2D>("Textures/BuyScreen");
        }

        public override void Update(GameTime gameTime)
        {
            if (Game1.GameHelper.CheckInput(Microsoft.Xna.Framework.Input.Buttons.B)||Game1.GameHelper.CheckInput(Microsoft.Xna.Framework.Input.Buttons.Back))
            {
                MenuScreen.LastScreen();
            }
            else
                if (!Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                {
                    MenuScreen.LastScreen();
                }

            // This check is separate from the exit checks above.
            if (Game1.GameHelper.CheckInput(Microsoft.Xna.Framework.Input.Buttons.X))
            {
                Game1.TheStore.ActivateBuyScreen(Game1.GameHelper.FirstPlayerIndex);
            }
        }

        public override void Draw(GameTime gameTime, ref SpriteBatch Sprite)
        {
            Sprite.Draw(BackgroundTexture, Vector2.Zero, Color.White);
        }
    }
}
