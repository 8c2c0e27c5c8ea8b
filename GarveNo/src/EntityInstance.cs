using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AnimationModelContentWin; // use me when you use content platform win

namespace GarveNo
{
    public class entity : brush
    {
        public enum AnimationMode
        {
            stop,   // no animation
            loop,   //a looping animation
            pingpong,   //Not implemented
            oneshot //an animation that stops when it reaches the end
        }

        private Vector3 position;
        internal Vector3 positionCache;
        private Quaternion rotation;
        private Vector3 scale;

        // Transformation matrix for this entity
        private Matrix matrix;
        /// <summary>
        /// True means the stored matrix is stale. Every transform setter raises it here and on all
        /// descendants.
        /// </summary>
        public bool matrixNeedsUpdate = true;
        private Matrix animatedMatrix = Matrix.Identity;

        // indicates what kind of entity this is such as: Camera, Mesh, Terrain, Sprite, Pivot, etc.
        internal BliXNA.entityClasses entityClass;

        public int index = 0;
        public bool visible = true;
        public entity parent;
        public string name = "";
        public bool renderable = false; // Indicates weather this entity can be rendered
        internal meshRender meshRender;
        public mesh mesh;
        public LinkedList<entity> children = new LinkedList<entity>();

        //Animation management
        private List<Keyframe> keyFrames = new List<Keyframe>();
        private bool animationDataExists = false;   // Indicates weather or not there is animation data
        private TimeSpan mtAnimationTime = TimeSpan.Zero;
        private TimeSpan mtAnimationLength = new TimeSpan();
        internal AnimationMode meAnimationMode = AnimationMode.stop;
        private float mfAnimationSpeed = 0;
        private int miAnimationSequence = 0;
        private float mfAnimationTransition = 0;
        private bool mbAnimationReset = false;

        //Collision
        private Vector3 collisionEllipsoid = new Vector3(1, 1, 1);
        private Vector3 collisionCorner1;
        private Vector3 collisionCorner2;
        public int collisionType = 0;
        internal Vector3 positionAfterCollision;
        private ArrayList collisionList = new ArrayList();
        internal Boolean boundingSphereNeedsUpdate = true;
        private BoundingSphere boundingSphere;

        private byte fxFlags = 0;

        // rendering information
        private bool autoFadeDistancesSet = false;
        private bool autoFadeEnabled = false;
        public float fadeNear;
        public float fadeFar;

        public LinkedListNode<entity> drawListNode = null;
        private int drawOrder = 0;

        //
        // constructor and destructor
        //
        internal entity(Vector3 position, Vector3 rotationInRads, Vector3 scale, BliXNA.entityClasses entityClass)
        {
            this.position = position;
            this.positionCache = position;
            // Only yaw is scaled, by gfRotateModifier converted from degrees to radians. Pitch and
            // roll pass through unchanged.
            rotationInRads.Y *= MathHelper.ToRadians(BliXNA.gfRotateModifier);
            // Maps X to pitch, Y to yaw and Z to roll, matching the argument order of
            // CreateFromYawPitchRoll.
            rotation = Quaternion.CreateFromYawPitchRoll(rotationInRads.Y, rotationInRads.X, rotationInRads.Z);
            this.scale = scale; ;

            this.entityClass = entityClass;
            matrix = Matrix.Identity;

            if (entityClass == BliXNA.entityClasses.Mesh)
            {
                meshRender = new meshRender();
            }

            // The initial sphere is centred on the origin with radius equal to the length of the
            // scale. Example: scale (1,1,1) gives about 1.732.
            boundingSphere = new BoundingSphere(Vector3.Zero, scale.Length());
        }

        internal entity(entity originalEntity, mesh origMesh) : base(originalEntity)
        {
            copyEntity(originalEntity);
            renderable = true;

            this.mesh = origMesh;
            this.meshRender = new meshRender();
            // origMesh must not be null. The copy registers itself with that mesh and gets its own
            // meshRender.
            this.mesh.AddEntity(this);
        }

        /// <summary>
        /// Copies an entity
        /// </summary>
        /// <param name="originalEntity"> the original entity that you want to copy</param>
        internal entity(entity originalEntity) : base(originalEntity)
        {
            copyEntity(originalEntity);
        }
        /// <summary>
        /// Parent, children, drawListNode and the collision list are not copied, so a copy starts
        /// unattached. matrixNeedsUpdate keeps its field default of true, so the copy rebuilds its
        /// matrix on first access.
        /// </summary>
        private void copyEntity(entity originalEntity)
        {
            position = originalEntity.position;
            positionCache = originalEntity.positionCache;
            rotation = originalEntity.rotation;
            scale = originalEntity.scale;
            entityClass = originalEntity.entityClass;
            matrix = originalEntity.matrix;

            name = originalEntity.name;
            visible = true;
            fxFlags = originalEntity.fxFlags;
            drawOrder = originalEntity.drawOrder;

            boundingSphere = originalEntity.boundingSphere;
            // Forces the copy to recompute its sphere from its own class and mesh on first read.
            boundingSphereNeedsUpdate = true;

            this.animationDataExists = originalEntity.hasAnimationData;
            if (this.animationDataExists)
            {
                // Keyframes are rebuilt as new objects, so the copy does not share the original's
                // list. A pending reset flag is not carried over.
                keyFrames = new List<Keyframe>();
                foreach (Keyframe keyframe in originalEntity.keyFrames)
                {
                    this.keyFrames.Add(new Keyframe(keyframe.Time, keyframe.Bone, keyframe.Transform));
                }
                this.mtAnimationLength = originalEntity.mtAnimationLength;
                this.meAnimationMode = originalEntity.meAnimationMode;
                this.mfAnimationSpeed = originalEntity.mfAnimationSpeed;
                this.miAnimationSequence = originalEntity.miAnimationSequence;
                this.mfAnimationTransition = originalEntity.mfAnimationTransition;
                this.mtAnimationTime = originalEntity.mtAnimationTime;
            }

            autoFadeDistancesSet = originalEntity.autoFadeDistancesSet;
            autoFadeEnabled = originalEntity.autoFadeEnabled;
            fadeNear = originalEntity.fadeNear;
            fadeFar = originalEntity.fadeFar;
        }

        //
        // Properties
        //
        public Vector3 Position
        {
            get
            {
                return position;
            }
        }
        public Vector3 PositionGlobal
        {
            get
            {
                // Reading Matrix rebuilds any stale matrices up the chain first, so this is
                // current.
                return Matrix.Translation;
            }
        }
        public Quaternion Rotation
        {
            get
            {
                return rotation;
            }
        }
        public Quaternion RotationGlobal
        {
            get
            {
                if (parent == null)
                {
                    return rotation;
                }
                else
                {
                    entity currentParent = parent;
                    Quaternion globalRotation = rotation;

                    // Multiplies up the whole parent chain on every call, with no cache. Scale is
                    // not included.
                    while (currentParent != null)
                    {
                        globalRotation = currentParent.rotation * globalRotation;
                        currentParent = currentParent.parent;
                    }

                    return globalRotation;
                }
            }
        }

        public Vector3 Scale
        {
            get
            {
                return scale;
            }
        }
        public Vector3 ScaleGlobal
        {
            get
            {
                Vector3 scaleGlobal;
                Quaternion quaRot;
                Vector3 vecPos;
                // Decomposed from the world matrix, so stale ancestors are rebuilt first.
                Matrix.Decompose(out scaleGlobal, out quaRot, out vecPos);
                return scaleGlobal;
            }
        }

        public Matrix Matrix
        {
            get
            {
                setMatrix();
                return matrix;
            }
        }

        internal void updateAnimation(GameTime time)
        {
            if (!mbAnimationReset && meAnimationMode == AnimationMode.stop)
                return;

            Vector3 vecPos;
            Quaternion quaRot;
            Vector3 vecScale;

            // The reset is raised only by animate when a running animation is set to stop. animate
            // only runs that path with at least one keyframe, so keyFrames[0] exists. The entity
            // snaps to the first key's pose once and stays there.
            if (mbAnimationReset)
            {
                mbAnimationReset = false;
                keyFrames[0].Transform.Decompose(out vecScale, out quaRot, out vecPos);
                SetScale(vecScale, false);
                SetRotation(quaRot, false);
                SetPosition(vecPos, false);
                return;
            }

            // add animation time
            long lTime = time.ElapsedGameTime.Ticks;
            // Speed scales the frame's ticks. Example: a 16ms frame at speed 0.5 adds 8ms, and a
            // negative speed runs time backwards. Speed 0 leaves the time unchanged even while a
            // mode is active.
            lTime = (long)(lTime * mfAnimationSpeed);
            mtAnimationTime += new TimeSpan(lTime);

            // adjust animation time according to mode
            if (mfAnimationSpeed > 0)
            {
                if (mtAnimationTime >= mtAnimationLength)
                {
                    // Wraps overshoot back into range. Example: length 2s and time 2.5s give 0.5s.
                    // A zero-length animation pins time to 0 so the modulo never divides by zero.
                    mtAnimationTime = new TimeSpan(mtAnimationLength.Ticks > 0 ? mtAnimationTime.Ticks % mtAnimationLength.Ticks : 0);
                    if (meAnimationMode == AnimationMode.oneshot)
                    {
                        // A oneshot becomes stop after passing the end, so the next call returns
                        // at the early exit.
                        meAnimationMode = AnimationMode.stop;
                    }
                }
            }
            else if (mfAnimationSpeed < 0)
            {
                if (mtAnimationTime < TimeSpan.Zero)
                {
                    // Wraps a negative time back from the end. Example: length 2s and time -0.5s
                    // give -0.5s + 2s = 1.5s.
                    mtAnimationTime = new TimeSpan(mtAnimationLength.Ticks > 0 ? mtAnimationTime.Ticks % mtAnimationLength.Ticks + mtAnimationLength.Ticks : 0);
                }
            }

            // find current keyframe
            int nextFrame = 0;
            // Search assumes keyFrames are in ascending time order, because addKeyframe appends
            // without sorting. It stops at the first key later than now, clamped to the last
            // index. Example: keys at 0s, 1s and 2s with now at 1.5s give nextFrame 2 and
            // previousFrame 1.
            while (nextFrame < keyFrames.Count - 1 && keyFrames[nextFrame].Time <= mtAnimationTime)
            {
                nextFrame++;
            }
            int previousFrame = Math.Max(nextFrame - 1, 0);

            // fetch the two keyframe matrices
            Matrix matPrevious = keyFrames[previousFrame].Transform;
            Matrix matNext = keyFrames[nextFrame].Transform;

            // find out where one keyframe ends and the other begins.
            TimeSpan timePrevious = keyFrames[previousFrame].Time;
            double msPrevious = timePrevious.TotalMilliseconds;
            Vector3 vecPosPrevious;
            Quaternion quaRotPrevious;
            Vector3 vecScalePrevious;
            matPrevious.Decompose(out vecScalePrevious, out quaRotPrevious, out vecPosPrevious);

            double msNext = keyFrames[nextFrame].Time.TotalMilliseconds;
            Vector3 vecPosNext;
            Quaternion quaRotNext;
            Vector3 vecScaleNext;
            matNext.Decompose(out vecScaleNext, out quaRotNext, out vecPosNext);

            // where are we now in-between these two keyframes?
            double msTimeNow = mtAnimationTime.TotalMilliseconds;
            double msTimeBetween = msTimeNow - msPrevious;
            double msTimeLength = msNext - msPrevious;
            // Fraction of the way from the previous key to the next. Example: 1.5s between keys at
            // 1s and 2s gives 0.5. When both indices land on the same key, the length is 0 and the
            // blend holds the previous pose instead of dividing by zero.
            float fSlerp = msTimeLength > 0 ? (float)(msTimeBetween / msTimeLength) : 0;

            //Lerp teh interpolation
            Vector3 vecInterpPos = Vector3.Lerp(vecPosPrevious, vecPosNext, fSlerp);
            Quaternion quaInterpRot = Quaternion.Lerp(quaRotPrevious, quaRotNext, fSlerp);
            Vector3 vecInterpScale = Vector3.Lerp(vecScalePrevious, vecScaleNext, fSlerp);

            // Keyframe transforms are applied as local values (global false), relative to the
            // parent.
            SetScale(vecInterpScale, false);
            SetRotation(quaInterpRot, false);
            SetPosition(vecInterpPos, false);
        }

        public Matrix MatrixCache
        {
            get
            {
                return matrix;
            }
        }

        public int DrawOrder
        {
            get
            {
                return drawOrder;
            }
            set
            {
                drawOrder = value;
            }
        }

        public byte FXFlags
        {
            get
            {
                return fxFlags;
            }
            set
            {
                fxFlags = value;
            }
        }

        //
        // methods
        //

        // Moves this entity by X,Y,Z amount
        /// <summary>
        /// Moves an entity relative to its own existing orientation
        /// </summary>
        /// <param name="move"> Float vector of distance to move</param>
        public void Move(Vector3 move)
        {
            // The move is rotated by this entity's local rotation only, so the parent's rotation
            // is not applied.
            move = Vector3.Transform(move, rotation);
            position += move;
            hierarchyNeedsUpdate(this);
        }

        /// <summary>
        /// Move the object relative to it's local or global co-ordinate system
        /// </summary>
        /// <param name="move">The distance to move as a vector3</param>
        /// <param name="global">Specifies whether the movement is performed in the local or world co-ordinate system (Local = false, Global = true)</param>			
        public void Translate(Vector3 move, bool global)
        {
            if (global && parent != null)
            {
                // Only the rotation and scale of the inverse parent transform are kept. The move
                // is a direction, and the parent's translation must not shift it.
                Matrix matrix = Matrix.Invert(parent.Matrix);
                Vector3 scaleParent;
                Quaternion rotationParent;
                Vector3 translationParent;
                matrix.Decompose(out scaleParent, out rotationParent, out translationParent);

                matrix = Matrix.CreateFromQuaternion(rotationParent) * Matrix.CreateScale(scaleParent);

                position += Vector3.Transform(move, matrix);
            }
            else
            {
                position += move;
            }

            hierarchyNeedsUpdate(this);
        }


        /// <summary>
        /// Sets the position of this model
        /// </summary>
        /// <param name="position">The new position as a Vector3</param>
        /// <param name="global">Is this a global(true) or local(false) set</param>
        /// <remarks>If set to global the position is set relative to the worlds coordinate system. If set to local it is set relative to the entities coordinate system</remarks>
        public void SetPosition(Vector3 position, bool global)
        {
            if (global && parent != null)
            {
                // The full inverse parent matrix converts a world point into parent space.
                // Example: a parent at (10,0,0) with no rotation or scale turns a global (12,0,0)
                // into a local (2,0,0).
                Matrix matrix = Matrix.Invert(parent.Matrix);
                this.position = Vector3.Transform(position, matrix);
            }
            else
            {
                this.position = position;
            }

            hierarchyNeedsUpdate(this);
        }

        /// <summary>
        /// Sets the rotation of the entity in radians
        /// </summary>
        /// <param name="rotationInRads">The pitch (X), yaw (Y) and roll (Z) of the entity in radians</param>
        /// <param name="global">Is the rotation relative to World(true) or Local(false/parent)</param>
        public void SetRotation(Vector3 rotationInRads, bool global)
        {
            Quaternion rotationTemp = Quaternion.CreateFromYawPitchRoll(rotationInRads.Y, rotationInRads.X, rotationInRads.Z);
            SetRotation(rotationTemp, global);
        }

        /// <summary>
        /// Sets the rotation of the entity as a Quaternion
        /// </summary>
        /// <param name="rotation">The Quaternion with the desired rotation</param>
        /// <param name="global">Is the rotation relative to World(true) or Local(false/parent)</param>
        public void SetRotation(Quaternion rotation, bool global)
        {
            if (global && parent != null)
            {
                Quaternion parentRotation = parent.RotationGlobal;
                // The conjugate acts as the inverse because the parent's global rotation is built
                // from unit rotations. It removes the parent's share so that the world rotation
                // equals the argument.
                this.rotation = Quaternion.Conjugate(parentRotation) * rotation;
            }
            else
            {
                this.rotation = rotation;
            }

            hierarchyNeedsUpdate(this);
        }

        /// <summary>
        /// Turn the object relative to it's local or global co-ordinate system
        /// </summary>
        /// <param name="turn">The amount of rotation in radians on each X, Y and Z axis</param>
        /// <param name="global">Specifies whether the turn is performed in the local or world co-ordinate system (Local = false, Global = true)</param>
        public void Turn(Vector3 turn, bool global)
        {
            Quaternion qTurn = Quaternion.CreateFromYawPitchRoll(turn.Y, turn.X, turn.Z);
            if (global && this.parent != null)
            {
                //turn the global rotation about the world axes, then take the parent's global rotation off:
                Quaternion q = this.RotationGlobal;
                // Applies the turn on the world side of the global rotation, then strips the
                // parent's global rotation to store a local value.
                q = qTurn * q;

                this.rotation = Quaternion.Inverse(parent.RotationGlobal) * q;
                
            }
            else
            {
                // A local turn is composed onto the entity's own rotation.
                this.rotation *= qTurn;
            }

            hierarchyNeedsUpdate(this);
        }


        /// <summary>
        /// Sets the scale of this model
        /// </summary>
        /// <param name="Scale">The new Scale as a Vector3</param>
        /// <param name="global">Is this a global(true) or local(false) set</param>
        /// <remarks>If set to global the Scale is set relative to the worlds coordinate system. If set to local it is set relative to the entities coordinate system</remarks>
        public void SetScale(Vector3 scale, bool global)
        {
            if (global && parent != null)
            {
                Vector3 parentScale;
                Quaternion parentRotation;
                Vector3 parentPosition;
                parent.matrix.Decompose(out parentScale, out parentRotation, out parentPosition);

                // Divides component by component. Example: a world scale of (4,4,4) under a parent
                // scale of (2,2,2) stores (2,2,2). A zero parent component yields infinity or NaN.
                this.scale = scale / parentScale;
            }
            else
            {
                this.scale = scale;
            }

            hierarchyNeedsUpdate(this);
            // Scale is the only setter that marks the bounding sphere stale, because the default
            // sphere radius comes from the scale.
            boundingSphereNeedsUpdate = true;
        }


        /// <summary>
        /// Sets the parent of this model
        /// </summary>
        /// <param name="parent">the model that is to be the new parent</param>
        /// <param name="global">Update the models position and rotation relative to its new parent(true) or leave it where it is in world space </param>
        public void ParentSet(entity parent, bool global)
        {
            // Set parent (out of the old one's children first)
            if (this.parent != null) ParentRemove(global);
            parent.children.AddLast(this);
            this.parent = parent;

            // if global is true we need to update the models position accordingly
            if (global)
            {
                Vector3 scaleParent;
                Quaternion rotationParent;
                Vector3 translationParent;

                parent.Matrix.Decompose(out scaleParent, out rotationParent, out translationParent);

                // Replaces the decomposed rotation with the parent chain's product, so only the
                // parent's scale is taken from the decomposition.
                rotationParent = parent.RotationGlobal;
                this.rotation = Quaternion.Conjugate(rotationParent) * rotation;

                Matrix temp = Matrix.Invert(parent.Matrix);

                position = Vector3.Transform(position, temp);

                scale /= scaleParent;
            }

            hierarchyNeedsUpdate(this);
        }

        /// <summary>
        /// Removes the parent from this entity.
        /// </summary>
        /// <param name="global">Should the position be updated relative to world co-ordinates (true) or the parent (false)</param>
        public void ParentRemove(bool global)
        {
            Vector3 globalScale;
            Quaternion globalRotation;
            Vector3 globalPosition;

            if (global)
            {
                //Convert local to global
                Matrix.Decompose(out globalScale, out globalRotation, out globalPosition);

                position = globalPosition;
                rotation = RotationGlobal;
                scale = globalScale;
            }

            // Remove node from childlist
            LinkedListNode<entity> linkedListNode = parent.children.Find(this);
            parent.children.Remove(linkedListNode);

            parent = null;
            hierarchyNeedsUpdate(this);
        }

        private void setMatrix()
        {

            // work up the stack until we find a matrix with no parent or one that doesn't need updating and update the matrices on the way down
            if (parent != null)
            {
                Stack<entity> matrixStack = new Stack<entity>();
                entity entity = this;
                matrixStack.Push(entity);

                while (entity.parent != null)
                {
                    entity = entity.parent;
                    matrixStack.Push(entity);
                }

                bool needsUpdate = false;
                bool first = true;
                while (matrixStack.Count > 0)
                {
                    entity = matrixStack.Pop();

                    if (entity.matrixNeedsUpdate)
                    {
                        needsUpdate = true;
                    }

                    if (needsUpdate)
                    {
                        if (first)
                        {
                            // The topmost entity has no parent, so its matrix is built without a
                            // parent matrix.
                            setMatrixRoot(entity);
                        }
                        else
                        {
                            setMatrixHierarchy(entity, entity.parent.matrix);
                        }
                    }

                    first = false;
                }

            }
            else
            {
                setMatrixRoot(this);
            }
        }

        private void setMatrixRoot(entity entity)
        {
            if (entity.matrixNeedsUpdate)
            {
                // Uses the row-vector order of XNA: scale, then rotate, then translate. The
                // hierarchy version also multiplies by the parent's world matrix last.
                entity.matrix = Matrix.CreateScale(entity.scale) * Matrix.CreateFromQuaternion(entity.rotation) * Matrix.CreateTranslation(entity.position);
                entity.matrixNeedsUpdate = false;

                updateEntityTypeSpecific(entity);
            }
        }

        public void setMatrixHierarchy(entity entity, Matrix parentMatrix)
        {
            if (entity.matrixNeedsUpdate)
            {
                entity.matrix = Matrix.CreateScale(entity.scale) * Matrix.CreateFromQuaternion(entity.rotation) * Matrix.CreateTranslation(entity.position) * parentMatrix;
                entity.matrixNeedsUpdate = false;

                updateEntityTypeSpecific(entity);
            }
        }

        public void calculateTransformsRecursive(entity entity, Matrix parentMatrix)
        {
            entity.setMatrixHierarchy(entity, parentMatrix);

            foreach (entity child in entity.children)
            {
                // entity.Matrix walks up the parent chain through setMatrix, so a stale ancestor
                // is rebuilt before the children read it.
                calculateTransformsRecursive(child, entity.Matrix);
            }
        }

        private void hierarchyNeedsUpdate(entity entity)
        {
            // Children's world matrices depend on this one, so the whole subtree is marked stale.
            // Recursion depth equals subtree depth.
            entity.matrixNeedsUpdate = true;

            foreach (entity child in entity.children)
            {
                hierarchyNeedsUpdate(child);
            }
        }

        private void updateEntityTypeSpecific(entity entity)
        {
            if (entity.entityClass == BliXNA.entityClasses.Camera)
            {
                // The cast relies on entities tagged Camera or Sprite being instances of those
                // types. This only flags the camera or sprite for its own refresh.
                camera updateCamera = (camera)entity;
                if (updateCamera != null) updateCamera.needUpdateFrustrum = true;
            }

            if (entity.entityClass == BliXNA.entityClasses.Sprite)
            {
                sprite updateSprite = (sprite)entity;
                if (updateSprite != null) updateSprite.needVertexUpdate = true;
            }
        }

        public void SetAutoFade(float near, float far)
        {
            fadeNear = near;
            fadeFar = far;
            autoFadeDistancesSet = true;
            autoFadeEnabled = true;
            updateEntityTypeSpecific(this);
        }

        public bool AutoFadeEnabled
        {
            set
            {
                // Ignored until SetAutoFade has been called at least once, so fading cannot be
                // enabled without distances.
                if (autoFadeDistancesSet)
                {
                    autoFadeEnabled = value;
                    updateEntityTypeSpecific(this);
                }
            }
        }

        //
        // animation
        //
        internal void addKeyframe(Keyframe keyframe)
        {
            this.animationDataExists = true;
            keyFrames.Add(keyframe);

            // record the largest keyframe match so we know the total length of the animation
            if (keyframe.Time > mtAnimationLength)
                mtAnimationLength = keyframe.Time;
        }

        internal void animate(int mode, float speed, int sequence, float transition)
        {
            // Does nothing on an entity without keyframes, so the reset path can always read
            // keyFrames[0].
            if (keyFrames.Count > 0)
            {
                if (meAnimationMode != AnimationMode.stop && mode == (int)AnimationMode.stop)
                {
                    mbAnimationReset = true;
                }

                this.meAnimationMode = (AnimationMode)mode;
                this.mfAnimationSpeed = speed;
                this.miAnimationSequence = sequence;
                this.mfAnimationTransition = transition;
            }
        }

        internal Boolean hasAnimationData
        {
            get
            {
                return this.animationDataExists;
            }
        }

        internal void collisionCreate(entity destEntity, int triangleIndex, Vector3 position, Vector3 normal)
        {
            Boolean entityAlreadyAdded = false;

            // Keeps one entry per destination entity until clearCollisions. Later hits on the same
            // entity are dropped, and the first triangle, position and normal stay.
            foreach (collisionEvent thisCollision in collisionList)
            {
                if (thisCollision.destEntity == destEntity)
                {
                    entityAlreadyAdded = true;
                    break;
                }
            }
            if (!entityAlreadyAdded)
            {
                collisionEvent thisCollision = new collisionEvent();
                thisCollision.destEntity = destEntity;
                thisCollision.triangleIndex = triangleIndex;
                thisCollision.position = position;
                thisCollision.normal = normal;
                collisionList.Add(thisCollision);
            }
        }

        internal void clearCollisions()
        {
            collisionList.Clear();
        }

        internal int collisionCount()
        {
            return collisionList.Count;
        }

        internal entity getCollisionEntity(int index)
        {
            // Indexes are 1-based, so 1 reads the first collision. 0 or a value above
            // collisionCount throws ArgumentOutOfRangeException.
            collisionEvent thisCollision = (collisionEvent)collisionList[index - 1];
            return thisCollision.destEntity;
        }

        internal int getCollisionTriangle(int index)
        {
            collisionEvent thisCollision = (collisionEvent)collisionList[index - 1];
            return thisCollision.triangleIndex;
        }
        internal Vector3 getCollisionPosition(int index)
        {
            collisionEvent thisCollision = (collisionEvent)collisionList[index - 1];
            return thisCollision.position;
        }
        internal Vector3 getCollisionNormal(int index)
        {
            collisionEvent thisCollision = (collisionEvent)collisionList[index - 1];
            return thisCollision.normal;
        }

        public BoundingSphere BoundingSphere
        {
            get
            {
                // Calculate bounding volume if necessary.
                if (boundingSphereNeedsUpdate)
                {
                    float scale = 0;
                    if (entityClass == BliXNA.entityClasses.Mesh)
                    {
                        // Mesh entities need mesh set here. Without a bounding volume the previous
                        // sphere is kept, but the flag is still cleared.
                        if (this.mesh.boundingVolume != null)
                        {
                            Vector3 boundingSize = this.mesh.boundingVolume.Size;
                            // The radius is the full length of the box's size. Example: size
                            // (2,2,1) gives radius 3, centred on the box centre in local space.
                            scale = boundingSize.Length();
                            boundingSphere = new BoundingSphere(this.mesh.boundingVolume.Center, scale); // the box need not hold the origin
                        }
                    }
                    else if (entityClass == BliXNA.entityClasses.Terrain)
                    {
                        terrain thisTerrain = (terrain)this;

                        // Example: grid dimensions (3,0,4) give radius 5 around the origin.
                        scale = thisTerrain.gridDimensions.Length();
                        boundingSphere = new BoundingSphere(Vector3.Zero, scale);
                    }
                    else
                    {
                        scale = this.Scale.Length();
                        boundingSphere = new BoundingSphere(Vector3.Zero, scale);
                    }

                    boundingSphereNeedsUpdate = false;
                }

                return boundingSphere;
            }
            set
            {
                // Does not clear boundingSphereNeedsUpdate, so a set value is replaced on the next
                // read while the flag is raised.
                boundingSphere = value;
            }
        }

        public BoundingSphere TransformBoundingSphere(BoundingSphere originalBoundingSphere, Matrix transformationMatrix)
        {
            Vector3 vecScale;
            Quaternion quaRot;
            Vector3 vecPos;
            transformationMatrix.Decompose(out vecScale, out quaRot, out vecPos);

            // Uses the largest axis scale so the sphere still encloses the shape under non-uniform
            // scale. Example: scale (1,3,2) and radius 2 give radius 6.
            float scale = vecScale.X;

            if (scale < vecScale.Y) scale = vecScale.Y;
            if (scale < vecScale.Z) scale = vecScale.Z;

            float radius = originalBoundingSphere.Radius * scale;

            Vector3 transformedCenter = Vector3.Transform(originalBoundingSphere.Center, transformationMatrix);

            BoundingSphere transformedBoundingVolume = new BoundingSphere(transformedCenter, radius);

            return transformedBoundingVolume;
        }

        public Vector3 CollisionRadius
        {
            set
            {
                collisionEllipsoid = value;
            }
            get
            {
                return collisionEllipsoid;
            }
        }

        public void CollisionBox(Vector3 corner1, Vector3 corner2)
        {
            collisionCorner1 = corner1;
            collisionCorner2 = corner2;
        }

        public Vector3 CollisionCorner1
        {
            get
            {
                return collisionCorner1;
            }
        }
        public Vector3 CollisionCorner2
        {
            get
            {
                return collisionCorner2;
            }
        }

        private struct collisionEvent
        {
            public entity destEntity;
            public int triangleIndex;
            public Vector3 position;
            public Vector3 normal;
        }
    }
}
