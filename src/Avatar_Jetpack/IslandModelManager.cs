/*
 * Loads one ground model at a fixed position and draws it as the island map's scenery. Both
 * collision overloads report no contact.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    public class IslandModelManager : BaseModelManager
    {
        GraphicsDevice device;
        /// <summary>
        /// This field is static, so every manager instance shares one ground model, and each new
        /// construction replaces it for all of them.
        /// </summary>
        public static DrawModel ground;

        public IslandModelManager(ContentManager Content)
        { 
            ground = new DrawModel(Content.Load<Model>("groundModel"), 
                       new Vector3(128f,1.1f,128f), Vector3.Zero, 1f, false);

            device = Game1.graphics.GraphicsDevice;
        }

        public override bool CheckCollision(ref BoundingSphere bounds)
        {
            return false; 
        }

        public override void CheckCollision(AvatarHotDog.AvatarPlayer Play)
        {
        }

        public override void Draw(AvatarCamera Camera)
        {
            ground.Draw(Camera);
        }
    }
}
