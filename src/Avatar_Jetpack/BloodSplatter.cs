/*
 * Holds the position, rotation and texture source rectangle for one sprite drawn around its own
 * centre.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Avatar_Jetpack
{
    public class BloodSplatter
    {

        public Vector2 Pos;

        public Rectangle SourceRect;

        public Vector2 Origin;

        public float Rotation;

        public BloodSplatter(Rectangle Source, Vector2 Pos,float Rotation)
        {

            SourceRect = Source;
            // Integer division is used, so a source 7 pixels wide gives an origin X of 3.
            Origin = new Vector2(SourceRect.Width / 2, SourceRect.Height / 2);
            this.Pos = Pos;
            this.Rotation = Rotation;
        }
    }
}
