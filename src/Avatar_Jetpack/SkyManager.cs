/*
 * Wraps one sky box, creating and loading a fresh one for the given map type. LoadContent must run
 * before Draw, because Sky is only created there and Draw forwards to it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Avatar_Jetpack
{
    public class SkyManager
    {
        private SkyBox Sky;

        public void LoadContent(ContentManager Content, int MapType)
        {
            Sky = new SkyBox();
            Sky.LoadContent(Content, MapType);
        }

        public void Draw(GameTime gameTime, AvatarCamera Camera)
        {
            Sky.Draw(gameTime, Camera);
        }
    }
}
