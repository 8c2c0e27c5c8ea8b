/*
 * Drives the title loop through the shared fixture with virtual pad 0. Each test is set up the
 * same way: the constructor closes the settings and quit menus, calls initIntro and runs two
 * frames, and Dispose unplugs the pad. Tests move around the menu with Tap, then read game fields
 * (menuItem, roll_state, volumes, offsets) by name. Pixel checks what was drawn by reading the
 * back buffer. Tests that change shared settings (trial mode, screen offsets) restore them in
 * finally.
 */
using System;
using GarveNo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PadStandIn;
using Xunit;

namespace Platypus.Tests
{
    // The title loop as a player meets it, driven with pad one: title, attract roller, main menu, options, exit.
    [Collection("game")]
    public class TitleTests : IDisposable
    {
        readonly GameFixture game;

        /// <summary>
        /// Rebuilding the title for every test keeps one test's menu position or open submenu from
        /// leaking into the next.
        /// </summary>
        public TitleTests(GameFixture fixture)
        {
            game = fixture;
            VirtualPads.Plug(0);
            game.Set("mbSettingsMenu", false);
            game.Set("mbQuitMenu", false);
            game.Call("initIntro", false);
            game.Frames(2);
        }

        public void Dispose() { VirtualPads.Unplug(0); }

        /// <summary>
        /// Each repeat is a separate tap on pad 0, so times 5 means five menu steps, not one long
        /// press.
        /// </summary>
        void Tap(Buttons button, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                game.Tap(0, button);
            }
        }

        int Item { get { return game.Get<int>("menuItem"); } }
        int Count(string list) { return ((CustomType)game.Get(list)).list.Count; }

        /// <summary>
        /// The back buffer is 1280x720, and a game point is mapped as x*1.33+70 and y*1.4+25,
        /// truncated. For example, Pixel(427, 110) reads column (int)637.91 = 637 and row 179.
        /// </summary>
        Color Pixel(int x, int y) // a point of the 854x480 picture on the back buffer, as setScreenRes maps it
        {
            var pixels = new Color[1280 * 720];
            game.Game.GraphicsDevice.GetBackBufferData(pixels);
            return pixels[(int)(y * 1.4f + 25) * 1280 + (int)(x * 1.33f + 70)];
        }

        [Fact]
        public void TitleShowsLogoSceneryMenuAndScroller()
        {
            game.Frames(60); // msScroller starts with three spaces: a letter every 9 frames
            Assert.Equal(0, game.Get<int>("roll_state"));
            Assert.NotEqual(0, Count("hill_List"));
            Assert.Equal(new Color(158, 56, 109), Pixel(427, 110)); // gfx/platypus title
            Assert.Equal(new Color(165, 70, 117), Pixel(300, 300)); // the menu's gfx/stipple
            // The first letter of the list is tracked; one frame later it must sit 3 pixels
            // further left.
            var letter = (Platypus.scroll_letter)((CustomType)game.Get("scroll_letter_List")).list.First.Value;
            int x = letter.x;
            game.Frames(1);
            Assert.Equal(x - 3, letter.x);
            Assert.Equal(new Color(127, 43, 176), Pixel(letter.x, 456)); // gfx/fontb1
        }

        [Fact]
        public void AttractLoopShowsHallOfFameAndLegendsAndFireReturnsToTheTitle()
        {
            // With roll_timer set to 2999, two frames move the roller to its next page. The
            // expected order is hall of fame (1), title (0), 4, title, 5, and every non-title page
            // must have letters and clouds.
            foreach (int roll in new[] { 1, 0, 4, 0, 5 })
            {
                game.Set("roll_timer", 2999);
                game.Frames(2);
                Assert.Equal(roll, game.Get<int>("roll_state"));
                Assert.True(roll == 0 || Count("letter_List") > 0 && Count("title_cloud_List") > 0);
            }
            // A on an attract page returns to the title (roll_state 0) with title_upto 1.
            Tap(Buttons.A);
            Assert.Equal(0, game.Get<int>("roll_state"));
            Assert.Equal(1, game.Get<int>("title_upto"));
        }

        [Fact]
        public void MenuMovesWithItsClickDownToExitAndOpensTheHallOfFameInTheFullGame()
        {
            // Trial mode is turned off for the full game's menu and turned back on in finally,
            // because the other tests expect the trial.
            Guide.IsTrialMode = false;
            try
            {
                game.Frames(1); // the change to the full game
                game.Set("menuItemsTotal", 4); // as the full game starts
                game.Call("initIntro", false);
                game.Frames(2);
                // Each menu click creates a sound channel, so the growth of channelsCreatedCount
                // counts the clicks. Five downs from item 1 only move four times, so four clicks
                // are expected.
                var channels = typeof(Sound).GetField("channelsCreatedCount", GameFixture.Any);
                int clicks = (int)channels.GetValue(null);
                Tap(Buttons.DPadDown, 5);
                Assert.Equal(5, Item); // EXIT
                Assert.Equal(clicks + 4, (int)channels.GetValue(null)); // no click past the last item
                Tap(Buttons.DPadUp);
                Assert.Equal(4, Item);
                Tap(Buttons.A);
                Assert.Equal(1, game.Get<int>("roll_state")); // HALL OF FAME
            }
            finally { Guide.IsTrialMode = true; }
        }

        [Fact]
        public void DifficultyCyclesHardNormalEasy()
        {
            // One down reaches the difficulty item; from 2, A goes 2 → 1 → 3 → 2.
            Tap(Buttons.DPadDown);
            game.Set("difficulty", 2);
            Tap(Buttons.A);
            Assert.Equal(1, game.Get<int>("difficulty"));
            Tap(Buttons.A);
            Assert.Equal(3, game.Get<int>("difficulty"));
            Tap(Buttons.A);
            Assert.Equal(2, game.Get<int>("difficulty"));
        }

        [Fact]
        public void OptionsSetVolumesDisplayAndRumbleAndBGoesBack()
        {
            // Two downs reach item 3, which is also where B leaves the cursor at the end of this
            // test.
            Tap(Buttons.DPadDown, 2);
            Tap(Buttons.A);
            Assert.True(game.Get<bool>("mbSettingsMenu"));
            // Left from volume 1 reaches 0, which turns music off and stops the player; right
            // brings back 1 and playback.
            game.Set("musicMasterVolume", 1);
            Tap(Buttons.DPadLeft);
            Assert.False(game.Get<bool>("mbMusic"));
            Assert.NotEqual(MediaState.Playing, MediaPlayer.State);
            Tap(Buttons.DPadRight);
            Assert.Equal(1, game.Get<int>("musicMasterVolume"));
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Tap(Buttons.DPadDown);
            game.Set("soundFXMasterVolume", 5);
            Tap(Buttons.DPadRight);
            Assert.Equal(6, game.Get<int>("soundFXMasterVolume"));

            Tap(Buttons.DPadDown);
            // The draw matrix is saved before the display settings; finally puts the offsets back
            // to 10 and 40 and reapplies them, so the matrix must equal it again.
            Matrix before = Graphics.DrawMatrix;
            try
            {
                Tap(Buttons.A); // position
                Tap(Buttons.DPadRight);
                Assert.Equal(12, game.Get<short>("screenXOffset"));
                // The x offset goes from 10 to 12, shifting the translation by 2 × 1.33, the same
                // horizontal scale that Pixel uses.
                Assert.Equal(before.M41 + 2 * 1.33f, Graphics.DrawMatrix.M41, 3);
                Tap(Buttons.A); // scale
                Tap(Buttons.DPadUp);
                Assert.Equal(41, game.Get<short>("screenHeightOffset"));
                // One step up takes the height offset from 40 to 41 and stretches the vertical
                // scale by 482/480.
                Assert.Equal(before.M22 * 482 / 480, Graphics.DrawMatrix.M22, 3);
                Tap(Buttons.B); // out of the display setting, still in the options
                Assert.True(game.Get<bool>("mbSettingsMenu"));
            }
            finally
            {
                game.Set("screenXOffset", (short)10);
                game.Set("screenHeightOffset", (short)40);
                game.Call("activateScreenOffsets");
            }
            Assert.Equal(before, Graphics.DrawMatrix); // the title-safe values give setScreenRes's picture

            Tap(Buttons.DPadDown);
            Tap(Buttons.A);
            // A toggles rumble, first off and then back on.
            Assert.False(game.Get<bool>("mbRumbleOn"));
            Tap(Buttons.A);
            Assert.True(game.Get<bool>("mbRumbleOn"));
            Tap(Buttons.B);
            Assert.False(game.Get<bool>("mbSettingsMenu"));
            Assert.Equal(3, Item);
        }

        [Fact]
        public void ExitAsksYesNoAndNoReturnsAndYesInTheTrialOffersTheFullGame()
        {
            // Four downs reach EXIT (item 5); the quit prompt starts on NO (item 2), and NO
            // returns the cursor to item 1.
            Tap(Buttons.DPadDown, 4);
            Tap(Buttons.A);
            Assert.True(game.Get<bool>("mbQuitMenu"));
            Assert.Equal(2, Item); // NO
            Tap(Buttons.A);
            Assert.False(game.Get<bool>("mbQuitMenu"));
            Assert.Equal(1, Item);

            Assert.True(Guide.IsTrialMode); // YES in the full game would end the test run
            // Up moves from NO to YES; in the trial, YES leads to buyMeScreen rather than ending
            // the program.
            Tap(Buttons.DPadDown, 4);
            Tap(Buttons.A);
            Tap(Buttons.DPadUp);
            Tap(Buttons.A);
            Assert.Equal("buyMeScreen", game.Get("gameState").ToString());
        }
    }
}
