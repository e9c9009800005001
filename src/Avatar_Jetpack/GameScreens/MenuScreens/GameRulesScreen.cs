/*
 * Rules menu screen: Update goes back to the previous menu when Game1.GameHelper reports the B
 * button, and Draw opens and closes the sprite batch with nothing drawn between.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Avatar_Jetpack.GameScreens.MenuScreens
{
    public class GameRulesScreen : GameScreen
    {
        public override void LoadContent(ContentManager Content)
        {
        }
        public override void Update(GameTime gameTime)
        {
            if (Game1.GameHelper.CheckInput(Buttons.B))
            {
                MenuScreen.LastScreen();
            }
        }

        public override void Draw(GameTime gameTime, ref SpriteBatch Sprite)
        {
            Sprite.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            Sprite.End();
        }
    }
}
