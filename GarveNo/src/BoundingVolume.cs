/*
 * Keeps an axis-aligned box around a mesh's vertices as a minimum corner, a maximum corner and a
 * cached size. The owning mesh sets needsUpdating when vertices are added or moved, and each size
 * getter then rebuilds the box from the mesh's vertex list before answering. Append grows the box
 * one point at a time and scale multiplies both corners; both refresh size at once.
 */
namespace GarveNo
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class BoundingVolume
    {
        /// <summary>
        /// Set by the owning mesh in addVertex and setVertexPosition, and checked by every size
        /// getter.
        /// </summary>
        public bool needsUpdating;
        
        private mesh mesh;

        /// <summary>
        /// Corner1 holds the minimum and Corner2 the maximum; size is Corner2 minus Corner1 after
        /// each change.
        /// </summary>
        private Vector3 Corner1 = Vector3.Zero;
        private Vector3 Corner2 = Vector3.Zero;
        private Vector3 size = Vector3.Zero;

        public BoundingVolume(mesh mesh)
        {
            this.mesh = mesh;
        }

        /// <summary>
        /// Reads the corners as they stand and does not rebuild, so read a size getter first after
        /// vertices change. Corners (-2,0,0) and (4,2,2) give (1,1,1).
        /// </summary>
        public Vector3 Center { get { return (Corner1 + Corner2) / 2; } }

        public float Width
        {
            get
            {
                if (this.needsUpdating)
                    reCreate();
                    
                return this.size.X;
            }
        }

        public float Height
        {
            get
            {
                if (this.needsUpdating)
                    reCreate();

                return this.size.Y;
            }
        }

        public float Depth
        {
            get
            {
                if (this.needsUpdating)
                    reCreate();

                return this.size.Z;
            }
        }

        public Vector3 Size
        {
            get
            {
                if (this.needsUpdating)
                    reCreate();

                return this.size;
            }
        }

        private void reCreate()
        {
            this.Reset();

            if (this.mesh != null)
            {
                if (this.mesh.maVertexArray.Count > 0) // the box starts at a vertex, not at the origin
                    Corner1 = Corner2 = this.mesh.maVertexArray[0].Position;
                // Each surface pass appends the whole vertex list again, which leaves the box the
                // same as after one pass. With no surfaces, nothing is appended: the box stays at
                // the first vertex and size is zero.
                foreach(surface Polygon in this.mesh.maSurfaceList)
                {
                    foreach (VertexPositionNormalTexture Vertex in this.mesh.maVertexArray)
                    {
                        Append(Vertex.Position);
                    }
                }
            }

            size = new Vector3(
                Corner2.X - Corner1.X,
                Corner2.Y - Corner1.Y,
                Corner2.Z - Corner1.Z);
        }

        public void Reset()
        {
            Corner1 = Vector3.Zero;
            Corner2 = Vector3.Zero;
            size = Vector3.Zero;
        }

        public void Append(Vector3 position)
        {
            // While Corner1 is not above Corner2 on an axis, a point cannot be both below the
            // minimum and above the maximum, so the else is enough. Box (0,0,0)-(1,1,1) and point
            // (-2,0.5,3) give Corner1.X -2, Corner2.Z 3 and size (3,1,3).
            if(position.X < this.Corner1.X)
                this.Corner1.X = position.X;
            
            else if(position.X > this.Corner2.X)
                this.Corner2.X = position.X;

            if(position.Y < this.Corner1.Y)
                this.Corner1.Y = position.Y;
            
            else if(position.Y > this.Corner2.Y)
                this.Corner2.Y = position.Y;

            if(position.Z < this.Corner1.Z)
                this.Corner1.Z = position.Z;
            
            else if(position.Z > this.Corner2.Z)
                this.Corner2.Z = position.Z;

            this.size = new Vector3(
                this.Corner2.X - this.Corner1.X,
                this.Corner2.Y - this.Corner1.Y,
                this.Corner2.Z - this.Corner1.Z);
        }

        /// <summary>
        /// Scales about the origin, not about the center. A negative component swaps the corner
        /// order on that axis: -1 and 3 scaled by -1 become 1 and -3, so the size on that axis is
        /// -4.
        /// </summary>
        public void scale(Vector3 scale)
        {
            this.Corner1 = this.Corner1 * scale;
            this.Corner2 = this.Corner2 * scale;

            this.size = new Vector3(
                this.Corner2.X - this.Corner1.X,
                this.Corner2.Y - this.Corner1.Y,
                this.Corner2.Z - this.Corner1.Z);
        }
    }
}
