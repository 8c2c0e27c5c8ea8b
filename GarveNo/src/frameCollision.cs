/*
 * Builds collision data for one frame from packed 32-bit pixels: a solid-or-clear mask and a list
 * of outline points. Alpha is read from the top byte, and a pixel counts as solid when its alpha
 * is above alphaTolerance. The outline either comes from a hull given in page coordinates,
 * filtered and shifted to this frame, or is traced from the pixels themselves.
 */
namespace GarveNo
{
    using Microsoft.Xna.Framework;
    using System;
    using System.Collections.Generic;

    public class frameCollision
    {
        /// <summary>
        /// Alpha values 0 to 5 count as clear, and 6 to 255 as solid.
        /// </summary>
        private const int alphaTolerance = 5;
        public List<Point> hull;
        /// <summary>
        /// Indexed [x, y] over the frame's width and height, and true for solid pixels.
        /// </summary>
        public bool[,] maskMap;
        private bool noAlpha;

        /// <summary>
        /// bits must hold width * height pixels in row order; frameCountX is read only when
        /// preMadeHull is given.
        /// </summary>
        public frameCollision(int frame, ref int[] bits, int width, int height, ref Point[] preMadeHull, int frameCountX, Point originalSize)
        {
            this.hull = new List<Point>();
            this.maskMap = new bool[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                    this.maskMap[x, y] = ((bits[x + (y * width)] & 0xff000000L) >> 0x18) > alphaTolerance;
            }
            if (preMadeHull != null)
            {
                // The frame's cell on the page, with frames numbered row by row. With frameCountX
                // 4 and 32 by 32 frames, frame 5 covers x 32 to 63 and y 32 to 63, so a hull point
                // (40, 50) becomes (8, 18).
                Rectangle rectangle = new Rectangle((frame % frameCountX) * width, (frame / frameCountX) * height, width, height);
                for (int i = 0; i < preMadeHull.Length; i++)
                {
                    if (((preMadeHull[i].X >= rectangle.X) && (preMadeHull[i].X < (rectangle.X + rectangle.Width))) && ((preMadeHull[i].Y >= rectangle.Y) && (preMadeHull[i].Y < (rectangle.Y + rectangle.Height))))
                    {
                        Point item = preMadeHull[i];
                        item.X -= rectangle.X;
                        item.Y -= rectangle.Y;
                        this.hull.Add(item);
                    }
                }
            }
            else
            {
                // Traced outline: each solid pixel is added if it lies on the frame border or has
                // a clear neighbour to the left, right, above, below or on a diagonal. Points are
                // collected column by column, not in order around the shape.
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        if (((bits[x + (y * width)] & 0xff000000L) >> 0x18) > alphaTolerance)
                        {
                            bool onEdge = false;
                            if (((x == 0) || (x == (width - 1))) || ((y == 0) || (y == (height - 1))))
                            {
                                if (((bits[x + (y * width)] & 0xff000000L) >> 0x18) > alphaTolerance)
                                    onEdge = true;
                            }
                            if (((x < (width - 1)) && (((bits[(x + 1) + (y * width)] & 0xff000000L) >> 0x18) <= alphaTolerance)) || (((x > 0) && !onEdge) && (((bits[(x - 1) + (y * width)] & 0xff000000L) >> 0x18) <= alphaTolerance)))
                                onEdge = true;
                            // Each test begins with !onEdge, so once a pixel is known to be on the
                            // edge, its remaining neighbours are not read.
                            if ((((((!onEdge && (y > 0)) && (((bits[x + ((y - 1) * width)] & 0xff000000L) >> 0x18) <= alphaTolerance)) || (((!onEdge && (y < (height - 1))) && (((bits[x + ((y + 1) * width)] & 0xff000000L) >> 0x18) <= alphaTolerance)) || (((!onEdge && ((x > 0) && (y < (height - 1)))) && (((bits[(x - 1) + ((y + 1) * width)] & 0xff000000L) >> 0x18) <= alphaTolerance)) || ((!onEdge && ((x < (width - 1)) && (y < (height - 1)))) && (((bits[(x + 1) + ((y + 1) * width)] & 0xff000000L) >> 0x18) <= alphaTolerance))))) || (((!onEdge && ((x > 0) && (y > 0))) && (((bits[(x - 1) + ((y - 1) * width)] & 0xff000000L) >> 0x18) <= alphaTolerance))) || (((!onEdge && ((x < width) && (y > 0))) && (((bits[(x + 1) + ((y - 1) * width)] & 0xff000000L) >> 0x18) <= alphaTolerance))))))
                                onEdge = true;
                            Point point = new Point(x, y);
                            // Each pixel is visited once, so Contains is only a guard against
                            // repeats.
                            if (onEdge && !this.hull.Contains(point))
                                this.hull.Add(point);
                        }
                    }
                }
            }
            // The hull is empty only when the frame has no solid pixel, or when a given hull has
            // no point inside this frame's cell.
            if (this.hull.Count == 0)
                this.noAlpha = true;
            else
                this.noAlpha = false;
            return;
        }

        /// <summary>
        /// Shares the source's hull list and mask array rather than copying them, so changes made
        /// through either object are seen by both.
        /// </summary>
        public frameCollision(frameCollision pFrame)
        {
            this.hull = pFrame.hull;
            this.maskMap = pFrame.maskMap;
            this.noAlpha = pFrame.noAlpha;
        }
    }
}
