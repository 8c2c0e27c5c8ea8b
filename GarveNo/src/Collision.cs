using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GarveNo
{
    /// <summary>
    /// Swept ellipsoid collision between entities grouped into numbered collision types. Rules map
    /// a source type to destination types, and UpdateWorld resolves all motion made since its
    /// previous call.
    /// </summary>
    public class Collision
    {
        #region variables

        private const float kfUnitsPerMeter = 100;
        private const float kfUnitScale = 1f;

        /// <summary>
        /// Used as the eSpace stand-off gap, the minimum slide length, and the angle tolerance in
        /// IsPointInTriangle.
        /// </summary>
        private const float kfVeryCloseDistance = 0.005f;

        /// <summary>
        /// Working state shared by collideAndRespond, collideWithWorld, meshCollisionTest and
        /// checkTriangle. Every call overwrites it, so only one test can be in progress at a time.
        /// </summary>
        static Vector3 mvERadius;
        static Vector3 mvR3Velocity;
        static Vector3 mvR3Position;
        static Vector3 mvVelocity;
        static Vector3 mvNormalizedVelocity;

        static Vector3 mvBasePoint;

        static bool mbFoundCollision;
        static double mdNearestDistance;
        static Vector3 mvIntersectionPoint;

        static PLANE mSlidingPlane;

        static int miCollisionRecursionDepth = 0;

        static bool mbFirstCollision;
        static int miTriangleIndex;

        #endregion

        #region internal data structures

        /// <summary>
        /// A struct, so values read from maCollisionList are copies. Any change to its fields must
        /// be stored back into the dictionary.
        /// </summary>
        internal struct collisionType
        {
            public int index;
            public ArrayList destCollisionsList;
            public ArrayList entities;
        }

        private struct destCollisions
        {
            internal int destType;
            internal collisionMethod method;
            internal collisionResponse response;
        }

        private class triangle
        {
            public Vector3 p1;
            public Vector3 p2;
            public Vector3 p3;

            public triangle(Vector3 p1, Vector3 p2, Vector3 p3)
            {
                this.p1 = p1;
                this.p2 = p2;
                this.p3 = p3;
            }
        }

        /// <summary>
        /// Plane stored as a normal plus the d term of ax + by + cz + d = 0. signedDistanceTo gives
        /// true distances only when the normal has unit length.
        /// </summary>
        internal class PLANE
        {
            public Vector3 origin;
            public Vector3 normal;

            public float[] equation = new float[4];

            #region constructors

            /// <summary>
            /// Example: normal (0,1,0) through origin (0,2,0) gives d = -2, so the point (0,5,0)
            /// lies at distance 3.
            /// </summary>
            public PLANE(Vector3 origin, Vector3 normal)
            {
                this.normal = normal;
                this.origin = origin;

                this.equation[0] = normal.X;
                this.equation[1] = normal.Y;
                this.equation[2] = normal.Z;
                this.equation[3] = -(normal.X * origin.X + normal.Y * origin.Y + normal.Z * origin.Z);
            }

            /// <summary>
            /// The parameters run p3, p2, p1, and the normal is cross(p2 - p1, p3 - p1) in these
            /// names. Changing the argument order flips which side counts as front.
            /// </summary>
            public PLANE(Vector3 p3, Vector3 p2, Vector3 p1)
            {
                this.normal = Vector3.Cross((p2 - p1), (p3 - p1));
                this.normal.Normalize();

                this.origin = p1;

                equation[0] = normal.X;
                equation[1] = normal.Y;
                equation[2] = normal.Z;
                equation[3] = -(normal.X * origin.X + normal.Y * origin.Y + normal.Z * origin.Z);
            }

            #endregion

            #region public methods

            /// <summary>
            /// True when direction points into the front side or lies in the plane. A zero
            /// direction also counts as facing.
            /// </summary>
            public bool isFrontFacingTo(Vector3 direction)
            {
                double fDot = Vector3.Dot(this.normal, direction);

                return (fDot <= 0.0);
            }

            public double signedDistanceTo(Vector3 point)
            {
                return (Vector3.Dot(point, this.normal) + this.equation[3]);
            }

            #endregion
        }

        internal static Dictionary<int, collisionType> maCollisionList =
            new Dictionary<int, collisionType>();

        #endregion

        #region enums

        /// <summary>
        /// Stored zero-based. Create takes the one-based value, so method 2 becomes
        /// ellipsoid_polygon.
        /// </summary>
        internal enum collisionMethod : int
        {
            ellipsoid_ellipsoid = 0,
            ellipsoid_polygon = 1,
            ellipsoid_box = 2
        };

        internal enum collisionResponse : int
        {
            stop = 0,	// do not apply any collision response
            slide1 = 1,	// slide the object across the surface [1]
            slide2 = 2	// [2]	
        };

        #endregion

        #region collision commands

        /// <summary>
        /// method and response arrive one-based and are shifted down by one, with no range check.
        /// </summary>
        private static destCollisions destCollisionCreate(int dest_type, int method, int response)
        {
            destCollisions temp;

            temp.destType = dest_type;
            temp.method = (collisionMethod)(method - 1);
            temp.response = (collisionResponse)(response - 1);

            return temp;
        }

        /// <summary>
        /// Linear search that returns true at the first rule with the given destination type.
        /// </summary>
        private static bool searchCollisionTypes(int match, ArrayList list)
        {
            bool bFound = false;

            foreach (destCollisions entry in list)
            {
                if (entry.destType == match)
                {
                    bFound = true;
                    break;
                }
            }

            return bFound;
        }

        /// <summary>
        /// Handle-based readers for the collisions recorded on an entity through collisionCreate.
        /// index selects one recorded collision.
        /// </summary>
        public static int Count(int entity)
        {
            int iRet = 0;

            GarveNo.entity ent = GarveNo.Entity.mdEntities[entity];

            iRet = ent.collisionCount();

            return iRet;
        }

        public static int Entity(int entity, int index)
        {
            int iEnt = 0;

            GarveNo.entity ent = GarveNo.Entity.mdEntities[entity];
            GarveNo.entity colEnt = ent.getCollisionEntity(index);

            iEnt = colEnt.index;

            return iEnt;
        }

        /// <summary>
        /// For mesh hits this is the triangle number within its surface. For terrain hits it is the
        /// grid vertex index of the triangle's first corner. ellipsoid_ellipsoid hits pass 0.
        /// </summary>
        public static int Triangle(int entity, int index)
        {
            int iTri = 0;

            GarveNo.entity ent = GarveNo.Entity.mdEntities[entity];
            iTri = ent.getCollisionTriangle(index);

            return iTri;
        }

        public static float X(int entity, int index)
        {
            float fCollisionPos = 0;

            GarveNo.entity ent = GarveNo.Entity.mdEntities[entity];
            fCollisionPos = ent.getCollisionPosition(index).X;

            return fCollisionPos;
        }

        public static float Y(int entity, int index)
        {
            float fCollisionPos = 0;

            GarveNo.entity ent = GarveNo.Entity.mdEntities[entity];
            fCollisionPos = ent.getCollisionPosition(index).Y;

            return fCollisionPos;
        }

        public static float Z(int entity, int index)
        {
            float fCollisionPos = 0;

            GarveNo.entity ent = GarveNo.Entity.mdEntities[entity];
            fCollisionPos = ent.getCollisionPosition(index).Z;

            return fCollisionPos;
        }

        public static Vector3 Position(int entity, int index)
        {
            Vector3 vCollisionPos = Vector3.Zero;

            GarveNo.entity ent = GarveNo.Entity.mdEntities[entity];
            vCollisionPos = ent.getCollisionPosition(index);

            return vCollisionPos;
        }

        public static float NX(int entity, int index)
        {
            float fCollisionNormal = 0;

            GarveNo.entity ent = GarveNo.Entity.mdEntities[entity];
            fCollisionNormal = ent.getCollisionNormal(index).X;

            return fCollisionNormal;
        }

        public static float NY(int entity, int index)
        {
            float fCollisionNormal = 0;

            GarveNo.entity ent = GarveNo.Entity.mdEntities[entity];
            fCollisionNormal = ent.getCollisionNormal(index).Y;

            return fCollisionNormal;
        }

        public static float NZ(int entity, int index)
        {
            float fCollisionNormal = 0;

            GarveNo.entity ent = GarveNo.Entity.mdEntities[entity];
            fCollisionNormal = ent.getCollisionNormal(index).Z;

            return fCollisionNormal;
        }

        public static Vector3 Normal(int entity, int index)
        {
            Vector3 vCollisionNormal = Vector3.Zero;

            GarveNo.entity ent = GarveNo.Entity.mdEntities[entity];
            vCollisionNormal = ent.getCollisionNormal(index);

            return vCollisionNormal;
        }

        /// <summary>
        /// A second rule for the same source and destination types is ignored, so the first method
        /// and response stay in force.
        /// </summary>
        public static void Create(int src_type, int dest_type, int method, int response)
        {
            collisionType source = getCollisionType(src_type);

            // create the list of destination types
            if (source.destCollisionsList == null)
            {
                // The new list is assigned to a struct copy, so the store back below is needed for
                // it to persist.
                source.destCollisionsList = new ArrayList();
                source.destCollisionsList.Add(destCollisionCreate(dest_type, method, response));
            }
            else if (!searchCollisionTypes(dest_type, source.destCollisionsList))
            {
                // if the collisionType already exists then add a new dest type
                source.destCollisionsList.Add(destCollisionCreate(dest_type, method, response));
            }

            maCollisionList[src_type] = source;
        }

        /// <summary>
        /// Creates and registers an empty type on first use, so looking up a type always leaves it
        /// in maCollisionList.
        /// </summary>
        internal static collisionType getCollisionType(int piCollision_type)
        {
            collisionType returnType;

            // if we don't already have a collide type with this index
            if (!maCollisionList.TryGetValue(piCollision_type, out returnType))
            {
                returnType = new collisionType();
                returnType.index = piCollision_type;
                returnType.entities = new System.Collections.ArrayList();

                maCollisionList.Add(piCollision_type, returnType);
            }

            return returnType;
        }

        #endregion

        #region collision update code

        /// <summary>
        /// Runs four passes whose order matters: reset results, resolve every source against its
        /// destinations, apply moved positions, then record this call's positions as positionCache
        /// for the next call.
        /// </summary>
        internal static void UpdateWorld()
        {
            #region clear old entity collisions

            #region loop through each collision type
            foreach (KeyValuePair<int, collisionType> kvPair in maCollisionList)
            {
                collisionType colType = kvPair.Value;

                // loop through each entity of this collision type
                foreach (entity ent in colType.entities)
                {
                    // Entities whose type has no rules keep their old collision records and are
                    // not reset.
                    if (colType.destCollisionsList != null)
                    {
                        ent.clearCollisions();
                        ent.positionAfterCollision = ent.positionCache;
                    }
                }
            }
            #endregion

            #endregion 

            #region work out positions after collisions
            #region loop through each collision type
            foreach (KeyValuePair<int, collisionType> kvPair in maCollisionList)
            {
                collisionType source = kvPair.Value;

                // loop through each entity of this source type
                foreach (entity srcEnt in source.entities)
                {
                    // The velocity is the whole move since the last call: the current global
                    // position minus the position cached then.
                    Vector3 vPositionNow = srcEnt.positionAfterCollision;
                    Vector3 vVelocity = srcEnt.PositionGlobal - vPositionNow;

                    if (source.destCollisionsList != null)
                    {
                        foreach (destCollisions rule in source.destCollisionsList)
                        {
                            // find all the entities we could hit
                            int dest_type = rule.destType;

                            if (maCollisionList.ContainsKey(dest_type))
                            {
                                collisionType dest = maCollisionList[dest_type];

                                // loop through each entity of this dest type
                                foreach (entity destEnt in dest.entities)
                                {
                                    // Each test starts from the same start point but uses the
                                    // velocity left by earlier tests, so destinations tested later
                                    // see the motion already resolved.
                                    collisionTest(srcEnt, vPositionNow, vVelocity,
                                        destEnt, rule.method, rule.response);

                                    // patch the velocity to adapt to any collisions
                                    vVelocity = srcEnt.positionAfterCollision - vPositionNow;
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region update all positions that have collided
            // loop through and update all entity positions
            foreach (KeyValuePair<int, collisionType> kvPair in maCollisionList)
            {
                collisionType colType = kvPair.Value;

                // loop through each entity of this collision type
                foreach (entity ent in colType.entities)
                {
                    // Only entities with rules and at least one recorded collision are moved. All
                    // others keep the position they were given.
                    if ((colType.destCollisionsList != null) && (ent.collisionCount() > 0))
                    {
                        ent.SetPosition(ent.positionAfterCollision, true);
                    }
                }
            }
            #endregion
            #endregion

            #region update new entity last positions

            // This must come after the passes above, because the next call derives every velocity
            // from positionCache. It covers all entities, not only collision members.
            foreach (KeyValuePair<int, entity> edEnt in GarveNo.Entity.mdEntities)
            {

                entity ent = edEnt.Value;
                ent.positionCache = ent.PositionGlobal;
            }
            #endregion
        }

        #endregion

        #region main collision detection

        /// <summary>
        /// Dispatches on method. ellipsoid_box has no case, so it records nothing and leaves
        /// positionAfterCollision as it was.
        /// </summary>
        private static bool collisionTest(entity sourceEntity, Vector3 sourcePositionNow, Vector3 sourceVelocity,
            entity destEntity, collisionMethod method, collisionResponse response)
        {
            bool bCollided = false;

            #region initial collider sphere collision detection

            Vector3 destPositionNow = destEntity.PositionGlobal;
            Vector3 destVelocity = (destPositionNow - destEntity.positionCache);
            // Motion of dest relative to source, matching relativePosition, which is measured from
            // source to dest.
            Vector3 combinedVelocity = destVelocity - sourceVelocity;

            Vector3 relativePosition = destPositionNow - sourcePositionNow;

            switch (method)
            {
                case collisionMethod.ellipsoid_ellipsoid:
                    // Only the X radius is used, so both ellipsoids are treated as spheres. Radii
                    // 1 and 2 give a contact distance of 3.
                    float combinedEllipsoidsRadii = sourceEntity.CollisionRadius.X +
                        destEntity.CollisionRadius.X;

                    bCollided = collisionSphereToSphere(combinedVelocity, relativePosition,
                        combinedEllipsoidsRadii);
                    if (bCollided)
                    {
                        // recorded at the dest ellipsoid's surface facing the source; the source stops where it was
                        Vector3 normal = Vector3.Normalize(-relativePosition);
                        sourceEntity.collisionCreate(destEntity, 0, destPositionNow + normal * destEntity.CollisionRadius.X, normal);
                    }
                    // No sliding here: a hit cancels the source's whole move for this test.
                    sourceEntity.positionAfterCollision = bCollided ? sourcePositionNow : sourcePositionNow + sourceVelocity;
                    break;

                case collisionMethod.ellipsoid_polygon:
                    // for polygon collisions, treat the dest entity as a simple
                    // sphere unless it is close enough. then do the full thing
                    float combinedSpheresRadii = sourceEntity.CollisionRadius.X +
                        destEntity.TransformBoundingSphere(destEntity.BoundingSphere,
                        destEntity.Matrix).Radius;

                    // A cheap bounding-sphere test runs first. The per-triangle test runs only
                    // when the spheres can meet during this move.
                    bool bSpheresCollided = collisionSphereToSphere(combinedVelocity, relativePosition,
                        combinedSpheresRadii);

                    // only do polygon collision detection and response if it is close enough
                    if (bSpheresCollided == true)
                    {
                        bCollided = collideAndRespond(sourceVelocity, sourcePositionNow,
                            ref sourceEntity, ref destEntity, response);
                    }
                    else
                    {
                        sourceEntity.positionAfterCollision = sourcePositionNow + sourceVelocity;
                    }
                    break;
            }
            #endregion

            return bCollided;
        }

        /// <summary>
        /// Tests whether |dp + t*dv| drops below r for some t in [0,1], using a*t*t + 2*A*t + B,
        /// whose minimum is B - A*A/a at t = -A/a.
        /// </summary>
        private static bool collisionSphereToSphere(Vector3 dv, Vector3 dp, float r)
        {
            // dv - velocity vector of source from this object's frame of reference
            // dp - position of source from this object's frame of reference
            // r - combined radii

            float B = dp.X * dp.X + dp.Y * dp.Y + dp.Z * dp.Z - r * r;
            // if the point is already inside the sphere, there is a collision and we get out!
            if (B < 0.0f)
            {
                // shortest vector of movement should be 0.0
                return true;
            }

            float A = dp.X * dv.X + dp.Y * dv.Y + dp.Z * dv.Z;
            // if the dot product is positive, the movement vector must be facing away
            // from the sphere so there is no collision
            if (A >= 0.0f)
            {
                return false;
            }

            // The early exit covers a closest approach at t >= 1 with the separation at t = 1
            // still at least r. Example: dp (5,0,0), dv (-2,0,0), r 2 give B 21, A -10, a 4; at t
            // = 1 the value is 5, so there is no hit.
            float a = dv.X * dv.X + dv.Y * dv.Y + dv.Z * dv.Z;
            // A < 0, B > 0, a > 0
            if ((A + a <= 0.0) && ((a + 2.0 * A + B) >= 0.0)) return false;

            // bb is the squared distance minus r squared at the closest approach.
            float v = -A / a;
            float bb = B + A * v;

            return (bb < 0.0f);
        }

        #endregion

        #region collision handling

        /// <summary>
        /// Works in eSpace, where every axis is divided by the source's CollisionRadius so the
        /// ellipsoid becomes a unit sphere. Radius (1,2,1) and velocity (0,4,0) give an eSpace
        /// velocity of (0,2,0).
        /// </summary>
        private static bool collideAndRespond(Vector3 vel, Vector3 position,
            ref entity sourceEntity, ref entity destEntity, collisionResponse response)
        {
            // convert the velocity and position to 'eSpace', meaning relative to the
            // 3D ellipsoid around the camera/source, where it is a unit sphere with radius 1
            // essentially, our position is now measured in ellipsoid radii, so we convert this
            // back to world space at the end of the collision detection and response phase
            mvR3Position = position;

            // Every component is used as a divisor below, so none may be zero.
            mvERadius = sourceEntity.CollisionRadius;

            mvR3Velocity = vel;
            Vector3 eVelocity = mvR3Velocity / mvERadius;

            mvVelocity = eVelocity;
            mvNormalizedVelocity = eVelocity;

            // Normalizing a zero vector gives NaN components, hence the guard.
            if (eVelocity != Vector3.Zero)
            {
                mvNormalizedVelocity.Normalize();
            }

            // convert collider position to eSpace
            mvBasePoint = mvR3Position / mvERadius;

            // check for collision (the recursive function calls itself
            // to respond to the collision)
            miCollisionRecursionDepth = 0;

            Vector3 finalPosition = collideWithWorld(ref sourceEntity,
                ref destEntity, mvBasePoint, eVelocity, response);

            // convert final result back to R3
            finalPosition = finalPosition * mvERadius;

            // The result is back in world space and replaces the source's position for this test.
            sourceEntity.positionAfterCollision = finalPosition;

            return mbFoundCollision;
        }

        /// <summary>
        /// One collide-and-slide pass. It recurses on the leftover velocity and returns the final
        /// eSpace position.
        /// </summary>
        private static Vector3 collideWithWorld(ref entity sourceEntity,
            ref entity destEntity, Vector3 pos, Vector3 vel, collisionResponse response)
        {
            // do we need to worry?
            if (miCollisionRecursionDepth > 5)
            {
                // Depth is reset to 0 in collideAndRespond and raised before each recursion, so at
                // most six passes run. On the seventh call the remaining velocity is dropped.
                return pos;
            }

            // ok, we need to worry
            mvVelocity = vel;
            if (vel != Vector3.Zero)
            {
                mvNormalizedVelocity = Vector3.Normalize(vel);
            }

            mvBasePoint = pos;

            // Cleared before each pass. checkTriangle uses it to tell the first hit from a nearer
            // one.
            mbFoundCollision = false;

            // check for collision
            meshCollisionTest(ref sourceEntity, ref destEntity);

            // if no collision we just move along the velocity
            if (!mbFoundCollision)
            {
                return pos + vel;
            }

            // *** Collision occured ***
            // The original destination point
            Vector3 destinationPoint = pos + vel;
            Vector3 newBasePoint = pos;

            Vector3 v;

            // only update if we are not already very close
            // and if so we only move very close to intersection, not to the
            // exact spot
            if (mdNearestDistance >= kfVeryCloseDistance)
            {
                v = vel;

                // Stops kfVeryCloseDistance short of contact: a nearest distance of 0.5 moves
                // 0.495 along the velocity. When already closer than that, the base point stays
                // where it is.
                float fDistance = (float)(mdNearestDistance - kfVeryCloseDistance);

                if (v != Vector3.Zero)
                {
                    v = Vector3.Normalize(v) * fDistance;
                }

                // adjust polygon intersection point (so sliding
                // plane will be unaffected by the fact that we
                // move slightly less than collision tells us)
                newBasePoint = mvBasePoint + v;

                if (v != Vector3.Zero)
                {
                    v.Normalize();
                }

                // The contact point is pulled back by the same 0.005 along the velocity, so the
                // slide plane keeps its offset from the new base point.
                mvIntersectionPoint -= kfVeryCloseDistance * v;
            }

            // determine the sliding plane
            Vector3 slidePlaneOrigin = mvIntersectionPoint;
            // In eSpace the sphere has radius 1, so the vector from the contact point to the
            // sphere centre is the contact normal.
            Vector3 slidePlaneNormal = newBasePoint - mvIntersectionPoint;
            if (slidePlaneNormal != Vector3.Zero)
            {
                slidePlaneNormal.Normalize();
            }
            mSlidingPlane = new PLANE(slidePlaneOrigin, slidePlaneNormal);

            // create the collision that has happened on this object...
            sourceEntity.collisionCreate(destEntity, miTriangleIndex,
                mvIntersectionPoint * mvERadius, mSlidingPlane.normal);

            // apply collision response to this object
            Vector3 newDestinationPoint, newVelocityVector;
            if (response == collisionResponse.stop)
            {
                // keep moving only along the original direction
                newVelocityVector = mvNormalizedVelocity * (float)mSlidingPlane.signedDistanceTo(destinationPoint);
            }
            else
            {
                // *** Sliding ***

                float dist = (float)mSlidingPlane.signedDistanceTo(destinationPoint);
                // Projects the intended destination onto the slide plane. What remains beyond the
                // contact point becomes the next velocity.
                newDestinationPoint = destinationPoint - dist * slidePlaneNormal;

                // Generate the slide vector, which will become our new
                // velocity vector for the next iteration
                newVelocityVector = newDestinationPoint - mvIntersectionPoint;

                // any objects moving along the ground shouldn't
                // bounce off too
                if ((response == collisionResponse.slide2) &&
                    (mvNormalizedVelocity == Vector3.Down))
                {
                    // Only an exactly downward direction matches this equality test; any other
                    // component keeps the slide.
                    newVelocityVector = Vector3.Zero;
                }
            }

            Debug.Vector3D(newBasePoint, newVelocityVector, true, Color.Orange);

            // recurse:
            // don't recurse if the new velocity is very small
            if (newVelocityVector.Length() < kfVeryCloseDistance)
            {
                // Leftover motion below 0.005 eSpace units is dropped, which ends the recursion.
                return newBasePoint;
            }

            miCollisionRecursionDepth++;

            return collideWithWorld(ref sourceEntity, ref destEntity,
                newBasePoint, newVelocityVector, response);
        }

        #endregion

        #region collision testing

        /// <summary>
        /// Tests every candidate triangle of destEntity against the current sweep. checkTriangle
        /// keeps the nearest hit in the statics.
        /// </summary>
        private static void meshCollisionTest(ref entity sourceEntity,
            ref entity destEntity)
        {
            bool bCollided = false;
            // Set here and set again by checkTriangle on every nearer hit, so miTriangleIndex ends
            // on the nearest triangle.
            mbFirstCollision = true;

            // create the spare triangle that will be used over and over
            Vector3[] triPos = new Vector3[3]; // absolute world

            switch (destEntity.entityClass)
            {
                case BliXNA.entityClasses.Mesh:
                    mesh destMesh = destEntity.mesh;

                    // test collision between sourceEntity sphere and each of the surfaces of this mesh
                    if (destMesh != null)
                    {
                        foreach (surface destSurface in destMesh.maSurfaceList)
                        {
                            for (int i = 0; i < destSurface.triangleCount; i++)
                            {
                                int vIndex = 0;
                                for (ushort v = 0; v < 3; v++)
                                {
                                    // Surface indices point into the surface's vertexArray, which
                                    // in turn indexes the mesh's maVertexArray.
                                    vIndex = destSurface.getTriangleIndex(i, v);

                                    // fill this tri with the vertex world positions
                                    triPos[v] = destMesh.maVertexArray[destSurface.vertexArray[vIndex]].Position;
                                    // Vertices are placed in the world before the eSpace divide,
                                    // so they match mvBasePoint.
                                    triPos[v] = Vector3.Transform(triPos[v], destEntity.Matrix);

                                    // convert the triangle to e-space
                                    triPos[v] = triPos[v] / mvERadius;
                                }

                                triangle worldTriangle = new triangle(triPos[0], triPos[1], triPos[2]);

                                bCollided = checkTriangle(worldTriangle);

                                // i restarts at 0 for each surface, so the stored index does not
                                // say which surface was hit.
                                if (bCollided && mbFirstCollision)
                                {
                                    // store the nearest collision (only when
                                    // this gets cleared will we record a new collision)
                                    miTriangleIndex = i;
                                    mbFirstCollision = false;
                                }
                            }
                        }
                    }
                    break;

                case BliXNA.entityClasses.Terrain:
                    terrain t = destEntity as terrain;
                    if (t != null)
                    {
                        // Uses the position from the previous call, pushed forward below by the
                        // world-space velocity.
                        Vector3 realPos = sourceEntity.positionCache;

                        // cope with lefthanded coords
                        if (BliXNA.gbLefthandedCoords)
                        {
                            realPos.Z = -realPos.Z;
                        }

                        // don't worry about height
                        realPos = t.getInterpolatedPosition(realPos);
                        // The sides are widened by 1.7 and taken in X and Z only, because the
                        // search covers a rectangle of the grid.
                        Vector2 r2CollisionRadius = new Vector2(sourceEntity.CollisionRadius.X,
                            sourceEntity.CollisionRadius.Z) * 1.7f;		// hack to scale up sides a bit

                        // "fast forward" along the direction of the velocity
                        realPos.X += mvR3Velocity.X;
                        realPos.Z += mvR3Velocity.Z;

                        // convert radii to world positions as well
                        r2CollisionRadius.X /= destEntity.ScaleGlobal.X;
                        // Divided by the terrain scale to get grid cells. With radius 1 and scale
                        // 1, the half-width of 1.7 is raised to the 3-cell minimum, so about 6 by
                        // 6 cells and 72 triangles are tested.
                        r2CollisionRadius.Y /= destEntity.ScaleGlobal.Z;

                        // keep a minimum search radius
                        if (r2CollisionRadius.X < 3f) r2CollisionRadius.X = 3;
                        if (r2CollisionRadius.Y < 3f) r2CollisionRadius.Y = 3;

                        float fLeft = realPos.X - r2CollisionRadius.X;
                        float fRight = realPos.X + r2CollisionRadius.X;
                        float fTop = realPos.Z - r2CollisionRadius.Y;
                        float fBottom = realPos.Z + r2CollisionRadius.Y;

                        // Clamped to the last vertex index so that row + 1 and col + 1 below stay
                        // inside the grid, because the loops stop before the upper bound.
                        fLeft = MathHelper.Clamp(fLeft, 0, t.gridDimensions.X - 1);
                        fTop = MathHelper.Clamp(fTop, 0, t.gridDimensions.Y - 1);
                        fRight = MathHelper.Clamp(fRight, 0, t.gridDimensions.X - 1);
                        fBottom = MathHelper.Clamp(fBottom, 0, t.gridDimensions.Y - 1);

                        // we know how many tris there are so we can make this fast
                        int iTriangle = 0;
                        // The ushort casts drop the fraction, so bounds round toward zero.
                        for ( ushort row = (ushort)fTop; row < (ushort)fBottom; row++ )
                        {
                            for ( ushort real_col = (ushort)fLeft; real_col < (ushort)fRight; real_col++ )
                            {
                                uint col = (uint)real_col;
                                uint p1Index;
                                uint p2Index;
                                uint p3Index;

                                // two triangles per grid square
                                for (int t_index = 0; t_index < 2; t_index++)
                                {
                                    if (t_index == 0)
                                    {
                                        // Vertex indices are row-major. With width 64 at row 2,
                                        // col 3, the two triangles use vertices 131, 195, 132 and
                                        // 132, 195, 196.
                                        p1Index = col + ((uint)row * (uint)t.gridDimensions.X);
                                        p2Index = col + ((uint)row + 1) * (uint)t.gridDimensions.X;
                                        p3Index = p1Index + 1;
                                    }
                                    else
                                    {
                                        p1Index = col + 1 + ((uint)row * (uint)t.gridDimensions.X);
                                        p2Index = col + ((uint)row + 1) * (uint)t.gridDimensions.X;
                                        p3Index = col + 1 + ((uint)row + 1) * (uint)t.gridDimensions.X;
                                    }

                                    triPos[0] = t.getVertexPosition(p1Index);
                                    triPos[1] = t.getVertexPosition(p2Index);
                                    triPos[2] = t.getVertexPosition(p3Index);

                                    // convert the world triangle to e-space
                                    for (uint v = 0; v < 3; v++)
                                    {
                                        // place tri in world
                                        triPos[v] = Vector3.Transform(triPos[v], destEntity.Matrix);

                                        // convert the triangle to e-space
                                        triPos[v] = triPos[v] / mvERadius;
                                    }
                                    
                                    iTriangle++;

                                    triangle eSpaceTriangle = new triangle(triPos[0], triPos[1], triPos[2]);
                                    bCollided = checkTriangle(eSpaceTriangle);

                                    // The stored index is the vertex index of the triangle's first
                                    // corner, not a triangle count.
                                    if (bCollided && mbFirstCollision)
                                    {
                                        // store the nearest collision (only when
                                        // this gets cleared will we record a new collision)
                                        miTriangleIndex = (int)p1Index;
                                        mbFirstCollision = false;
                                    }
                                }
                            }
                        }
                    }

                    break;

                // Plane destinations test no triangles here, so they never report a hit.
                case BliXNA.entityClasses.Plane:
                    break;
            }
        }

        /// <summary>
        /// Swept unit-sphere test against one eSpace triangle, moving along mvVelocity from
        /// mvBasePoint. The corners reach PLANE as p1, p2, p3, which the constructor reads as p3,
        /// p2, p1. Back faces return false at once. The nearest hit so far is kept in
        /// mdNearestDistance and mvIntersectionPoint.
        /// </summary>
        private static bool checkTriangle(triangle triangle)
        {
            // test to see if we are going to hit this triangle at all

            bool bFoundCollision = false;

            // create a plane from the polygon if possible
            PLANE tPlane = new PLANE(triangle.p1, triangle.p2, triangle.p3);

            // is polygon front facing the direction we are traversing?
            if (tPlane.isFrontFacingTo(mvNormalizedVelocity))
            {
                // get the interval of the plane and the movement vector
                // we are checking against

                // find the distance from the base point of the collider to the polygon's plane
                double t0, t1;
                bool bEmbeddedInPlane = false;

                // Measured in eSpace, where the sphere radius is 1, so contact with the plane
                // means this distance lies in [-1, 1].
                double distanceToPlane = tPlane.signedDistanceTo(mvBasePoint);

                // take the dot product between the triangle normal and the velocity vector
                // this gives us the speed at which the camera is closing in on the triangle
                float normalDotVelocity = Vector3.Dot(tPlane.normal, mvVelocity);

                // Now, we want to calculate when the sphere will come in contact with the plane.
                // We do this by finding the t0 and t1 value and checking to see if they are within
                // the boundaries of 0 and 1.  If at least one t value is, then the sphere will collide.
                // It is possible that neither of the t0 and t1 values are completely within the 0-1 range,
                // but they are still touching it.  This would mean part of the sphere is still intersecting
                // the plane, so it should also be counted as a collision and a found collision.

                if (normalDotVelocity == 0.0f)
                {
                    // we are moving parallel to the plane, so check if it is already embedded
                    if (System.Math.Abs(distanceToPlane) >= 1.0)
                    {
                        // nowhere near the plane
                        return false;
                    }
                    else
                    {
                        // is embedded in the plane; it intersects the plane forever, so the values of t0 and t1
                        // should encapsulate the interval [0, 1]
                        bEmbeddedInPlane = true;
                        // Embedded and moving parallel, so the sphere touches the plane for the
                        // whole step.
                        t0 = 0.0;
                        t1 = 1.0;
                    }
                }
                else
                {
                    // find the interval on the normal where the sphere is embedded in the plane
                    // the smallest number is the start of the interval (t0) and vice verca
                    t0 = (-1.0 - distanceToPlane) / normalDotVelocity;
                    // These are the times when the signed distance reaches -1 and 1. Distance 3
                    // with normalDotVelocity -4 gives 1 and 0.5, swapped below to t0 0.5 and t1 1.
                    t1 = (1.0 - distanceToPlane) / normalDotVelocity;

                    // check t0 and t1
                    if (t0 > t1)
                    {
                        // swap t0 and t1
                        double t;
                        t = t1;
                        t1 = t0;
                        t0 = t;
                    }

                    // is the plane visible at all?
                    if (t0 > 1.0f || t1 < 0.0f)
                    {
                        // The contact interval lies wholly outside this step.
                        return false;
                    }

                    // clamp [t0, t1] to [0, 1]
                    t0 = MathHelper.Clamp((float)t0, 0.0f, 1.0f);
                    t1 = MathHelper.Clamp((float)t1, 0.0f, 1.0f);
                }

                #region normal collision detection

                // assume there is no collision
                Vector3 plane_intersection_point = Vector3.Zero;
                // Upper bound for the later root searches, so only hits earlier than the current
                // best are accepted.
                float collision_time = 1.0f;

                // collides against a triangle that the polygon lies on
                if (!bEmbeddedInPlane)
                {
                    // we want to find out when the 'intersection test point' of the sphere
                    // comes into contact with the triangle.
                    Vector3 planeIntersectionPoint =
                    (mvBasePoint - tPlane.normal) + ((float)t0 * mvVelocity);

                    // did we find a collision?
                    if (IsPointInTriangle(ref planeIntersectionPoint, ref triangle))
                    {
                        // The tested point is the sphere point nearest the plane (base point minus
                        // the unit normal) at time t0. A hit inside the face at t0 is the earliest
                        // possible, so the vertex and edge sweeps below are skipped.
                        bFoundCollision = true;
                        collision_time = (float)t0;
                        plane_intersection_point = planeIntersectionPoint;
                    }
                }

                #endregion

                #region swept spheres collisions with each vertex / edge

                bool bSweptSphereCollisionEnabled = true;

                if (!bFoundCollision && bSweptSphereCollisionEnabled)
                {
                    if (bSweptSphereCollisionEnabled)
                    {
                        Vector3 velocity = mvVelocity;
                        Vector3 basePoint = mvBasePoint;

                        float velocitySquaredLength = velocity.LengthSquared();
                        float a = velocitySquaredLength;
                        float b; Vector3 temp; float c; float newT;

                        // string ends

                        // point 1
                        b = 2.0f * (Vector3.Dot(velocity, basePoint - triangle.p1));
                        // Vertex sweep solving |basePoint + t*velocity - p|^2 = 1. Each hit lowers
                        // collision_time, so later corners and edges must beat it.
                        temp = triangle.p1 - basePoint;
                        c = temp.LengthSquared() - 1.0f;
                        if (getLowestRoot(a, b, c, collision_time, out newT))
                        {
                            collision_time = newT;
                            bFoundCollision = true;
                            plane_intersection_point = triangle.p1;
                        }

                        // point 2
                        b = 2.0f * (Vector3.Dot(velocity, basePoint - triangle.p2));
                        temp = triangle.p2 - basePoint;
                        c = temp.LengthSquared() - 1.0f;
                        if (getLowestRoot(a, b, c, collision_time, out newT))
                        {
                            collision_time = newT;
                            bFoundCollision = true;
                            plane_intersection_point = triangle.p2;
                        }

                        // point 3
                        b = 2.0f * (Vector3.Dot(velocity, basePoint - triangle.p3));
                        temp = triangle.p3 - basePoint;
                        c = temp.LengthSquared() - 1.0f;
                        if (getLowestRoot(a, b, c, collision_time, out newT))
                        {
                            collision_time = newT;
                            bFoundCollision = true;
                            plane_intersection_point = triangle.p3;
                        }

                        // string interior ( p1, p2 )
                        Vector3 edge = triangle.p2 - triangle.p1;
                        // Edge sweep finding when the moving centre comes within 1 of the infinite
                        // line through the edge. f then gives where on the edge the contact falls,
                        // with 0 to 1 inside the segment.
                        Vector3 baseToVertex = triangle.p1 - basePoint;
                        float edgeSquaredLength = edge.LengthSquared();
                        float edgeDotVelocity = Vector3.Dot(edge, velocity);
                        float edgeDotBaseToVertex = Vector3.Dot(edge, baseToVertex);

                        // calculate parameters of equation
                        a = edgeSquaredLength * -velocitySquaredLength +
                            edgeDotVelocity * edgeDotVelocity;
                        b = edgeSquaredLength * (2.0f * Vector3.Dot(velocity, baseToVertex)) -
                            2.0f * edgeDotVelocity * edgeDotBaseToVertex;
                        c = edgeSquaredLength * (1.0f - baseToVertex.LengthSquared()) +
                            edgeDotBaseToVertex * edgeDotBaseToVertex;

                        if (getLowestRoot(a, b, c, collision_time, out newT))
                        {
                            // check if intersection is within line segment
                            float f = (edgeDotVelocity * newT - edgeDotBaseToVertex) /
                                edgeSquaredLength;

                            // Outside [0,1] the contact would lie on the line beyond the edge's
                            // ends, which the vertex sweeps already cover.
                            if (f >= 0.0f && f <= 1.0f)
                            {
                                // intersection took place within the line
                                collision_time = newT;
                                bFoundCollision = true;
                                plane_intersection_point = triangle.p1 + (f * edge);
                            }
                        }

                        // string interior ( p2, p3 )
                        edge = triangle.p3 - triangle.p2;
                        baseToVertex = triangle.p2 - basePoint;
                        edgeSquaredLength = edge.LengthSquared();
                        edgeDotVelocity = Vector3.Dot(edge, velocity);
                        edgeDotBaseToVertex = Vector3.Dot(edge, baseToVertex);

                        // calculate parameters of equation
                        a = edgeSquaredLength * -velocitySquaredLength +
                            edgeDotVelocity * edgeDotVelocity;
                        b = edgeSquaredLength * (2.0f * Vector3.Dot(velocity, baseToVertex)) -
                            2.0f * edgeDotVelocity * edgeDotBaseToVertex;
                        c = edgeSquaredLength * (1.0f - baseToVertex.LengthSquared()) +
                            edgeDotBaseToVertex * edgeDotBaseToVertex;

                        if (getLowestRoot(a, b, c, collision_time, out newT))
                        {
                            // check if intersection is within line segment
                            float f = (edgeDotVelocity * newT - edgeDotBaseToVertex) /
                                edgeSquaredLength;

                            if (f >= 0.0f && f <= 1.0f)
                            {
                                // intersection took place within the line
                                collision_time = newT;
                                bFoundCollision = true;
                                plane_intersection_point = triangle.p2 + (f * edge);
                            }
                        }

                        // string interior ( p3, p1 )
                        edge = triangle.p1 - triangle.p3;
                        baseToVertex = triangle.p3 - basePoint;
                        edgeSquaredLength = edge.LengthSquared();
                        edgeDotVelocity = Vector3.Dot(edge, velocity);
                        edgeDotBaseToVertex = Vector3.Dot(edge, baseToVertex);

                        // calculate parameters of equation
                        a = edgeSquaredLength * -velocitySquaredLength +
                            edgeDotVelocity * edgeDotVelocity;
                        b = edgeSquaredLength * (2.0f * Vector3.Dot(velocity, baseToVertex)) -
                            2.0f * edgeDotVelocity * edgeDotBaseToVertex;
                        c = edgeSquaredLength * (1.0f - baseToVertex.LengthSquared()) +
                            edgeDotBaseToVertex * edgeDotBaseToVertex;

                        if (getLowestRoot(a, b, c, collision_time, out newT))
                        {
                            // check if intersection is within line segment
                            float f = (edgeDotVelocity * newT - edgeDotBaseToVertex) /
                                edgeSquaredLength;

                            if (f >= 0.0f && f <= 1.0f)
                            {
                                // intersection took place within the line
                                collision_time = newT;
                                bFoundCollision = true;
                                plane_intersection_point = triangle.p3 + (f * edge);
                            }
                        }
                    }
                }
                #endregion

                if (bFoundCollision)
                {
                    // Distance in eSpace units along the velocity. The smallest over all triangles
                    // is kept in mdNearestDistance.
                    float distToCollision = collision_time * mvVelocity.Length();

                    if ((!mbFoundCollision) || (distToCollision < mdNearestDistance))
                    {
                        mdNearestDistance = distToCollision;
                        mvIntersectionPoint = plane_intersection_point;
                        mbFoundCollision = true;
                        mbFirstCollision = true; // the caller records this triangle as the nearest
                    }
                }
            }

            return bFoundCollision;
        }

        #endregion

        #region collision calculation helpers

        /// <summary>
        /// Returns the smaller root of a*x*x + b*x + c that lies strictly between 0 and maxR, so a
        /// root of exactly 0 is rejected. Example: a 1, b -3, c 2 has roots 1 and 2; with maxR 1.5
        /// it returns 1, and with maxR 1 it returns false.
        /// </summary>
        private static bool getLowestRoot(float a, float b, float c,
            float maxR, out float root)
        {
            root = 0.0f;

            // check if a solution exists
            float determinant = b * b - 4.0f * a * c;
            // if determinant is negative it means no solutions
            if (determinant < 0.0f)
                return false;

            // calculate the two roots
            float sqrtD = (float)System.Math.Sqrt(determinant);
            float r1 = (-b - sqrtD) / (2.0f * a);
            float r2 = (-b + sqrtD) / (2.0f * a);

            // sort the roots so r1 <= r2
            if (r1 > r2)
            {
                float tempF = r2;
                r2 = r1;
                r1 = tempF;
            }

            // get lowest root
            if (r1 > 0.0 && r1 < maxR)
            {
                root = r1;
                return true;
            }

            // it is possible that we want r2 (rare)
            if (r2 > 0.0 && r2 < maxR)
            {
                root = r2;
                return true;
            }

            return false;
        }

        /// <summary>
        /// A point inside the triangle sees its three corners at angles summing to 2*pi, while
        /// elsewhere the sum is smaller. The tolerance reuses kfVeryCloseDistance as 0.005 radians.
        /// </summary>
        private static bool IsPointInTriangle(ref Vector3 _point, ref triangle triangle)
        {
            // this tests each corner against each other - the true total angle
            // should be 2*pi radians but it allows a small margin of error

            float total_Angles = 0.0f;

            Vector3 v1 = Vector3.Subtract(_point, triangle.p1);
            Vector3 v2 = Vector3.Subtract(_point, triangle.p2);
            Vector3 v3 = Vector3.Subtract(_point, triangle.p3);

            v1.Normalize();
            v2.Normalize();
            v3.Normalize();

            float tDot = Vector3.Dot(v1, v2);
            // Rounding can push a dot product of unit vectors slightly past ±1, where Acos returns
            // NaN.
            if (tDot < -1.0) tDot = -1.0f;
            if (tDot > 1.0) tDot = 1.0f;

            total_Angles += (float)System.Math.Acos(tDot);

            tDot = Vector3.Dot(v2, v3);
            if (tDot < -1.0) tDot = -1.0f;
            if (tDot > 1.0) tDot = 1.0f;

            total_Angles += (float)System.Math.Acos(tDot);

            tDot = Vector3.Dot(v3, v1);
            if (tDot < -1.0) tDot = -1.0f;
            if (tDot > 1.0) tDot = 1.0f;

            total_Angles += (float)System.Math.Acos(tDot);

            if (System.Math.Abs(total_Angles - MathHelper.TwoPi) <= kfVeryCloseDistance)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
