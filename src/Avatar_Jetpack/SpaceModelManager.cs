/*
 * Provides collision and drawing for a map built from a VertexGrid, through the BaseModelManager
 * overrides. A CollisionManager set up from the grid's bounding boxes handles player collision.
 * Sphere tests also go to the grid's own rocket check.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Avatar_Jetpack;
using Microsoft.Xna.Framework.GamerServices;
using InstancedModelSample;
using AvatarHotDog;
using Particle3DSample;




namespace Avatar_Jetpack
{
    public class SpaceModelManager : BaseModelManager
    {
        public static DrawModel ground = null;


        private GraphicsDevice device;

        VertexGrid vertexGrid;

        CollisionManager cManager;



        public SpaceModelManager(ContentManager Content)
        {

            device = Game1.graphics.GraphicsDevice;


            vertexGrid = new VertexGrid();


            List<BoundingBox> Boxes = new List<BoundingBox>(vertexGrid.Bounds);

            List<BoundingBS> BSs = new List<BoundingBS>();
            List<BoundingSphere> Spheres = new List<BoundingSphere>();

            // The sphere lists are empty, so only the grid boxes and the world box from (-10, -10,
            // -10) to (512, 500, 512) take part.
            cManager = new CollisionManager(new BoundingBox(new Vector3(-10f, -10f, -10f), new Vector3(512, 500, 512)), BSs, Boxes, Spheres);
        }




        public override bool CheckCollision(ref BoundingSphere bounds)
        {
            // A hit from either the collision manager or the grid counts, and the grid is skipped
            // once the manager reports a hit.
            return cManager.CheckCollision(ref bounds) || vertexGrid.CheckRocketCollision(ref bounds);
        }



        public override void CheckPlatformCollision(AvatarPlayer Play)
        {
            cManager.CheckPlatformCollision(Play);

        }


        public override void CheckCollision(AvatarPlayer Play)
        {
            cManager.CheckCollision(Play);
        }


        public override void Draw(AvatarCamera Camera)
        {
           
            vertexGrid.Draw(Camera);

        }


    }
}
