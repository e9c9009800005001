using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_Jetpack
{
    /// <summary>
    /// Shared per-frame input state and options. Update must run once per frame before any
    /// CheckInput call.
    /// </summary>
    public class Singleton
    {
        public PlayerIndex FirstPlayerIndex;
        public KeyboardState KS, KLS;
        public GamePadState GS, GLS;
        public MouseState MS, MLS;

        public bool Practice = false;
        public int PracticeCount = 0;
        public bool Inverted = false;//True is for people like me, who like down = forward
        public bool SoundEffectsOn = true;
        public bool RumbleEnabled = true;
        public bool RadioOn = true;
        public void ResetOptions()
        {
            Inverted = false;//True is for people like me, who like down = forward
            SoundEffectsOn = true;
            RumbleEnabled = true;
            MediaPlayer.IsMuted = false;
            RadioOn = true;
        }
        /***************************
         * Name: Update
         * Abstract: Updates the input states required for the screens
         * Returns: void
         * Parameters: none
         **************************/
        public void Update()
        {
            // The last frame's state is kept before polling so CheckInput can detect new presses.
            GLS = GS;
            GS = GamePad.GetState(FirstPlayerIndex);

            KLS = KS;
            KS = Keyboard.GetState();

            MLS = MS;
            MS = Mouse.GetState();

            // The sound manager is not updated until loading has finished.
            if (Game1.EverythingLoaded)
            {
                Game1.soundManager.Update();
            }
        }

        /// <summary>
        /// True only on the first frame a button is held. It is false while the button stays down.
        /// </summary>
        public bool CheckInput(Buttons Button)
        {
            return GS.IsButtonDown(Button) && GLS.IsButtonUp(Button);
        }

        public bool CheckInput(Keys Key)
        {
            return KS.IsKeyDown(Key) && KLS.IsKeyUp(Key);
        }
    }
}
