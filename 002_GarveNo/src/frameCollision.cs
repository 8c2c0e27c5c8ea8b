namespace GarveNo
{
    using Microsoft.Xna.Framework;
    using System;
    using System.Collections.Generic;

    public class frameCollision
    {
        private const int alphaTolerance = 5;
        public List<Point> hull;
        public bool[,] maskMap;
        private bool noAlpha;

        public frameCollision(int frame, ref int[] bits, int width, int height, ref Point[] preMadeHull, int frameCountX, Point originalSize)
        {
            this.hull = new List<Point>();
            this.maskMap = new bool[width, height];
            for (int j = 0; j < width; j++)
            {
                for (int k = 0; k < height; k++)
                    this.maskMap[j, k] = ((bits[j + (k * width)] & 0xff000000L) >> 0x18) > 5L;
            }
            if (preMadeHull != null)
            {
                Rectangle rectangle = new Rectangle((frame % frameCountX) * width, (frame / frameCountX) * height, width, height);
                for (int n = 0; n < preMadeHull.Length; n++)
                {
                    if (((preMadeHull[n].X >= rectangle.X) && (preMadeHull[n].X < (rectangle.X + rectangle.Width))) && ((preMadeHull[n].Y >= rectangle.Y) && (preMadeHull[n].Y < (rectangle.Y + rectangle.Height))))
                    {
                        Point item = preMadeHull[n];
                        item.X -= rectangle.X;
                        item.Y -= rectangle.Y;
                        this.hull.Add(item);
                    }
                }
            }
            else
            {
                for (int m = 0; m < width; m++)
                {
                    for (int num5 = 0; num5 < height; num5++)
                    {
                        if (((bits[m + (num5 * width)] & 0xff000000L) >> 0x18) > 5L)
                        {
                            bool flag = false;
                            if (((m == 0) || (m == (width - 1))) || ((num5 == 0) || (num5 == (height - 1))))
                            {
                                if (((bits[m + (num5 * width)] & 0xff000000L) >> 0x18) > 5L)
                                    flag = true;
                            }
                            if (((m < (width - 1)) && (((bits[(m + 1) + (num5 * width)] & 0xff000000L) >> 0x18) <= 5L)) || (((m > 0) && !flag) && (((bits[(m - 1) + (num5 * width)] & 0xff000000L) >> 0x18) <= 5L)))
                                flag = true;
                            if ((((((!flag && (num5 > 0)) && (((bits[m + ((num5 - 1) * width)] & 0xff000000L) >> 0x18) <= 5L)) || (((!flag && (num5 < (height - 1))) && (((bits[m + ((num5 + 1) * width)] & 0xff000000L) >> 0x18) <= 5L)) || (((!flag && ((m > 0) && (num5 < (height - 1)))) && (((bits[(m - 1) + ((num5 + 1) * width)] & 0xff000000L) >> 0x18) <= 5L)) || ((!flag && ((m < (width - 1)) && (num5 < (height - 1)))) && (((bits[(m + 1) + ((num5 + 1) * width)] & 0xff000000L) >> 0x18) <= 5L))))) || (((!flag && ((m > 0) && (num5 > 0))) && (((bits[(m - 1) + ((num5 - 1) * width)] & 0xff000000L) >> 0x18) <= 5L))) || (((!flag && ((m < width) && (num5 > 0))) && (((bits[(m + 1) + ((num5 - 1) * width)] & 0xff000000L) >> 0x18) <= 5L))))))
                                flag = true;
                            Point point2 = new Point(m, num5);
                            if (flag && !this.hull.Contains(point2))
                                this.hull.Add(point2);
                        }
                    }
                }
            }
            if (this.hull.Count == 0)
                this.noAlpha = true;
            else
                this.noAlpha = false;
            return;
        }

        public frameCollision(frameCollision pFrame)
        {
            this.hull = pFrame.hull;
            this.maskMap = pFrame.maskMap;
            this.noAlpha = pFrame.noAlpha;
        }
    }
}
