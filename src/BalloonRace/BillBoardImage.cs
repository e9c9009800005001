/*
 * Places a 2D sprite at a 3D world point. Update projects the point to screen coordinates and sets
 * a depth-based scale, then Draw renders the texture or a number at that spot, so Update must run
 * first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Avatar_Jetpack;


namespace BalloonRace
{
    class BillBoardImage
    {
        public Vector3 Position;
        public Vector2 DrawPosition;
        public Vector2 TextPosition;
        public Vector2 Origin;
        public float Scale;
        public Texture2D Text;

        float InitialScale = 800;
         float TextScaleFactor = 0.7186414f;

        GraphicsDevice device;

        public BillBoardImage(Vector3 Position, ref Texture2D Text, GraphicsDevice device)
        {
            this.device = device;
            // Origin is the texture's center, found with integer division, so the sprite is
            // centered on the projected point.
            Origin = new Vector2(Text.Width / 2, Text.Height / 2);
            this.Text = Text;
            this.Position = Position;
            TextPosition = new Vector2(-30, -37);
        }
        
        public void Update(Avatar_Jetpack.AvatarCamera Cam)
        {
            // An identity world matrix means Position is used as a world point. projected.Z is the
            // depth in the range 0 to 1.
            Vector3 projected = device.Viewport.Project(Position, Cam.Projection, Cam.View, Matrix.Identity);

            // Scale shrinks toward zero as depth nears 1. For example, a depth of 0.999 gives (1 -
            // 0.999) * 800 = 0.8, while a depth of 1 or more gives zero or less, which both Draw
            // overloads skip.
            Scale = (1 - projected.Z) * InitialScale;

            DrawPosition.X = projected.X;
            DrawPosition.Y = projected.Y;
        }
        public void Update(Avatar_Jetpack.AvatarCamera Cam, Vector3 Position)
        {
            this.Position = Position;
            Update(Cam);
        }

        public void Draw(ref SpriteBatch Sprite)
        {
            if (Scale > 0)
            {
                Sprite.Draw(Text, DrawPosition, null, Color.White, 0, Origin, Scale, SpriteEffects.None, 0);
            }
        }

        public void Draw(ref SpriteBatch Sprite, ref SpriteFont Font, ref int NumDogs)
        {
            if (Scale > 0)
            {
                // The count is shifted by TextPosition and drawn at 0.7186414 times the image
                // scale.
                Sprite.DrawString(Font, NumDogs.ToString(), DrawPosition + TextPosition, Color.White, 0,
                                  Vector2.Zero, Scale * TextScaleFactor, SpriteEffects.None, 0);
            }
        }
    }
}
