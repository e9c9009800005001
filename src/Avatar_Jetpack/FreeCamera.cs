/*
 * Declares an empty internal camera class with no state or behavior.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Avatar_Jetpack;

#endregion

namespace Avatar_Jetpack
{
    class FreeCamera
    {
    }
}
