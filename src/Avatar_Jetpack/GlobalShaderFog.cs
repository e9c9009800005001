using Microsoft.Xna.Framework;

namespace Avatar_Jetpack
{
    //This class contains all the global shader fog and terrain shader fog variables that I could think of
    //There are a lot of these variables and the fact that I copied this method from a map provided by MS
    //for std shaders should suffice as a reason for all the disorganization
    internal class GlobalShaderFog
    {
        /// <summary>
        /// Private constructor: only the static members are used.
        /// </summary>
        private GlobalShaderFog() { }
        
        /// <summary>
        /// Static fog settings shared by every shader that reads them; a change here affects all
        /// maps at once.
        /// </summary>
        private static bool fogOn;
        private static float fogNear;
        private static float fogFar;
        private static float fogAltitudeScale;
        private static float fogThining;
        private static Color fogColor;
        
        public static bool FogOn { get { return fogOn; } set { fogOn = value; } }
        public static float FogNear { get { return fogNear; } set { fogNear = value; } }
        public static float FogFar { get { return fogFar; } set { fogFar = value; } }
        public static float FogAltitudeScale { get { return fogAltitudeScale; } set { fogAltitudeScale = value; } }
        public static float FogThining { get { return fogThining; } set { fogThining = value; } }
        public static Color FogColor { get { return fogColor; } set { fogColor = value; } }
    }
}
