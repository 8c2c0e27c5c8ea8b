/*
 * Checks that an image block in the XNB format loads through a MonoGame ContentManager and
 * ImageBlockContentReader into an ImageBlock. Xnb wraps a body in the XNB header and type-reader
 * table, WriteImage writes one image's name, optional hull, size and planar pixels, and
 * MemoryContent serves those bytes for any asset name, so the reader runs as it does in the game.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using PackedImageContent;
using Xunit;

namespace Platypus.Tests
{
    public class PackedImageContentTests
    {
        // A ContentManager that reads one asset from memory, so the reader runs as the game runs it.
        class MemoryContent : ContentManager, IGraphicsDeviceService
        {
            readonly byte[] xnb;
            /// <summary>
            /// Registers itself as the graphics device service, with a null device, so the content
            /// manager finds that service while loading the block.
            /// </summary>
            public MemoryContent(byte[] xnb) : base(new GameServiceContainer()) { this.xnb = xnb; ((GameServiceContainer)ServiceProvider).AddService(typeof(IGraphicsDeviceService), this); }
            protected override Stream OpenStream(string assetName) { return new MemoryStream(xnb); }
            public GraphicsDevice GraphicsDevice { get { return null; } }
            #pragma warning disable CS0067
            public event EventHandler<EventArgs> DeviceCreated, DeviceDisposing, DeviceReset, DeviceResetting;
        }

        // Writes an XNB (DesktopGL, version 5, uncompressed) whose body is written by 'body' for ImageBlockContentReader.
        internal static byte[] Xnb(Action<BinaryWriter> body)
        {
            var data = new MemoryStream();
            var w = new BinaryWriter(data);
            w.Write((byte)1); // one type reader
            w.Write("PackedImageContent.ImageBlockContentReader, PackedImageContent");
            w.Write(0);
            w.Write((byte)0); // no shared resources
            w.Write((byte)1); // the object uses reader 1
            body(w);
            var file = new MemoryStream();
            var f = new BinaryWriter(file);
            f.Write(new[] { (byte)'X', (byte)'N', (byte)'B', (byte)'d', (byte)5, (byte)0 });
            // The size counts the 10 header bytes as well as the body.
            f.Write((int)(10 + data.Length));
            f.Write(data.ToArray());
            return file.ToArray();
        }

        static void WriteImage(BinaryWriter w, string name, ushort width, ushort height, Point[] hull, byte xSize, Color colour)
        {
            w.Write(name);
            // A flag tells the reader whether hull points follow; each point's X takes xSize bytes
            // (1 or 2) and its Y one byte.
            w.Write(hull != null);
            if (hull != null)
            {
                w.Write(hull.Length);
                w.Write(xSize);
                w.Write((byte)1);
                foreach (Point p in hull)
                {
                    // X 300 doesn't fit a byte, which is why the ship's hull uses xSize 2.
                    if (xSize == 1) w.Write((byte)p.X); else w.Write((ushort)p.X);
                    w.Write((byte)p.Y);
                }
            }
            w.Write(width);
            w.Write(height);
            int n = width * height;
            // Red rises with the pixel index so pixels differ: the ship's pixel 5 has red 10 + 5 =
            // 15.
            for (int i = 0; i < n; i++) w.Write((byte)(colour.R + i));
            for (int i = 0; i < n; i++) w.Write(colour.G);
            for (int i = 0; i < n; i++) w.Write(colour.B);
            for (int i = 0; i < n; i++) w.Write(colour.A);
        }

        [Fact]
        public void ImageBlockReadFromBytesGivesEachImageByNameWithSizePixelsAndHull()
        {
            // The count byte is one less than the number of images (the reader loops 0..N).
            byte[] xnb = Xnb(w =>
            {
                w.Write((byte)1);
                WriteImage(w, "ship", 3, 2, new[] { new Point(300, 0), new Point(2, 1) }, 2, new Color(10, 20, 30, 255));
                WriteImage(w, "dot", 1, 1, null, 1, new Color(1, 2, 3, 4));
            });

            // ToImageBlock turns the loaded content into the block that images are looked up in by
            // name.
            ImageBlock block = new MemoryContent(xnb).Load<ImageBlockContent>("block").ToImageBlock();

            Assert.True(block.Contains("ship"));
            Assert.False(block.Contains("missing"));
            ImageData ship = block.Retrieve("ship");
            Assert.Equal(3, ship.Width);
            Assert.Equal(2, ship.Height);
            Assert.Equal(6, ship.Pixels.Length);
            Assert.Equal(new Color(15, 20, 30, 255), ship.Pixels[5]);
            Assert.Equal(new[] { new Point(300, 0), new Point(2, 1) }, ship.Hull);
            ImageData dot = block.Retrieve("dot");
            Assert.Equal(new Color(1, 2, 3, 4), dot.Pixels[0]);
            Assert.Null(dot.Hull);
        }
    }
}
