using Microsoft.Xna.Framework;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    /// <summary>
    /// One updraft vent: a column 10 wide and 60 high standing on Position. Players and rockets
    /// inside it are pushed upward.
    /// </summary>
    public class UpWoosher
    {
        public Vector3 Position;
        /// <summary>
        /// Places the vent's model at Position.
        /// </summary>
        public Matrix World;
        BoundingBox Column;
        Vector3 Lift = new Vector3(0, .03f, 0);

        public UpWoosher(Vector3 Position)
        {
            this.Position = Position;
            World = Matrix.CreateTranslation(Position);
            Column = new BoundingBox(Position - new Vector3(5, 0, 5), Position + new Vector3(5, 60, 5));
        }

        /// <summary>
        /// Adds the lift to the player's velocity, against gravity's 0.01 a frame.
        /// </summary>
        public void UpdateCollsion(AvatarPlayer Play)
        {
            if (Column.Contains(Play.Bounds) != ContainmentType.Disjoint)
                Play.Velocity += Lift;
        }

        /// <summary>
        /// Rockets keep their heading and are raised straight up.
        /// </summary>
        public void UpdateCollsion(WeaponManager.Rocket Rocket)
        {
            if (Column.Contains(Rocket.Bounds) != ContainmentType.Disjoint)
                Rocket.Position += Lift * 10;
        }
    }
}
