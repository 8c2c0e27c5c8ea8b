/*
 * Builds a textured quad in 3D and draws it as a billboard with an AlphaTestEffect. The quad's six
 * vertices are made around the origin from the scale, rotation and handle. Setters only raise
 * needVertexUpdate, and draw rebuilds the vertices once before the next frame it renders. Each
 * draw picks a world matrix from the view mode and the camera, then sets the camera matrices and
 * the inherited colour and alpha on the effect.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GarveNo
{
    class sprite : entity
    {
        /// <summary>
        /// Enumeração de formas de calcular os vértices no shader indicando o que determina a visualização do sprite como sendo de frente para a camera posicionada enumeração
        /// </summary>
        enum viewModes
        {
            Fixed, Free, Upright1, Upright2
        }


        private viewModes viewMode;

        /// <summary>
        /// The default size of 2 by 2 makes the quad span -1..1 on both axes when the handle is
        /// zero.
        /// </summary>
        Vector2 scale                           = new Vector2(2, 2);
        float rotationAngle                     = 0; //radians, as the setter stores them
        Vector2 handlePosition                  = Vector2.Zero;

        AlphaTestEffect effect;

        Texture2D mTexture;

        GraphicsDeviceManager mGraphics;

        VertexPositionTexture[] billboardVertices;

        /// <summary>
        /// Set by the setters below and cleared in draw after the vertices are rebuilt, so several
        /// changes in one frame cost a single rebuild.
        /// </summary>
        public bool needVertexUpdate;

        public sprite(Game game, GraphicsDeviceManager graphics)
            : base(Vector3.Zero, Vector3.Zero, new Vector3(1, 1, 1), BliXNA.entityClasses.Sprite)
        {

            createSprite(game, graphics, null);

        }
        public sprite(Game game, GraphicsDeviceManager graphics, String file)
            : base(Vector3.Zero, Vector3.Zero, new Vector3(1, 1, 1), BliXNA.entityClasses.Sprite)
        {

            createSprite(game, graphics, BliXNA.gmContent.Load<Texture2D>(file));

        }
        /// <summary>
        /// Clones another sprite on top of a copied entity; the texture is shared with copySprite,
        /// not duplicated.
        /// </summary>
        public sprite(Game game, GraphicsDeviceManager graphics, sprite copySprite, entity copyEntity)
            :base(copyEntity)
        {
            createSprite(game, graphics, null);

            this.mTexture = copySprite.mTexture;
            this.viewMode = copySprite.viewMode;
            this.scale = copySprite.scale;
            this.rotationAngle = copySprite.rotationAngle;
            this.handlePosition = copySprite.handlePosition;
            this.needVertexUpdate = copySprite.needVertexUpdate;
            // createSprite has already allocated a fresh six-vertex array, so this overwrites it
            // with the source's vertices.
            Array.Copy(copySprite.billboardVertices, billboardVertices, copySprite.billboardVertices.GetLength(0));
        }
        void createSprite(Game game, GraphicsDeviceManager pGraphics, Texture2D texture)
        {
            mGraphics = pGraphics;
            //Drawn through MonoGame's AlphaTestEffect: the quad is built here, turned to the camera by the world matrix in draw.
            effect = new AlphaTestEffect(pGraphics.GraphicsDevice);
            if (texture != null)
            {
                mTexture = texture;
            }
            renderable = true;
            createVertices(PositionGlobal, scale, rotationAngle, handlePosition, -1, -1); 
        }
        /// <summary>
        /// Fills two triangles (0-1-2 and 0-2-3 of the quad) in the sprite's local XY plane. For
        /// example, with handle (1,0) and size (2,2), uv (0,0) gives (-1,1)-(1,0)=(-2,1) and uv
        /// (1,1) gives (0,-1), so the handle moves the pivot to the right edge.
        /// </summary>
        void createVertices(Vector3 position, Vector2 size, float rotate, Vector2 handle, float fadeNear, float fadeFar)
        {
            billboardVertices = new VertexPositionTexture[6];
            int billboardIndexer = 0;
            foreach (Vector2 uv in new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 1) })
            {
                //Corner in -1..1 (y up) less the handle, half the size each way, turned in the sprite's plane
                Vector2 corner = (new Vector2(uv.X * 2 - 1, 1 - uv.Y * 2) - handle) * size / 2;
                corner = Vector2.Transform(corner, Matrix.CreateRotationZ(rotate));
                billboardVertices[billboardIndexer++] = new VertexPositionTexture(new Vector3(corner, 0), uv);
            }
        }
        public Vector2 Scale 
        { 
            get { return scale; } 
            set 
            { 
                scale = value;
                needVertexUpdate = true;
            } 
        }
        public float RotationAngle 
        { 
            // Exposed in degrees but stored in radians, the unit the Z rotation in createVertices
            // expects.
            get { return MathHelper.ToDegrees(rotationAngle); } 
            set 
            { 
                rotationAngle = MathHelper.ToRadians(value);
                needVertexUpdate = true;
            }
        }
        /// <summary>
        /// The byte is cast straight to the enum: 0 Fixed, 1 Free, 2 Upright1, 3 Upright2; any
        /// other value ends in the default branch of draw and behaves as Fixed.
        /// </summary>
        public Byte ViewMode 
        { 
            set 
            { 
                viewMode = (viewModes)value;
            } 
        }
        public Vector2 HandlePosition 
        {
            set 
            {
                handlePosition = value;
                needVertexUpdate = true;
            } 
        }

        public void draw(GarveNo.camera camera)
        {

            if (needVertexUpdate)
            {
                createVertices(PositionGlobal, scale, rotationAngle, handlePosition, fadeNear, fadeFar);
                needVertexUpdate = false;
            }
            GraphicsDevice device = mGraphics.GraphicsDevice;

            // Keeps depth testing on only if the device already had a depth buffer enabled;
            // otherwise depth is turned off entirely.
            device.DepthStencilState = device.DepthStencilState.DepthBufferEnable ? DepthStencilState.Default : DepthStencilState.None;
            device.BlendState = BlendState.NonPremultiplied;

            //CreateBillboard turns local +x to the camera's left: mirrored back in x
            Vector3 cameraForward = Matrix.Invert(camera.View).Forward;
            Matrix world;
            // Free uses the entity's own Matrix, so the quad faces wherever the entity points;
            // Upright1 billboards with the camera's up vector; Upright2 only turns around world
            // up, so the sprite stays upright; Fixed billboards fully with world up.
            switch (viewMode)
            {
                case viewModes.Free:
                    world = Matrix;
                    break;
                case viewModes.Upright1:
                    world = Matrix.CreateScale(-1, 1, 1) * Matrix.CreateBillboard(PositionGlobal, camera.PositionGlobal, camera.UpVector, cameraForward);
                    break;
                case viewModes.Upright2:
                    world = Matrix.CreateScale(-1, 1, 1) * Matrix.CreateConstrainedBillboard(PositionGlobal, camera.PositionGlobal, Vector3.Up, cameraForward, null);
                    break;
                case viewModes.Fixed:
                default:
                    world = Matrix.CreateScale(-1, 1, 1) * Matrix.CreateBillboard(PositionGlobal, camera.PositionGlobal, Vector3.Up, cameraForward);
                    break;
            }

            effect.World = world;
            effect.Projection = camera.ProjectionMatrix;
            effect.View = camera.View;
            effect.Texture = mTexture;
            effect.DiffuseColor = Color.ToVector3();
            effect.Alpha = Alpha;

            foreach (EffectPass p in effect.CurrentTechnique.Passes)
            {
                p.Apply();
                
                // Two triangles from the six-vertex list, drawn once per pass of the effect's
                // current technique.
                device.DrawUserPrimitives(PrimitiveType.TriangleList, billboardVertices, 0, 2);
            }

        }


    }
}
