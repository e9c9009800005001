/*
 * Places health, rate-of-fire and boost pickups at positions chosen by map number, spins a ring
 * around each, and applies a pickup's effect to a player within 5 units. Each pickup has a public
 * static flag and a private visible flag. Update reads the static flag and then sets it back to
 * true, while taking a pickup sets it false. The pickup therefore hides from the next Update and
 * returns after 62 Updates. Draw renders only visible pickups, and UpdateMenu only spins the
 * rings.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    public class PowerUpManager
    {
        public Vector3 HealthPosition;
        /// <summary>
        /// Static, so it is shared by every PowerUpManager and can be cleared from outside. A false
        /// value restarts that pickup's respawn countdown.
        /// </summary>
        public static bool HealthActive;
        public Vector3 ROFPosition;
        public static bool RofActive;
        public Vector3 BoostPosition;
        public static bool BoostActive;
        DrawModel HealthModel;
        DrawModel ROFModel;
        DrawModel BoostModel;

        /// <summary>
        /// Visible and collectable flags. They start true, but the first Update sets them false if
        /// the static flags still hold their default false.
        /// </summary>
        bool HealthActuallyActive = true;
        bool RofActuallyActive = true;
        bool BoostActuallyActive = true;

        /// <summary>
        /// Updates counted since each static flag last became true; reset to 0 while the flag is
        /// false.
        /// </summary>
        int BoostCount = 0;
        int HealthCount = 0;
        int ROFActiveCount = 0;

        Matrix HealthPowerUpRingDrawMatrix;
        Matrix RofPowerUpRingDrawMatrix;
        Matrix BoostPowerUpRingDrawMatrix;

        Matrix HealthPowerUpRingMatrix;
        Matrix RofPowerUpRingMatrix;
        Matrix BoostPowerUpRingMatrix;
        Matrix SpinMatrix;

        /// <summary>
        /// Grows by 0.05 radians per spin and is never reduced. Only the angle passed to
        /// CreateRotationY is wrapped, and a full turn takes about 126 calls.
        /// </summary>
        float RotationAngle = 0;

        public PowerUpManager(int MapType)
        {
            // Map types 0 to 3 set positions; any other value leaves all three at Vector3.Zero.
            switch (MapType)
            {
                case 0:
                    HealthPosition = new Vector3(132.697f, 73, 134.194f);
                    ROFPosition = new Vector3(165.31f, 135.47f, 113.23f);
                    BoostPosition = new Vector3(16, 40, 16);
                    break;
                case 1:
                    HealthPosition = new Vector3(124.31f, 68, 130.41f);
                    ROFPosition = new Vector3(255, 30, 255);
                    BoostPosition = new Vector3(0, 30, 0);
                    break;
                case 2:
                    HealthPosition = new Vector3(128, 190, 128);
                    ROFPosition = new Vector3(187.3f, 66.17f, 28.33f);
                    BoostPosition = new Vector3(187.3f, 66.17f, 227.67f);
                    break;
                case 3:
                    HealthPosition = new Vector3(128, 150, 128);
                    ROFPosition = new Vector3(16, 232, 48);
                    BoostPosition = new Vector3(240, 122, 32);
                    break;
            }
            // Scale 0.15 and then translate, so the ring is shrunk about its own origin before it
            // is moved to the pickup.
            HealthPowerUpRingMatrix = Matrix.CreateScale(.15f) * Matrix.CreateTranslation(HealthPosition);
            RofPowerUpRingMatrix = Matrix.CreateScale(.15f) * Matrix.CreateTranslation(ROFPosition);
            BoostPowerUpRingMatrix = Matrix.CreateScale(.15f) * Matrix.CreateTranslation(BoostPosition);
            HealthModel = new DrawModel(GlobalModelLibrary.Heart, HealthPosition, Vector3.Zero, .15f, false);
            ROFModel = new DrawModel(GlobalModelLibrary.Rocket, ROFPosition, Vector3.Zero, .15f, false);
            BoostModel = new DrawModel(GlobalModelLibrary.JetPack, BoostPosition, Vector3.Zero, .15f, false);
        }

        public void UpdateMenu()
        {
            // SpinMatrix comes first in the product, so each ring rotates about its own vertical
            // axis before being placed and spins in place.
            SpinMatrix = Matrix.CreateRotationY(MathHelper.WrapAngle(RotationAngle += .05f));
            HealthPowerUpRingDrawMatrix = SpinMatrix * HealthPowerUpRingMatrix;
            RofPowerUpRingDrawMatrix = SpinMatrix * RofPowerUpRingMatrix;
            BoostPowerUpRingDrawMatrix = SpinMatrix * BoostPowerUpRingMatrix;
        }

        public void Update(AvatarPlayer play)
        {
            SpinMatrix = Matrix.CreateRotationY(MathHelper.WrapAngle(RotationAngle += .05f));
            #region PowerUpHandle
            // The test passes when the old count is 61, so the pickup shows again on the 62nd
            // Update after the flag is true.
            if (HealthActive)
            {
                if (HealthCount++ > 60)
                {
                    HealthActuallyActive = true;
                }
            }
            else
            {
                HealthActuallyActive = false;
                HealthCount = 0;
            }
            if (BoostActive)
            {
                if (BoostCount++ > 60)
                {
                    BoostActuallyActive = true;
                }
            }
            else
            {
                BoostActuallyActive = false;
                BoostCount = 0;
            }

            if (RofActive)
            {
                if (ROFActiveCount++ > 60)
                {
                    RofActuallyActive = true;
                }
            }
            else
            {
                RofActuallyActive = false;
                ROFActiveCount = 0;
            }

            // Re-armed after being read. A clear made by a pickup below, or by outside code, is
            // seen at the start of the next Update.
            HealthActive = true;
            RofActive = true;
            BoostActive = true;
            if (HealthActuallyActive)
            {
                HealthPowerUpRingDrawMatrix = SpinMatrix * HealthPowerUpRingMatrix;
                if (Vector3.Distance(play.DesiredPosition,
                    HealthPosition) < 5)
                {
                    // Health is taken only when there is damage to halve. With zero damage it
                    // stays up and nothing happens.
                    if (play.Damage > 0)
                    {
                        play.HealthCount = 3250;
                        // Integer division: damage 7 becomes 3, and damage 1 becomes 0.
                        play.Damage = (ushort)(play.Damage / 2);
                        HealthActive = false;
                        MainGame.networkManager.AddMessage("Damaged Reduced 50%", GlobalModelLibrary.BlueColor);
                    }
                }
            }
            if (RofActuallyActive)
            {
                RofPowerUpRingDrawMatrix = SpinMatrix * RofPowerUpRingMatrix;
                if (Vector3.Distance(play.DesiredPosition,
                    ROFPosition) < 5)
                {
                    // Rapid fire and boost are taken on any contact. The counter is set, not added
                    // to, so taking one again restarts it at 1000, or 1500 for boost.
                    RofActive = false;
                    play.ROFCount = 1000;
                    MainGame.networkManager.AddMessage("Rapid Fire Rockets Enabled", GlobalModelLibrary.BlueColor);
                }
            }
            if (BoostActuallyActive)
            {
                BoostPowerUpRingDrawMatrix = SpinMatrix * BoostPowerUpRingMatrix;
                if (Vector3.Distance(play.DesiredPosition,
                    BoostPosition) < 5)
                {
                    BoostActive = false;
                    play.BoostCount = 1500;
                    MainGame.networkManager.AddMessage("Unlimited Boost Enabled", GlobalModelLibrary.BlueColor);
                }
            }
            #endregion

        }

        public void Draw(AvatarCamera Camera)
        {
            // A pickup's visible flag stays set until the next Update, so it is still drawn on the
            // frame it is taken.
            if (HealthActuallyActive)
            {
                DrawPowerUpRing(ref HealthPowerUpRingDrawMatrix, Camera);
                HealthModel.Draw(Camera);
            }
            if (RofActuallyActive)
            {
                DrawPowerUpRing(ref RofPowerUpRingDrawMatrix, Camera);
                ROFModel.Draw(Camera);
            }
            if (BoostActuallyActive)
            {
                DrawPowerUpRing(ref BoostPowerUpRingDrawMatrix, Camera);
                BoostModel.Draw(Camera);
            }
        }

        public void DrawPowerUpRing(ref Matrix World, AvatarCamera Camera)
        {
            // The ring model is shared, so its effects are overwritten with this ring's matrices
            // on each call. Every mesh gets the same world matrix, with no bone transforms.
            foreach (ModelMesh mesh in GlobalModelLibrary.PowerUpRing.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = World;
                    
                    effect.View = Camera.View;



                    effect.Projection = Camera.Projection;
                }

                mesh.Draw();
            }
        }

    }
}
