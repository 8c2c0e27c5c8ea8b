/*
 * Exercises GarveNo's keyboard, mouse, image, back-buffer, polygon, sound, bank and file, pad-hat
 * and debug-drawing calls against the single game the fixture provides. Drawing checks go through
 * Render, which installs a frame delegate, runs exactly one frame and snapshots the 64-pixel-wide
 * back buffer. Input checks push device states straight into Key.update and Mouse.updateMouse, and
 * a later Render shows that a frame replaces that state. Because every test mutates shared statics
 * (DrawMatrix, line width, key enable, active camera), each one restores what it changed, and the
 * "garveno" collection keeps them from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using GarveNo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PadStandIn;
using Xunit;

namespace Platypus.Tests
{
    // The GarveNo calls that were empty or gave fixed answers (issue 19). Keys and mouse are fed the state the
    // per-frame update would read, as RenderWorld does with the real devices.
    [Collection("garveno")]
    public class GarveNoCallsTests
    {
        /// <summary>
        /// Shared across tests through the fixture; Render overwrites its Frame delegate each time,
        /// so no test may rely on a previous frame's delegate.
        /// </summary>
        readonly GarveNoGame game;

        public GarveNoCallsTests(GarveNoFixture fixture) { game = fixture.Game; }

        /// <summary>
        /// Returns a pixel lookup over a copy of the frame's pixels, indexed y * 64 + x, so (5, 6)
        /// reads element 389; cloning keeps the snapshot unchanged by later frames.
        /// </summary>
        Func<int, int, Color> Render(Action draw)
        {
            // Clearing to black before setting red ink means any untouched pixel reads Color.Black
            // and any shape drawn with the default ink reads Color.Red.
            game.Frame = () => { Graphics.ClsColor(0, 0, 0); Graphics.Cls(); Graphics.SetColor(255, 0, 0); draw(); };
            game.RunOneFrame();
            Color[] px = (Color[])game.Pixels.Clone();
            return (x, y) => px[y * 64 + x];
        }

        [Fact]
        public void KeysAreHitHeldAndReleasedByKeyOrScanCodeFlushedSwitchedOffAndReadEachFrame()
        {
            // Both keys are new in this state, so they count as hit and down; the asserts pair 57
            // with Space and 200 with Up, and below 1 with Escape and 88 with F12.
            Key.update(new KeyboardState(Keys.Space, Keys.Up));
            Assert.True(Key.Hit(Keys.Space) && Key.Hit(57) && Key.Down(Keys.Up) && Key.Down(200));
            Assert.Equal((int)Keys.Space, new BliXNA().WaitKey()); // the first key hit
            // Space stays held, Up is let go and Escape is new, so Space is down but not hit, Up
            // counts as released, and Escape counts as hit.
            Key.update(new KeyboardState(Keys.Space, Keys.Escape));
            Assert.False(Key.Hit(Keys.Space) || Key.Release(Keys.Space) || Key.Down(200));
            Assert.True(Key.Down(57) && Key.Release(Keys.Up) && Key.Release(200) && Key.Hit(1));
            // Flush drops pending hits and releases, but Down still reports keys held in the
            // current state.
            Key.Flush();
            Assert.False(Key.Hit(1) || Key.Release(200));
            Assert.True(Key.Down(Keys.Escape));

            Render(() => { });
            Assert.False(Key.Down(Keys.Space)); // RenderWorld read the (empty) keyboard
            // With no key hit since the frame, WaitKey gives 0.
            Assert.Equal(0, new BliXNA().WaitKey());

            // While disabled, updates are ignored, so F12 is neither down nor hit; enabling again
            // matters because the flag is static and other tests read keys.
            Key.Enable(false);
            Key.update(new KeyboardState(Keys.F12));
            Assert.False(Key.Down(88) || Key.Hit(Keys.F12));
            Key.Enable(true);
        }

        [Fact]
        public void MousePositionWheelSpeedsAndButtonsComeFromTheFrameState()
        {
            GarveNo.Mouse.updateMouse(new MouseState(10, 20, 120, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            // Speeds are the change between the two states: 16 - 10 = 6, 18 - 20 = -2, 360 - 120 =
            // 240; button 1 went from released to pressed, so it is hit and down.
            GarveNo.Mouse.updateMouse(new MouseState(16, 18, 360, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            Assert.Equal(new[] { 16, 18, 360, 6, -2, 240 }, new[] { GarveNo.Mouse.X(), GarveNo.Mouse.Y(), GarveNo.Mouse.Z(), GarveNo.Mouse.XSpeed(), GarveNo.Mouse.YSpeed(), GarveNo.Mouse.ZSpeed() });
            Assert.True(GarveNo.Mouse.Hit(1) && GarveNo.Mouse.Down(1));
            Assert.False(GarveNo.Mouse.Hit(2));
            // With a scale of 2, X(true) and Y(true) map the screen position back to game space:
            // 16 / 2 = 8, 18 / 2 = 9.
            Graphics.DrawMatrix = Matrix.CreateScale(2);
            Assert.Equal(new[] { 8, 9 }, new[] { GarveNo.Mouse.X(true), GarveNo.Mouse.Y(true) });
            Graphics.DrawMatrix = Matrix.Identity;

            // An identical state again means no new hit on button 1 and zero speed.
            GarveNo.Mouse.updateMouse(new MouseState(16, 18, 360, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            Assert.False(GarveNo.Mouse.Hit(1));
            Assert.Equal(0, GarveNo.Mouse.XSpeed());
            Graphics.DrawMatrix = Matrix.CreateScale(2);
            // MoveMouse with true takes game coordinates, so the stored screen position becomes
            // 10, 12 while X(true) gives back 5.
            GarveNo.Mouse.MoveMouse(5, 6, true); // a game position, drawn at twice it on the screen
            Assert.Equal(new[] { 10, 12, 5 }, new[] { GarveNo.Mouse.X(), GarveNo.Mouse.Y(), GarveNo.Mouse.X(true) });
            Graphics.DrawMatrix = Matrix.Identity;
            Render(() => { });
            Assert.False(GarveNo.Mouse.Down(1)); // RenderWorld read the mouse
        }

        [Fact]
        public void MaskedPixelsTurnTransparentInDrawingAndCollisions()
        {
            int sheet = Graphics.LoadImage("garveno_sheet"); // left half red, right half green
            int image = Graphics.CreateImage(4, 2);
            // With the handle at 0, 0 the image's top-left corner sits at the given position,
            // which the collision offsets and the draw at 10, 10 rely on.
            Graphics.HandleImage(image, 0, 0);
            Graphics.CopyRect(0, 0, 4, 2, 0, 0, sheet, image);
            int block = Graphics.CreateImage(2, 2);
            // The blank 2x2 block collides before masking because every pixel of the copied image
            // still counts.
            Assert.True(Graphics.ImagesCollide(image, 0, 0, block, 0, 0));

            // Red becomes the mask colour, so the left two red columns turn transparent.
            Graphics.MaskImage(image, 255, 0, 0);

            // At x = 0 the block covers only the masked columns, so there is no hit; at x = 2 it
            // covers the green ones.
            Assert.False(Graphics.ImagesCollide(image, 0, 0, block, 0, 0));
            Assert.True(Graphics.ImagesCollide(image, 0, 0, block, 2, 0));
            // The masked pixel keeps its colour but its alpha byte reads 0.
            Assert.Equal(0x00ff0000, Graphics.ReadPixelFast(1, 1, image));
            // White ink leaves image colours as they are; at 10, 10, screen x 11 is a masked
            // column showing the black background and x 12 is green.
            var at = Render(() => { Graphics.SetColor(255, 255, 255); Graphics.DrawImage(image, 10, 10); });
            Assert.Equal(Color.Black, at(11, 11));
            Assert.Equal(Color.Lime, at(12, 11));
        }

        [Fact]
        public void PixelsAreWrittenReadAndCopiedOnTheBackBuffer()
        {
            int read = 0;
            var at = Render(() =>
            {
                // The colour has no alpha byte; it lands as Color(255, 128, 0).
                Graphics.WritePixelFast(5, 6, 0xff8000);
                // Copies a 3x3 block from (4, 5) to (20, 30), so the pixel at (5, 6) lands at (21,
                // 31) and the black (4, 5) lands at (20, 30).
                Graphics.CopyRect(4, 5, 3, 3, 20, 30);
                read = Graphics.ReadPixelFast(21, 31);
            });
            Assert.Equal(new Color(255, 128, 0), at(5, 6));
            Assert.Equal(new Color(255, 128, 0), at(21, 31));
            Assert.Equal(Color.Black, at(20, 30));
            // ReadPixelFast returns ARGB with alpha 0xff, so the value is negative as an int.
            Assert.Equal(unchecked((int)0xffff8000), read);
        }

        [Fact]
        public void PolygonsFillAndWideLinesCoverTheirWidth()
        {
            var at = Render(() =>
            {
                // Coordinates are x, y pairs: a filled 10x10 square, then a triangle whose long
                // edge runs where x + y = 30, so (22, 2) is inside and (28, 8), at 36, is outside.
                Graphics.DrawPoly(new float[] { 0, 0, 10, 0, 10, 10, 0, 10 });
                Graphics.DrawPoly(new float[] { 20, 0, 30, 0, 20, 10 });
                // A width of 6 reaches y = 32, two rows below the line; it goes back to 1 because
                // the width is static, and a 1-wide line at y = 40 leaves y = 42 black.
                Graphics.SetLineWidth(6);
                Graphics.Line(0, 30, 30, 30);
                Graphics.SetLineWidth(1);
                Graphics.Line(0, 40, 30, 40);
            });
            Assert.Equal(Color.Red, at(5, 5));
            Assert.Equal(Color.Red, at(22, 2));
            Assert.Equal(Color.Black, at(28, 8));
            Assert.Equal(Color.Red, at(15, 32));
            Assert.Equal(Color.Black, at(15, 42));
        }

        [Fact]
        public void SoundsStopOnEveryChannelAreFreedAndChannelsPan()
        {
            // Loads the XACT global settings, wave bank and sound bank the sound calls play
            // through.
            Sound.Init("Platypus.xgs", "Platypus.xwb", "Platypus.xsb");
            int effect = Sound.Load("sfx/click.wav");
            int fx = Sound.Play(effect), fx2 = Sound.Play(effect);
            // A frame lets sound updates run; ChannelVolume succeeding shows the channel is still
            // known.
            Render(() => { });
            Sound.ChannelVolume(fx, 1); // still playing
            // Stopping by sound handle stops both channels, and after the next frame their handles
            // are gone, so lookups throw KeyNotFoundException.
            Sound.Stop(effect);
            Render(() => { });
            Assert.Throws<KeyNotFoundException>(() => Sound.ChannelVolume(fx, 1));
            Assert.Throws<KeyNotFoundException>(() => Sound.ChannelVolume(fx2, 1));

            int music = Sound.Load("music/title_tune", false, true);
            Sound.Play(music);
            Sound.Stop(music);
            // This music load plays through MediaPlayer, so stopping it leaves MediaPlayer
            // stopped.
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);

            Sound.Channel channel = Sound.CueSound(effect);
            channel.Play();
            Sound.SetChannelPan(channel, 1);
            // The private cue field is read so the XACT variables set by panning can be checked
            // directly.
            var cue = (Cue)typeof(Sound.Channel).GetField("cue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(channel);
            Assert.Equal(90f, cue.GetVariable("OrientationAngle"), 2); // the emitter is at the listener's right
            Sound.SetChannelPan(channel, 0);
            Assert.Equal(180f, cue.GetVariable("OrientationAngle"), 2);
            channel.Stop();

            // Reads the engine's private list of active cues; the cue just played is the last
            // entry.
            var active = (List<Cue>)typeof(AudioEngine).GetField("ActiveCues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Sound.audioEngine);
            new sound("sfx/click", false, false, 1).Play(0.5f, 0, 0);
            Assert.Equal(0.5f, active[active.Count - 1].GetVariable("Volume"));

            // A freed handle can no longer be played.
            Sound.Free(effect);
            Assert.Throws<KeyNotFoundException>(() => Sound.Play(effect));
            for (int i = 0; i < 40; i++) Sound.Free(Sound.Load("sfx/click.wav")); // a freed sound gives back its instances
        }

        [Fact]
        public void BuiltInsWaitFailTellFileTypesKeepBanksPadAndKeepFileHandles()
        {
            var clock = Stopwatch.StartNew();
            // The 29 ms lower bound allows for timer rounding; the 1000 ms upper bound only guards
            // against a hang.
            BliXNA.Delay(30);
            Assert.InRange(clock.ElapsedMilliseconds, 29, 1000);
            Assert.Equal("stop", Assert.Throws<Exception>(() => BliXNA.RuntimeError("stop")).Message);
            Assert.Equal("ab  ", BliXNA.LSet("ab", 4));
            Assert.Equal("  ab", BliXNA.RSet("ab", 4));

            string dir = Path.Combine(Path.GetTempPath(), "garveno_calls");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "bank.bin");
            var bank = new BliXNA.Bank(16);
            // PeekByte at offset 0 giving 4 shows the int is stored lowest byte first; the byte
            // 200 reads back unsigned.
            BliXNA.PokeInt(bank, 0, 0x01020304);
            BliXNA.PokeShort(bank, 4, -2);
            BliXNA.PokeByte(bank, 6, 200);
            BliXNA.PokeLong(bank, 8, long.MinValue + 5);
            Assert.Equal(4, BliXNA.PeekByte(bank, 0));
            using (var stream = File.Create(path)) BliXNA.WriteBank(bank, stream, 0, 16);
            var back = new BliXNA.Bank(16);
            // ReadBank reports how many bytes it read, here all 16 written above.
            using (var stream = File.OpenRead(path)) Assert.Equal(16, BliXNA.ReadBank(back, stream, 0, 16));
            Assert.Equal(0x01020304, BliXNA.PeekInt(back, 0));
            Assert.Equal(-2, BliXNA.PeekShort(back, 4));
            Assert.Equal(200, BliXNA.PeekByte(back, 6));
            Assert.Equal(long.MinValue + 5, BliXNA.PeekLong(back, 8));

            // FileType gives 1 for a file, 2 for a directory and 0 for a missing path.
            Assert.Equal(new[] { 1, 2, 0 }, new[] { BliXNA.FileType(path), BliXNA.FileType(dir), BliXNA.FileType(Path.Combine(dir, "none")) });

            // Two handles on one file; closing the first must leave the second usable, and its
            // first byte is the 4 written at offset 0.
            int first = BliXNA.ReadFile(path), second = BliXNA.ReadFile(path);
            BliXNA.CloseFile(first);
            Assert.Equal(4, BliXNA.ReadByte(second)); // the later handle still names its file
            BliXNA.CloseFile(second);
        }

        [Fact]
        public void HatGivesTheDirectionPadInDegreesClockwiseFromUp()
        {
            // With no pad plugged, and with a plugged pad pressing nothing, Hat gives -1.
            Assert.Equal(-1, Joy.Hat(0));
            VirtualPads.Plug(0);
            try
            {
                Assert.Equal(-1, Joy.Hat(0));
                VirtualPads.Press(0, Buttons.DPadUp);
                // Up with right gives 45, right with down gives 135 and left alone gives 270; Hat
                // takes an int or a PlayerIndex.
                VirtualPads.Press(0, Buttons.DPadRight);
                Assert.Equal(45, Joy.Hat(PlayerIndex.One));
                VirtualPads.Release(0, Buttons.DPadUp);
                VirtualPads.Press(0, Buttons.DPadDown);
                Assert.Equal(135, Joy.Hat(0));
                VirtualPads.Release(0, Buttons.DPadRight);
                VirtualPads.Release(0, Buttons.DPadDown);
                VirtualPads.Press(0, Buttons.DPadLeft);
                Assert.Equal(270, Joy.Hat(0));
            }
            finally
            {
                // Unplugging in finally keeps the virtual pad from leaking into other tests.
                VirtualPads.Unplug(0);
            }
        }

        [Fact]
        public void DebugTextAndLinesDrawOnceOrUntilCleared()
        {
            // Debug.Text needs a font set first.
            BliXNA.SetFont(BliXNA.LoadFont("SpriteFont"));
            int camera = Camera.Create();
            try
            {
                // A frame is rendered first so the camera's matrices are built before projecting.
                Render(() => { });
                _ = BliXNA.activeCamera.ProjectionMatrix; // get2Dprojection reads the camera's matrices as they were last made
                _ = BliXNA.activeCamera.View;
                Vector3 point = new Vector3(0, 0, 10);
                Camera.Project(camera, point);
                // Projecting once decides which side of the camera to put the point on before the
                // real projection.
                if (Camera.ProjectedZ() == 0) point.Z = -10; // the camera looks the other way
                Vector3 p = Camera.Project(camera, point);
                // True when any pixel in the inclusive rectangle is not black.
                Func<Func<int, int, Color>, int, int, int, int, bool> inked = (at, x0, y0, x1, y1) =>
                    Enumerable.Range(x0, x1 - x0 + 1).Any(x => Enumerable.Range(y0, y1 - y0 + 1).Any(y => at(x, y) != Color.Black));

                var drawn = Render(() =>
                {
                    // Text and the line pass false and draw for one frame only; the point passes
                    // true and stays until cleared.
                    GarveNo.Debug.Text(0, 0, "WW", false, Color.White);
                    GarveNo.Debug.Point3D(point, 3, true, Color.Lime);
                    GarveNo.Debug.Line3D(point + new Vector3(-100, 0, 0), point + new Vector3(100, 0, 0), false);
                });
                Assert.True(inked(drawn, 0, 0, 10, 10));
                // One pixel above the projected point lies inside the size-3 point; (2, p.Y) lies
                // on the 200-unit line, drawn white.
                Assert.Equal(Color.Lime, drawn((int)p.X, (int)p.Y - 1));
                Assert.Equal(Color.White, drawn(2, (int)p.Y));

                var next = Render(() => { });
                Assert.False(inked(next, 0, 0, 10, 10) || next(2, (int)p.Y) != Color.Black);
                Assert.Equal(Color.Lime, next((int)p.X, (int)p.Y - 1)); // noClear keeps it
                // clearDebug removes the kept point, so the next frame leaves that pixel black.
                GarveNo.Debug.clearDebug();
                Assert.Equal(Color.Black, Render(() => { })((int)p.X, (int)p.Y - 1));
            }
            finally
            {
                // Clearing the static active camera keeps later frames in other tests from drawing
                // through it.
                BliXNA.activeCamera = null;
            }
        }
    }
}
