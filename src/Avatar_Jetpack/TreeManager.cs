/*
 * Builds world matrices for instanced tree models from a list of ground positions and draws them
 * in two passes. SetTrees wraps each position in a Tree, which lifts it, scales it and turns it
 * about Y, then keeps only the resulting matrices in TreeWorlds. DrawTrees draws nothing until
 * SetTrees has run. While the camera is below height 120, it also has the active map's billboard
 * manager draw a pass after each model pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using InstancedModelSample;

namespace Avatar_Jetpack
{
    public class TreeManager
    {
        public InstancedModel TreeModel;

        public Tree[] Trees;
        bool DrawBillboards = false;

        Matrix[] TreeWorlds;


        public TreeManager(InstancedModel TreeModel)
        {
            this.TreeModel = TreeModel;
            // Initialize uses the game's shared graphics device, so Game1.graphics must exist
            // before any TreeManager is built.
            TreeModel.Initialize(Game1.graphics.GraphicsDevice);
        }
        public void SetTrees(List<Vector3> Positions)
        {
            List<Tree> TreeList = new List<Tree>();

            for (int i = 0; i < Positions.Count; i++)
            { 
                TreeList.Add(new Tree(Positions[i]));
            }

            List<Matrix> TreeWorldList = new List<Matrix>();

            for (int i = 0; i < TreeList.Count; i++)
            {
                TreeWorldList.Add(TreeList[i].World);
            }


            // The array is replaced wholesale on each call; an empty position list gives an empty
            // array rather than null, so DrawTrees still passes its null check.
            TreeWorlds = TreeWorldList.ToArray();
        }

        public class Tree
        {
            public Vector3 Position;
            public Matrix World;

            public float Scale;
            public Tree(Vector3 Position)
            {
                Scale = 0.2f;
                this.Position = Position;
                // Only the field is raised 5 units; the Position parameter keeps the ground
                // height.
                this.Position.Y += 5;

                // Scale comes first and translation last, so the model is scaled and turned about
                // its own origin; the yaw is PI times X/Z, e.g. X 66, Z 132 gives PI/2.
                World = Matrix.CreateScale(this.Scale)
                    * Matrix.CreateRotationX(0f)
                    * Matrix.CreateRotationY((float)Math.PI * (Position.X/Position.Z))
                    * Matrix.CreateRotationZ(0f)
                    * Matrix.CreateTranslation(this.Position);
            }
        }
        public void DrawTrees(AvatarCamera Camera)
        {
            // Billboards are drawn only while the camera is below height 120.
            DrawBillboards = (Camera.Position.Y < 120);

            if (TreeWorlds != null)
            {
                // The first pass draws with depth writes on, so the blended pass depth-tests
                // against it.
                TreeModel.DrawInstances(TreeWorlds, Camera.View, Camera.Projection);

                    if (DrawBillboards)
                    {
                        if (MainGame.ActiveMap.billboardManager != null)
                        {
                            MainGame.ActiveMap.billboardManager.DrawBillBoardPass();
                        }
                        else
                        {
                            // Clearing the flag here keeps the second pass from calling a missing
                            // billboard manager.
                            DrawBillboards = false;
                        }
                    }

                // The second pass draws blended over the first with depth writes off so soft leaf
                // edges don't hide each other.
                Game1.graphics.GraphicsDevice.DepthStencilState = Microsoft.Xna.Framework.Graphics.DepthStencilState.DepthRead;
                Game1.graphics.GraphicsDevice.BlendState = Microsoft.Xna.Framework.Graphics.BlendState.NonPremultiplied;
                TreeModel.DrawInstances(TreeWorlds, Camera.View, Camera.Projection);
                if (DrawBillboards)
                {
                    MainGame.ActiveMap.billboardManager.DrawBillBoardPass();
                }
                // Restores the blend and depth states.
                Game1.graphics.GraphicsDevice.BlendState = Microsoft.Xna.Framework.Graphics.BlendState.Opaque;
                // Resets to the default states so later draws are not left blended with depth
                // writes off.
                Game1.graphics.GraphicsDevice.DepthStencilState = Microsoft.Xna.Framework.Graphics.DepthStencilState.Default;
            }
        }
    }
    
}
