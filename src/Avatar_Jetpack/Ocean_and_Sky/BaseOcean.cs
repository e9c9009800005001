/*
 * Base for ocean renderers: it holds a public water Effect and offers empty virtual load, update
 * and draw hooks for subclasses to override, with the camera passed to update and draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Avatar_Jetpack.Ocean_and_Sky
{
    public class BaseOcean
    {
        public Effect WaterEffect;
        public virtual void LoadContent(ContentManager Content)
        {
            
        }

        public virtual void Update(AvatarCamera cam)
        {
            
        }

        public virtual void Draw(GameTime gameTime, AvatarCamera cam)
        {
            
        }
    }
}
