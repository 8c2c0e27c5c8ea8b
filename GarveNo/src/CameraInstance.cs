/*
 * A camera entity that builds its projection matrix, view matrix and bounding frustum lazily.
 * Setting the field of view, range or aspect ratio only raises needUpdateProjection. The next read
 * of ProjectionMatrix or Projection rebuilds the matrix and raises needUpdateFrustrum. The next
 * read of View, or the next canSee call, then rebuilds the view and frustum; this also happens
 * when the base entity reports matrixNeedsUpdate. Clear and fog settings are plain public fields
 * with no rebuild step.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GarveNo
{
    internal class camera : entity
    {
        /// <summary>
        /// Scales the stored field of view before use; FOV 90 becomes a 76.5° vertical angle in
        /// UpdateProjection.
        /// </summary>
        private const float kfFOVAdjust = 0.85f;

        /// <summary>
        /// Taken once from the viewport in cameraCreate; a later viewport change only takes effect
        /// through SetAspectRatio.
        /// </summary>
        private float aspectRatio;
        /// <summary>
        /// Field of view in degrees; UpdateProjection converts it to radians after scaling.
        /// </summary>
        private float fieldOfView = 90f;
        private float nearPlane = 1f;
        private float farPlane = 1000f;

        private Matrix mmProjection;
        private Matrix mmView;

        private BoundingFrustum mBoundingFrustrum;

        /// <summary>
        /// needUpdateProjection starts true, so the first projection read builds the matrix.
        /// needUpdateFrustrum starts true, so the first View read builds the view.
        /// </summary>
        protected bool needUpdateProjection = true;
        public bool needUpdateFrustrum = true;

        public Color clsColor = Color.Black;
        public bool modeClsColor = true ;
        public bool modeClsZbuffer = true ;
        public bool fogEnabled = false ;
        public Color fogColor = Color.Black ;
        /// <summary>
        /// Fog distances kept apart from the projection range; changing them never flags a matrix
        /// rebuild.
        /// </summary>
        public float fogStart = 1.0f ;
        public float fogEnd = 1000.0f ;


        public camera(GraphicsDeviceManager graphics)
            : base(Vector3.Zero, Vector3.Zero, new Vector3(1.0f, 1.0f, 1.0f), BliXNA.entityClasses.Camera)
        {
            cameraCreate(graphics);
        }
        public camera(GraphicsDeviceManager graphics, Vector3 position, Vector3 rotationInRads, Vector3 scale)
            : base(position, rotationInRads, scale, BliXNA.entityClasses.Camera)
        {
            cameraCreate(graphics);
        }
        private void cameraCreate(GraphicsDeviceManager graphics)
        {
            // Requires the graphics device to exist already, because the ratio is read from its
            // viewport.
            aspectRatio = graphics.GraphicsDevice.Viewport.AspectRatio;
        }

        public Matrix Projection
        {
            get
            {
                // Computes the same lazily updated matrix as ProjectionMatrix.
                if (needUpdateProjection == true)
                    UpdateProjection();

                return mmProjection;
            }
        }
        public void SetRange(float nearPlane, float farPlane)
        {
            // For example, SetRange(-1, 500) keeps the current near plane and sets far to 500.
            // SetRange(10, 5) changes nothing.
            if (nearPlane < farPlane)
            {
                if (nearPlane > 0.0f)
                {
                    this.nearPlane = nearPlane;
                }
                if (farPlane > 0.0f)
                {
                    this.farPlane = farPlane;
                }

                // Only an accepted pair flags the projection, so a rejected call leaves the
                // matrices untouched.
                needUpdateProjection = true;
            }
        }
        public void SetFogRange(float nearFog, float farFog)
        {
            if (nearFog < farFog)
            {
                // A fog start of 0 is allowed here, while the fog end must be positive.
                if (nearFog >= 0.0f)
                {
                    this.fogStart = nearFog;
                }
                if (farFog > 0.0f)
                {
                    this.fogEnd = farFog;
                }

                
            }
        }
        public void SetAspectRatio(float aspectRatio)
        {
            this.aspectRatio = aspectRatio;

            // The new ratio is applied the next time the projection is read.
            needUpdateProjection = true;
        }
        public float FOV
        {
            get { return fieldOfView; }
            set
            {
                fieldOfView = value;
                needUpdateProjection = true;
            }
        }

        public Vector3 get2Dprojection(Vector3 position, GraphicsDevice device)
        {
            // Passes the ProjectionMatrix and View getters rather than the fields, so any pending
            // rebuild runs before projecting.
            Vector3 projected = device.Viewport.Project(position, ProjectionMatrix, View, Matrix.Identity); //Matrix.Identity for world means there's no transforming done of source vertex, only projecting it from 3d to screen.
            return projected;
        }

        protected virtual void UpdateProjection()
        {
            // fieldOfView is multiplied by kfFOVAdjust before conversion to radians. For example,
            // 60 becomes 51° and then about 0.89 rad.
            mmProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(fieldOfView * kfFOVAdjust), aspectRatio, nearPlane, farPlane);
            // The new projection changes the frustum, so the next View read or canSee call must
            // rebuild the view and frustum from it.
            needUpdateProjection = false;
            needUpdateFrustrum = true; // Regenerate the view matrix, and 
        }
        public Matrix ProjectionMatrix
        {
            get
            {
                if (needUpdateProjection)
                    UpdateProjection();
                return mmProjection;
            }
        }
        protected virtual void UpdateFrustrum()
        {
            // Calculate the direction and updated vector of the entity
            entity camEntity = this;

            // Transforming Forward by the full entity matrix, translation included, gives a world
            // point in front of the camera. CreateLookAt then uses that point as its target.
            Vector3 vDir = Vector3.Transform(Vector3.Forward, camEntity.Matrix );
            // Up is rotated by the global rotation only, because it is a direction and must not be
            // shifted by the position.
            Vector3 vUp = Vector3.Transform(Vector3.Up, camEntity.RotationGlobal  ) ;

            // Builds the view from the global position, so a camera parented to another entity
            // follows that parent.
            mmView = Matrix.CreateLookAt(camEntity.PositionGlobal, vDir, vUp);

            // Update the frustrum
            mBoundingFrustrum = new BoundingFrustum( mmView * ProjectionMatrix );

            // Cleared last because reading ProjectionMatrix just above may run UpdateProjection,
            // which raises this flag again.
            needUpdateFrustrum = false;
        }
        /// <summary>
        /// A matrix defining the position and orientation of the camera in the world
        /// </summary>
        public Matrix View
        {
            get
            {
                // matrixNeedsUpdate comes from the base entity and covers the camera moving or
                // turning since the last rebuild.
                if (needUpdateFrustrum || matrixNeedsUpdate)
                    UpdateFrustrum();
                return mmView;
            }
        }
        /// <summary>
        /// The up direction of the camera in the world
        /// </summary>
        public Vector3 UpVector
        {
            get
            {
                Vector3 vUp = Vector3.Transform( Vector3.Up, RotationGlobal );
                return vUp;
            }
        }

        public bool canSee(BoundingSphere sphere)
        {
            // Also checks needUpdateProjection, so a changed FOV or range is applied before
            // testing.
            if (needUpdateFrustrum || matrixNeedsUpdate || needUpdateProjection)
                UpdateFrustrum();
            ContainmentType frustumCT = mBoundingFrustrum.Contains(sphere),
                cameraCT = sphere.Contains(this.PositionGlobal);
            // A sphere counts as seen if it touches the frustum or encloses the camera. For
            // example, a large sphere around the camera is visible even if it pokes out behind the
            // near plane.
            return frustumCT != ContainmentType.Disjoint || cameraCT != ContainmentType.Disjoint;
        }
    }
}
