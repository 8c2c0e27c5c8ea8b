using System;
using System.Collections;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using PadStandIn;
using Xunit;

namespace Platypus.Tests
{
    /// <summary>
    /// The "game" collection shares one GameFixture, and xUnit runs its tests one after another.
    /// </summary>
    [Collection("game")]
    public class DemoTests
    {
        readonly GameFixture game;

        public DemoTests(GameFixture fixture) { game = fixture; }

        string State() { return game.Get("gameState").ToString(); }

        // From the title just before the roller's last title screen runs out, the roller reaches the demo by itself.
        void ReachDemo()
        {
            // Two frames in the start state first, then the roller's counters are set to just
            // before its last title screen runs out.
            game.Set("gameState", Enum.Parse(game.Get("gameState").GetType(), "start"));
            game.Frames(2);
            game.Set("title_upto", 9);
            game.Set("roll_timer", 2995);
            Assert.True(game.Until(() => State() == "playing", 50));
            Assert.Equal(2, game.Get<int>("roll_state"));
            Assert.Equal(2, game.Get<int>("recording"));
        }

        [Fact]
        public void TheRollerReachesTheDemoAndTheShipMovesAndFiresFromTheRecording()
        {
            Guide.IsTrialMode = false; // the trial's 8 minutes, once used up, pause any game: the demo would end at once
            VirtualPads.Plug(0);
            try
            {
                ReachDemo();
                // x is the game's own array, so x[1] below follows the game frame by frame as long
                // as the game keeps this same array.
                int[] x = game.Get<int[]>("x");
                int x0 = x[1];
                // The LinkedList inside playershot_List, reached by reflection. It is a live
                // reference, so its Count changes as the game runs.
                var shots = (ICollection)game.Get("playershot_List").GetType().GetField("list").GetValue(game.Get("playershot_List"));
                Assert.True(game.Until(() => shots.Count > 0, 300)); // after a game no fire until the script's area title has gone
                Assert.True(game.Until(() => x[1] != x0, 120)); // left and right come from bits 4 and 8, fire from 16
                Assert.Equal("playing", State());
                Assert.Equal(0, game.Get<int>("nuffz")); // gameLoop draws the demo once the level's script says so (opcode 100)
            }
            finally
            {
                // In finally so that a failed assert still leaves the game in the attract loop for
                // the next test.
                game.Set("recording", 999); // the demo ends: back to the attract loop for the next test
                game.Until(() => State() == "introLoop", 10);
                Guide.IsTrialMode = true;
                VirtualPads.Unplug(0);
            }
        }

        [Fact]
        public void TheDemoEndsByItselfAndTheLoopGoesOn()
        {
            Guide.IsTrialMode = false; // the trial's 8 minutes, once used up, pause any game: the demo would end at once
            VirtualPads.Plug(0);
            try
            {
                ReachDemo();
                int[,] recorded = game.Get<int[,]>("recorded");
                int end = 0;
                while (recorded[end, 1] != 255) end++;
                // Five entries before the end, so the recording runs out well inside the 20 frames
                // allowed below.
                game.Set("recordupto", end - 5);
                Assert.True(game.Until(() => State() == "introLoop", 20));
                Assert.Equal(0, game.Get<int>("recording"));
                int roll = game.Get<int>("roll_state");
                // Pushes the roller to its next step, to show the attract loop goes on after the
                // demo.
                game.Set("roll_timer", 2995);
                Assert.True(game.Until(() => game.Get<int>("roll_state") != roll, 10));
            }
            finally
            {
                Guide.IsTrialMode = true;
                VirtualPads.Unplug(0);
            }
        }

        [Fact]
        public void APressOnThePadEndsTheDemoBackToTheTitle()
        {
            VirtualPads.Plug(0);
            try
            {
                ReachDemo();
                game.Frames(10);
                VirtualPads.Press(0, Buttons.A);
                // Held for two frames so that an update sees the button down.
                game.Frames(2);
                VirtualPads.Release(0, Buttons.A);
                Assert.True(game.Until(() => State() == "introLoop", 10));
                Assert.Equal(0, game.Get<int>("recording"));
            }
            finally
            {
                VirtualPads.Unplug(0);
            }
        }
    }
}
