/*
 * Wraps one or more same-sized textures as the frames of a sprite, with a drawing handle and
 * optional per-frame collision data. Each constructor fills lmTexture first, then sets the handle
 * from the first texture, then builds maFrames, because both later steps read the textures.
 * Animated images are cut from a texture page by splitTexturePage into one packed pixel array and
 * uploaded frame by frame in createAnimated. They then get collision frames that map hull points
 * from page coordinates to frame coordinates. Single-frame images read their pixels through a
 * static int buffer shared by all instances.
 */
namespace GarveNo
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;

    public class Image
    {
        /// <summary>
        /// Starting size of the shared pixel buffer, in ints; createSingleFrame replaces the buffer
        /// with a larger one when a texture holds more pixels.
        /// </summary>
        private const int bitsBufferSize = 0x61a80;
        /// <summary>
        /// One texture per frame, in frame order; index 0 supplies Width, Height and the centred
        /// handle.
        /// </summary>
        public List<Texture2D> lmTexture = new List<Texture2D>();
        public int index;
        private int handleX;
        private int handleY;
        private Vector2 mvHandle;
        /// <summary>
        /// One collision entry per frame, parallel to lmTexture, or null when no hull was given and
        /// automatic collision was off or the texture format was not Color.
        /// </summary>
        public frameCollision[] maFrames;
        private bool animated;
        private int frameCount;
        /// <summary>
        /// Frames per row in the source page; createMultipleFrames passes it on so a page-space
        /// hull can be split by frame.
        /// </summary>
        public int frameCountX;
        private int frameCountY;
        internal string name;
        public bool Collidable;
        /// <summary>
        /// Static, so every Image shares it; pixels read for single-frame collision land here and
        /// are turned into a mask by the frameCollision constructor before the next image reuses
        /// the buffer.
        /// </summary>
        private static int[] bitsBuffer = new int[bitsBufferSize];

        public Image(int width, int height, bool handleCentred, int frames)
        {
            // Fewer than one frame is treated as one, so this constructor always creates at least
            // one texture.
            if (frames < 1)
                frames = 1;

            // The same white pixel array is uploaded to every frame texture.
            Color[] data = new Color[width * height];
            for (int i = 0; i < (width * height); i++)
                data[i] = Color.White;

            for (int i = 0; i < frames; i++)
            {
                this.lmTexture.Add(new Texture2D(Graphics.gmGraphics.GraphicsDevice, width, height));
                this.lmTexture[i].SetData(data);
            }

            this.CentreHandle(handleCentred);
            // Multi-frame blanks go through createMultipleFrames with no hull, so each frame gets
            // collision data only if the Color-format and AutoMakeCollision checks pass.
            if (frames > 1)
                this.createMultipleFrames(0, frames, null, new Point(this.lmTexture[0].Width, this.lmTexture[0].Height));
            else
            {
                Point[] hull = null;
                this.createSingleFrame(ref hull);
            }

            this.name = "";
            return;
        }

        public Image(Texture2D texture, bool handleCentred)
        {
            Point[] hull = null;
            this.lmTexture.Add(texture);
            this.CentreHandle(handleCentred);
            this.createSingleFrame(ref hull);
            this.name = "Image from Texture";
            return;
        }

        public Image(int width, int height, Color[] pixels, Point[] hull, bool handleCentred)
        {
            this.lmTexture.Add(new Texture2D(Graphics.gmGraphics.GraphicsDevice, width, height));
            // pixels must hold at least width * height entries; the hull is used as given, in
            // texture coordinates.
            this.lmTexture[0].SetData(pixels, 0, width * height);
            this.CentreHandle(handleCentred);
            this.createSingleFrame(ref hull);
        }

        public Image(int width, int height, Color[] pixels, Point[] hull, bool handleCentred, int frameWidth, int frameHeight, int first, int count)
        {
            // The whole page is uploaded so that splitTexturePage can read frame rectangles from
            // it; it is disposed once the frames are packed into framePixels.
            Texture2D texturePage = new Texture2D(Graphics.gmGraphics.GraphicsDevice, width, height);
            texturePage.SetData(pixels);
            Color[] framePixels = this.splitTexturePage(texturePage, frameWidth, frameHeight, first, count);
            texturePage.Dispose();
            this.createAnimated(ref framePixels, frameWidth, frameHeight, first, count, handleCentred, hull, new Point(width, height));
        }

        public Image(string fileName, bool handleCentred)
        {
            Point[] hull = null;
            this.lmTexture.Add(BliXNA.gmContent.Load<Texture2D>(fileName));
            this.CentreHandle(handleCentred);
            this.createSingleFrame(ref hull);
            this.name = fileName;
        }

        public Image(string fileName, bool handleCentred, int width, int height, int first, int count)
        {
            Texture2D texturePage = BliXNA.gmContent.Load<Texture2D>(fileName);
            // The page is read back as Color values, so other formats are rejected before any
            // frame is cut.
            if (texturePage.Format != SurfaceFormat.Color)
                throw new Exception("Animated texture must be of SurfaceFormat.Color");
            Color[] framePixels = this.splitTexturePage(texturePage, width, height, first, count);
            this.createAnimated(ref framePixels, width, height, first, count, handleCentred, null, new Point(texturePage.Width, texturePage.Height));
            this.name = fileName;
        }

        /// <summary>
        /// Copies frames first to first + count - 1, numbered left to right and then top to bottom,
        /// into one array with frame i at offset i * width * height. Example: a 256-wide page with
        /// 64-pixel frames has 4 frames per row, so frame 5 is read from (64, 64). The array is
        /// sized to the whole page, which is enough when all requested frames lie on the page.
        /// </summary>
        private Color[] splitTexturePage(Texture2D texturePage, int width, int height, int first, int count)
        {
            int frameSize = width * height;
            Rectangle frameRectangle = new Rectangle(0, 0, width, height);
            Color[] data = new Color[texturePage.Width * texturePage.Height];
            int framesPerRow = texturePage.Width / width;
            for (int i = 0; i < count; i++)
            {
                frameRectangle.X = ((first + i) % framesPerRow) * frameRectangle.Width;
                frameRectangle.Y = ((first + i) / framesPerRow) * frameRectangle.Height;
                texturePage.GetData(0, frameRectangle, data, i * frameSize, frameSize);
            }
            return data;
        }

        /// <summary>
        /// Expects lmTexture to be empty, because frame i's data goes into lmTexture[i].
        /// frameCountX and frameCountY are set from the page size before createMultipleFrames runs,
        /// because that method uses frameCountX to split a page-space hull by frame.
        /// </summary>
        private void createAnimated(ref Color[] pixels, int width, int height, int first, int count, bool handleCentred, Point[] hull, Point originalSize)
        {
            int frameSize = width * height;
            for (int i = 0; i < count; i++)
            {
                this.lmTexture.Add(new Texture2D(Graphics.gmGraphics.GraphicsDevice, width, height));
                this.lmTexture[i].SetData(pixels, i * frameSize, frameSize);
            }
            this.animated = true;
            this.frameCount = count;
            this.frameCountX = originalSize.X / width;
            this.frameCountY = originalSize.Y / height;
            this.CentreHandle(handleCentred);
            this.createMultipleFrames(first, count, hull, originalSize);
        }

        /// <summary>
        /// Creates new textures holding the same pixels as each frame of pImage, and assumes every
        /// frame has the first frame's size. The collision frames are new frameCollision objects,
        /// but the frameCollision copy constructor makes them share hull lists and mask arrays with
        /// the source.
        /// </summary>
        public Image(Image pImage)
        {
            int width = pImage.lmTexture[0].Width;
            int height = pImage.lmTexture[0].Height;
            uint[] data = new uint[width * height];
            for (int i = 0; i < pImage.lmTexture.Count; i++)
            {
                pImage.lmTexture[i].GetData(data);
                this.lmTexture.Add(new Texture2D(Graphics.gmGraphics.GraphicsDevice, width, height));
                this.lmTexture[i].SetData(data);
            }
            this.handleX = pImage.handleX;
            this.handleY = pImage.handleY;
            this.Collidable = pImage.Collidable;
            this.maFrames = pImage.maFrames == null ? null : new frameCollision[pImage.maFrames.Length];
            int frameIndex = 0;
            // The empty fallback lets the loop run when the source has no collision data, which
            // leaves maFrames null.
            foreach (frameCollision frame in pImage.maFrames ?? new frameCollision[0])
            {
                this.maFrames[frameIndex] = new frameCollision(frame);
                frameIndex++;
            }
            this.animated = pImage.animated;
            this.frameCount = pImage.frameCount;
            this.name = pImage.name + "_copy";
        }

        /// <summary>
        /// A supplied hull always yields collision data. Without one, a mask and a traced outline
        /// are made only for Color textures, and only when Graphics.AutoMakeCollision is set.
        /// Passing frame 0 with one frame per row makes the hull filter cover the whole texture at
        /// the origin, so hull points keep their coordinates.
        /// </summary>
        private void createSingleFrame(ref Point[] hull)
        {
            // Grows the shared buffer when a texture needs more room; nothing here shrinks it
            // afterwards.
            if (this.lmTexture[0].Width * this.lmTexture[0].Height > bitsBuffer.Length)
                bitsBuffer = new int[this.lmTexture[0].Width * this.lmTexture[0].Height];
            if (hull != null)
            {
                int length = this.lmTexture[0].Width * this.lmTexture[0].Height;
                this.lmTexture[0].GetData(bitsBuffer, 0, length);
                this.maFrames = new frameCollision[1];
                this.maFrames[0] = new frameCollision(0, ref bitsBuffer, this.lmTexture[0].Width, this.lmTexture[0].Height, ref hull, 1, new Point(this.lmTexture[0].Width, this.lmTexture[0].Height));
                this.Collidable = true;
            }
            else if ((this.lmTexture[0].Format == SurfaceFormat.Color) && Graphics.AutoMakeCollision)
            {
                int length = this.lmTexture[0].Width * this.lmTexture[0].Height;
                this.lmTexture[0].GetData(bitsBuffer, 0, length);
                this.maFrames = new frameCollision[1];
                Point[] noHull = null;
                this.maFrames[0] = new frameCollision(0, ref bitsBuffer, this.lmTexture[0].Width, this.lmTexture[0].Height, ref noHull, 1, new Point(this.lmTexture[0].Width, this.lmTexture[0].Height));
                this.Collidable = true;
            }
        }
        /// <summary>
        /// With a hull, texture i is built as page frame first + i, so only hull points inside that
        /// frame's cell are kept, shifted into frame coordinates. Each frame reads its pixels into
        /// a fresh array rather than the shared buffer.
        /// </summary>
        private void createMultipleFrames(int first, int frameCount, Point[] hull, Point originalSize)
        {
            Point[] noHull;
            if (hull != null)
            {
                this.maFrames = new frameCollision[frameCount];
                for (int i = 0; i < frameCount; i++)
                {
                    int[] bits = new int[this.lmTexture[i].Width * this.lmTexture[i].Height];
                    this.lmTexture[i].GetData(bits);
                    this.maFrames[i] = new frameCollision(first + i, ref bits, this.lmTexture[i].Width, this.lmTexture[i].Height, ref hull, this.frameCountX, originalSize);
                    this.Collidable = true;
                }
            }
            else if ((this.lmTexture[0].Format == SurfaceFormat.Color) && Graphics.AutoMakeCollision)
            {
                this.maFrames = new frameCollision[frameCount];
                for (int j = 0; j < frameCount; j++)
                {
                    int[] bits = new int[this.lmTexture[j].Width * this.lmTexture[j].Height];
                    this.lmTexture[j].GetData(bits);
                    noHull = null;
                    // The frame number passed here matters only for hull splitting, which is
                    // skipped because noHull is null.
                    this.maFrames[j] = new frameCollision(j, ref bits, this.lmTexture[j].Width, this.lmTexture[j].Height, ref noHull, this.frameCountX, originalSize);
                    this.Collidable = true;
                }
            }
        }

        public int Width
        {
            get
            {
                return this.lmTexture[0].Width;
            }
        }

        public int Height
        {
            get
            {
                return this.lmTexture[0].Height;
            }
        }

        public int HandleX
        {
            get
            {
                return this.handleX;
            }
            set
            {
                this.handleX = value;
            }
        }

        public int HandleY
        {
            get
            {
                return this.handleY;
            }
            set
            {
                this.handleY = value;
            }
        }

        /// <summary>
        /// Copies the integer handle into a cached vector on each read, so changes made through
        /// HandleX or HandleY are reflected.
        /// </summary>
        public Vector2 HandleAsVector
        {
            get
            {
                this.mvHandle.X = this.handleX;
                this.mvHandle.Y = this.handleY;
                return this.mvHandle;
            }
        }

        public bool Animated
        {
            get
            {
                return this.animated;
            }
        }

        public void CentreHandle(bool enable)
        {
            if (enable)
            {
                // Integer halving rounds down, so a 33 by 20 texture gets the handle (16, 10).
                this.handleX = (int)(this.lmTexture[0].Width / 2d);
                this.handleY = (int)(this.lmTexture[0].Height / 2d);
            }
            else
            {
                this.handleX = 0;
                this.handleY = 0;
            }
        }

        // Pixels of the mask colour become transparent, in the textures and their collision data.
        public void Mask(Color mask)
        {
            // Only the low 24 bits are compared, so the mask colour's alpha is ignored. A matching
            // pixel with non-zero alpha is replaced by the key itself, which keeps its colour bits
            // but has alpha 0.
            uint key = mask.PackedValue & 0xffffff;
            for (int i = 0; i < this.lmTexture.Count; i++)
            {
                // Every frame is assumed to have the first frame's size.
                int[] bits = new int[this.Width * this.Height];
                this.lmTexture[i].GetData(bits);
                bool masked = false;
                for (int j = 0; j < bits.Length; j++)
                {
                    if (((uint)bits[j] & 0xffffff) == key && ((uint)bits[j] >> 24) != 0)
                    {
                        bits[j] = (int)key;
                        masked = true;
                    }
                }
                // Frames with no matching pixel keep their texture and collision data untouched.
                if (!masked)
                    continue;
                this.lmTexture[i].SetData(bits);
                Point[] hull = null;
                // The collision frame is rebuilt from the masked pixels with automatic hull
                // tracing, which replaces any hull given at construction. The values frameCountX 1
                // and Point.Zero are not read on that path.
                if (this.maFrames != null)
                    this.maFrames[i] = new frameCollision(i, ref bits, this.Width, this.Height, ref hull, 1, Point.Zero);
            }
        }

        public void Dispose()
        {
            for (int i = 0; i < this.lmTexture.Count; i++)
                this.lmTexture[i].Dispose();
        }
    }
}
