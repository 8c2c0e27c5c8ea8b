/*
 * Holds a mesh as one list of vertices plus a list of surfaces, and draws it through one or more
 * entities, each owning a vertex buffer. A mesh is built empty, from a loaded Model, or from a
 * single ModelMesh. In the Model cases every part's vertices are read back from its vertex buffer,
 * transformed by bone matrices and handed to a new surface together with its triangles. Vertex
 * edits set flags that drawAllSurfaces checks: needBufferRebuild recreates each entity's buffer
 * and needBufferUpdate refills it. Opaque surfaces are then drawn before transparent ones.
 */
namespace GarveNo
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class mesh
    {
        public Model model;
        /// <summary>
        /// The mesh's vertices; every entity's vertex buffer is sized and filled from this list.
        /// </summary>
        public List<VertexPositionNormalTexture> maVertexArray = new List<VertexPositionNormalTexture>();
        public ArrayList maSurfaceList = new ArrayList();
        /// <summary>
        /// Kept equal to maSurfaceList.Count by addSurface, or copied from the original in the copy
        /// constructor.
        /// </summary>
        public ushort surfaceCount;
        
        /// <summary>
        /// Starts true so that the first draw creates the vertex buffers; the rebuild then sets
        /// needBufferUpdate so the new buffers get filled.
        /// </summary>
        private bool needBufferRebuild = true;
        private bool needBufferUpdate;
        /// <summary>
        /// Counts the vertices added through addVertex; addSurface passes this count to each new
        /// surface as its starting offset.
        /// </summary>
        private int vertexOffset;
        private GraphicsDevice device;
        /// <summary>
        /// The first entry is the entity made by the constructor. AddEntity appends further
        /// entities that draw the same vertices.
        /// </summary>
        internal List<entity> entities = new List<entity>();
        
        // Bounding Volume
        public BoundingVolume boundingVolume;

        /// <summary>
        /// Empty mesh: the built-in entity points back at this mesh and is marked renderable, ready
        /// for vertices and surfaces to be added.
        /// </summary>
        public mesh(GraphicsDevice device)
        {
            // Dummy mesh entity
            entity meshEntity =
                new entity(
                    Vector3.Zero,
                    Vector3.Zero,
                    new Vector3(1,1,1),
                    BliXNA.entityClasses.Mesh
                );
            meshEntity.mesh = this;
            meshEntity.renderable = true;
            this.entities.Add(meshEntity);

            // Bounding Volume
            this.boundingVolume = new BoundingVolume(this);

            this.device = device;
        }

        public mesh(GraphicsDevice device, Model model)
        {
            // Dummy mesh entity
            entity meshEntity =
                new entity(
                    Vector3.Zero,
                    Vector3.Zero,
                    new Vector3(1,1,1),
                    BliXNA.entityClasses.Mesh
                );
            // meshMerge finishes the last entity in the list, so this entity must be added before
            // that call.
            this.entities.Add(meshEntity);

            this.meshMerge(device, model);
        }

        public mesh(GraphicsDevice device, string file)
        {
            // Dummy mesh entity
            entity meshEntity =
                new entity(
                    Vector3.Zero,
                    Vector3.Zero,
                    new Vector3(1,1,1),
                    BliXNA.entityClasses.Mesh
                );
            this.entities.Add(meshEntity);

            // Loads the file by asset name through the shared content manager, then builds the
            // mesh as from a Model.
            Model model = BliXNA.gmContent.Load<Model>(file);
            this.meshMerge(device, model);
        }

        public mesh(
            GraphicsDevice device,
            Model model,
            Vector3 position,
            Vector3 rotationInRads,
            Vector3 scale)
        {
            // Dummy mesh entity                    
            entity meshEntity =
                new entity(
                    position,
                    rotationInRads,
                    scale,
                    BliXNA.entityClasses.Mesh
                );
            this.entities.Add(meshEntity);
            
            this.meshMerge(device, model);
        }

		/// <summary>
		/// Builds from one ModelMesh with an identity transform, so the vertices keep the
		/// coordinates stored in its buffer.
		/// </summary>
		public mesh(GraphicsDevice device, ModelMesh pModel){
	        // Dummy mesh entity
	        entity meshEntity =
	            new entity(
	                Vector3.Zero,
	                Vector3.Zero,
	                new Vector3(1,1,1),
	                BliXNA.entityClasses.Mesh
	            );
            meshEntity.renderable = true;
            meshEntity.mesh = this;
	        this.entities.Add(meshEntity);
	        
		    this.boundingVolume = new BoundingVolume(this);  
		    
		    this.device = device;
			int startVertex = 0;
			meshExtractFromModel(pModel, Matrix.Identity, ref startVertex, meshEntity);
		}
        
        /// <summary>
        /// Copies the vertex list element by element; since VertexPositionNormalTexture is a
        /// struct, the copies are independent. The surface list, bounding volume and model are
        /// shared with the original by reference, so changes to surfaces or to the box show in both
        /// meshes. needBufferRebuild makes the first draw create fresh buffers.
        /// </summary>
        public mesh(mesh originalMesh)
        {
            // Dummy mesh entity
            entity meshEntity =
                new entity(
                    Vector3.Zero,
                    Vector3.Zero,
                    new Vector3(1,1,1),
                    BliXNA.entityClasses.Mesh
                );
            this.model = originalMesh.model;
            meshEntity.renderable = true;
            this.entities.Add(meshEntity);

            this.device = originalMesh.device;
            this.maSurfaceList = originalMesh.maSurfaceList;
            this.surfaceCount = originalMesh.surfaceCount;
            this.boundingVolume = originalMesh.boundingVolume;

            foreach (VertexPositionNormalTexture vertex in originalMesh.maVertexArray)
            {
                this.maVertexArray.Add(vertex);
            }

            this.needBufferRebuild = true;
        }
        
        private void meshMerge(GraphicsDevice device, Model pModel)
        {
            // The constructor has just added the entity that this call completes.
            entity meshEntity = this.entities[this.entities.Count - 1];

            this.model = pModel;
            meshEntity.renderable = true;
            
			meshEntity.mesh = this;
			
			this.boundingVolume = new BoundingVolume(this);  
		    this.device = device;
			Matrix[] transforms = new Matrix[this.model.Bones.Count];
			this.model.CopyAbsoluteBoneTransformsTo(transforms);
			// Starts from a zero-radius sphere at the origin, so the merged sphere encloses the
			// origin as well as every ModelMesh's sphere.
			BoundingSphere pBoundingSphere = new BoundingSphere();
			int startVertex = 0;
			foreach (ModelMesh pMesh in this.model.Meshes){
				BoundingSphere thisBS = pMesh.BoundingSphere;
            	// Each ModelMesh's sphere is moved into model space by its bone's absolute
            	// transform before the merge. The entity's sphere is updated after every merge.
            	BoundingSphere transformedBS = meshEntity.TransformBoundingSphere(thisBS, transforms[pMesh.ParentBone.Index]);
                pBoundingSphere = BoundingSphere.CreateMerged(pBoundingSphere, transformedBS);
                meshEntity.BoundingSphere = pBoundingSphere;
                // startVertex carries across ModelMeshes, so each surface's baseVertex continues
                // from where the previous mesh's vertices ended.
                this.meshExtractFromModel(pMesh, this.getAbsoluteTransform(pMesh.ParentBone), ref startVertex, meshEntity);
			}
        }
        
        private void meshExtractFromModel(ModelMesh pModel, Matrix matrix, ref int startVertex, entity entity)
        {
        	int indexOnMesh = 0;
			
			int vertexCount = 0;
            foreach (ModelMeshPart part in pModel.MeshParts)
            {
                // Reads the whole vertex buffer as raw bytes; the elements are decoded from it by
                // offset below.
                byte[] pVertexArray = new byte[part.VertexBuffer.VertexCount * part.VertexBuffer.VertexDeclaration.VertexStride];
                part.VertexBuffer.GetData(pVertexArray);

                int[] pIndexArray;
                // 16-bit indices are widened into an int array, so both index sizes are handled
                // the same way afterwards.
                if (part.IndexBuffer.IndexElementSize == IndexElementSize.SixteenBits)
                {
                    ushort[] pIndexShortArray = new ushort[part.IndexBuffer.IndexCount];
                    part.IndexBuffer.GetData(pIndexShortArray);

                    pIndexArray = new int[part.IndexBuffer.IndexCount];
                    pIndexShortArray.CopyTo(pIndexArray, 0);
                }
                else // 32-bit
                {
                    pIndexArray = new int[part.IndexBuffer.IndexCount];
                    part.IndexBuffer.GetData(pIndexArray); 
                }
                
                VertexDeclaration decl = part.VertexBuffer.VertexDeclaration;
                
                int stride = decl.VertexStride;
                // Byte position of this part's first vertex inside the buffer.
                int i = part.VertexOffset * stride;
                int numElements = decl.GetVertexElements().Length;
                // Each mesh part becomes one surface; the surface gets an ID and takes its
                // settings from the part's BasicEffect.
                surface newsurface = this.addSurface();
                Surface.assignSurfaceID(newsurface);

                newsurface.setSurfaceProperties(part.Effect as BasicEffect, device);

                for (int vertexIndex = 0; vertexIndex < part.NumVertices; vertexIndex++)
                {
                    Vector3 position = Vector3.Zero;
                    Vector3 normal = Vector3.Zero;
                    // Defaults used when the declaration lacks an element: white color, and a zero
                    // position, normal and texture coordinate.
                    Color vertexColor = Color.White;
                    Vector2 textureCoordinate = Vector2.Zero;


                    // -------------------
                    // Get all the properties of the vertex.
                    // Loads position, normal, color, and tex coord.
                    for (int elementIndex = 0; elementIndex < numElements; elementIndex++)
                    { 
                        VertexElementFormat format = decl.GetVertexElements()[elementIndex].VertexElementFormat;
                    	VertexElementUsage usage = decl.GetVertexElements()[elementIndex].VertexElementUsage;
                        int elementStart = i;
                        object value = convertBytesToDataType(format, ref i, pVertexArray);
                        // convertBytesToDataType moves i only for the formats it decodes, so i is
                        // reset from the element's start using the element's size from the
                        // declaration. Formats it does not read are still skipped. With stride 32
                        // and Position at 0, Normal at 12 and TextureCoordinate at 24, the sizes
                        // are 12, 12 and 8, so i advances exactly 32 per vertex.
                        i = elementStart + GetVertexElementSize(decl, elementIndex);
                        switch (usage)
                        {
                            case VertexElementUsage.Binormal:
                                break;
                            case VertexElementUsage.BlendIndices:
                                break;
                            case VertexElementUsage.BlendWeight:
                                break;
                            case VertexElementUsage.Color:
                                // A Vector4 color is converted to a Color; a packed Color element
                                // arrives as a Color already.
                                vertexColor = value is Vector4 ? new Color((Vector4)value) : (Color)value;
                                break;
                            case VertexElementUsage.Normal:
                                // TransformNormal ignores the translation part of the matrix,
                                // while the position gets the full transform.
                                normal = Vector3.TransformNormal((Vector3)value, matrix);
                                break;
                            case VertexElementUsage.Position:
                                position = Vector3.Transform((Vector3)value, matrix);
                                break;
                            case VertexElementUsage.PointSize:
                                break;
                            case VertexElementUsage.Tangent:
                                break;
                            case VertexElementUsage.TextureCoordinate:
                                textureCoordinate = (Vector2)value;
                                break;
                        }
                    }
                    
					// The index returned by the surface's addVertex addresses the same vertex for
					// the setNormal call that follows.
					indexOnMesh = newsurface.addVertex(position,textureCoordinate);
                    newsurface.setNormal(indexOnMesh, normal);

					// Increment...
					vertexCount ++;
                }

				// Indices...
                int startIndex = part.StartIndex;
                // Position of this part's first vertex in the mesh-wide count. With startVertex
                // 100 and parts of 24 and 36 vertices, the first part gets 24 - 24 + 100 = 100 and
                // the second gets 60 - 36 + 100 = 124.
                newsurface.baseVertex = vertexCount - part.NumVertices + startVertex;
                BliXNA.DebugLog("Start index = " + startIndex);
                
    			// Start at the specified index.
    			for (int k = startIndex; k < startIndex + part.PrimitiveCount * 3; k += 3) {
    			    //triangle 1
    			    int lIndex1 = pIndexArray[k];
    			    int lIndex2 = pIndexArray[k + 1];
    			    int lIndex3 = pIndexArray[k + 2];
    			    
    			    // Three indices are read per primitive, starting at StartIndex: with
    			    // PrimitiveCount 2 and StartIndex 6, indices 6 to 11 become two triangles. The
    			    // index values are passed on as stored in the buffer.
    			    newsurface.addTriangle(
    			        lIndex1,
    			        lIndex2,
    			        lIndex3
    			    );
    			}
            }
            
            // Once every part has been read, the built-in entity's renderer receives the full
            // vertex list, so needBufferRebuild is cleared and the first draw does not recreate
            // the buffer.
            entity.meshRender.SetData(device, maVertexArray.ToArray());
            this.needBufferRebuild = false;
            
            // Advances the caller's running vertex count for the next ModelMesh.
            startVertex += vertexCount;
        }

        private static object convertBytesToDataType(
            VertexElementFormat vertexFormat,
            ref int i,
            byte[] pVertexArray)
        {
            // Formats not listed below return a boxed 0 and leave i unchanged.
            object value = 0;
            switch (vertexFormat)
            {
                case (VertexElementFormat.Vector3):
                    float x = convertByteToFloat(ref i, pVertexArray);
                    float y = convertByteToFloat(ref i, pVertexArray);
                    float z = convertByteToFloat(ref i, pVertexArray);
                    value = new Vector3(x, y, z);

                    break;
                case (VertexElementFormat.Vector2):
                    float u = convertByteToFloat(ref i, pVertexArray);
                    float v = convertByteToFloat(ref i, pVertexArray);
                    value = new Vector2(u, v);

                    break;
                case (VertexElementFormat.Vector4):
                    value = new Vector4(convertByteToFloat(ref i, pVertexArray), convertByteToFloat(ref i, pVertexArray),
                        convertByteToFloat(ref i, pVertexArray), convertByteToFloat(ref i, pVertexArray));

                    break;
                case (VertexElementFormat.Color):
                    // A Color element is four bytes in the order r, g, b, a, each scaled from
                    // 0-255 to 0..1: byte 255 gives 1.0 and byte 128 about 0.502.
                    float r = pVertexArray[i] / 255f;
                    float g = pVertexArray[i + 1] / 255f;
                    float b = pVertexArray[i + 2] / 255f;
                    value = new Color(r, g, b, pVertexArray[i + 3] / 255f);
                    i += 4;

                    break;
            }
            return value;
        }

        /// <summary>
        /// Reads the four bytes at i as a float in the machine's byte order, then moves i past
        /// them.
        /// </summary>
        private static float convertByteToFloat(ref int i, byte[] pVertexArray)
        {
            int sizeOfFloat = 4;
            byte[] floatByte = new byte[sizeOfFloat];

            for (int j = 0; j < sizeOfFloat; j++)
            {
                floatByte[j] = pVertexArray[i + j];
            }

            i += sizeOfFloat;

            return BitConverter.ToSingle(floatByte, 0);
        }

        /// <summary>
        /// An element's size is the gap to the next element's offset; for the last element it is
        /// the rest of the stride, so trailing padding counts toward it. Elements are taken to be
        /// listed in offset order, and an index past the end gives 0.
        /// </summary>
        private static int GetVertexElementSize(VertexDeclaration decl, int elementIndex)
        {
            int retval = 0;

            var elements = decl.GetVertexElements();
            if (elements.Length > elementIndex)
            {
                VertexElement e1 = elements[elementIndex];

                int nextElement = -1;
                if (elements.Length > elementIndex + 1)
                {
                    VertexElement e2 = elements[elementIndex + 1];
                    {
                        nextElement = elementIndex + 1;
                    }
                }

                if (nextElement != -1)
                {
                    retval = elements[nextElement].Offset - e1.Offset;
                }
                else
                {
                    retval = decl.VertexStride - e1.Offset;
                }
            }

            return retval;
        }
        
        /// <summary>
        /// The new entity's renderer is filled with the current vertices straight away.
        /// </summary>
        internal void AddEntity(entity entity)
        {
            this.entities.Add(entity);
            entity.meshRender.SetData(device, maVertexArray.ToArray());
        }

        /// <summary>
        /// Every constructor adds an entity, so the list is not empty here.
        /// </summary>
        internal entity LastEntity
        {
            get
            {
                return this.entities[this.entities.Count - 1];
            }
        }

        /// <summary>
        /// Builds the absolute transform by multiplying the bone's own transform by each parent's
        /// in turn up to the root, with identity above the root. Under XNA's row-vector order, a
        /// point at the origin under a bone moved by (0,1,0), whose parent is moved by (2,0,0),
        /// ends at (2,1,0).
        /// </summary>
        private Matrix getAbsoluteTransform(ModelBone bone)
        {
            if (bone == null)
            {
                return Matrix.Identity;
            }
            return bone.Transform * getAbsoluteTransform(bone.Parent);
        }

        internal void drawAllSurfaces(camera camera, GraphicsDevice device, entity entity){
	        // Bit 1 of the entity's FX flags selects full-bright drawing, which skips lights and
	        // fog.
	        bool gbFullBright = Convert.ToBoolean(entity.FXFlags & 1);
            // A rebuild disposes each entity's old buffer and creates one sized to the current
            // vertex count. It then sets needBufferUpdate so the new buffers are filled in this
            // same call.
            if (needBufferRebuild){
                foreach(entity meshEntity in entities)
                {
                    meshRender entityRender = meshEntity.meshRender;

                    if (entityRender.dynVertBuffer != null)
                        entityRender.dynVertBuffer.Dispose();
                    
	                entityRender.dynVertBuffer = new DynamicVertexBuffer(
	                                                    device,
	                                                    typeof(VertexPositionNormalTexture),
	                                                    maVertexArray.Count,
	                                                    BufferUsage.WriteOnly
	                );
                }
	            needBufferRebuild = false;
	            needBufferUpdate = true;
	        }
	        
			if (needBufferUpdate){
                foreach (entity meshEntity in entities)
                {
                    meshRender entityRender = meshEntity.meshRender;
                    entityRender.dynVertBuffer.SetData(maVertexArray.ToArray());
                }
				needBufferUpdate = false;
			}
			
			// Opaque surfaces are drawn first and transparent ones after them, in list order, so
			// blended surfaces land over the opaque geometry already drawn.
			List<surface> transparentSurfaces = new List<surface>();
            foreach (surface surface in maSurfaceList){
	            // Check surface alpha...
	            if (surface.containsAlpha){
	                transparentSurfaces.Add(surface);
	            }else{
	                drawSurface(surface, camera, gbFullBright, entity);
	            }
			}

			// Render any transparent surfaces after
			if (transparentSurfaces.Count > 0){	
				foreach (surface surface in transparentSurfaces){
                    drawSurface(surface, camera, gbFullBright, entity);
                }
			}
        }
        
        //Wrap or clamp in U and V: one state object each, made once (XNA 4.0 states are set whole).
        private static SamplerState[] samplerStates = {
            SamplerState.LinearWrap,
            new SamplerState { AddressU = TextureAddressMode.Clamp, AddressV = TextureAddressMode.Wrap },
            new SamplerState { AddressU = TextureAddressMode.Wrap, AddressV = TextureAddressMode.Clamp },
            SamplerState.LinearClamp };

        private void drawSurface(
            surface surface,
            camera camera,
            bool pbFullBright,
            entity entity)
        {
            BasicEffect effect = surface.basicEffect;

			if (surface.texture != null){
				// The index is ClampU plus twice ClampV: 0 wraps both axes, 1 clamps U only, 2
				// clamps V only and 3 clamps both.
				device.SamplerStates[0] = samplerStates[(surface.texture.ClampU ? 1 : 0) + (surface.texture.ClampV ? 2 : 0)];
			}
			
			// Full-bright turns lighting off and sets a white ambient light. Otherwise Graphics
			// sets lighting and camera fog on this surface's effect.
			if (pbFullBright){
				effect.LightingEnabled = false;
				effect.AmbientLightColor = Color.White.ToVector3();
			}else{
                Graphics.renderLightsBasic(effect);
                Graphics.renderFog(effect, camera);
			}
			
			// The world matrix comes from the entity being drawn, which lets several entities draw
			// the same surfaces in different places.
			effect.World = (entity.Matrix);
			effect.View = camera.View;
			effect.Projection = camera.ProjectionMatrix;
			
            surface.draw(entity);
        }

        /// <summary>
        /// Marks the vertex buffers and every surface's indices for rebuilding at the next draw.
        /// </summary>
        private void dynVertBuffer_ContentLost(object sender, EventArgs e)
        {
            this.needBufferRebuild = true;
            foreach (surface surface in this.maSurfaceList)
                surface.needIndexRebuild = true;
        }

        /// <summary>
        /// A new vertex gets a zero normal. The returned index is the vertex's position in
        /// maVertexArray, and vertexOffset grows by one for the next surface.
        /// </summary>
        public int addVertex(Vector3 position, Vector2 textureCoords)
        {
            VertexPositionNormalTexture vertex = new VertexPositionNormalTexture(position, Vector3.Zero, textureCoords);
            
            this.maVertexArray.Add(vertex);
            
            this.boundingVolume.needsUpdating = true;
            
            vertexOffset ++ ;
            
            return (this.maVertexArray.Count-1);
        }

        public surface addSurface()
        {
            // The surface gets the number of vertices added so far through addVertex. indexOnMesh
            // is 1-based, so the first surface gets 1, and the ushort cast wraps above 65535
            // surfaces.
            surface surface = new surface(Graphics.gmGraphics.GraphicsDevice, this, null, this.vertexOffset);
            maSurfaceList.Add(surface);
            surface.indexOnMesh = maSurfaceList.Count;
            this.surfaceCount = (ushort) this.maSurfaceList.Count;
            return surface;
        }

        public Vector3 getVertexPosition(int index)
        {
            return this.maVertexArray[index].Position;
        }

        public void setVertexPosition(int index, Vector3 position)
        {
            // VertexPositionNormalTexture is a struct, so the element is copied out, changed and
            // written back. The flags make the next size read and the next draw see the new
            // position.
            VertexPositionNormalTexture tmpVertex = this.maVertexArray[index];
            tmpVertex.Position = position;
            this.maVertexArray[index] = tmpVertex;
            this.boundingVolume.needsUpdating = true;
            this.needBufferUpdate = true;
        }

        public Vector3 getNormal(int index)
        {
            return this.maVertexArray[index].Normal;
        }

        public void setNormal(int index, Vector3 normal)
        {
            // Same copy-out and write-back as setVertexPosition; a normal change leaves the
            // bounding volume alone.
            VertexPositionNormalTexture tmpVertex = this.maVertexArray[index];
            tmpVertex.Normal = normal;
            this.maVertexArray[index] = tmpVertex;
            this.needBufferUpdate = true;
        }

        public int SurfaceCount
        {
            get { return this.surfaceCount; }
        }
        
        public void reverseNormals()
        {
            foreach (surface srf in this.maSurfaceList)
            {
                srf.reverseNormals();
            }
        }
        
        public void setAllNormals()
        {
            foreach (surface srf in this.maSurfaceList)
            {
                int vertexOnMeshCount = srf.vertexCount;
                // getTriangleIndex gives indices local to the surface, so these arrays are sized
                // by the surface's own vertex count.
                Vector3[] triangleNormal = new Vector3[srf.triangleCount];
                int[] vertexUsage = new int[vertexOnMeshCount];
			    List<int>[] triangleIndex = new List<int>[vertexOnMeshCount];
			    for (int k = 0; k < vertexOnMeshCount; k++) triangleIndex[k] = new List<int>();
                Vector3 tmpVertex1 = Vector3.Zero;
			    Vector3 tmpVertex2 = Vector3.Zero;
			    Vector3 tmpVertex3 = Vector3.Zero;
			        
			    // First, count the vertex usage and save it for later.
			    // Then, save all triangles that use a vertex and save it in 2D form.
			    // *vertexUsage* denotes which row in *triangleIndex* needs to be filled.
			    int q;
			    int i;
			    // One pass records, for each vertex, every triangle that uses it, and stores each
			    // triangle's face normal.
			    for (i = 0; i <= srf.triangleCount-1; i++){
					q = srf.getTriangleIndex(i,0);
					int j = vertexUsage[q];
					triangleIndex[q].Add(i);
					vertexUsage[q] = j + 1;
					
					q = srf.getTriangleIndex(i,1); 
					j = vertexUsage[q];
					triangleIndex[q].Add(i);
					vertexUsage[q] = j + 1;
				
					q = srf.getTriangleIndex(i,2); 
					j = vertexUsage[q];
					triangleIndex[q].Add(i);
					vertexUsage[q] = j + 1;	

			        tmpVertex1 = srf.getVertexPosition(srf.getTriangleIndex(i,0));
			        tmpVertex2 = srf.getVertexPosition(srf.getTriangleIndex(i,1));
			        tmpVertex3 = srf.getVertexPosition(srf.getTriangleIndex(i,2));
			        Vector3 edge1 = tmpVertex1 - tmpVertex2;
			        Vector3 edge2 = tmpVertex2 - tmpVertex3;
			        // The face normal is Cross(edge2, edge1), left unnormalized so bigger
			        // triangles weigh more in the sums. Triangle (0,0,0), (1,0,0), (0,1,0) gives
			        // edges (-1,0,0) and (1,-1,0) and normal (0,0,-1).
			        Vector3 tmpNormal = Vector3.Cross(edge2, edge1);
			        triangleNormal[i] = tmpNormal;	
				}
			    
			    int usageIndex;
			    // Test the "usage"
			    for (int j = 0; j <= vertexOnMeshCount-1; j++){
					int vertexUsageMax = vertexUsage[j];
					Vector3 vsum = Vector3.Zero;
					
					for (usageIndex = 0; usageIndex <= vertexUsageMax-1; usageIndex ++){
						int facei = triangleIndex[j][usageIndex];
						vsum += triangleNormal[facei];
					}
					
					// A vertex used by no triangle sums to zero, and normalizing a zero vector
					// gives NaN components.
					vsum.Normalize();
			        srf.setNormal(j, vsum);
			    }
            }
        }
        
        public void textureMesh(texture lTexture)
        {
            foreach (surface tempSurface in maSurfaceList)
            {
                tempSurface.setTexture(lTexture);
            }
        }

        public void paintMesh(brush brush)
        {
            foreach (surface tempSurface in maSurfaceList)
            {
                tempSurface.paintSurface(brush);
            }
        }

        /// <summary>
        /// Scales positions about the model origin, component by component: scale (2,1,1) turns
        /// (1,3,0) into (2,3,0). The buffers refill on the next draw, the bounding box corners are
        /// scaled and the entity's sphere is flagged for recomputing.
        /// </summary>
        public void Scale(Vector3 scale, entity entity)
        {
            for (int i = 0; i < this.maVertexArray.Count; i++)
            {
                VertexPositionNormalTexture vertexPNT = this.maVertexArray[i];
                vertexPNT.Position = vertexPNT.Position * scale;
                this.maVertexArray[i] = vertexPNT;
            }

            this.needBufferUpdate = true;

            this.boundingVolume.scale(scale);
            entity.boundingSphereNeedsUpdate = true;
        }

        /// <summary>
        /// Summed over all surfaces on every read; the total is not cached.
        /// </summary>
        public int triangleCount
        {
            get
            {
                int tmpCount = 0;
                foreach (surface tmpSurf in this.maSurfaceList)
                {
                    tmpCount += tmpSurf.triangleCount;
                }

                return tmpCount;
            }
        }
    }
}
