/*
 * Base for objects that occupy a bounding volume. It stores that volume together with a position,
 * scale and rotation that subclasses set. It can also turn a second box, myDrawBounds, into eight
 * green corner vertices plus index pairs for the box's twelve edges. BuildBoxCorners reads
 * myDrawBounds, so that box must be set first; DrawBounds has no body.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace VolumetricCloudsSample.VolumetricClouds
{
    public class VolumusObject
    {
        private BasicEffect shader;
        protected VertexPositionColor[] points;
        protected short[] index;

        public Vector3 myPosition;
        public Vector3 myScale;
        public Quaternion myRotation;

        public BoundingBox volume;
        protected BoundingBox myDrawBounds;
        
        public Color boxColor = Color.Red;


        public VolumusObject(BoundingBox volume)
        {        
            this.volume = volume;
        }

        public void DrawBounds(Vector3 offestPos)
        {
        }    
      
        /// <summary>
        /// XNA's GetCorners returns corners 0 to 3 on the face at Max.Z and 4 to 7 on the face at
        /// Min.Z, each listed going around its face. Swapping corners 0 and 1, and 4 and 5, leaves
        /// each face's edges as pairs 0-1, 0-2, 1-3 and 2-3, offset by 4 for the far face. Point k
        /// on the near face lines up with point k+4 on the far face.
        /// </summary>
        protected void BuildBoxCorners()
        {          
            points = new VertexPositionColor[8];


            Vector3[] corners = myDrawBounds.GetCorners();

            points[0] = new VertexPositionColor(corners[1], Color.Green);
            points[1] = new VertexPositionColor(corners[0], Color.Green);
            points[2] = new VertexPositionColor(corners[2], Color.Green);
            points[3] = new VertexPositionColor(corners[3], Color.Green);
            points[4] = new VertexPositionColor(corners[5], Color.Green);
            points[5] = new VertexPositionColor(corners[4], Color.Green);


            points[6] = new VertexPositionColor(corners[6], Color.Green);
            points[7] = new VertexPositionColor(corners[7], Color.Green);

            // Twelve index pairs, one per edge: four on the near face, four on the far face, then
            // four joining point k to point k+4.
            short[] ind ={   0,1,              
                             0,2,
                             1,3,
                             2,3,

                             4,5,
                             4,6,
                             5,7,
                             6,7,

                             0,4,
                             1,5,
                             2,6,
                             3,7
            };
            index = ind;
        }
    }
}
