/*
 * Pairs a distance with an integer index or a string key, and acts as its own comparer so a list
 * of them can be sorted by distance.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace VolumetricCloudsSample.VolumetricClouds
{
    public class distData : IComparer<distData>
    {
        public float dist;
        public int idx;
        public string key;

        public distData()
        {
        }

        public distData(int idx, float dist)
        {
            this.idx = idx;
            this.dist = dist;
        }

        public distData(string key, float dist)
        {
            this.key = key;
            this.dist = dist;
        }

        /// <summary>
        /// Orders by larger dist first.
        /// </summary>
        public int Compare(distData x, distData y)
        {
            // With x.dist 2 and y.dist 5 this returns a positive value, so x sorts after y.
            return y.dist.CompareTo(x.dist);
        }

        /// <summary>
        /// Returns the squared distance by squaring the vector length; it reads no fields.
        /// </summary>
        public float Distance(Vector3 v1, Vector3 v2)
        {
            Vector3 v = v2 - v1;
            float len = v.Length();
            return len * len;
        }
    }

}
