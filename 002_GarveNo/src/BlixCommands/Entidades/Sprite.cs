using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GarveNo
{
    class sprite : entity
    {
        /// <summary>
        /// Estrutura de vértices que o desenho do sprite utiliza pra organizar e renderizar o quad do sprite.
        /// </summary>
        struct SpriteVertexPositionTextureCustom
        {
            public Vector3 Position;
            public Vector2 Tex_Coords;
            public Vector3 SizeRotation;
            public Vector2 Handle;
            public Vector2 AutoFade;

            public SpriteVertexPositionTextureCustom(Vector3 Position, Vector2 Tex_Coords, Vector2 Size, float Rotate, Vector2 Handle, Vector2 AutoFade)
            {
                this.Position = Position;
                this.Tex_Coords = Tex_Coords;
                this.SizeRotation = new Vector3(Size.X, Size.Y, Rotate);
                this.Handle = Handle;
                this.AutoFade = AutoFade;
            }
            /// <summary>
            /// Indica o uso e formato dos dados dos vértices vindos e indo para a placa de vídeo. O tipo dados dos elementos é indicado no primeiro par de variáveis.
            /// Também é indicado no segundo par de variáveis à qual variável do shader esse elemento se refere, respectivamente.
            /// </summary>
            public static readonly VertexElement[] VertexElements =
            {
                new VertexElement(0,  VertexElementFormat.Vector3, VertexElementUsage.Position,0),
                new VertexElement(sizeof(float) * 3,  VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
                new VertexElement(sizeof(float) * 5,  VertexElementFormat.Vector3, VertexElementUsage.TextureCoordinate, 1),
                new VertexElement(sizeof(float) * 8,  VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 2),
                new VertexElement(sizeof(float) * 10, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 3)
            };
            /// <summary>
            /// Quantos bytes os dados do vértice utilizam no vídeo
            /// </summary>
            public static readonly int SizeInBytes = sizeof(float) * 12;
        }
        /// <summary>
        /// Enumeração de formas de calcular os vértices no shader indicando o que determina a visualização do sprite como sendo de frente para a camera posicionada enumeração
        /// </summary>
        enum viewModes
        {
            Fixed, Free, Upright1, Upright2
        }


        private viewModes viewMode;

        Vector2 scale                           = new Vector2(2, 2);
        float rotationAngle                     = 45;
        Vector2 handlePosition                  = Vector2.Zero;

        Effect effect;

        Texture2D mTexture;

        GraphicsDeviceManager mGraphics;

        SpriteVertexPositionTextureCustom[] billboardVertices;
        VertexDeclaration myVertexDeclaration;

        int lastVertexIndex;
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
        public sprite(Game game, GraphicsDeviceManager graphics, sprite copySprite, entity copyEntity)
            :base(copyEntity)
        {
            createSprite(game, graphics, null);

            this.mTexture = copySprite.mTexture;
            this.viewMode = copySprite.viewMode;
            Array.Copy(copySprite.billboardVertices, billboardVertices, copySprite.billboardVertices.GetLength(0));
            this.myVertexDeclaration = copySprite.myVertexDeclaration;
        }
        void createSprite(Game game, GraphicsDeviceManager pGraphics, Texture2D texture)
        {
            mGraphics = pGraphics;
            effect = BliXNA.gmContent.Load<Effect>("Shaders\\spriteShader");
            myVertexDeclaration = new VertexDeclaration(SpriteVertexPositionTextureCustom.SizeInBytes, SpriteVertexPositionTextureCustom.VertexElements);
            if (texture != null)
            {
                mTexture = texture;
            }
            renderable = true;
            createVertices(PositionGlobal, scale, rotationAngle, handlePosition, -1, -1); 
        }
        void createVertices(Vector3 position, Vector2 size, float rotate, Vector2 handle, float fadeNear, float fadeFar)
        {
            billboardVertices = new SpriteVertexPositionTextureCustom[6];
            int billboardIndexer = lastVertexIndex;
            billboardVertices[billboardIndexer++] = new SpriteVertexPositionTextureCustom(position, new Vector2(0, 0), size, rotate, handle, new Vector2(fadeNear, fadeFar));
            billboardVertices[billboardIndexer++] = new SpriteVertexPositionTextureCustom(position, new Vector2(1, 0), size, rotate, handle, new Vector2(fadeNear, fadeFar));
            billboardVertices[billboardIndexer++] = new SpriteVertexPositionTextureCustom(position, new Vector2(1, 1), size, rotate, handle, new Vector2(fadeNear, fadeFar));
            billboardVertices[billboardIndexer++] = new SpriteVertexPositionTextureCustom(position, new Vector2(0, 0), size, rotate, handle, new Vector2(fadeNear, fadeFar));
            billboardVertices[billboardIndexer++] = new SpriteVertexPositionTextureCustom(position, new Vector2(1, 1), size, rotate, handle, new Vector2(fadeNear, fadeFar));
            billboardVertices[billboardIndexer++] = new SpriteVertexPositionTextureCustom(position, new Vector2(0, 1), size, rotate, handle, new Vector2(fadeNear, fadeFar));
            lastVertexIndex = billboardIndexer;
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
            get { return rotationAngle; } 
            set 
            { 
                rotationAngle = MathHelper.ToRadians(value);
                needVertexUpdate = true;
            }
        }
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
                for (int index = 0; index < 6; index++)
                {
                    billboardVertices[index].Position = PositionGlobal;
                    billboardVertices[index].SizeRotation = new Vector3(scale.X, scale.Y, rotationAngle);
                    billboardVertices[index].Handle = handlePosition;
                    billboardVertices[index].AutoFade = new Vector2(fadeNear, fadeFar);
                }
                needVertexUpdate = false;
            }
            GraphicsDevice device = mGraphics.GraphicsDevice;

            device.DepthStencilState = device.DepthStencilState.DepthBufferEnable ? DepthStencilState.Default : DepthStencilState.None;
            device.BlendState = BlendState.NonPremultiplied;

            switch (viewMode)
            {
                case viewModes.Free:
                    break;
                case viewModes.Upright1:
                    effect.CurrentTechnique = effect.Techniques["SpheBillboard"];
                    effect.Parameters["xCamUp"].SetValue(camera.UpVector);
                    break;
                case viewModes.Upright2:
                    effect.CurrentTechnique = effect.Techniques["CylBillboard"];
                    effect.Parameters["xAllowedRotDir"].SetValue(Vector3.Up);
                    break;
                case viewModes.Fixed:
                default:
                    effect.CurrentTechnique = effect.Techniques["SpheBillboard"];
                    effect.Parameters["xCamUp"].SetValue(Vector3.Up);
                    break;
            }

            effect.Parameters["xWorld"].SetValue(Matrix.Identity);
            effect.Parameters["xProjection"].SetValue(camera.ProjectionMatrix);
            effect.Parameters["xView"].SetValue(camera.View);
            effect.Parameters["xCamPos"].SetValue(camera.PositionGlobal);
            effect.Parameters["xBillboardTexture"].SetValue(mTexture);

            foreach (EffectPass p in effect.CurrentTechnique.Passes)
            {
                p.Apply();
                
                device.DrawUserPrimitives(PrimitiveType.TriangleList, billboardVertices, 0, 2, myVertexDeclaration);
            }

        }


    }
}
