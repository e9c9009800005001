/*
 * Projects a 3D world position onto the screen and places a picture there, so something in the
 * world can be tracked on the HUD. Update must run before Draw each frame. Targets in front of the
 * camera are clamped to screen margins. For other targets the picture is pinned to the opposite
 * edge.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;




namespace Avatar_Jetpack
{
    public class TrackerBox
	{
		private Rectangle DestRectangle;
		private float RectWidth;
		private float RectHeight;
		private Texture2D Texture;
        public Texture2D gamerPicture;
		private Vector3 transformedCoordinates;
        public Vector2 TextPos;
        private float ArrowRotation;

        private float InitialScale=30;
        private float Scale=0;

        bool Arrow = false;

        Vector2 GamerPicturePos = new Vector2(0,0);

        private Vector2 Origin;
		public TrackerBox(Texture2D boxTexture,Texture2D arrowTexture)
		{
            Arrow=true;

			RectHeight = boxTexture.Height; // Height of the Rectangle
			RectWidth = boxTexture.Width; // Width of the Rectangle

			DestRectangle = new Rectangle(0, 0, (int)RectWidth, (int)RectHeight);

			Texture = boxTexture;
            // The arrow texture is stored as the picture that Draw shows, and the origin is set to
            // its centre.
            gamerPicture = arrowTexture;

            Origin = new Vector2(arrowTexture.Width / 2, arrowTexture.Height / 2);
		}

        public void Update(ref Vector3 Position, Avatar_Jetpack.AvatarCamera Cam)
		{

			transformedCoordinates = Game1.graphics.GraphicsDevice.Viewport.Project(Position,
			  Cam.Projection,
			  Cam.View,
			  Matrix.Identity);


            // A depth below 1 counts as visible. Otherwise X is flipped to the other side, so a
            // point at X 300 puts the picture at 1200, and one at X 900 puts it at 80.
            if (transformedCoordinates.Z < 1)
            {
                GamerPicturePos.X = MathHelper.Clamp(transformedCoordinates.X, 50, 1150);
                // The picture sits 100 pixels above the projected point, with Y held between 60
                // and 620 and X between 50 and 1150.
                GamerPicturePos.Y = MathHelper.Clamp(transformedCoordinates.Y - 100, 60, 620);
            }
            else
            {
                GamerPicturePos.Y = MathHelper.Clamp(transformedCoordinates.Y - 100, 60, 620);

                if (transformedCoordinates.X < 640)
                    GamerPicturePos.X = 1200;
                else
                    GamerPicturePos.X = 80;




            }

            // TextPos is placed 100 pixels to the right of the picture and 30 pixels above it, for
            // callers to use.
            TextPos.X = GamerPicturePos.X + 100;
            TextPos.Y = GamerPicturePos.Y - 30;

		}


		public void Draw(SpriteBatch sprite)
		{
            if (gamerPicture != null)
            {

                sprite.Draw(gamerPicture, GamerPicturePos, Color.White);
            }
		}
	}
}
