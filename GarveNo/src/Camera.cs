/*
 * Exposes cameras through integer handles. Create builds a camera entity, registers it in the
 * shared entity table and makes it the active camera. Most other methods look a handle up in
 * Entity.mdEntities, check that its class is Camera, and pass a setting on to the camera object.
 * Project turns a world point into screen coordinates using that camera's view and projection, and
 * stores the result in a static field. ProjectedX, ProjectedY and ProjectedZ then read that field,
 * so Project must be called before them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GarveNo
{
    public class Camera
    {
        // Temporary store for the last "projected" 2d position;
        static Vector3 gmCameraProjected = Vector3.Zero;

        /// <summary>
        /// This creates an entity to store the camera and causes it to be the active camera. The camera is the viewpoint for the world.
        /// </summary>
        /// <returns>The handle of the camera.</returns>
        static public int Create()
        {
            // Parent 0 means no parent; assignEntityID only links a parent when the value is
            // non-zero.
            return Create(0);
        }

        static public int Create(int parent)
        {
            camera camera = new camera(Graphics.gmGraphics);
            entity camera_entity = camera;

            // Registration gives the camera its handle and puts it in the draw list if it is
            // renderable.
            Entity.assignEntityID(camera_entity, parent);

            // Each new camera replaces the active one, so the most recently created camera becomes
            // the viewpoint.
            BliXNA.activeCamera = camera;

            return camera_entity.index;
        }
        static public void Zoom(int camera, float zoom)
        {
            entity ent = Entity.mdEntities[camera];
            if (ent.entityClass == BliXNA.entityClasses.Camera)
            {
                GarveNo.camera cam = (camera)ent;
                if (cam != null)
                {
                    // Tangent
                    float angle = 2.0f * (float)Math.Atan((double)zoom);

                    angle = 180f - MathHelper.ToDegrees(angle);

                    // Assigning FOV only flags the projection for a rebuild; the matrix is
                    // recomputed on its next read.
                    cam.FOV = angle;
                }
            }
        }
        static public void Fov( int camera, float angle )
        {
            entity ent = Entity.mdEntities[camera];
            if (ent.entityClass == BliXNA.entityClasses.Camera)
            {
                GarveNo.camera cam = (camera)ent;
                if (cam != null)
                {
                    cam.FOV = angle;
                }
            }
        }
        static public void Range(int camera, float near, float far)
        {
            entity ent = Entity.mdEntities[camera];
            if (ent.entityClass == BliXNA.entityClasses.Camera)
            {
                GarveNo.camera cam = (camera)ent;
                if (cam != null)
                {
                    // SetRange ignores the pair unless near is less than far, and ignores each
                    // bound that is not positive.
                    cam.SetRange(near, far);
                }
            }
        }
        static public void ClsColor(int camera, float red, float green, float blue)
        {
            // Converts 0–255 channels to the 0–1 floats Color expects; for example, 255, 128, 0
            // becomes 1, about 0.502, 0.
            ClsColor(camera, new Color(red / 255f, green / 255f, blue / 255f));
        }
        static public void ClsColor(int camera, Color color)
        {
            entity ent = GarveNo.Entity.mdEntities[camera];
            if (ent.entityClass == BliXNA.entityClasses.Camera)
            {
                GarveNo.camera cam = (camera)ent;
                if (cam != null)
                {
                    cam.clsColor = color;
                }
            }
        }

        static public void ClsMode(int camera, bool cls_color, bool cls_zbuffer)
        {
            entity ent = GarveNo.Entity.mdEntities[camera];

            if (ent.entityClass == BliXNA.entityClasses.Camera)
            {
                GarveNo.camera cam = (camera)ent;
                if (cam != null)
                {
                    // The two flags are stored separately, so the colour clear and the
                    // depth-buffer clear can be turned on or off independently.
                    cam.modeClsColor = cls_color;
                    cam.modeClsZbuffer = cls_zbuffer;
                }
            }
        }
        static public void FogMode(int camera, bool mode)
        {
            entity ent = GarveNo.Entity.mdEntities[camera];

            if (ent.entityClass == BliXNA.entityClasses.Camera)
            {
                GarveNo.camera cam = (camera)ent;
                if (cam != null)
                {
                    cam.fogEnabled = mode;
                }
            }

        }
        static public void FogColor(int camera, float red, float green, float blue)
        {
            // Uses the same 0–255 to 0–1 scaling as ClsColor.
            FogColor(camera, new Color(red / 255f, green / 255f, blue / 255f));

        }
        static public void FogColor(int camera, Color color)
        {
            entity ent = GarveNo.Entity.mdEntities[camera];
            if (ent.entityClass == BliXNA.entityClasses.Camera)
            {
                GarveNo.camera cam = (camera)ent;
                if (cam != null)
                {
                    cam.fogColor = color;
                }
            }
        }
        static public void FogRange(int camera, float near, float far)
        {
            
                entity ent = GarveNo.Entity.mdEntities[camera];
                if (ent.entityClass == BliXNA.entityClasses.Camera)
                {
                    GarveNo.camera cam = (camera)ent;
                    if (cam != null)
                    {

                        // SetFogRange accepts a start of zero, unlike the camera range, and
                        // changes nothing when the start is not below the end.
                        cam.SetFogRange(near, far);
                    }
                }
        }

        static public Vector3 Project(int camera, float x, float y, float z)
        {
            return Project(camera, new Vector3(x, y, z));
        }
        static public Vector3 Project(int camera, Vector3 position)
        {
            entity ent = GarveNo.Entity.mdEntities[camera];
            if (ent != null)
            {
                // Uses a safe cast rather than a class check; for a non-camera entity the stored
                // projection is left unchanged and returned as it was.
                GarveNo.camera cam = ent as camera;
                if (cam != null)
                {
                    // The View and ProjectionMatrix getters used inside get2Dprojection rebuild
                    // stale matrices first, so recent camera moves or FOV changes are included.
                    gmCameraProjected = cam.get2Dprojection(position, Graphics.gmGraphics.GraphicsDevice);
                }
            }
            return gmCameraProjected;
        }
        static public float ProjectedX()
        {
            // A stored depth Z of 1 or more makes both ProjectedX and ProjectedY return 0 instead
            // of a screen coordinate.
            if (gmCameraProjected.Z < 1)
            {
                return gmCameraProjected.X;
            }
            return 0;
        }
        static public float ProjectedY()
        {
            if (gmCameraProjected.Z < 1)
            {
                return gmCameraProjected.Y;
            }
            return 0;
        }
        static public float ProjectedZ()
        {
            // Returns a flag rather than a depth: 1 when the stored Z is below 1, otherwise 0.
            if (gmCameraProjected.Z >= 1)
            {
                return 0;
            }
            return 1;
        }
    }
}
