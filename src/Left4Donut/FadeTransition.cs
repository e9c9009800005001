/*
 * Fades a full-screen texture in and out to cover screen changes. The state is static, so any code
 * can start a fade through Activate or ActivateBack. A single instance must call Update and Draw
 * each frame. Alpha rises until the screen is covered, then the screen is swapped or popped, and
 * then alpha falls back to zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Avatar_Jetpack;

namespace Left4Donut
{
    public class FadeTransition
    {
        Texture2D TransitionTexture;
        /// <summary>
        /// Only the alpha channel changes. The colour tints the texture and sets its transparency.
        /// </summary>
        static Color color;
        static bool TransitionUp = false;
        static bool TransitionActive = false;
        static bool back = false;

        static GameScreen next;

        public FadeTransition(ContentManager Content)
        {
            TransitionTexture = Content.Load<Texture2D>("Textures/Transition");
            color = Color.White;
        }

        static void ResetTransition()
        {
            TransitionActive = true;
            TransitionUp = true;
            color.A = 0;
        }

        /// <summary>
        /// The target screen is stored, and it is only switched to once the fade-in reaches full
        /// cover.
        /// </summary>
        public static void Activate(GameScreen nextScreen)
        {
            next = nextScreen;
            back = false;
            ResetTransition();
        }

        /// <summary>
        /// The stored next screen is left unchanged. At full cover, the back flag pops the current
        /// screen instead.
        /// </summary>
        public static void ActivateBack()
        {
            back = true;
            ResetTransition();
        }

        public void Update()
        {
            if (TransitionActive)
            {
                if (TransitionUp)
                {
                    // Alpha rises 7 per update. After 36 updates it reaches 252, which is clamped
                    // to 255 before it can wrap past the byte range.
                    color.A += 7;
                    if (color.A > 245)
                    {
                        color.A = 255;
                        TransitionUp = false;
                        if (!back)
                        {
                            Game1.ChangeScreen(next);
                        }
                        else
                        {
                            Game1.LastScreen();
                        }
                    }
                }
                else
                {
                    // Falling from 255 by 7, alpha reaches 3 after 36 updates. It is then set to 0
                    // and the fade ends.
                    color.A -= 7;
                    if (color.A < 7)
                    {
                        color.A = 0;
                        TransitionActive = false;
                    }
                }
            }
        }

        public void Draw(SpriteBatch sprite)
        {
            if (TransitionActive)
            {
                // Game1.Draw resets the device states the sprite batch changes before the next 3D
                // drawing.
                sprite.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                // The batch is non-premultiplied, so the alpha in color sets the coverage
                // directly.
                sprite.Draw(TransitionTexture, Vector2.Zero, color);
                sprite.End();
            }
        }
    }
}
