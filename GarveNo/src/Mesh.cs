/*
 * Exposes meshes, primitives and surfaces to callers as plain integer handles. Every creation path
 * builds a mesh on the shared graphics device, registers the mesh's LastEntity through
 * Entity.assignEntityID under a parent handle, and returns that entity's index. Later calls use
 * that index to look the entity up again in Entity.mdEntities. LoadAnim turns a content-pipeline
 * Model into one entity per bone, wired into the bone hierarchy and loaded with keyframes, while
 * createPrimitive fills a single surface with cube, sphere or cone geometry and then recomputes
 * normals. Surface handles are 1-based positions in BliXNA.maSurfaceList handed out by
 * assignSurfaceID, and every vertex accessor takes a 1-based vertex index and subtracts one before
 * reaching the mesh or surface.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace GarveNo
{
    /// <summary>
    /// Mesh handles taken and returned here are entity indices into Entity.mdEntities, not mesh
    /// objects; the mesh is reached through the entity's mesh field.
    /// </summary>
    public class Mesh
    {          
        /// <summary>
        /// Passes 0 as the parent; what parent 0 means is settled inside Entity.assignEntityID.
        /// </summary>
        public static int Create()
        {
            return Create(0);
        }
        public static int Create(int parent)
        {
            // The entity is read from LastEntity straight after construction, so the mesh
            // constructor must already have produced the entity that gets registered here.
            mesh mesh = new mesh(Graphics.gmGraphics.GraphicsDevice);
            entity e = mesh.LastEntity;
            // Registration has to happen before e.index is read, because the returned handle is
            // whatever index assignEntityID gives the entity.
            Entity.assignEntityID(e, parent);
            return e.index;
        }
        public static int Load(string file)
        {
            return Load(file, 0);
        }
        public static int Load(string file, int parent)
        {
            // The asset name is the content path prefix plus the file name with its extension
            // stripped, because the XNA content manager loads assets by name without extension;
            // "ship.x" becomes the prefix followed by "ship".
            mesh mesh = new mesh(Graphics.gmGraphics.GraphicsDevice, BliXNA.contentPathAdd() + BliXNA.removeFileExtension(file));
            entity e = mesh.LastEntity;
            Entity.assignEntityID(e, parent);
            return e.index;

        }
        public static int LoadAnim (String file)
        {
            return LoadAnim(file, 0);
        }

        /// <summary>
        /// Builds one entity per model bone: a mesh entity where a ModelMesh hangs off the bone, a
        /// pivot elsewhere. It then parents them to match the bone tree, copies each bone
        /// transform, attaches keyframes and returns the root bone's entity.
        /// </summary>
        public static int LoadAnim(String file, int parent)
        {

            String path = BliXNA.contentPathAdd() + BliXNA.removeFileExtension(file);
            // The same content path rule as Load applies, but the Model is kept so its bones,
            // meshes and Tag can be walked.
            Model model =  BliXNA.gmContent.Load<Model>(path);

            AnimationModelContentWin.AnimatedModelData animatedModelData = null;


            // Extract the animation data if any from the tags dictionary
            Dictionary<string, object> tags = (Dictionary<string, object>)model.Tag;
            // A model processed without animation data has no usable tag, so animatedModelData
            // stays null and the keyframe stage further down is skipped.
            if (tags != null && tags.ContainsKey("AnimatedNodeData"))
            {
                animatedModelData = (AnimationModelContentWin.AnimatedModelData)tags["AnimatedNodeData"];                
            } 

            // We create a mesh entity for each model mesh and a pivot entity for each remaining bone
            // and parent all the bone entities at the end

            Dictionary<int,int> animDictionary = new Dictionary<int,int>();

            // Every bone index is seeded with 0, which the passes below read as "no entity yet";
            // keys cover all bones, so later lookups by any bone index succeed.
            foreach (ModelBone bone in model.Bones)
            {
                    animDictionary.Add (bone.Index,0);         
            }

            foreach (ModelMesh modelMesh in model.Meshes)           
            {
                // Each ModelMesh becomes its own mesh entity, registered under parent 0 for now;
                // the bone pass below sets the real parent.
                mesh meshObj = new mesh(Graphics.gmGraphics.GraphicsDevice, modelMesh);
                entity lastEntity = meshObj.LastEntity;
                Entity.assignEntityID(lastEntity, 0);
                // The entity is stored under the mesh's parent bone; when several meshes share a
                // parent bone, the dictionary keeps only the last one, and only that entity takes
                // part in parenting, naming and keyframes.
                animDictionary[modelMesh.ParentBone.Index] = lastEntity.index;
            }

            foreach (ModelBone bone in model.Bones)
            {
                // Bones that received no mesh get a pivot, so every bone ends up with an entity
                // that can carry a transform and keyframes.
                if (animDictionary[bone.Index] == 0)
                {
                    animDictionary[bone.Index] = Entity.CreatePivot();

                }
            }




            // At this point every value is a real entity index, so parent lookups work whichever
            // order the dictionary enumerates in.
            foreach (KeyValuePair<int,int> kvp in animDictionary)
            {
                int modelIndex = kvp.Key;
                int bliXNAIndex = kvp.Value;

                ModelBone bone = model.Bones[modelIndex];
                ModelBone parentBone = bone.Parent;
                if (parentBone != null)
                {
                    // The parent bone's index is always a key, because the first loop added every
                    // bone of the model.
                    int parentBliXNAIndex = animDictionary[parentBone.Index];
                    Entity.Parent(bliXNAIndex, parentBliXNAIndex);
                }
                // Entities are named after their bones, so a bone's entity can later be found by
                // the bone name.
                Entity.Name(bliXNAIndex, bone.Name);

                // In XNA, ModelBone.Transform is relative to the parent bone, which matches the
                // parenting done just above.
                Matrix transform = bone.Transform;

                Vector3 pos;
                Quaternion rot;
                Vector3 scale;

                // Matrix.Decompose writes scale, rotation and translation through its out
                // parameters in that order.
                transform.Decompose(out scale, out rot, out pos);

                entity e = Entity.mdEntities[bliXNAIndex];
                // Scale, rotation and position are applied separately from the decomposed parts,
                // each with the same false flag.
                e.SetScale (scale, false);
                e.SetRotation(rot, false);
                e.SetPosition(pos, false);

            }

            

            // Now add all the animation keyframes to the bone entities

            if (animatedModelData != null)
            {

                // Each keyframe is routed by its bone index to that bone's entity; a bone index
                // not present in the model would make the dictionary lookup throw
                // KeyNotFoundException.
                foreach (var anim in animatedModelData.Animations)
                {
                    foreach (var keyframe in anim.Keyframes)
                    {
                        int entityIndex = animDictionary[keyframe.Bone];
                        entity boneEntity = Entity.mdEntities[entityIndex];

                        boneEntity.addKeyframe(keyframe);                       
                    }
                }
            }

            // Return the entity index of the root entity

            int rootModelEntity = model.Root.Index;
            {
                // The root bone's entity is attached to the caller's parent and returned; every
                // other bone entity is reachable through the hierarchy below it.
                entity rootEntity = Entity.mdEntities[animDictionary[rootModelEntity]];
                Entity.Parent(rootEntity.index, parent, false);
                return rootEntity.index;
            }

        }

        /// <summary>
        /// Does nothing when the entity has no mesh or the brush handle resolves to null, so
        /// painting a pivot is silently ignored.
        /// </summary>
        public static void Paint(int mesh, int brush)
        {
            entity e = Entity.mdEntities[mesh];
            brush b = Brush.getBrushFromIndex(brush);
            
            GarveNo.mesh m = e.mesh;
            if (m != null && b != null)
            {
                m.paintMesh(b);
            }
        }

        /// <summary>
        /// Unlike UpdateNormals, there is no null check here, so the handle must refer to an entity
        /// that has a mesh.
        /// </summary>
        public static void Flip(int mesh)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;
            m.reverseNormals();
        }

        /// <summary>
        /// Both a missing entity and an entity without a mesh are tolerated and simply left
        /// unchanged.
        /// </summary>
        public static void UpdateNormals(int mesh)
        {
            entity e = Entity.mdEntities[mesh];
            if (e != null && e.mesh != null) e.mesh.setAllNormals();
        }

        public static void Scale(int mesh, float x_scale, float y_scale, float z_scale)
        {
            Scale(mesh, new Vector3(x_scale, y_scale, z_scale));

        }
        /// <summary>
        /// The entity is handed to the mesh's Scale together with the factor, so the mesh can work
        /// with its owning entity.
        /// </summary>
        public static void Scale(int mesh, Vector3 scale)
        {
            entity e = Entity.mdEntities[mesh];
            e.mesh.Scale(scale, e);
        }

        ///<summary>
        /// Length of mesh in X axis.
        /// Will be 0 for empty mesh.
        ///</summary>
        public static float Width(int mesh)
        {
            // The entity itself is indexed before any check, so the handle must exist even though
            // a missing mesh is allowed.
            float length = 0;
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;
            if (m != null)
            {
                length = m.boundingVolume.Width;
            }
            return length;
        }

        ///<summary>
        /// Length of mesh in Y axis.
        /// Will be 0 for empty mesh.
        ///</summary>
        public static float Height(int mesh)
        {
            float length = 0;
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;
            if (m != null)
            {
                length = m.boundingVolume.Height;
            }
            return length;
        }

        ///<summary>
        /// Length of mesh in Z axis.
        /// Will be 0 for empty mesh.
        ///</summary>
        public static float Depth(int mesh)
        {
            float length = 0;
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;
            if (m != null)
            {
                length = m.boundingVolume.Depth;
            }
            return length;
        }

        ///<summary>
        /// Size of the mesh in world space units.
        /// Will be 0 for empty mesh.
        ///</summary>
        public static Vector3 Size(int mesh)
        {
            // Starts at Vector3.Zero and is replaced by the bounding volume's size only when the
            // entity carries a mesh.
            Vector3 size = Vector3.Zero;
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;
            if (m != null)
            {
                size = m.boundingVolume.Size;
            }
            return size;
        }

        /// <summary>
        /// Selects the geometry branch in createPrimitive; the cylinder branch adds no geometry.
        /// </summary>
        private enum primitive
        {
            cube,
            sphere,
            cylinder,
            cone
        };

        public static int CreateCube()
        {
            return CreateCube(0);
        }
        /// <summary>
        /// The surface is registered globally before it is filled, and the cube spans -1 to 1 on
        /// each axis, giving edges 2 units long.
        /// </summary>
        public static int CreateCube(int parent)
        {
            mesh cube = new mesh(Graphics.gmGraphics.GraphicsDevice);
            surface cubeSurface = cube.addSurface();
            Surface.assignSurfaceID(cubeSurface);
            // The cube branch ignores the segment count and the solid flag, so 0 and false are
            // placeholders here.
            createPrimitive(primitive.cube, cube, cubeSurface, 0, false);
            entity cubeEntity = cube.LastEntity;
            Entity.assignEntityID(cubeEntity, parent);
            return cubeEntity.index;
        }

        public static int CreateSphere()
        {
            // Defaults to 8 segments, which createPrimitive turns into 16 columns around the
            // sphere.
            return CreateSphere(8, 0);
        }
        public static int CreateSphere(int segments)
        {
            return CreateSphere(segments, 0);
        }
        public static int CreateSphere(int segments, int parent)
        {
            try
            {
                // The range check throws and immediately catches its own exception, matching it by
                // message text; segments = 1, for example, requests a game exit and returns 0
                // instead of a handle.
                if (segments < 2 || segments > 100) throw new System.ApplicationException("The segments value must be in the range 2-100 inclusive");
            }
            catch (System.Exception e)
            {
                if (e.Message == "The segments value must be in the range 2-100 inclusive")
                {
                    // Game.Exit only asks the XNA game to close and does not end this method,
                    // which is why 0 is returned right after.
                    BliXNA.gmGame.Exit();
                    return 0;
                }
            }

            mesh sphere = new mesh(Graphics.gmGraphics.GraphicsDevice);
            surface sphereSurface = sphere.addSurface();
            Surface.assignSurfaceID(sphereSurface);
            createPrimitive(primitive.sphere, sphere, sphereSurface, segments, false);
            entity sphereEntity = sphere.LastEntity;
            Entity.assignEntityID(sphereEntity, parent);
            return sphereEntity.index;
        }

        public static int CreateCone()
        {
            // Defaults to 8 segments with a closed base.
            return CreateCone(8, true, 0);
        }
        public static int CreateCone(int segments)
        {
            return CreateCone(segments, true, 0);
        }
        public static int CreateCone(int segments, bool solid)
        {
            return CreateCone(segments, solid, 0);
        }
        public static int CreateCone(int segments, int parent)
        {
            return CreateCone(segments, true, parent);
        }
        public static int CreateCone(int segments, bool solid, int parent)
        {
            try
            {
                // A cone needs at least 3 segments, one more than the sphere minimum, because each
                // segment is one side face of the cone.
                if (segments < 3 || segments > 100) throw new System.ApplicationException("The segments value must be in the range 3-100 inclusive");
            }
            catch (System.Exception e)
            {
                if (e.Message == "The segments value must be in the range 3-100 inclusive")
                {
                    BliXNA.gmGame.Exit();
                    return 0;
                }
            }
            mesh cone = new mesh(Graphics.gmGraphics.GraphicsDevice);
            surface coneSurface = cone.addSurface();
            Surface.assignSurfaceID(coneSurface);
            createPrimitive(primitive.cone, cone, coneSurface, segments, solid);
            entity coneEntity = cone.LastEntity;
            Entity.assignEntityID(coneEntity, parent);
            return coneEntity.index;
        }

        /// <summary>
        /// Appends vertices and triangles to the given surface, using the indices returned by
        /// addVertex to build triangles. The cube branch uses literal indices 0 to 23, so it
        /// assumes the surface starts empty.
        /// </summary>
        private static void createPrimitive(primitive primitive, mesh mesh, surface surface, int segments, bool solid)
        {
            float deg;
            // These defaults matter only to the cube, which uses u = 1 for its full-width texture
            // coordinates; the other branches reassign them.
            float r = 1;
            float u = 1;
            float du;
            float theta = 90;

            switch (primitive)
            {
                case primitive.cube:
                    #region Cube
                    //Front of the cube
                    surface.addVertex(new Vector3(-1, -1, -1), new Vector2(0, u));
                    surface.addVertex(new Vector3(1, -1, -1), new Vector2(1, u));
                    surface.addVertex(new Vector3(1, 1, -1), new Vector2(1, 0));
                    surface.addVertex(new Vector3(-1, 1, -1), new Vector2(0, 0));

                    // Each face adds four vertices of its own, so face k uses indices 4k to 4k+3,
                    // and its quad is split along the diagonal from its first to its third vertex.
                    surface.addTriangle(0, 1, 2);
                    surface.addTriangle(0, 2, 3);

                    //Right side of the cube
                    surface.addVertex(new Vector3(1, -1, -1), new Vector2(0, u));
                    surface.addVertex(new Vector3(1, -1, 1), new Vector2(1, u));
                    surface.addVertex(new Vector3(1, 1, 1), new Vector2(1, 0));
                    surface.addVertex(new Vector3(1, 1, -1), new Vector2(0, 0));

                    surface.addTriangle(4, 5, 6);
                    surface.addTriangle(4, 6, 7);

                    //Back of the cube
                    surface.addVertex(new Vector3(1, -1, 1), new Vector2(0, u));
                    surface.addVertex(new Vector3(-1, -1, 1), new Vector2(1, u));
                    surface.addVertex(new Vector3(-1, 1, 1), new Vector2(1, 0));
                    surface.addVertex(new Vector3(1, 1, 1), new Vector2(0, 0));

                    surface.addTriangle(8, 9, 10);
                    surface.addTriangle(8, 10, 11);

                    //Left side of the cube
                    surface.addVertex(new Vector3(-1, -1, 1), new Vector2(0, u));
                    surface.addVertex(new Vector3(-1, -1, -1), new Vector2(1, u));
                    surface.addVertex(new Vector3(-1, 1, -1), new Vector2(1, 0));
                    surface.addVertex(new Vector3(-1, 1, 1), new Vector2(0, 0));

                    surface.addTriangle(12, 13, 14);
                    surface.addTriangle(12, 14, 15);

                    //Bottom of the cube
                    surface.addVertex(new Vector3(-1, 1, -1), new Vector2(u, u));
                    // This face lies in the plane y = 1 and, like the y = -1 face below, maps U
                    // and V from both corners instead of a plain left-to-right strip.
                    surface.addVertex(new Vector3(1, 1, -1), new Vector2(u, 0));
                    surface.addVertex(new Vector3(1, 1, 1), new Vector2(0, 0));
                    surface.addVertex(new Vector3(-1, 1, 1), new Vector2(0, u));

                    surface.addTriangle(16, 17, 18);
                    surface.addTriangle(16, 18, 19);

                    //Top of the cube
                    surface.addVertex(new Vector3(-1, -1, 1), new Vector2(0, 0));
                    surface.addVertex(new Vector3(1, -1, 1), new Vector2(0, u));
                    surface.addVertex(new Vector3(1, -1, -1), new Vector2(u, u));
                    surface.addVertex(new Vector3(-1, -1, -1), new Vector2(u, 0));

                    surface.addTriangle(20, 21, 22);
                    surface.addTriangle(20, 22, 23);

                    // Normals are recomputed once all triangles exist, since they are derived from
                    // the finished geometry.
                    mesh.setAllNormals();
                    break;
                #endregion
                case primitive.sphere:
                    #region Sphere
                    // The sphere uses 2 × segments columns around and segments bands from pole to
                    // pole; with segments = 8 that gives deg = 22.5, du = 1/16 per column and dw =
                    // 1/8 per band.
                    du = 1;
                    int i;
                    // Each array holds the vertex indices of one ring, one entry per column.
                    int[] stacka1 = new int[segments * 2];
                    int[] stacka2 = new int[segments * 2];

                    deg = (360f / (segments * 2));
                    r = 1;
                    u = 1;
                    du = (1 / (float)(segments * 2));
                    float dw = (1 / (float)(segments));
                    theta = 90;

                    // With 2 segments, each of the four columns is a pair of triangles from the
                    // poles to the equator. Every column gets its own pole vertices, so each can
                    // carry the U at its column centre, u - du/2.
                    if (segments == 2)
                    {
                        //no need to calc sin and cos as the simple ones suffice
                        for (i = 1; i <= segments * 2; i++)
                        {
                            //stacks
                            int top = surface.addVertex(new Vector3(0, r, 0), new Vector2(u - du / 2, 0));
                            int bot = surface.addVertex(new Vector3(0, -r, 0), new Vector2(u - du / 2, 1));


                            // Theta starts at 90, so the first equator vertex is at (0, 0, 1), and
                            // each step advances it by deg = 90.
                            float z = (float)(-System.Math.Cos(MathHelper.ToRadians(theta)));
                            float x = (float)(System.Math.Sin(MathHelper.ToRadians(theta)));
                            int a = surface.addVertex(new Vector3(z, 0, x), new Vector2(u, .5f));

                            theta += deg;
                            // Wrapping keeps theta below 360; after four steps it returns to the
                            // starting angle.
                            if (theta >= 360) theta -= 360;

                            z = (float)(-System.Math.Cos(MathHelper.ToRadians(theta)));
                            x = (float)(System.Math.Sin(MathHelper.ToRadians(theta)));

                            u -= du;

                            int b = surface.addVertex(new Vector3(z, 0, x), new Vector2(u, .5f));

                            // The upper and lower triangles share the column's two equator
                            // vertices, a and b.
                            surface.addTriangle(b, a, top);
                            surface.addTriangle(bot, a, b);


                        }

                    }
                    else
                    {
                        // In the general case one vertex serves each pole for the whole ring, so
                        // every cap triangle uses the single U value 1 - du/2.
                        int top = surface.addVertex(new Vector3(0, r, 0), new Vector2(u - du / 2, 0));
                        int bot = surface.addVertex(new Vector3(0, -r, 0), new Vector2(u - du / 2, 1));

                        // Despite its name, this holds the height of the first ring, the cosine of
                        // the polar angle deg, while Sin(deg) scales the ring's radius in x and z.
                        float sin = BliXNA.Cos(deg);
                        float z = -BliXNA.Cos(theta) * BliXNA.Sin(deg);
                        float x = BliXNA.Sin(theta) * BliXNA.Sin(deg);
                        // stacka1 is the ring just below the top pole at V = dw; stacka2 mirrors
                        // it below the equator at height -sin and V = 1 - dw, forming the ring
                        // above the bottom pole.
                        stacka1[0] = surface.addVertex(new Vector3(z, sin, x), new Vector2(u, dw));
                        stacka2[0] = surface.addVertex(new Vector3(z, -sin, x), new Vector2(u, 1 - dw));

                        // Adds the remaining 2 × segments - 1 columns, each fanning one triangle
                        // to each pole, with U falling by du per column.
                        for (i = 1; i <= segments * 2 - 1; i++)
                        {
                            theta += deg;

                            z = -BliXNA.Cos(theta) * BliXNA.Sin(deg);
                            x = BliXNA.Sin(theta) * BliXNA.Sin(deg);
                            u -= du;

                            stacka1[i] = surface.addVertex(new Vector3(z, sin, x), new Vector2(u, dw));
                            stacka2[i] = surface.addVertex(new Vector3(z, -sin, x), new Vector2(u, 1 - dw));

                            surface.addTriangle(stacka1[i], stacka1[i - 1], top);
                            surface.addTriangle(bot, stacka2[i - 1], stacka2[i]);
                        }
                        //Wrap around texture coords
                        surface.addTriangle(stacka1[0], stacka1[i - 1], top);
                        surface.addTriangle(bot, stacka2[i - 1], stacka2[0]);

                        // prevSin counts how many rings down from the top pole the current upper
                        // ring lies, and prevSinn is the height of the next ring at polar angle
                        // deg × (prevSin + 1).
                        float prevSin = 1;
                        sin = BliXNA.Cos(deg * prevSin);
                        float prevSinn = BliXNA.Cos(deg * (prevSin + 1));
                        float stackV = dw;

                        int[] stacka3 = new int[segments * 2];

                        // Builds the middle rings at polar angles 2·deg up to (segments - 2)·deg;
                        // with segments = 8 that is five rings. With segments = 3 the loop is
                        // skipped and the bottom stack joins the two cap rings directly.
                        for (int w = 1; w <= (segments - 3); w++)
                        {
                            theta = 90;
                            u = 1;
                            z = -BliXNA.Cos(theta) * BliXNA.Sin(deg * (prevSin));
                            x = BliXNA.Sin(theta) * BliXNA.Sin(deg * (prevSin));

                            float z1 = -BliXNA.Cos(theta) * BliXNA.Sin(deg * (prevSin + 1));
                            float x1 = BliXNA.Sin(theta) * BliXNA.Sin(deg * (prevSin + 1));

                            // Each new ring restarts at theta = 90 and U = 1, so its columns line
                            // up with stacka1, and it sits one band lower at V = stackV + dw.
                            stacka3[0] = surface.addVertex(new Vector3(z1, prevSinn, x1), new Vector2(u, stackV + dw));

                            for (i = 1; i <= segments * 2 - 1; i++)
                            {
                                theta += deg;

                                z1 = -BliXNA.Cos(theta) * BliXNA.Sin(deg * (prevSin + 1));
                                x1 = BliXNA.Sin(theta) * BliXNA.Sin(deg * (prevSin + 1));
                                u -= du;


                                stacka3[i] = surface.addVertex(new Vector3(z1, prevSinn, x1), new Vector2(u, stackV + dw));

                                // Each column between the upper ring and the new ring becomes a
                                // quad of two triangles.
                                surface.addTriangle(stacka3[i - 1], stacka1[i - 1], stacka1[i]);
                                surface.addTriangle(stacka3[i - 1], stacka1[i], stacka3[i]);
                            }
                            //Wrap around texture coords
                            surface.addTriangle(stacka3[i - 1], stacka1[i - 1], stacka1[0]);
                            surface.addTriangle(stacka3[i - 1], stacka1[0], stacka3[0]);

                            // The new ring is copied into stacka1, so the next band, or the bottom
                            // stack, treats it as the upper ring.
                            stacka3.CopyTo(stacka1, 0);
                            stackV += dw;
                            prevSin++;
                            sin = BliXNA.Cos(deg * prevSin);
                            prevSinn = BliXNA.Cos(deg * (prevSin + 1));
                        }
                        //Bottom Stack
                        for (i = 0; i <= segments * 2 - 2; i++)
                        {
                            surface.addTriangle(stacka2[i], stacka1[i], stacka1[i + 1]);
                            surface.addTriangle(stacka2[i], stacka1[i + 1], stacka2[i + 1]);
                        }
                        //Wrap around texture coords
                        surface.addTriangle(stacka2[i], stacka1[i], stacka1[0]);
                        surface.addTriangle(stacka2[i], stacka1[0], stacka2[0]);
                    }
                    // As with the cube, normals follow once every triangle is in place.
                    mesh.setAllNormals();
                    break;
                #endregion
                // Each of the cone's segments is one side triangle with its own apex vertex, so
                // the apex U can sit at the column centre; with segments = 4, deg = 90 and du =
                // 0.25.
                case primitive.cone:
                    #region cone
                    int vertex1;
                    int vertex2;
                    int vertex3;

                    int top2 = 0;
                    int end1a = 0;
                    int end1b = 0;

                    deg = (360f / (float)segments);

                    r = 1f;

                    u = 1;
                    du = (1 / (float)segments);

                    theta = 90;

                    // At theta = 90 the first rim point is (0, -1, 1).
                    float x2 = -(float)(System.Math.Cos(MathHelper.ToRadians(theta)));
                    float z2 = (float)(System.Math.Sin(MathHelper.ToRadians(theta)));

                    vertex1 = surface.addVertex(new Vector3(0, r, 0), new Vector2(u - du / 2, 0));
                    vertex2 = surface.addVertex(new Vector3(x2, -r, z2), new Vector2(u, 1));
                    // The solid base uses separate copies of the rim vertices with a planar
                    // mapping (x/2 + 0.5, z/2 + 0.5), so the base texture is independent of the
                    // side's U/V strip.
                    if (solid == true)
                    {
                        // The base is triangulated as a fan around this first rim vertex rather
                        // than around a centre point.
                        top2 = surface.addVertex(new Vector3(x2, -r, z2), new Vector2((x2 / 2f) + 0.5f, (z2 / 2f) + 0.5f));
                    }

                    theta += deg;

                    x2 = -(float)(System.Math.Cos(MathHelper.ToRadians(theta)));
                    z2 = (float)(System.Math.Sin(MathHelper.ToRadians(theta)));

                    // The side's rim vertices sit at V = 1, and U steps down by du per column.
                    vertex3 = surface.addVertex(new Vector3(x2, -r, z2), new Vector2(u - du, 1));
                    if (solid == true)
                    {
                        end1b = surface.addVertex(new Vector3(x2, -r, z2), new Vector2((x2 / 2f) + 0.5f, (z2 / 2f) + 0.5f));
                    }

                    surface.addTriangle(vertex2, vertex1, vertex3);

                    // Runs the other segments - 1 columns. vertex2 reuses the previous column's
                    // right rim vertex, so rim vertices are shared along the side while apex
                    // vertices are not.
                    for (int x = 1; x <= segments - 1; x++)
                    {
                        vertex2 = vertex3;
                        u -= du;

                        vertex1 = surface.addVertex(new Vector3(0, r, 0), new Vector2(u - du / 2, 0));

                        theta += deg;

                        x2 = -(float)(System.Math.Cos(MathHelper.ToRadians(theta)));
                        z2 = (float)(System.Math.Sin(MathHelper.ToRadians(theta)));

                        // On the last column theta reaches 90 + 360, the starting point again, but
                        // a new vertex is added with U = 0 so the texture does not wrap back from
                        // 0 to 1.
                        vertex3 = surface.addVertex(new Vector3(x2, -r, z2), new Vector2(u - du, 1));
                        if (solid == true)
                        {
                            end1a = surface.addVertex(new Vector3(x2, -r, z2), new Vector2((x2 / 2f) + 0.5f, (z2 / 2f) + 0.5f));
                        }

                        surface.addTriangle(vertex2, vertex1, vertex3);

                        if (solid == true)
                        {
                            // Adds one fan triangle from the first cap vertex to the previous and
                            // current cap rim vertices, then advances the previous vertex for the
                            // next column.
                            surface.addTriangle(top2, end1b, end1a);
                            if (x < segments - 1)
                            {
                                end1b = end1a;
                            }
                        }
                    }

                    mesh.setAllNormals();
                    break;
                #endregion
                case primitive.cylinder:
                    break;
            }
        }

        ///<summary>
        /// Count the number of vertices in a mesh
        ///</summary>
        public static int CountVertices(int mesh)
        {
            // Unlike CountTriangles, there is no null check here, so the entity must carry a mesh.
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;
            return m.maVertexArray.Count;
        }

        ///<summary>
        /// Count the number of triangles in a mesh.
        /// Returns zero if a mesh has no triangles or if the entity is not a mesh or have a mesh associated with it.
        ///</summary>
        public static int CountTriangles(int mesh)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;
            if (m != null)
            {
                return m.triangleCount;
            }
            return 0;
        }

        ///<summary>
        /// Return the position of a vertex of a mesh entity as a Vector3
        ///</summary>
        public static Vector3 VertexPosition(int mesh, int index)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;

            if (m != null)
            {
                // Vertex indices are 1-based for callers: index 1 reads vertex 0 of the mesh.
                return m.getVertexPosition(index - 1);
            }
            return Vector3.Zero;
        }
        ///<summary>
        /// Return the X coord of a vector of a mesh entity
        ///</summary>
        public static float VertexX(int mesh, int index)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;

            if (m != null)
            {
                return m.getVertexPosition(index - 1).X;
            }
            return 0;
        }
        ///<summary>
        /// Return the Y coord of a vector of a mesh entity.
        ///</summary>
        public static float VertexY(int mesh, int index)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;

            if (m != null)
            {
                return m.getVertexPosition(index - 1).Y;
            }
            return 0;
        }
        ///<summary>
        /// Return the Z coord of a vector of a mesh entity.
        ///</summary>
        public static float VertexZ(int mesh, int index)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;

            if (m != null)
            {
                return m.getVertexPosition(index - 1).Z;
            }
            return 0;
        }
        ///<summary>
        /// Return the X component of the normal at a vertex of a mesh entity
        ///</summary>
        public static float VertexNX(int mesh, int index)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;

            if (m != null)
            {
                // Reads the stored normal, so the value reflects the last setAllNormals or an
                // explicit VertexNormal call.
                return m.getNormal(index - 1).X;
            }
            return 0;
        }
        ///<summary>
        /// Return the Y component of the normal at a vertex of a mesh entity
        ///</summary>
        public static float VertexNY(int mesh, int index)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;

            if (m != null)
            {
                return m.getNormal(index - 1).Y;
            }
            return 0;
        }
        ///<summary>
        /// Return the Z component of the normal at a vertex of a mesh entity.
        ///</summary>
        public static float VertexNZ(int mesh, int index)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;

            if (m != null)
            {
                return m.getNormal(index - 1).Z;
            }
            return 0;
        }
        ///<summary>
        /// Return the as a Vector3 normal at a vertex of a mesh entity
        ///</summary>
        public static Vector3 VertexNormal(int mesh, int index)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;

            if (m != null)
            {
                return m.getNormal(index - 1);
            }
            return Vector3.Zero;
        }

    }

    /// <summary>
    /// Surface handles here are 1-based positions in BliXNA.maSurfaceList, separate from the entity
    /// handles used for meshes.
    /// </summary>
    public class Surface
    {
        public static int Create(int mesh)
        {
            return Create(mesh, 0);
        }
        /// <summary>
        /// A brush of 0 means the surface is left unpainted; the surface is registered after
        /// painting and its global handle returned.
        /// </summary>
        public static int Create(int mesh, int brush)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;
            surface s = m.addSurface();
            if (brush != 0)
            {
                GarveNo.brush b = Brush.getBrushFromIndex(brush);
                s.paintSurface(b);
            }
            assignSurfaceID(s);
            return s.indexGlobal;
        }

        public static int Get (int mesh, int index)
        {
            GarveNo.mesh m = Entity.mdEntities[mesh].mesh;
            // The index is a 1-based position within this mesh's own surface list, while the
            // return value is the global handle; for example, the first surface of a mesh might
            // come back as handle 5.
            surface s = (surface)m.maSurfaceList[index-1];

            return s.indexGlobal;
        }

        /// <summary>
        /// All AddVertex overloads end in the Vector3/Vector2 version; missing UVs become zero, and
        /// a single u gives v = 0.
        /// </summary>
        public static int AddVertex (int surface, float x, float y, float z, float u, float v)
        {
            return AddVertex (surface, new Vector3 (x, y, z), new Vector2 (u, v));
        }
        public static int AddVertex (int surface, float x, float y, float z)
        {
            return AddVertex (surface, new Vector3 (x, y, z), Vector2.Zero);
        }
        public static int AddVertex (int surface, Vector3 pos, float u)
        {
            return AddVertex (surface, pos, new Vector2 (u, 0));
        }
        public static int AddVertex (int surface, Vector3 pos)
        {
            return AddVertex (surface, pos, Vector2.Zero);
        }
        public static int AddVertex (int surface, float x, float y, float z, Vector2 uv)
        {
            return AddVertex (surface, new Vector3 (x, y, z), uv); 
        }

        public static int AddVertex (int surface, Vector3 pos, Vector2 uv)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                // An unknown surface handle adds nothing and returns 0.
                return sur.addVertex(pos, uv);
            }
            return 0;
        }

        ///<summary>
        /// Count the number of vertices in a surface.
        /// Useful if you want to loop through a surface's vertices.
        ///</summary>
        public static int CountVertices(int surface)
        {

            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                return sur.vertexCount;
            }
            return 0;
        }

        ///<summary>
        /// Return the X coord of a surface vertex
        ///</summary>
        public static float VertexX(int surface, int index)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                return sur.getVertexPosition(index - 1).X;
            }
            return 0;
        }

        ///<summary>
        /// Return the Y coord of a surface vertex
        ///</summary>
        public static float VertexY(int surface, int index)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                return sur.getVertexPosition(index - 1).Y;
            }
            return 0;
        }

        ///<summary>
        /// Return the Z coord of a surface vertex
        ///</summary>
        public static float VertexZ(int surface, int index)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                return sur.getVertexPosition(index - 1).Z;
            }
            return 0;
        }

        ///<summary>
        /// Return the a Vector3 position of a surface vertex
        ///</summary>
        public static Vector3 VertexPosition(int surface, int index)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                return sur.getVertexPosition(index - 1);
            }
            return Vector3.Zero;
        }

        ///<summary>
        /// Return the X component of the normal at a vertex
        ///</summary>
        public static float VertexNX(int surface, int index)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                return sur.getNormal(index - 1).X;
            }
            return 0;
        }

        ///<summary>
        /// Return the Y component of the normal at a vertex
        ///</summary>
        public static float VertexNY(int surface, int index)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                return sur.getNormal(index - 1).Y;
            }
            return 0;
        }

        ///<summary>
        /// Return the Z component of the normal at a vertex.
        ///</summary>
        public static float VertexNZ (int surface, int index)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                return sur.getNormal(index - 1).Z;
            }
            return 0;
        }

        ///<summary>
        /// Return the normal vector at a vertex
        ///</summary>
        public static Vector3 VertexNormal(int surface, int index)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                return sur.getNormal(index - 1);
            }
            return Vector3.Zero;
        }

        /// <summary>
        /// Sets the coordinates of a vertex.
        /// Index should be in Range: 1-CountVertices (SURFACE)
        /// </summary>
        public static void VertexCoords(int surface, int index, float x, float y, float z)
        {
            VertexCoords(surface, index, new Vector3(x, y, z));
        }

        /// <summary>
        /// Sets the coordinates of a vertex.
        /// Index should be in Range: 1-CountVertices (SURFACE)
        /// </summary>
        public static void VertexCoords(int surface, int index, Vector3 position)
        {
            surface s = getSurfaceFromIndex(surface);

            if (s != null)
            {
                // Converts the 1-based index to the surface's 0-based vertex position; an unknown
                // surface handle is ignored.
                s.setVertexPosition(index-1, position);
            }
        }

        ///<summary>
        /// Return the U texture coordinate of a surface vertex
        ///</summary>
        public static float VertexU (int surface, int index)
        {
            return VertexU(surface, index, 0);
        }
        ///<summary>
        /// Return the U texture coordinate of a surface vertex
        ///</summary>
        public static float VertexU (int surface, int index, int coord_set)
        {
            // Both VertexU overloads read the X of the one stored UV pair, and the overload
            // without a set passes 0.
            GarveNo.surface sur = getSurfaceFromIndex(surface);
            if (sur != null)
            {
                return sur.getUVcoordinate(index-1).X;
            }
            return 0;
        }

        ///<summary>
        /// Return the V texture coordinate of a surface vertex
        ///</summary>
        public static float VertexV(int surface, int index)
        {
            return VertexV (surface, index, 0);
        }

        ///<summary>
        /// Return the V texture coordinate of a surface vertex
        ///</summary>
        public static float VertexV (int surface, int index, int coord_set)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                return sur.getUVcoordinate(index-1).Y;
            }
            return 0;
        }

        ///<summary>
        /// Return the a vertex index of a surface triangle
        ///</summary>
        public static int TriangleVertex(int surface, int triangle_index, int corner)
        {
            // Unlike the vertex accessors, triangle_index and corner are passed through without
            // conversion. The bound check needs triangle_index × 3 + corner below the index count,
            // so triangle 2, corner 1 needs more than 7 indices; otherwise 0 is returned.
            int vertexIndex = 0;
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                if ((triangle_index * 3 + corner) < (sur.vertexIndices.Count))
                {
                    vertexIndex = sur.getTriangleIndex(triangle_index,(ushort)corner);
                }
            }
            return vertexIndex;
        }
        ///<summary>
        /// Count the number of triangles in a surface.
        ///</summary>
        public static int CountTriangles(int surface)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                return sur.triangleCount;
            }
            return 0;
        }

         ///<summary>
        /// Sets the normal of a vertex.
        ///</summary>
        public static void VertexNormal (int surface, int index, float nx, float ny, float nz)
        {
            GarveNo.surface sur = getSurfaceFromIndex(surface);

            if (sur != null)
            {
                sur.setNormal (index-1, new Vector3(nx, ny, nz));
            }
        }

        ///<summary>
        /// Adds a triangle poly to a surface.
        /// Use this function after adding all vertices to the surface.
        /// To quote the RuleOfEights :-
        /// "Poly vertices go clockwise if you are looking down on the top
        ///  or counter-clockwise if you are looking down on the bottom."
        ///</summary>
        public static int AddTriangle(int surface, int v0, int v1, int v2)
        {
            GarveNo.surface surf = getSurfaceFromIndex(surface);
            // The vertices are handed over in reverse order, so the surface receives the opposite
            // winding to the one the caller wrote. createPrimitive calls addTriangle directly
            // without this reversal.
            return surf.addTriangle(v2, v1, v0);
        }

        ///<summary>
        /// Returns the number of surfaces associated with a mesh entity.
        ///</summary>
        public static int Count(int mesh)
        {
            // Returns 0 both for an empty entity slot and for an entity that has no mesh.
            GarveNo.entity e = Entity.mdEntities[mesh];

            int count = 0;

            if (e != null)
            {
                GarveNo.mesh m = e.mesh;
                if (m != null)
                {
                    count = m.SurfaceCount;
                }
            }

            return count;
        }

        /// <summary>
        /// Obtain a specific surface using its global index
        /// </summary>
        private static GarveNo.surface getSurfaceFromIndex(int index)
        {
            surface s = null;

            // Handles outside 1 to Count, including 0 and negatives, give null, which callers turn
            // into a no-op or a zero result.
            if (index > 0 && index <= BliXNA.maSurfaceList.Count)
            {
                s = (surface)BliXNA.maSurfaceList[index - 1];
            }

            return s;
        }

        /// <summary>
        /// Freed IDs are reused first, most recently freed first, by overwriting their slot;
        /// otherwise the surface is appended, and on an empty list the first surface gets ID 1.
        /// </summary>
        internal static void assignSurfaceID(GarveNo.surface surface)
        {
            int newID;
            if (BliXNA.freeSurfaces.Count > 0)
            {

                newID = (int)BliXNA.freeSurfaces.Pop();
                BliXNA.maSurfaceList[newID - 1] = surface;
            }
            else
            {
                // add to new list
                newID = BliXNA.maSurfaceList.Count + 1;
                BliXNA.maSurfaceList.Add(surface);
            }
            // The ID is stored on the surface itself, which is how Create and Get can return the
            // global handle.
            surface.indexGlobal = newID;
        }
    }
}
