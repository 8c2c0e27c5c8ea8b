/*
 * Holds one drawable item, an image, point, line, polygon or text, tagged by DrawObjectType so a
 * reader knows which property to use. Each Add overload stores its item, clears the other slots
 * and increments a static counter shared by every DrawObject value. ResetIndex and Reset both set
 * that counter back to zero.
 */
namespace GarveNo
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    internal struct DrawObject
    {
        /// <summary>
        /// Set only by Add; before any Add it holds the enum's default value and every slot is
        /// empty.
        /// </summary>
        private Graphics.DrawObjectTypes drawObjectType;
        private imageObject image;
        private PointObject point;
        private LineObject line;
        private PolyObject poly;
        private text2D? text;
        /// <summary>
        /// Counts Add calls across all DrawObject values since the last reset, not distinct items,
        /// so calling Add twice on the same value counts twice.
        /// </summary>
        private static int miObjectCount;
        /// <summary>
        /// Returns the shared Add count, which equals the number of Add calls since the last
        /// ResetIndex or Reset.
        /// </summary>
        public static int CurrentIndex
        {
            get
            {
                return miObjectCount;
            }
        }
        public static void ResetIndex()
        {
            miObjectCount = 0;
        }

        /// <summary>
        /// Because DrawObject is a struct, Add changes only the value it is called on. Calling it
        /// through a copy, such as a property getter's result, leaves the stored value unchanged.
        /// </summary>
        public void Add(ref imageObject image)
        {
            this.drawObjectType = Graphics.DrawObjectTypes.Image;
            this.image = image;
            this.point = null;
            this.line = null;
            this.poly = null;
            // Clearing the other slots leaves only the matching property set, so an earlier Add on
            // the same value leaves nothing stale behind.
            this.text = null;
            miObjectCount++;
        }

        public void Add(ref GarveNo.PointObject point)
        {
            this.drawObjectType = Graphics.DrawObjectTypes.Point;
            this.image = null;
            this.point = point;
            this.line = null;
            this.poly =  null;
            this.text = null;
            miObjectCount++;
        }

        public void Add(ref GarveNo.LineObject line)
        {
            this.drawObjectType = Graphics.DrawObjectTypes.Line;
            this.image = null;
            this.point = null;
            this.line = line;
            this.poly = null;
            this.text = null;
            miObjectCount++;
        }

        public void Add(ref GarveNo.PolyObject poly)
        {
            this.drawObjectType = Graphics.DrawObjectTypes.Poly;
            this.image = null;
            this.point = null;
            this.line = null;
            this.poly = poly;
            this.text = null;
            miObjectCount++;
        }

        public void Add(ref text2D text)
        {
            this.drawObjectType = Graphics.DrawObjectTypes.Text;
            this.image = null;
            this.point = null;
            this.line = null;
            this.poly = null;
            this.text = text;
            miObjectCount++;
        }

        public static void Reset()
        {
            miObjectCount =  0;
        }

        public Graphics.DrawObjectTypes DrawObjectType
        {
            get
            {
                return this.drawObjectType;
            }
        }

        public imageObject Image
        {
            get
            {
                return this.image;
            }
        }

        public GarveNo.PointObject Point
        {
            get
            {
                return this.point;
            }
        }

        public GarveNo.LineObject Line
        {
            get
            {
              return this.line;
            }
        }

        public GarveNo.PolyObject Poly
        {
          get
          {
            return this.poly;
          }
        }

        public text2D? Text
        {
            get
            {
                return this.text;
            }
        }
    }
}
