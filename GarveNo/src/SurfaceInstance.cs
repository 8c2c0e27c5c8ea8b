/*
 * Keeps a surface as a list of indices into its mesh's shared vertex array plus its own triangle
 * index list, and draws it with a BasicEffect. addVertex stores the vertex in the mesh and records
 * the mesh-wide index it gets back, while addTriangle appends three indices and marks the index
 * buffer stale. draw rebuilds that index buffer only when it is stale, blends the entity's brush
 * settings with the surface's into the effect, and renders from the entity's meshRender vertex
 * buffer. Nothing is drawn until SetData has filled that buffer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;

namespace GarveNo
{
    internal class meshRender
    {
        internal DynamicVertexBuffer dynVertBuffer;

        public void SetData(GraphicsDevice device, VertexPositionNormalTexture[] vertexData)
        {
            // A new buffer sized to exactly vertexData.Length is made on each call and replaces
            // the previous reference.
            dynVertBuffer = new DynamicVertexBuffer(device, typeof(VertexPositionNormalTexture), vertexData.Length, BufferUsage.WriteOnly);
            dynVertBuffer.SetData(vertexData);
        }
    }

    public class surface : brush
    {
        /// <summary>
        /// Byte alpha of 255 is fully opaque, so alphaTest treats any texel below it as
        /// transparent.
        /// </summary>
        const int kiReferenceAlpha = 255;

        public BasicEffect basicEffect;

        private GraphicsDevice device;
        
        /// <summary>
        /// drawBasicEffect passes this as the base vertex, so every stored triangle index is offset
        /// by it inside the entity's vertex buffer.
        /// </summary>
        internal int baseVertex; // Each surface needs their own base vertex when storing information about a model/meshfile

        // Used for model rendering
        private VertexDeclaration vertexDeclaration;
        private DynamicIndexBuffer indexBuffer;

        public int indexOnMesh;
        public int indexGlobal;

        /// <summary>
        /// addTriangle and reverseNormals set this, and draw clears it once it has rebuilt the
        /// index buffer.
        /// </summary>
        internal Boolean needIndexRebuild; // Are we inside a TrisBegin / TrisEND?

        private mesh mesh;
        private terrain terrain;

        /// <summary>
        /// Position in this list is the surface-local vertex index, and the value is the mesh-wide
        /// index returned by mesh.addVertex.
        /// </summary>
        public List<int> vertexArray = new List<int>(); 
        /// <summary>
        /// A flat triangle list with three entries per triangle, kept exactly as passed to
        /// addTriangle.
        /// </summary>
        internal List<int> vertexIndices = new List<int>();

        public texture texture;

        public Boolean containsAlpha;
        
        public surface(GraphicsDevice device, mesh mesh, terrain terrain, int baseVertex)
        {
            this.device = device;
            basicEffect = new BasicEffect(device);
            
            // Defaults
            basicEffect.Alpha = 1.0f;
            basicEffect.DiffuseColor = Color.White.ToVector3();
            basicEffect.SpecularColor = Color.Black.ToVector3();
            basicEffect.SpecularPower = 0;
            basicEffect.PreferPerPixelLighting = true;

            this.baseVertex = baseVertex;

            this.mesh = mesh;
            this.terrain = terrain;

        }

        /// <summary>
        /// Adds a vertex to the surface's vertex collection
        /// </summary>
        /// <param name="position">Position of the vertex</param>
        /// <param name="textureCoords">UV coordinates on the image texture to map to this vertex</param>
        /// <returns>Index of this vertex on the surface</returns>
        public int addVertex(Vector3 position, Vector2 textureCoords)
        {
            int vertexIndexGlobal = this.mesh.addVertex(position, textureCoords);
            vertexArray.Add(vertexIndexGlobal); // Indexed on position
            this.mesh.boundingVolume.needsUpdating = true;
            // The returned index is local to this surface: the third vertex added returns 2 even
            // if the mesh already holds hundreds of vertices.
            return vertexArray.Count-1;
        }

        /// <summary>
        /// Adds an index triangle to the surface
        /// </summary>
        /// <param name="v0">Vertex zero to use in a triangle.</param>
        /// <param name="v1">Vertex one to use in a triangle</param>
        /// <param name="v2">vertex two to use in a triangle</param>
        /// <returns>Index of this triangle in the triangle list</returns>
        public int addTriangle(int v0, int v1, int v2)
        {
            vertexIndices.Add(v0);
            vertexIndices.Add(v1);
            vertexIndices.Add(v2);
            needIndexRebuild = true;
            // After a second triangle, Count is 6, so this returns (6-3)/3 = 1.
            return (vertexIndices.Count-3)/3;     // because we add 3 at a a time
        }

        public int vertexCount
        {
            get { return vertexArray.Count(); }
        }
        public int triangleCount
        {
            get { return vertexIndices.Count()/3; }
        }

        /// <summary>
        /// Returns which vertex a given triangle is composed of
        ///  -- this way a vertex can belong to many surfaces
        /// but only has one unique vertex data. 
        /// </summary>
        /// <param name="index">The index of the triangle</param>
        /// <param name="corner">Which corner of triangle {0,1,2}</param>
        /// <returns>Index of vertex used in this triangle</returns>
        public int getTriangleIndex(int index, ushort corner)
        {
            // Triangle 2, corner 1 reads entry 2*3+1 = 7. corner is not range-checked, so it must
            // stay within 0..2 or it reads the next triangle.
            index = index*3 + corner;
            return vertexIndices[index]; 

        }

        public Vector3 getVertexPosition(int index)
        {
            // The local index is mapped through vertexArray, so this and the setters below act on
            // the one shared vertex in the mesh.
            return mesh.getVertexPosition(vertexArray[index]);
        }
        
        public void setVertexPosition(int index, Vector3 position)
        {
            mesh.setVertexPosition(vertexArray[index], position);
        }

        public Vector3 getNormal(int index)
        {
            return mesh.getNormal(vertexArray[index]);
        }

        public void setNormal(int index, Vector3 normal)
        {
            mesh.setNormal(vertexArray[index], normal);
        }

        public Vector2 getUVcoordinate(int index)
        {
            return mesh.maVertexArray[vertexArray[index]].TextureCoordinate;
        }

        public void reverseNormals()
        {
            for (int i=0;i<vertexArray.Count;i++)
            {
                // The element is read into a local, flipped and written back, so the change
                // reaches the mesh's array.
                var vertex = mesh.maVertexArray[vertexArray[i]];
                vertex.Normal = vertex.Normal*-1;
                mesh.maVertexArray[vertexArray[i]] = vertex;
            }
            // Reversing the whole list flips each triangle's winding but also reverses triangle
            // order: [0,1,2,3,4,5] becomes [5,4,3,2,1,0], so triangle 0 is now old triangle 1
            // wound backwards.
            vertexIndices.Reverse();
            needIndexRebuild = true;
        }

        /// <summary>
        /// Stores the texture both on the brush field and on the effect, and turns texturing on so
        /// the effect samples it.
        /// </summary>
        public void setTexture(texture lTexture)
        {
            basicEffect.Texture = lTexture.lmTexture;
            texture = lTexture;
            basicEffect.TextureEnabled = true;
        }

        /// <summary>
        /// Copies the brush's color, alpha and specular values, then its texture through
        /// setTexture.
        /// </summary>
        public void paintSurface(brush brush)
        {
            Color = brush.Color;
            Alpha = brush.Alpha;
            SpecularPower = brush.SpecularPower;
            SpecularColor = brush.SpecularColor;
            setTexture(brush.Texture);
        }

        /// <summary>
        /// Loads a model's own BasicEffect settings into this surface's brush properties, then
        /// caches whether the surface needs the blended path in draw.
        /// </summary>
        public void setSurfaceProperties(BasicEffect effect, GraphicsDevice device)
        {
            if (effect.TextureEnabled)
            {
                Texture = new texture(device, effect);
                setTexture(Texture);
            }
            SpecularColor = new Color(effect.SpecularColor.X, effect.SpecularColor.Y, effect.SpecularColor.Z);
            SpecularPower = effect.SpecularPower;
            Color = new Color(effect.DiffuseColor.X, effect.DiffuseColor.Y, effect.DiffuseColor.Z);
            Alpha = effect.Alpha;


            containsAlpha = alphaTest(effect);
        }

        /// <summary>
        /// True if effect alpha is below 1, or if a Color-format texture has any texel below
        /// kiReferenceAlpha. Dxt1, Dxt5 and other formats always leave it false. The Color case
        /// reads every texel into a Width*Height array.
        /// </summary>
        private Boolean alphaTest(BasicEffect effect)
        {
            Boolean alpha = false;
            if (effect.Alpha < 1.0f)
            {
                alpha = true;
            }
            else if (effect.Texture != null)
            {

                var texture = effect.Texture;

                Color[] texturePixels;
                switch (texture.Format)
                {
                    case SurfaceFormat.Color:

                        texturePixels = new Color[texture.Width * texture.Height];
                        texture.GetData(texturePixels);

                        foreach (Color pixel in texturePixels)
                        {
                            if (pixel.A < kiReferenceAlpha)
                            {
                                alpha = true;
                                break;
                            }
                        }

                        break;


                    case SurfaceFormat.Dxt1:

                        break;

                    case SurfaceFormat.Dxt5:

                        break;

                    default:

                        break;
                }
            }
            return alpha;
        }

        public void draw(entity entity)
        {
            // Rebuild our index buffer if we need to
            if (this.needIndexRebuild)
            {
                if(this.indexBuffer!=null)
                    this.indexBuffer.Dispose();

                // Sized to the current index count; 32-bit indices allow vertex indices above
                // 65535.
                this.indexBuffer = new DynamicIndexBuffer(device, IndexElementSize.ThirtyTwoBits, vertexIndices.Count, BufferUsage.WriteOnly);
                this.indexBuffer.SetData(vertexIndices.ToArray());
                this.needIndexRebuild = false;
            } 

            //============================
            // In case this is a MESHFILE
            //============================
            if (entity.meshRender.dynVertBuffer != null)
            {
                // Entity and surface are combined: diffuse colors multiply per channel, alphas
                // multiply, specular colors add, and specular power is summed and clamped to
                // 0..100. For example, an entity alpha of 0.5 with a surface alpha of 0.8 gives
                // 0.4, which takes the two-pass branch.
                basicEffect.DiffuseColor = entity.Color.ToVector3() * Color.ToVector3();
                basicEffect.Alpha = entity.Alpha * Alpha;
                basicEffect.SpecularColor = entity.SpecularColor.ToVector3() + SpecularColor.ToVector3();
                basicEffect.SpecularPower = MathHelper.Clamp(entity.SpecularPower + SpecularPower, 0.0f, 100.0f);

                device.SetVertexBuffer(entity.meshRender.dynVertBuffer);
                device.Indices = this.indexBuffer;

                if (basicEffect.Alpha < 1.0f || containsAlpha)
                {
                    // The new state depends on the device's current state, so if depth testing is
                    // off it stays off.
                    device.DepthStencilState = device.DepthStencilState.DepthBufferEnable ? DepthStencilState.Default : DepthStencilState.None;
           
                    device.BlendState = BlendState.NonPremultiplied;
                
                    drawBasicEffect();

                    //
                    // Pass 2 on alpha order
                    //
                    device.DepthStencilState = device.DepthStencilState.DepthBufferEnable ? DepthStencilState.DepthRead : DepthStencilState.None;
            
                    device.BlendState = BlendState.NonPremultiplied;

            
                    drawBasicEffect();
                }
                else
                {
                    device.DepthStencilState = device.DepthStencilState.DepthBufferEnable ? DepthStencilState.Default : DepthStencilState.None;
            
                    device.BlendState = BlendState.Opaque;

                    drawBasicEffect();
                }
            }
        }

        // Common drawing code
        private void drawBasicEffect()
        {
            // One indexed draw per effect pass. The vertex range is the surface's vertex count
            // from baseVertex, and the primitive count is the index count divided by three.
            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawIndexedPrimitives(
                        PrimitiveType.TriangleList,
                        this.baseVertex,
                        0,
                        this.vertexArray.Count,
                        0,
                        this.vertexIndices.Count / 3);
            }
        }
    }
}
