/*
 * Wraps a box and a sphere, and reports a tested sphere as a hit only when it overlaps both,
 * checking the sphere first.
 */
using Microsoft.Xna.Framework;
using System.Linq;

namespace Avatar_Jetpack
{
    public class BoundingBS
    {
        public BoundingSphere Sphere;
        public BoundingBox Box;

        public BoundingBS(BoundingBox box, BoundingSphere sphere)
        {
            Sphere = sphere;
            Box = box;
        }

        /// <summary>
        /// Any result other than Disjoint counts, so touching, intersecting and containment all
        /// pass.
        /// </summary>
        public bool Check(ref BoundingSphere inBounds)
        {
            if (Sphere.Contains(inBounds) != ContainmentType.Disjoint)
                if (Box.Contains(inBounds) != ContainmentType.Disjoint)
                    return true;
                else
                    return false;
            else
                return false;

        }

    }
}
