/*
 * Two rocket variants nested in WeaponManager. Each constructor passes position, direction, target
 * index and, optionally, the firer to Rocket, then sets speed 3, turn speed 0.05 and damage 2.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using AvatarHotDog;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;


using PririVo.Interactive.Serializers;
namespace Avatar_Jetpack
{
    public partial class WeaponManager
    {

        public class TriRocket : Rocket
        {
            public TriRocket(ref Vector3 Position, ref Vector3 Direction, int TargetIndex, short firer)
                : base(ref Position, ref Direction, TargetIndex, firer)
            {
                // Assigned after the base constructor runs, so these values replace any the base
                // set. Both variants use identical values.
                Speed = 3f; TurnSpeed = .05f; Damage = 2;
            }
            public TriRocket(ref Vector3 Position, ref Vector3 Direction, int TargetIndex)
                : base(ref Position, ref Direction, TargetIndex)
            {
                Speed = 3f; TurnSpeed = .05f; Damage = 2;
            }


        }
        public class MonoRocket : Rocket
        {
            public MonoRocket(ref Vector3 Position, ref Vector3 Direction, int TargetIndex, short firer)
                : base(ref Position, ref Direction, TargetIndex, firer)
            {
                Speed = 3f; TurnSpeed = .05f; Damage = 2;
            }
            public MonoRocket(ref Vector3 Position, ref Vector3 Direction, int TargetIndex)
                : base(ref Position, ref Direction, TargetIndex)
            {
                Speed = 3f; TurnSpeed = .05f; Damage = 2;
            }


        }
    }
}
