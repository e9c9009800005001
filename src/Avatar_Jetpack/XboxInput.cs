/*
 * Tracks one player's gamepad across frames: Update shifts the current state into the previous one
 * and reads a new one, so it must run once per frame before CheckInput. CheckInput is true only on
 * the frame a button goes from up to down.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
namespace Avatar_Jetpack
{
    public class XboxInput
    {
        public PlayerIndex localPlayerIndex;
        private GamePadState CurrentGPState;
        private GamePadState LastGPState;
        public XboxInput(PlayerIndex Index)
        {
            localPlayerIndex = Index;
        }
        public void Update()
        {
            LastGPState = CurrentGPState;
            CurrentGPState = GamePad.GetState(localPlayerIndex);
        }

        public bool CheckInput(Buttons buttonToCheck)
        {
            if (CurrentGPState.IsButtonDown(buttonToCheck))
            {
                if (LastGPState.IsButtonUp(buttonToCheck))
                    return true;
            }
            return false;
        }
    }
}
