using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_Jetpack
{
    /// <summary>
    /// A sprite-sheet animation drawn at the screen point its world Offset projects to: one row
    /// of sourceRect-sized frames, each shown for a thirtieth of a second; done once the last
    /// frame has run.
    /// </summary>
    public class MovieInstance
    {
        public Texture2D Sprite;
        public Vector3 Offset;
        public bool done = false;
        public Rectangle sourceRect;
        public Rectangle destinationRect;
        float frameTime = 1f / 30f;
        float elapsed = 0;

        /// <summary>
        /// Advances the frame and centres the sprite on screenPos.
        /// </summary>
        public void Update(GameTime gameTime, Vector3 screenPos)
        {
            elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
            int frame = (int)(elapsed / frameTime);
            if ((frame + 1) * sourceRect.Width > Sprite.Width)
            {
                done = true;
                return;
            }
            sourceRect.X = frame * sourceRect.Width;
            destinationRect = new Rectangle((int)screenPos.X - sourceRect.Width / 2, (int)screenPos.Y - sourceRect.Height / 2, sourceRect.Width, sourceRect.Height);
        }
    }
}
