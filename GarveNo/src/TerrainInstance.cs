using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GarveNo
{
    /// <summary>
    /// Heightmap terrain with one vertex per texel of a content-loaded texture, drawn as a single
    /// indexed triangle strip.
    /// </summary>
    public class terrain : entity
    {
        /// <summary>
        /// Order matters: heightData must be filled before createVertices and createIndices, which
        /// take their dimensions from it, and setShading needs both arrays.
        /// </summary>
        internal terrain(GraphicsDevice device, Game game,string file) 
                :base(Vector3.Zero,Vector3.Zero,new Vector3(1,1,1),BliXNA.entityClasses.Terrain)
        {
            this.renderable = true;
            this.boundingSphereNeedsUpdate = true;

            surface = new surface(Graphics.gmGraphics.GraphicsDevice, null, this, 0);
            surface.indexOnMesh = 1;

            // load the heightmap from the content pipe (a bitmap will work)

            // open the file as a "Texture2D" which allows us to get the data back as an array of colors
            Texture2D heightMap = BliXNA.gmContent.Load<Texture2D>(file);

            // set the width and depth based on the size of the texture loaded into the texture
            width = heightMap.Width;
            depth = heightMap.Height;

            // get the height data from the texture
            Color[] heightmapColors = new Color[width * depth];
            heightMap.GetData<Color>(heightmapColors);

            // Create an array of floats for the height data
            heightData = new float[width, depth];

            // Fill the array with the height data
            for (int x = 0; x < width; x++)
            {
                for (int z = 0; z < depth; z++)
                {
                    // Colour data is row-major, so texel (x, z) sits at x + z * width. Only the
                    // red channel is used, mapped to 0..1; for example R = 51 gives 0.2.
                    heightData[x,z] = heightmapColors[x + z * width].R /255f;
                    if (heightData[x,z] < minHeight) 
                       minHeight = heightData[x,z];
                    if (heightData[x,z] > maxHeight)
                        maxHeight = heightData[x,z];
                }
            }

            // Create out vertex declaration
            this.device = device;
            vertexDeclaration = VertexPositionNormalTexture.VertexDeclaration;

            // Create the vertex and index buffers
            vertices = createVertices();
            vertexIndices = createIndices();
            createBuffer(device, vertices, vertexIndices);

            // The terrain's own BasicEffect, so we could apply some changes
            effect = new BasicEffect(device);
            
            // Sets every normal to Up and flags the buffer for upload at the next draw.
            setShading(false);
        }

        internal void setShading(bool enable)
        {
            mbShaded = enable;
            generateNormals(mbShaded);
        }

        /// <summary>
        /// Vertices are laid out row by row (z outer, x inner), so vertex index = x + z * width,
        /// the same formula setHeight and the index buffer rely on.
        /// </summary>
        private VertexPositionNormalTexture[] createVertices()
        {
            // Calculate the position off the new vertex matrix using width / height
            int width = heightData.GetLength(0);
            int depth = heightData.GetLength(1);

            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[width * depth];
            int i = 0;

            // Set the position and texture coordinate for each vertex
            for (int z = 0; z < depth; z++)
            {
                // One unit per grid step. Rows run along negative Z, which getInterpolatedPosition
                // undoes with its -1 Z scale.
                for (int x = 0; x < width; x++)
                {
                    // Position
                    Vector3 position = new Vector3(x, heightData[x, z], -z);
                    Vector3 normal = Vector3.Up;

                    // Texture coordinate
                    Vector2 textureCoordinate = new Vector2(x, z);
                                     
                    // Texture coordinates grow by one per cell, so with the LinearWrap sampler set
                    // in draw the texture repeats once per grid square.
                    vertices[i++] = new VertexPositionNormalTexture(position, normal,textureCoordinate);
                }
            }

            return vertices;
        }

        /// <summary>
        /// Builds one serpentine strip covering two rows per outer iteration: one row left to
        /// right, the next right to left. For a 3 x 3 grid the 12 indices are
        /// 0,3,1,4,2,5,8,5,7,4,6,3. Row turns produce degenerate triangles such as (5,8,5).
        /// </summary>
        private uint[] createIndices()
        {
            // Calculate the number of indices in the terrain grid.
            // 
            // For each row on the terrain (except the first and 
            // last rows), we repeat the first and last indices.
            // This allows us to draw the entire terrain in a single
            // draw command.
            uint width = (uint)heightData.GetLength(0);
            uint depth = (uint)heightData.GetLength(1);

            uint[] indices = new uint[width * 2 * (depth - 1)];

            uint i = 0;
            for (uint z = 0; z < depth - 1; z++)
            {
                for (uint x = 0; x < width; x++)
                {
                    indices[i++] = x + z * width;
                    indices[i++] = x + ((z + 1) * width);
                }

                // Skips the row already covered by the reverse pass; with the loop's own
                // increment, z moves by two per iteration.
                z++;

                if (z < depth - 1)
                {
                    // x is unsigned, so decrementing past 0 wraps to 0xffffffff and ends the loop
                    // after x = 0 has been handled.
                    for (uint x = width - 1; x < 0xffffffff; x--)
                    {
                        indices[i++] = x + ((z + 1) * width);
                        indices[i++] = x + (z * width);
                    }
                }

            }

            return indices;
        }

        internal void createBuffer(GraphicsDevice device, VertexPositionNormalTexture[] vertices, uint[] indices)
        {
            // set up the VertexBuffer using the array of VertexPositionNormalTextures
            terrainVertexBuffer = new VertexBuffer(device, vertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
            terrainVertexBuffer.SetData<VertexPositionNormalTexture>(vertices);

            // set up the IndexBuffer using the array of ints.
            terrainIndexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
            terrainIndexBuffer.SetData<uint>(indices);
        }

        //similar to Direct X - ComputeNormals
        internal void generateNormals(bool shaded)
        {
            // When shaded, each normal is the normalized sum of the face normals of every strip
            // triangle using that vertex. When unshaded, every normal is Up.
            if (shaded)
            {
                // clear the normals
                for (int i = 0; i < vertices.Length; i++)
                    vertices[i].Normal = new Vector3(0, 0, 0);

                // calculate the normals
                float scale = Scale.Y;
                bool ccw = false;
                for (int i = 2; i < vertexIndices.Length; i++)
                {
                    Vector3 V1 = vertices[vertexIndices[i - 1]].Position - vertices[vertexIndices[i]].Position;
                    Vector3 V2 = vertices[vertexIndices[i - 2]].Position - vertices[vertexIndices[i]].Position;
                    // Heights are stored unscaled (0..1), so the Y differences are multiplied by
                    // the entity's Y scale to match the drawn slope.
                    V1.Y = V1.Y * scale;
                    V2.Y = V2.Y * scale;
                    Vector3 normal = Vector3.Cross(V1, V2);

                    normal.Normalize();
                    // Winding alternates from one strip triangle to the next, so every second face
                    // normal is flipped to keep all of them on the same side.
                    if(ccw)
                        normal*= -1.0f;
                    // Degenerate triangles at row turns have a zero cross product, and normalizing
                    // that gives NaN. Skipping them keeps NaN out of the summed normals.
                    if (!float.IsNaN(normal.X))
                    {
                        vertices[vertexIndices[i]].Normal += normal;
                        vertices[vertexIndices[i - 1]].Normal += normal;
                        vertices[vertexIndices[i - 2]].Normal += normal;
                    }
                    ccw = !ccw;
                }
                for (int i = 0; i < vertices.Length; i++)
                    vertices[i].Normal.Normalize();
            }
            else //unshaded
            {
                for (int i = 0; i < vertices.Length; i++)
                    vertices[i].Normal = Vector3.Up;
            } // unshaded

            // With normalsCalculated set, draw uploads the vertices without generating normals
            // again.
            normalsCalculated = true;
            needBufferUpdate = true;
        }

        internal int gridSize
        {
            get{return width;}
        }
        internal Vector2 gridDimensions
        {
            get { return new Vector2(width, depth); }
        }

        //GridHeight returns the height of a specified grid square of the terrain
        public float gridHeight(int grid_x, int grid_z)
        {
            float returnval;
            if ((grid_x >= 0) && (grid_x < width) && (grid_z >= 0) && (grid_z < depth))
                returnval = heightData[grid_x, grid_z];
            else
                returnval = 0;
            return returnval;
        }

        /// <summary>
        /// Coordinates outside the grid are ignored. The vertex normal is reset to Up and
        /// normalsCalculated cleared, so a shaded terrain recomputes its normals on the next draw.
        /// </summary>
        internal void setHeight(int x, int z, float height,bool realtime)
        {
            if(x<0 || x>=width || z<0 || z>=depth)
                return;
            int index = x + z * width;
            
            //modify the local copy
            heightData[x,z] = height;
            Vector3 v = vertices[index].Position;
            Vector2 t = vertices[index].TextureCoordinate;
            vertices[index] = new VertexPositionNormalTexture(new Vector3(v.X,height,v.Z), Vector3.Up,t);

            normalsCalculated = false;
            //Modify the direct x buffer also
            if (realtime)
                terrainVertexBuffer.SetData<VertexPositionNormalTexture>(vertices);
            else
                terrainModified = true;
        }

        internal void setTexture(texture lTexture)
        {
            effect.Texture = lTexture.lmTexture;
            effect.TextureEnabled = true;
        }
        /// <summary>
        /// One value drives both settings: 0.5 gives specular power 5 and a mid-grey specular
        /// colour.
        /// </summary>
        internal void setShininess(float shininess)
        {
            surface.SpecularPower = shininess*10f;
            surface.SpecularColor = new Color(shininess, shininess, shininess);
        }
        internal void setSpecularPower(float specular)
        {
            surface.SpecularPower = specular;
        }
        internal void setSpecularColor(Color specularColor)
        {
            surface.SpecularColor = specularColor;
        }
        internal void setAlpha(float alpha)
        {
            surface.Alpha = alpha;
        }
        internal void setColor(Color color)
        {
            surface.Color = color;
        }
        internal void paintSurface(brush brush)
        {
            setAlpha(brush.Alpha);
            setColor(brush.Color);
            setSpecularPower(brush.SpecularPower);
            setSpecularColor(brush.SpecularColor);
            setTexture(brush.Texture);
        }

        /// <summary>
        /// Converts a world position into grid space and returns it with Y replaced by the surface
        /// height, or 0 off the grid. X and Z stay in grid space. The height applies only the
        /// entity's Y scale and Y position, so rotation does not change it.
        /// </summary>
        internal Vector3 getInterpolatedPosition(Vector3 position)
        {

            // We need to convert the passed in position to terrain coordinates.
            // To do this, we need to reverse the effects performed by the World 
            // matrix, such as rotation and translation.
            // In order to do this we need to first create the world matrix,
            // then invert it.  Once we have the inverted World matrix,
            // we can multiply it by the passed in vector to convert it
            // into terrain coordinates.

            // First create the world matrix 
            Matrix transformedToZero = Matrix.Identity;

            Matrix globalToLocal = Matrix.Invert(Matrix);

            // Flips local Z so that the rows, which lie along -Z, map to positive heightData
            // indices.
            globalToLocal = globalToLocal * Matrix.CreateScale(new Vector3(1, 1, -1)); //the vertices lie along -z
            if (BliXNA.gbLefthandedCoords)
            {
                position.Z = -position.Z; //same thing
            }

            // Now that we have the world matrix inverted, we can multiply it by
            // the position parameter.  This will convert the position parameter
            // into position in terms of the terrain.
            Vector3 returnValue = Vector3.Transform(position, transformedToZero * globalToLocal);

            // The X and Z value in this position will now corespond to a position
            // in the HeightMap array.  (assuming its left or right vec3, minus the x&depth
            // scale amount)  We round these values to get a floor value that we 
            // can use to look up the height in the heightArray.
            float floorX = returnValue.X;
            float floorZ = returnValue.Z;


            // Bounds stop one short of the last row and column because the interpolation also
            // reads index + 1. With a 64-wide map, X must be below 63.
            bool outOfRange = (floorX < 0) || (floorZ < 0);
            outOfRange |= (floorX >= heightData.GetLength(0) - 1);
            outOfRange |= (floorZ >= heightData.GetLength(1) - 1);
            outOfRange |= float.IsNaN(returnValue.X) || float.IsNaN(returnValue.Z);

            if (outOfRange)   //return zero height
            {
                returnValue.Y = 0;
                
            }
            else
            {
                // Now that have the correct height, lets prepare the position and 
                // return value.
                
                // Decimal value for our position between any two points on the grid
                int heightMapFactorX = (int)floorX;
                int heightMapFactorX1 = heightMapFactorX + 1;

                // The denominator is always 1, so this is the fractional part: floorX = 2.25 gives
                // cell 2 and localX = 0.25.
                float localX = (floorX - heightMapFactorX) / (heightMapFactorX1 - heightMapFactorX );

                int heightMapFactorZ = (int)floorZ;
                int heightMapFactorZ1 = heightMapFactorZ + 1;

                float localZ = (floorZ - heightMapFactorZ) / (heightMapFactorZ1 - heightMapFactorZ);

                float height00 = heightData[heightMapFactorX, heightMapFactorZ];
                float height01 = heightData[heightMapFactorX, heightMapFactorZ1];
                float height10 = heightData[heightMapFactorX1, heightMapFactorZ];
                float height11 = heightData[heightMapFactorX1, heightMapFactorZ1];

                // Each cell splits along its diagonal. Points with localX + localZ < 1 lie in the
                // triangle holding corner 00, the rest in the one holding corner 11. For localX
                // 0.25 and localZ 0.5 the height is h00 + 0.5(h01 - h00) + 0.25(h10 - h00).
                bool terrainFacing = (localX + localZ) < 1;	// First triangle.

                float height;

                if (terrainFacing)
                {	// First triangle.
                    height = height00;
                    height += localZ * (height01 - height00);
                    height += localX * (height10 - height00);
                }
                else
                {	// Second triangle.
                    height = height11;
                    height += (1 - localZ) * (height10 - height11);
                    height += (1 - localX) * (height01 - height11);
                }

                // Now that we know the height, we can finally set a value to return
                // Finally we set the height value to the return value to pass back.
                returnValue.Y = height * Scale.Y + PositionGlobal.Y;
            }
            return returnValue;
	    }
        
        internal void draw(camera camera, entity entity)
        {
            // Set some default rendering states
            device.DepthStencilState = device.DepthStencilState.DepthBufferEnable ? DepthStencilState.Default : DepthStencilState.None;
            device.BlendState = BlendState.Opaque;
            device.SamplerStates[0] = SamplerState.LinearWrap;

            // Upload new data to the buffer if we modified the terrain or normals
            if (terrainModified)
            {
                // A deferred setHeight becomes a buffer upload here, with a normal recompute if
                // shading is on. Normals must be generated before the upload because they are
                // written into the vertex array.
                needBufferUpdate = true;
                normalsCalculated = false;
                terrainModified = false;
            }
            if (this.mbShaded && !normalsCalculated)
                generateNormals(true);

            if(needBufferUpdate)
            {
                terrainVertexBuffer.SetData<VertexPositionNormalTexture>(vertices);
                needBufferUpdate = false;
            }

            Graphics.renderLightsBasic(effect);
            Graphics.renderFog(effect, camera);

            // Combined entity and surface alpha below 1 switches to non-premultiplied blending;
            // anything else draws opaque.
            if (entity.Alpha * surface.Alpha < 1.0f)
            {
                device.BlendState = BlendState.NonPremultiplied;
            }
            else
            {
                device.BlendState = BlendState.Opaque;
            }

            effect.World = entity.Matrix;
            effect.View = camera.View;
            effect.Projection = camera.ProjectionMatrix;

            //pass up the material properties
            float alpha = entity.Alpha*surface.Alpha;
            effect.DiffuseColor = (entity.Color.ToVector3()) * (surface.Color.ToVector3());
            effect.Alpha = alpha;
            float specularPower = entity.SpecularPower + surface.SpecularPower;
            effect.SpecularColor = entity.SpecularColor.ToVector3()+surface.SpecularColor.ToVector3();
            // The summed specular power is clamped to 0..100.
            effect.SpecularPower = MathHelper.Clamp(specularPower,0,100);

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();


                // Draw the triangle
                device.SetVertexBuffer(terrainVertexBuffer);
                device.Indices = terrainIndexBuffer;

                // A strip of n indices makes n - 2 triangles, degenerate ones included; for a 3 x
                // 3 grid that is 12 - 2 = 10.
                device.DrawIndexedPrimitives(PrimitiveType.TriangleStrip, 0, 0, width*depth, 0, (width * 2 * (depth - 1) - 2));

            }
        }
        /// <summary>
        /// Counts only the real triangles, two per grid cell. A 3 x 3 grid gives 8, fewer than the
        /// 10 drawn by the strip.
        /// </summary>
        internal uint TriangleCount
        {
            get{ return (uint)((depth-1) * (width-1) * 2);}
        }

        /// <summary>
        /// Indexes the strip-ordered index array, not a per-triangle list.
        /// </summary>
        internal uint getTriangleIndex(uint index)
        {
            return vertexIndices[index];
        }

        internal Vector3 getVertexPosition(uint index)
        {
            return vertices[index].Position;
        }
    
        //private
        private int width;
        private int depth;
        
        private surface surface;
        private float[,] heightData;
        private float minHeight;
        private float maxHeight;

        public BasicEffect effect;

        private GraphicsDevice device;
        private VertexBuffer terrainVertexBuffer;
        private IndexBuffer terrainIndexBuffer;
        private VertexDeclaration vertexDeclaration;
        private uint[] vertexIndices;
        private VertexPositionNormalTexture[] vertices;
        public bool mbShaded;
        public bool normalsCalculated;
        private bool needBufferUpdate;
        private bool terrainModified;

    }
}
