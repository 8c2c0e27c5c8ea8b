using System;
using System.Reflection;
using GarveNo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PadStandIn;
using Xunit;

namespace Platypus.Tests
{
    // The starting-level select screen (issue 13), driven with pad two: the pad that presses A is player 1.
    [Collection("game")]
    public class SelectScreenTests
    {
        readonly GameFixture game;

        public SelectScreenTests(GameFixture fixture) { game = fixture; }

        object State(string name) { return game.State(name); }

        /// <summary>
        /// Every tap here is on pad two (index 1).
        /// </summary>
        void Tap(Buttons button) { game.Tap(1, button); }

        // Runs the test with pads one and two plugged in and the furthest level reached set to 'highest'.
        void WithPadTwo(int highest, Action test)
        {
            // lastHighestLevel bounds how far the select screen goes. It is static, so it is saved
            // here and put back in the finally block.
            FieldInfo reached = typeof(Variables).GetField("lastHighestLevel", GameFixture.Any);
            object saved = reached.GetValue(null);
            reached.SetValue(null, highest);
            VirtualPads.Plug(0); // MonoGame gives each new pad the first free index: pad two is the second plugged
            VirtualPads.Plug(1);
            try { test(); }
            finally
            {
                VirtualPads.Unplug(1);
                VirtualPads.Unplug(0);
                reached.SetValue(null, saved);
                game.Set("gameState", State("start"));
                game.Frames(2);
            }
        }

        // START GAME in the main menu, A on pad two (the title issue draws the menu: menuMain is called here).
        void OpenSelectScreen()
        {
            game.Set("gameState", State("start"));
            game.Frames(2);
            game.Set("menuItem", 1);
            game.Set("miMenuInputDelay", 0);
            VirtualPads.Press(1, Buttons.A);
            game.Frames(1);
            game.Call("menuMain", new float[6]);
            VirtualPads.Release(1, Buttons.A);
            game.Frames(2);
        }

        [Fact]
        public void StartGameOpensTheSelectScreen()
        {
            WithPadTwo(0, () =>
            {
                OpenSelectScreen();
                Assert.Equal(State("select_screen"), game.Get("gameState"));
                // 1 is pad two, the pad that pressed A.
                Assert.Equal(1, game.Get<int>("miStartingPlayerIndex"));
            });
        }

        [Fact]
        public void ThePadPicksTheLevelUpToTheHighestReached()
        {
            WithPadTwo(2, () =>
            {
                OpenSelectScreen();
                // Three taps right from 0 with 'highest' at 2 stop at 2: the counter never passes
                // the furthest level reached.
                for (int i = 0; i < 3; i++) Tap(Buttons.DPadRight);
                Assert.Equal(2, game.Get<int>("selectCounter"));
                Tap(Buttons.DPadLeft);
                Assert.Equal(1, game.Get<int>("selectCounter"));
                // The left stick steers as well: held right for two frames it moves the counter
                // one step, from 1 to 2.
                VirtualPads.Stick(1, "LeftX", 1);
                game.Frames(2);
                VirtualPads.Stick(1, "LeftX", 0);
                Assert.Equal(2, game.Get<int>("selectCounter"));
            });
        }

        [Fact]
        public void AStartsTheGameAtThatLevelWithPlayerOneOnThePad()
        {
            // 19 lets the select screen accept level 11.
            WithPadTwo(19, () =>
            {
                if (game.Get("leveldata") == null) game.Set("leveldata", new int[21, 2]); // no level scripts yet: no events
                OpenSelectScreen();
                game.Set("selectCounter", 11);
                Tap(Buttons.A);
                game.Frames(5);
                Assert.Equal(State("playing"), game.Get("gameState"));
                Assert.Equal(11, Variables.Level);
                // Player one reads pad two because pad two started the game.
                Assert.Equal(1, game.Get<int[]>("playerIndex")[0]);
                Player one = game.Get<Player[]>("players")[0];
                Assert.True(one.IsActive);
                Assert.Equal(PlayerIndex.Two, one.PlayerIndex);
                Assert.NotEmpty(game.Get<CustomType>("hill_List").list); // the scenery
                Assert.Equal(1, game.Get<int[]>("counteractive")[0]); // the HUD's score counters
                Assert.Equal(1, game.Get<int[]>("counteractive")[1]);
            });
        }
    }
}
