using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections;

// Debug class.
namespace GarveNo
{
    /// <summary>
    /// Queues debug lines and text as object arrays laid out as {start, end or text, color,
    /// noClear}. drawDebug reads slot 3 as the keep flag.
    /// </summary>
    public class Debug
    {
        private static ArrayList debugLineList = new ArrayList();
        private static ArrayList debugTextList = new ArrayList();

        /// <summary>
        /// Draws debug text onto the screen.
        /// </summary>
        /// <param name="x">Screen X location to draw text</param>
        /// <param name="y">Screen Y location to draw text</param>
        /// <param name="txt">The string to draw</param>
        /// <param name="noClear">Whether to clear the buffer or not</param>
        public static void Text(int x, int y, string txt, Boolean noClear)
        {
            Text(x, y, txt, noClear, Color.White);
        }

        public static void Text(int x, int y, string txt, Boolean noClear, Color color)
        {
            debugTextList.Add(new object[] { new Vector2(x, y), txt, color, noClear });
        }

        // Queues the screen line between two world points.
        private static void line(Vector3 start, Vector3 end, Boolean noClear, Color color)
        {
            // Points are projected when queued. A kept (noClear) line stays at the same screen
            // spot even after the camera moves.
            Vector3 a = BliXNA.activeCamera.get2Dprojection(start, Graphics.gmGraphics.GraphicsDevice);
            Vector3 b = BliXNA.activeCamera.get2Dprojection(end, Graphics.gmGraphics.GraphicsDevice);
            debugLineList.Add(new object[] { new Vector2(a.X, a.Y), new Vector2(b.X, b.Y), color, noClear });
        }

        /// <summary>
        /// Draws 3d line onto the screen.
        /// </summary>
        /// <param name="lineStart">World vector for line to start drawing from</param>
        /// <param name="lineEnd">World vector for line to end drawing</param>
        /// <param name="noClear">Whether to clear the buffer or not</param>
        public static void Line3D(Vector3 lineStart, Vector3 lineEnd, Boolean noClear)
        {
            Line3D(lineStart, lineEnd, noClear, Color.White);
        }

        public static void Line3D(Vector3 lineStart, Vector3 lineEnd, Boolean noClear, Color color)
        {
            line(lineStart, lineEnd, noClear, color);
        }

        /// <summary>
        /// Draws a point onto the screen.
        /// </summary>
        /// <param name="position">Position to draw point</param>
        /// <param name="size">Size of screen 'point' to draw</param>
        /// <param name="noClear">Whether to clear the buffer or not</param>
        public static void Point3D(Vector3 position, int size, Boolean noClear)
        {
            Point3D(position, size, noClear, Color.White);
        }

        /// <summary>
        /// Draws a point onto the screen.
        /// </summary>
        /// <param name="position">Position to draw point</param>
        /// <param name="size">Size of screen 'point' to draw</param>
        /// <param name="noClear">Whether to clear the buffer or not</param>
        /// <param name="color">Color to draw point</param>
        public static void Point3D(Vector3 position, int size, Boolean noClear, Color color)
        {
            Vector3 p = BliXNA.activeCamera.get2Dprojection(position, Graphics.gmGraphics.GraphicsDevice);
            // size / 2 is integer division. For size 5, rows run from p.Y - 2 to p.Y + 2, each
            // from p.X - 2 to p.X + 3.
            for (int i = 0; i < size; i++) // a square of size x size pixels, row by row
                debugLineList.Add(new object[] { new Vector2(p.X - size / 2, p.Y - size / 2 + i), new Vector2(p.X - size / 2 + size, p.Y - size / 2 + i), color, noClear });
        }

        /// <summary>
        /// Renders a vector with (1,0,0) being the x-axis, etc.
        /// </summary>
        /// <param name="wvStart">Starting position of the vector</param>
        /// <param name="lvVector">direction / length of the vector</param>
        /// <param name="noClear">Whether to clear the buffer or not</param>
        public static void Vector3D(Vector3 wvStart, Vector3 lvVector, Boolean noClear)
        {
            Vector3D(wvStart, lvVector, noClear, Color.White);
        }

        /// <summary>
        /// Renders a vector with (1,0,0) being the x-axis, etc.
        /// </summary>
        /// <param name="wvStart">Starting position of the vector</param>
        /// <param name="lvVector">direction / length of the vector</param>
        /// <param name="noClear">Whether to clear the buffer or not</param>
        /// <param name="color">Color to draw vector</param>
        public static void Vector3D(Vector3 wvStart, Vector3 lvVector, Boolean noClear, Color color)
        {
            // lvVector is an offset from wvStart, so the line ends at start + offset. For example,
            // start (1,0,0) with vector (0,2,0) ends at (1,2,0).
            lvVector = lvVector + wvStart;
            line(wvStart, lvVector, noClear, color);
        }

        /// <summary>
        /// Draws a plane in 3d space.
        /// </summary>
        /// <param name="origin">Location of plane</param>
        /// <param name="normal">Normal of plane</param>
        /// <param name="size">Size of plane</param>
        /// <param name="noClear">Whether to clear the buffer or not</param>
        public static void Plane3D(Vector3 origin, Vector3 normal, float size, Boolean noClear)
        {
            Plane3D(origin, normal, size, noClear, Color.White);
        }

        /// <summary>
        /// Draws a plane in 3d space.
        /// </summary>
        /// <param name="origin">Location of plane</param>
        /// <param name="normal">Normal of plane</param>
        /// <param name="size">Size of plane</param>
        /// <param name="noClear">Whether to clear the buffer or not</param>
        /// <param name="color">Color to draw vector</param>
        public static void Plane3D(Vector3 origin, Vector3 normal, float size, Boolean noClear, Color color)
        {
            
            if (Vector3.Zero != normal)
            {

                normal = Vector3.Normalize(normal);
            }

            // (y - z, z - x, x - y) always has a zero dot product with the normal, so it lies in
            // the plane. It vanishes only when all three components are equal.
            Vector3 perpVector = new Vector3(normal.Y - normal.Z, normal.Z - normal.X, normal.X - normal.Y);
            if (perpVector == Vector3.Zero) // a normal along the diagonal
                perpVector = new Vector3(normal.Y, -normal.X, 0);
            perpVector.Normalize();

            // perpVector and normal are unit length and at right angles, so their cross product is
            // unit length too. For example, normal (0,0,1) gives perpVector (-0.707, 0.707, 0) and
            // newVector (0.707, 0.707, 0).
            Vector3 newVector = Vector3.Cross(perpVector, normal);

            Vector3 newVectorNorm = newVector;
            newVectorNorm.Normalize();

            // Multiply each edge point by the size of the plane
            Vector3 vertexA = ((-perpVector - newVectorNorm) * size) + origin;
            // Each corner lies size along both in-plane axes from origin, so the square's side is
            // 2 * size.
            Vector3 vertexB = ((-perpVector + newVectorNorm) * size) + origin;
            Vector3 vertexC = ((perpVector + newVectorNorm) * size) + origin;
            Vector3 vertexD = ((perpVector - newVectorNorm) * size) + origin;

            line(vertexA, vertexB, noClear, color);
            line(vertexB, vertexC, noClear, color);
            line(vertexC, vertexD, noClear, color);
            line(vertexD, vertexA, noClear, color);
            
            //draw normals as well
            line(vertexD, vertexD + normal, noClear, color);
        }

        // Called thru RenderWorld: queues the debug lines and text; what was not asked to stay (noClear) is drawn once.
        public static void drawDebug()
        {
            foreach (object[] l in debugLineList)
                Graphics.debugLine((Vector2)l[0], (Vector2)l[1], (Color)l[2]);
            foreach (object[] t in debugTextList)
                Graphics.debugText((Vector2)t[0], (string)t[1], (Color)t[2]);
            foreach (ArrayList list in new[] { debugLineList, debugTextList })
            {
                // Walks backwards so RemoveAt does not shift entries not yet checked.
                for (int i = list.Count - 1; i >= 0; i--)
                    if (!(bool)((object[])list[i])[3])
                        list.RemoveAt(i);
            }
        }
        /// <summary>
        /// Drops every entry, including those queued with noClear.
        /// </summary>
        public static void clearDebug()
        {
            debugTextList.Clear();
            debugLineList.Clear();
        }
    }
}
