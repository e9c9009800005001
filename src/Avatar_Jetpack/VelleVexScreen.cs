using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Avatar_Jetpack
{
    /// <summary>
    /// Super Boise: runs the MiniGame as a menu screen; B or Back returns to the previous menu
    /// screen.
    /// </summary>
    public class VelleVexScreen : GameScreen
    {
        MiniGame miniGame;

        public override void LoadContent(ContentManager Content)
        {
            miniGame = new MiniGame(Content.Load<Texture2D>("Textures/SuperBoisePlayer"), Content.Load<Texture2D>("Textures/SuperBoiseShot"));
        }

        public override void Update(GameTime gameTime)
        {
            miniGame.Update();
            if (Game1.GameHelper.CheckInput(Buttons.B) || Game1.GameHelper.CheckInput(Buttons.Back))
            {
                MenuScreen.LastScreen();
            }
        }

        public override void Draw(GameTime gameTime, ref SpriteBatch Sprite)
        {
            miniGame.Draw(Sprite);
        }
    }
}
