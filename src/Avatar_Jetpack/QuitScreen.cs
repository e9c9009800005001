/*
 * Quit confirmation screen that draws one full-screen image and responds to pad buttons. B or Back
 * returns to the previous menu screen, A sets the Quit flag, and in trial mode X opens the
 * purchase screen for the first player. LoadContent must load both images before Draw runs. Draw
 * picks the trial or regular image using the same Guide.IsTrialMode test that Update uses.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;




namespace Avatar_Jetpack
{
    public class QuitScreen : GameScreen
    {
        Texture2D QuitScreenReg;
        Texture2D QuitScreenTrial;

        public override void LoadContent(ContentManager Content)
        {
            QuitScreenReg = Content.Load<Texture2D>("Textures/QuitScreen");
            QuitScreenTrial = Content.Load<Texture2D>("Textures/QuitScreenTrial");
        }


        public override void Update(GameTime gameTime)
        {
            // These checks are independent, so a frame in which both B and A report true both
            // leaves the screen and sets Quit.
            if (Game1.GameHelper.CheckInput(Buttons.B) ||
                Game1.GameHelper.CheckInput(Buttons.Back))
            {
                MenuScreen.LastScreen();
            }

            if (Game1.GameHelper.CheckInput(Buttons.A))
            {
                Quit = true;
            }

            if (Guide.IsTrialMode)
            {
                if (Game1.GameHelper.CheckInput(Buttons.X))
                {
                    Game1.TheStore.ActivateBuyScreen(Game1.GameHelper.FirstPlayerIndex);
                }
            }
           
        }

        public override void Draw(GameTime gameTime, ref SpriteBatch Sprite)
        {
            if (Guide.IsTrialMode)
            {
                Sprite.Draw(QuitScreenTrial, Vector2.Zero, Color.White);
            }
            else
            {
                Sprite.Draw(QuitScreenReg, Vector2.Zero, Color.White);
            }
            

        }

    }
}
