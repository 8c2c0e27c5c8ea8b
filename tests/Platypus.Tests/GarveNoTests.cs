/*
 * Drives the GarveNo library through a real MonoGame game and checks what it draws, loads, plays
 * and computes. The fixture writes two XNB content files into the Content folder, builds one
 * GarveNoGame and runs a frame, so LoadContent's Graphics.Create has happened before any test
 * starts. Tests set the game's Frame delegate, call RunOneFrame, and read the back buffer that
 * Draw copies into Pixels after RenderWorld; Render wraps this with a black clear and white
 * colour. The library is used through static members, so every class in the garveno collection
 * shares one game, one content root and one current directory, and tests that change these put
 * them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GarveNo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Platypus.Tests
{
    // A game that hooks the library in the way Platypus does: BliXNA in the constructor, Graphics.Create in LoadContent,
    // RenderWorld at the end of Draw. Each frame's back buffer is read back before it is presented.
    public class GarveNoGame : Game
    {
        public Action Frame = () => { };
        /// <summary>
        /// Sized for the 64x48 back buffer made by Graphics.Create, because GetBackBufferData fills
        /// the whole array; pixel (x, y) sits at y * 64 + x, so (63, 47) is index 3071.
        /// </summary>
        public Color[] Pixels = new Color[64 * 48];

        public GarveNoGame()
        {
            BliXNA gfx = new BliXNA();
            // The library is set up before the game initializes, with 'Content' as its content
            // folder, the one the fixture writes into and the tests restore.
            gfx.InitBliXNA(this, "Content");
        }

        /// <summary>
        /// Runs during the fixture's first RunOneFrame, so the window is 64x48 before any test
        /// draws.
        /// </summary>
        protected override void LoadContent() { Graphics.Create(64, 48); }

        protected override void Draw(GameTime gameTime)
        {
            // Drawing queued by the frame must come before RenderWorld, which draws it into this
            // frame's back buffer.
            Frame();
            Graphics.RenderWorld(gameTime);
            // Overwritten every frame, so a caller that needs a frame's pixels after another frame
            // has run copies them first, as Render does.
            GraphicsDevice.GetBackBufferData(Pixels);
        }
    }

    /// <summary>
    /// Shared by every test class in the garveno collection: xUnit creates it once, before the
    /// first of them runs, and disposes it after the last.
    /// </summary>
    public class GarveNoFixture : IDisposable
    {
        public readonly GarveNoGame Game;

        public GarveNoFixture()
        {
            // Content the tests load: a 4x2 sheet (left half red, right half green) and a packed image block.
            Color r = Color.Red, g = Color.Lime, b = Color.Blue, y = Color.Yellow, t = Color.Transparent;
            WriteXnb("garveno_sheet", "Microsoft.Xna.Framework.Content.Texture2DReader", w =>
            {
                // Texture2D body: surface format 0, width 4, height 2, one mip level, then that
                // level's 32 bytes (8 pixels of 4 bytes), written row by row so each row reads
                // red, red, green, green.
                w.Write(0); w.Write(4); w.Write(2); w.Write(1); w.Write(32);
                foreach (Color c in new[] { r, r, g, g, r, r, g, g }) w.Write(c.PackedValue);
            });
            // Three images in the layout ImageBlockContentReader reads; after LoadPackedImages the
            // tests load them by name.
            WriteXnb("garveno_block", "PackedImageContent.ImageBlockContentReader, PackedImageContent", w =>
            {
                w.Write((byte)2); // one less than the number of images
                Packed(w, "ship", 2, 2, b, b, b, b);
                // The two columns differ: column 0 is blue and column 1 yellow on both rows, so
                // 1-wide frames of it alternate colours.
                Packed(w, "shipsheet", 2, 2, b, y, b, y);
                // Index 10 is row 2, column 2 of the 4x4 image, its only opaque pixel.
                Packed(w, "dot", 4, 4, t, t, t, t, t, t, t, t, t, t, r, t, t, t, t, t);
            });
            Game = new GarveNoGame();
            // Runs Initialize and LoadContent, so the window exists before any test draws.
            Game.RunOneFrame();
        }

        /// <summary>
        /// Writes an uncompressed XNB into the Content folder beside the test binaries; the body is
        /// built in memory first because the header needs the total file size.
        /// </summary>
        static void WriteXnb(string asset, string reader, Action<BinaryWriter> body)
        {
            var data = new MemoryStream();
            var w = new BinaryWriter(data);
            // One type reader, named by 'reader', with version 0; no shared resources; then 1 as
            // the object's reader index, which the body follows.
            w.Write((byte)1); w.Write(reader); w.Write(0); w.Write((byte)0); w.Write((byte)1);
            body(w);
            Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Content"));
            var f = new BinaryWriter(File.Create(Path.Combine(AppContext.BaseDirectory, "Content", asset + ".xnb")));
            f.Write(new[] { (byte)'X', (byte)'N', (byte)'B', (byte)'d', (byte)5, (byte)0 });
            // The size counts the 10 header bytes (the 6 above plus this int), so a 50-byte body
            // gives 60.
            f.Write((int)(10 + data.Length));
            f.Write(data.ToArray());
            f.Close();
        }

        /// <summary>
        /// Writes one image with no hull, then its pixels plane by plane: all red bytes, then all
        /// green, blue and alpha, each in pixel order.
        /// </summary>
        static void Packed(BinaryWriter w, string name, ushort width, ushort height, params Color[] px)
        {
            w.Write(name); w.Write(false); w.Write(width); w.Write(height);
            foreach (Func<Color, byte> plane in new Func<Color, byte>[] { c => c.R, c => c.G, c => c.B, c => c.A })
                foreach (Color c in px) w.Write(plane(c));
        }

        public void Dispose() { Game.Dispose(); }
    }

    // One GarveNo game a process: every test class that draws with it joins this collection.
    [CollectionDefinition("garveno")]
    public class GarveNoCollection : ICollectionFixture<GarveNoFixture> { }

    /// <summary>
    /// Joining the collection keeps these tests from running alongside the other garveno classes,
    /// which drive the same game and static state.
    /// </summary>
    [Collection("garveno")]
    public class GarveNoTests
    {
        readonly GarveNoGame game;

        public GarveNoTests(GarveNoFixture fixture) { game = fixture.Game; }

        // Runs one frame of the game with 'draw' as its drawing; returns the pixel reader of that frame.
        Func<int, int, Color> Render(Action draw)
        {
            // Every frame starts from a black clear with white as the drawing colour, so checks
            // can compare untouched pixels with Color.Black.
            game.Frame = () => { Graphics.ClsColor(0, 0, 0); Graphics.Cls(); Graphics.SetColor(255, 255, 255); draw(); };
            game.RunOneFrame();
            // Copied because the next RunOneFrame overwrites Pixels.
            Color[] px = (Color[])game.Pixels.Clone();
            // Row-major over the 64-wide buffer: (3, 2) reads index 131.
            return (x, y) => px[y * 64 + x];
        }

        [Fact]
        public void CreateOpensTheWindowAtItsSizeAndEachFrameClearsToClsColor()
        {
            Assert.Equal(64, Graphics.Width());
            // The back buffer itself has the size passed to Graphics.Create.
            Assert.Equal(new Point(64, 48), new Point(game.GraphicsDevice.PresentationParameters.BackBufferWidth, game.GraphicsDevice.PresentationParameters.BackBufferHeight));

            game.Frame = () => { Graphics.ClsColor(10, 20, 30); Graphics.Cls(); };
            game.RunOneFrame();

            // The first and last pixels both hold the clear colour, so Cls fills the whole buffer.
            Assert.Equal(new Color(10, 20, 30), game.Pixels[0]);
            Assert.Equal(new Color(10, 20, 30), game.Pixels[64 * 48 - 1]);
        }

        [Fact]
        public void ImagesAreCreatedLoadedFromContentOrBlockCopiedHandledDrawnAndFreed()
        {
            Graphics.LoadPackedImages("garveno_block");
            int made = Graphics.CreateImage(3, 5);
            // Integer halving of 3x5 gives the handle (1, 2), as the asserts check, so drawing at
            // (11, 12) puts the top-left at (10, 10).
            Graphics.MidHandle(made);
            int sheet = Graphics.LoadImage("garveno_sheet.png");
            int copy = Graphics.CopyImage(sheet);
            // With handle (1, 1), the copy drawn at (31, 1) starts at (30, 0), red there, and its
            // green half starts at x 32.
            Graphics.HandleImage(copy, 1, 1);
            // A path with folder and extension; the expected width 2 and blue pixel are those of
            // the packed 'ship' image.
            int ship = Graphics.LoadImage("gfx/ship.png");

            Assert.Equal(new[] { 3, 5, 1, 2 }, new[] { Graphics.ImageWidth(made), Graphics.ImageHeight(made), Graphics.ImageXHandle(made), Graphics.ImageYHandle(made) });
            Assert.Equal(new[] { 4, 2, 2 }, new[] { Graphics.ImageWidth(copy), Graphics.ImageHeight(copy), Graphics.ImageWidth(ship) });

            var at = Render(() =>
            {
                Graphics.DrawImage(made, 11, 12);
                Graphics.DrawImage(sheet, 20, 0);
                Graphics.DrawImage(copy, 31, 1);
                Graphics.DrawImage(ship, 40, 0);
            });

            Assert.Equal(Color.White, at(10, 10));
            // The made image covers x 10 to 12, so x 13 is just past its right edge.
            Assert.Equal(Color.Black, at(13, 10));
            Assert.Equal(Color.Red, at(20, 0));
            // Sheet pixel (3, 1), drawn at (20, 0), lies in the green half.
            Assert.Equal(Color.Lime, at(23, 1));
            Assert.Equal(Color.Red, at(30, 0));
            Assert.Equal(Color.Lime, at(33, 0));
            Assert.Equal(Color.Blue, at(41, 1));

            Graphics.FreeImage(made);
            // A freed handle is handed out again by the next CreateImage.
            Assert.Equal(made, Graphics.CreateImage(1, 1));
        }

        [Fact]
        public void AnimImageFramesLoadTwiceFromContentOrBlockAndDrawTheChosenFrame()
        {
            Graphics.LoadPackedImages("garveno_block");
            // 2x2 frames of the 4x2 sheet, starting at frame 0, two of them: frame 0 is the red
            // half and frame 1 the green half.
            int first = Graphics.LoadAnimImage("garveno_sheet", 2, 2, 0, 2);
            // A second load of the same sheet must still cut frames, which the width check below
            // confirms.
            int again = Graphics.LoadAnimImage("garveno_sheet", 2, 2, 0, 2);
            // 1x2 frames of the packed 'shipsheet': frame 0 is the blue column, frame 1 the yellow
            // one.
            int packed = Graphics.LoadAnimImage("shipsheet", 1, 2, 0, 2);
            // Two blank 3x3 frames.
            int made = Graphics.CreateImage(3, 3, 2);
            int later = Graphics.LoadAnimImage("garveno_sheet", 1, 2, 1, 2); // frames 1 (red) and 2 (green) of four

            Assert.Equal(new[] { 2, 3 }, new[] { Graphics.ImageWidth(again), Graphics.ImageWidth(made) });
            var at = Render(() =>
            {
                Graphics.DrawImage(first, 0, 0, 0);
                Graphics.DrawImage(again, 4, 0, 1);
                Graphics.DrawImage(packed, 8, 0, 1);
                Graphics.DrawImage(made, 12, 0, 1);
                Graphics.DrawImage(later, 16, 0, 1);
            });

            Assert.Equal(Color.Red, at(1, 1));
            Assert.Equal(Color.Lime, at(4, 0));
            // Frame 1 of the packed sheet, drawn at (8, 0), is yellow at x 8 only; x 9 is outside
            // the 1-wide frame.
            Assert.Equal(Color.Yellow, at(8, 1));
            Assert.Equal(Color.Black, at(9, 1));
            // Frame 1 of the made image covers x 12 to 14.
            Assert.Equal(Color.White, at(14, 2));
            Assert.Equal(Color.Black, at(15, 2));
            Assert.Equal(Color.Lime, at(16, 0));
        }

        [Fact]
        public void ImagesCollideOnlyWhereOpaquePixelsMeetWhileOverlapTestsRectangles()
        {
            Graphics.LoadPackedImages("garveno_block");
            int dot = Graphics.LoadImage("dot"); // 4x4, only pixel (2,2) opaque
            int block = Graphics.CreateImage(4, 4);

            // The block at (2, 2) covers 2 to 5 both ways, which includes the dot's opaque pixel
            // at (2, 2).
            Assert.True(Graphics.ImagesCollide(dot, 0, 0, block, 2, 2));
            // At (3, 3) the block misses that pixel although both rectangles share row and column
            // 3, which ImagesOverlap counts below.
            Assert.False(Graphics.ImagesCollide(dot, 0, 0, block, 3, 3));
            Assert.True(Graphics.ImagesCollide(block, 0, 0, dot, -2, -2)); // on the block's first row and column
            Assert.True(Graphics.ImagesOverlap(dot, 0, 0, block, 3, 3));
            // A copy keeps the collision data of its source.
            Assert.True(Graphics.ImagesCollide(Graphics.CopyImage(dot), 0, 0, block, 2, 2));
            Assert.True(Graphics.RectsOverlap(0, 0, 4, 4, 3, 3, 4, 4));
            // Rectangles that only touch at x 4 don't overlap: the first covers 0 to 3.
            Assert.False(Graphics.RectsOverlap(0, 0, 4, 4, 4, 0, 4, 4));
            // Images made while AutoMakeCollision is off get no collision data; it is turned back
            // on at once because the setting is shared.
            Graphics.AutoMakeCollision = false;
            int plain = Graphics.CreateImage(4, 4);
            Graphics.AutoMakeCollision = true;
            Assert.False(Graphics.ImagesCollide(Graphics.CopyImage(plain), 0, 0, block, 0, 0)); // a copy without collision data
            int big = Graphics.CreateImage(640, 640); // over 400000 pixels
            // 640x640 is 409600 pixels; the block at (630, 630) lies wholly inside it and still
            // collides.
            Assert.True(Graphics.ImagesCollide(big, 0, 0, block, 630, 630));
            Graphics.FreeImage(big);

            Graphics.MidHandle(dot); // drawn at 10,10 the dot now spans 8..11
            // The handle moves only the dot: its opaque pixel is now at (10, 10), inside the
            // block's 10 to 13.
            Assert.True(Graphics.ImagesCollide(dot, 10, 10, block, 10, 10));
            // At (11, 11) the block shares row and column 11 with the dot's 8 to 11 span; at (12,
            // 12) it starts past it.
            Assert.True(Graphics.ImagesOverlap(dot, 10, 10, block, 11, 11));
            Assert.False(Graphics.ImagesOverlap(dot, 10, 10, block, 12, 12));
        }

        [Fact]
        public void PrimitivesAndDrawStateDrawWhereAndHowTheyAreAsked()
        {
            int white = Graphics.CreateImage(4, 4);
            var at = Render(() =>
            {
                Graphics.SetColor(255, 0, 0);
                // With no fill argument the rectangle is filled: (4, 4) is red while (8, 4), one
                // past the 8-pixel width, stays black.
                Graphics.Rect(0, 0, 8, 8);
                // An outline only: (14, 14) inside stays black and the top edge lands on row 9 or
                // 10.
                Graphics.Rect(10, 10, 8, 8, false);
                Graphics.Oval(20, 0, 10, 10);
                Graphics.Arc(40, 0, 10, 0, 90, true);
                Graphics.Line(0, 20, 30, 20);
                Graphics.Plot(40, 20);
                // Scale 2 across makes the 4-wide rectangle cover x 0 to 7, so (6, 32) is red.
                Graphics.SetScale(2, 1);
                Graphics.Rect(0, 30, 4, 4);
                Graphics.SetScale(1, 1);
                Graphics.Plot(60, 20);
                // Turned 90 degrees about its top-left (50, 30), the 8x4 rectangle covers about x
                // 46 to 50 and y 30 to 38: (48, 36) turns red while (54, 31), inside the unturned
                // shape, stays black.
                Graphics.SetRotation(90);
                Graphics.Rect(50, 30, 8, 4);
                Graphics.SetRotation(0);
                Graphics.Rect(0, 40, 8, 8);
                Graphics.SetColor(0, 255, 0);
                // The white image tinted green adds to the red rectangle under it, so (2, 42)
                // reads yellow.
                Graphics.SetBlend(Graphics.BlendModes.Additive);
                Graphics.DrawImage(white, 0, 40);
                Graphics.SetBlend(Graphics.BlendModes.Alpha);
                Graphics.SetColor(0, 0, 255);
                // Blue at half alpha over black leaves a blue channel near 127, checked within 120
                // to 135.
                Graphics.SetAlpha(0.5f);
                Graphics.DrawImage(white, 10, 40);
                Graphics.SetColor(255, 255, 255);
                // Clipping to x 20 to 23 with the origin moved 2 right: the image drawn at 20
                // covers 22 to 25, but only 22 and 23 show, leaving 20 and 24 black.
                Graphics.Viewport(20, 40, 4, 8);
                Graphics.SetOrigin(2, 0);
                Graphics.DrawImage(white, 20, 40);
                Graphics.SetOrigin(0, 0);
                Graphics.Viewport(0, 0, 64, 48);
            });
            // True when any pixel of the inclusive box is red; used where an edge may round onto
            // either of two rows or columns.
            Func<int, int, int, int, bool> redIn = (x0, y0, x1, y1) =>
                Enumerable.Range(x0, x1 - x0 + 1).Any(x => Enumerable.Range(y0, y1 - y0 + 1).Any(y => at(x, y) == Color.Red));

            Assert.Equal(Color.Red, at(4, 4));
            Assert.Equal(Color.Black, at(8, 4));
            Assert.Equal(Color.Black, at(14, 14));
            Assert.True(redIn(14, 9, 14, 10));
            Assert.Equal(Color.Red, at(25, 5));
            Assert.Equal(Color.Red, at(49, 2));
            Assert.Equal(Color.Black, at(41, 2));
            Assert.True(redIn(15, 19, 15, 20));
            Assert.True(redIn(39, 19, 40, 20));
            Assert.True(redIn(59, 19, 60, 20));
            Assert.Equal(Color.Red, at(6, 32));
            Assert.Equal(Color.Red, at(48, 36));
            Assert.Equal(Color.Black, at(54, 31));
            Assert.Equal(Color.Yellow, at(2, 42));
            Assert.InRange(at(12, 42).B, 120, 135);
            Assert.Equal(Color.White, at(22, 41));
            Assert.Equal(Color.Black, at(20, 41));
            Assert.Equal(Color.Black, at(24, 41));
        }

        [Fact]
        public void TextIsDrawnWithTheSetSpriteFontAndMeasured()
        {
            // Loads the SpriteFont asset from Content and makes it the font for Text, DrawText and
            // the measuring calls.
            BliXNA.SetFont(BliXNA.LoadFont("SpriteFont"));
            Assert.True(BliXNA.StringWidth("WW") > BliXNA.StringWidth("W"));
            int w = BliXNA.StringWidth("WW"), h = BliXNA.FontHeight();
            string said = "WW";

            var at = Render(() => { Graphics.Text(0, 0, "WW"); Graphics.DrawText(ref said, 32, 0); });

            // True when the string's box, starting at x0, has any non-black pixel; the box is
            // clamped to 32 wide and 48 high so the first string's box stays left of the second.
            Func<int, bool> inked = x0 => Enumerable.Range(x0, Math.Min(w, 32)).Any(x => Enumerable.Range(0, Math.Min(h, 48)).Any(y => at(x, y) != Color.Black));
            Assert.True(inked(0));
            Assert.True(inked(32));
        }

        [Fact]
        public void PrimitivesKeepTheirBlendAndOrderWithTextAndArcsAndOvalsFollowTheirAnglesAndTheDrawMatrix()
        {
            BliXNA.SetFont(BliXNA.LoadFont("SpriteFont"));
            var at = Render(() =>
            {
                Graphics.SetColor(255, 0, 0);
                Graphics.Rect(0, 0, 4, 4);
                Graphics.SetBlend(Graphics.BlendModes.Additive);
                Graphics.SetColor(0, 255, 0);
                // Red, then additive green in the same square, gives yellow only if each rectangle
                // keeps the blend set when it was queued.
                Graphics.Rect(0, 0, 4, 4);
                Graphics.SetBlend(Graphics.BlendModes.Alpha);
                Graphics.SetColor(255, 0, 0);
                Graphics.Rect(0, 8, 24, 16);
                Graphics.SetColor(255, 255, 255);
                // Text queued after the red box must land on top of it, so some pixel of the box
                // is no longer red.
                Graphics.Text(0, 8, "WW"); // over the box drawn before it
                Graphics.SetColor(255, 0, 0);
                Graphics.Arc(50, 12, 10, 90, 270, true, true, 32); // the lower half only
                // A downward shift of 24: the oval at (24, 0), size 8, shows at (28, 28) rather
                // than (28, 4), and the second arc's lower half at (50, 41), 24 below (50, 17).
                Graphics.DrawMatrix = Matrix.CreateTranslation(0, 24, 0);
                Graphics.Oval(24, 0, 8, 8);
                Graphics.Arc(50, 12, 10, 90, 270, true, true, 32);
                Graphics.DrawMatrix = Matrix.Identity;
            });

            Assert.Equal(Color.Yellow, at(1, 1));
            Assert.Contains(Enumerable.Range(0, 24 * 16), i => at(i % 24, 8 + i / 24) != Color.Red);
            Assert.Equal(new[] { Color.Red, Color.Black, Color.Black }, new[] { at(50, 17), at(54, 8), at(46, 8) });
            Assert.Equal(new[] { Color.Red, Color.Black, Color.Red }, new[] { at(28, 28), at(28, 4), at(50, 41) });
        }

        [Fact]
        public void MusicAndXactEffectsPlayOnChannels()
        {
            // Loaded this way it plays through MediaPlayer, whose volume, repeat flag and state
            // the asserts read.
            int music = Sound.Load("music/title_tune", false, true);
            Sound.Loop(music);
            int channel = Sound.Play(music);
            Sound.ChannelVolume(channel, 0.5f);
            Assert.Equal(0.5f, MediaPlayer.Volume);
            Assert.True(MediaPlayer.IsRepeating);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Sound.PauseChannel(channel);
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            Sound.StopChannel(channel);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);

            // Copies the game's XACT banks under other names into another folder, to check that
            // Init finds them through the content root.
            Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "garveno_sounds"));
            foreach (string bank in new[] { ".xgs", ".xwb", ".xsb" })
                File.Copy(Path.Combine(AppContext.BaseDirectory, "Content", "Platypus" + bank), Path.Combine(AppContext.BaseDirectory, "garveno_sounds", "garveno" + bank), true);
            BliXNA.gmContent.RootDirectory = "garveno_sounds"; // as InitBliXNA with another content folder
            // The root is put back in finally so a failing Init still leaves 'Content' for the
            // later tests.
            try { Sound.Init("garveno.xgs", "garveno.xwb", "garveno.xsb"); }
            finally { BliXNA.gmContent.RootDirectory = "Content"; }

            // Initialises again with the game's own banks for the effect below.
            Sound.Init("Platypus.xgs", "Platypus.xwb", "Platypus.xsb");
            int effect = Sound.Load("sfx/click.wav");
            int fx = Sound.Play(effect);
            Sound.ChannelVolume(fx, 0.5f); // reach the cue's Volume and Pitch variables
            Sound.ChannelPitch(fx, 44000);
            Sound.StopChannel(fx);
            // RenderWorld runs in this frame and frees the stopped channel.
            Render(() => { });
            Assert.Throws<KeyNotFoundException>(() => Sound.ChannelVolume(fx, 1)); // a finished channel is freed by RenderWorld
        }

        [Fact]
        public void PadWithoutControllerReadsNothingAndRumbleStyleInterpolatesKeys()
        {
            Render(() => { });
            Assert.Equal(0, Joy.Type());
            Assert.False(Joy.Down(1));
            Assert.False(Joy.Down(Buttons.A, 0));
            Assert.False(Joy.Hit(Buttons.Start));

            var style = new Joy.RumbleStyle();
            // Left-motor keys are 0 at 0 ms, 1 at 100 ms and 0.5 at 300 ms; GetValue interpolates
            // linearly between them.
            style.AddKey(Joy.RumbleMotor.Left, 0, TimeSpan.Zero);
            style.AddKey(Joy.RumbleMotor.Left, 1, TimeSpan.FromMilliseconds(100));
            style.AddKey(Joy.RumbleMotor.Left, 0.5f, TimeSpan.FromMilliseconds(300));
            bool active;
            // 25 ms is a quarter of the way from 0 to 1.
            Assert.Equal(0.25f, style.GetValue(Joy.RumbleMotor.Left, TimeSpan.FromMilliseconds(25), out active), 3);
            Assert.True(active);
            // 200 ms is halfway from 1 at 100 ms to 0.5 at 300 ms, giving 0.75.
            Assert.Equal(0.75f, style.GetValue(Joy.RumbleMotor.Left, TimeSpan.FromMilliseconds(200), out active), 3);
            // Past the last key the value is 0 and the style reports inactive.
            Assert.Equal(0f, style.GetValue(Joy.RumbleMotor.Left, TimeSpan.FromMilliseconds(400), out active));
            Assert.False(active);
            // A motor with no keys gives 0 and inactive.
            Assert.Equal(0f, style.GetValue(Joy.RumbleMotor.Right, TimeSpan.FromMilliseconds(50), out active));
            Assert.False(active);
        }

        [Fact]
        public void BlitzBuiltInsRepeatRandomsWorkInDegreesAndCutStrings()
        {
            // The same seed repeats the same values across Rnd and both Rand overloads.
            BliXNA.SeedRnd(7);
            float[] first = { BliXNA.Rnd(10), BliXNA.Rand(6), BliXNA.Rand(-3, 3) };
            BliXNA.SeedRnd(7);
            Assert.Equal(first, new float[] { BliXNA.Rnd(10), BliXNA.Rand(6), BliXNA.Rand(-3, 3) });
            // Rand(lo, hi) stays within lo to hi inclusive, negative bounds too.
            Assert.All(Enumerable.Range(0, 200).Select(i => BliXNA.Rand(2, 4)), v => Assert.InRange(v, 2, 4));
            Assert.All(Enumerable.Range(0, 200).Select(i => BliXNA.Rand(-9, -6)), v => Assert.InRange(v, -9, -6));

            Assert.Equal(1f, BliXNA.Sin(90), 5);
            Assert.Equal(-1f, BliXNA.Cos(180), 5);
            Assert.Equal(45f, BliXNA.ATan(1), 4);
            // ATan2 takes y then x: (1, 0) points along the y axis, 90 degrees.
            Assert.Equal(90f, BliXNA.ATan2(1, 0), 4);

            Assert.Equal("He", BliXNA.Left("Hello", 2));
            Assert.Equal("llo", BliXNA.Right("Hello", 3));
            // Positions are one-based: Mid from 2 for 3 characters gives 'ell', and Instr finds
            // the first 'l' at 3.
            Assert.Equal("ell", BliXNA.Mid("Hello", 2, 3));
            Assert.Equal(3, BliXNA.Instr("Hello", "l"));
            Assert.Equal(65, BliXNA.Asc("A"));
            Assert.Equal("ababab", BliXNA.String("ab", 3));

            Assert.Equal(11, BliXNA.GetEnumValues(typeof(BliXNA.entityClasses)).Length);

            int ms = BliXNA.MilliSecs();
            Thread.Sleep(30);
            // MilliSecs counts real milliseconds; the upper bound allows for a slow scheduler.
            Assert.InRange(BliXNA.MilliSecs() - ms, 30, 1000);
        }

        [Fact]
        public void FilesWrittenReadBackTheSameValuesAndDirsChange()
        {
            string dir = Path.Combine(Path.GetTempPath(), "garveno_files");
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                // ChangeDir takes absolute and relative paths, including a backslashed parent, and
                // returns false for a missing folder.
                Assert.True(BliXNA.ChangeDir(dir));
                Assert.True(BliXNA.ChangeDir("sub"));
                Assert.Equal(Path.Combine(dir, "sub"), BliXNA.CurrentDir());
                Assert.True(BliXNA.ChangeDir(@"..\"));
                // CurrentDir may end in '/', which is trimmed before comparing.
                Assert.Equal(dir, BliXNA.CurrentDir().TrimEnd('/'));
                Assert.True(BliXNA.ChangeDir(@"..\"));
                Assert.Equal(Path.GetDirectoryName(dir), BliXNA.CurrentDir().TrimEnd('/'));
                Assert.True(BliXNA.ChangeDir("garveno_files"));
                Assert.False(BliXNA.ChangeDir("missing"));

                int f = BliXNA.WriteFile("data.bin");
                // Values come back in the order written, each at its own width; 0x01020304 and -2
                // check byte order and sign.
                BliXNA.WriteInt(f, 0x01020304);
                BliXNA.WriteShort(f, -2);
                BliXNA.WriteString(f, "Platypus");
                BliXNA.WriteFloat(f, 1.5f);
                BliXNA.WriteByte(f, 200);
                BliXNA.CloseFile(f);

                f = BliXNA.ReadFile("data.bin");
                Assert.Equal(0x01020304, BliXNA.ReadInt(f));
                Assert.Equal(-2, BliXNA.ReadShort(f));
                Assert.Equal("Platypus", BliXNA.ReadString(f));
                Assert.Equal(1.5f, BliXNA.ReadFloat(f));
                Assert.Equal(200, BliXNA.ReadByte(f));
                BliXNA.CloseFile(f);
                // A missing file gives handle 0.
                Assert.Equal(0, BliXNA.ReadFile("missing.bin"));

                BliXNA.gmContent.RootDirectory = dir; // as InitBliXNA with another content folder
                Assert.Equal(dir, BliXNA.CurrentContentDir());
                // ChangeContentDir moves relative to the content root set above.
                Assert.True(BliXNA.ChangeContentDir("sub"));
                Assert.Equal(Path.Combine(dir, "sub"), BliXNA.CurrentContentDir());
                File.WriteAllText(Path.Combine(dir, "sub", "data.txt"), "in content");
                // The second argument reads relative to the current content folder, here dir/sub.
                f = BliXNA.ReadFile("data.txt", true);
                Assert.Equal("in content", BliXNA.ReadLine(f));
                BliXNA.CloseFile(f);
            }
            finally
            {
                // The current directory, the content root and gsContentPathExtension are
                // process-wide, so they are put back for the other tests of the collection.
                Directory.SetCurrentDirectory(cwd);
                BliXNA.gmContent.RootDirectory = "Content";
                BliXNA.gsContentPathExtension = "";
            }
        }

        class Enemy : CustomObject
        {
            public Enemy(CustomType list, bool deferred) : base(list, deferred) { }
        }

        [Fact]
        public void TypeListsAddDeferDeleteAndWalk()
        {
            var enemies = new CustomType();
            // a and b join the list at once; late waits until Update.
            var a = new Enemy(enemies, false);
            var b = new Enemy(enemies, false);
            var late = new Enemy(enemies, true);

            Assert.Equal(new object[] { a, b }, enemies.list);
            Assert.Same(a, enemies.First());
            Assert.Same(b, a.After());
            Assert.Null(b.After());

            foreach (Enemy e in enemies.list)
                if (e == a) e.Delete(true);
            enemies.Update();

            Assert.Equal(new object[] { b, late }, enemies.list);
            Assert.Same(b, late.Before());
            Assert.Same(late, enemies.Last());

            var gone = new Enemy(enemies, true);
            gone.Delete(true); // deleted before it was added, as is the one below
            new Enemy(enemies, true).Delete();
            // Deleting b twice removes it once: late is left alone after Update.
            b.Delete(true);
            b.Delete(true);
            enemies.Update();
            Assert.Equal(new object[] { late }, enemies.list);

            late.Delete(true);
            new Enemy(enemies, true);
            // After Update neither late nor the enemy still waiting to be added remains.
            enemies.DeleteEach();
            enemies.Update();
            Assert.Empty(enemies.list);
        }
    }
}
