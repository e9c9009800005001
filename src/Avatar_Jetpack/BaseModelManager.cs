/*
 * Base for model managers: every virtual collision check returns false and every per-player and
 * per-camera hook does nothing. A derived manager overrides only the checks and draw stages it
 * needs, and callers can treat every manager alike.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AvatarHotDog;



namespace Avatar_Jetpack
{
     #region base_manger
    public class BaseModelManager
    {
     
        public virtual bool CheckCollision(ref BoundingSphere bounds)
        {
            return false;
        }

        public virtual bool CheckCameraCollision(ref Vector3 bounds)
        {
            return false;
        }

        /// <summary>
        /// Position and velocity are passed by ref, so an override can change the caller's values
        /// in place; this base leaves them untouched.
        /// </summary>
        public virtual bool CheckBalloonCollision(ref Vector3 Position, ref Vector3 Velocity)
        {
            return false;
        }
        public virtual void CheckCollision(AvatarPlayer Play)
        {
        }
        public virtual void CheckPlatformCollision(AvatarPlayer Play)
        {
        }
        public virtual void PreDraw(AvatarCamera Camera)
        {
        }
        public virtual void Draw(AvatarCamera Camera)
        {
        }
        public virtual void DrawLast(AvatarCamera Camera)
        {
        }
    }
    #endregion

}
