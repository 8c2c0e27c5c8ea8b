/*
 * Starts real games from the title menu with pads one and two and checks how Start, Back and an
 * unplugged pad change gameState, then fills in high-score names for both players and checks where
 * they land in the hall of fame. Every test runs inside WithGame, whose finally unplugs both pads
 * and puts the game back on the start state. That matters because the fixture's one game is shared
 * by the whole collection. The high-score test also saves and restores the score and name tables
 * it changes.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using PadStandIn;
using Xunit;

namespace Platypus.Tests
{
    // Pause, game over, high-score name entry and the hall of fame (issue 17), driven with pads one and two.
    [Collection("game")]
    public class PauseAndHighScoreTests
    {
        readonly GameFixture game;

        public PauseAndHighScoreTests(GameFixture fixture) { game = fixture; }

        object State(string name) { return game.State(name); }

        void Tap(int pad, Buttons button) { game.Tap(pad, button); }

        // A game started from the main menu with A on pad one, at level 1, with pad two plugged in.
        void WithGame(Action test)
        {
            VirtualPads.Plug(0);
            VirtualPads.Plug(1);
            try
            {
                if (game.Get("leveldata") == null) game.Set("leveldata", new int[21, 2]); // no level scripts yet: no events
                game.Set("gameState", State("start"));
                game.Frames(2);
                // Item 1 is the entry the menuMain call below acts on; clearing miMenuInputDelay
                // keeps the held A from being ignored.
                game.Set("menuItem", 1);
                game.Set("miMenuInputDelay", 0);
                VirtualPads.Press(0, Buttons.A);
                game.Frames(1);
                game.Call("menuMain", new float[6]); // START GAME (the title issue draws the menu)
                VirtualPads.Release(0, Buttons.A);
                game.Frames(2);
                // A second A on pad one moves on from the level select screen into play.
                Tap(0, Buttons.A);
                game.Frames(2);
                Assert.Equal(State("playing"), game.Get("gameState"));
                game.Set("pausedCount", 0); // a pause left from an earlier test would hold Start off for 60 frames
                test();
            }
            finally
            {
                VirtualPads.Unplug(1);
                VirtualPads.Unplug(0);
                // Back to the title, so the next test starts from the state it expects.
                game.Set("gameState", State("start"));
                game.Frames(2);
            }
        }

        [Fact]
        public void StartPausesAndResumes()
        {
            WithGame(() =>
            {
                Tap(0, Buttons.Start);
                Assert.Equal(State("paused"), game.Get("gameState"));
                Tap(0, Buttons.Start);
                Assert.Equal(State("playing"), game.Get("gameState"));
            });
        }

        [Fact]
        public void BackInThePauseQuitsToGameOver()
        {
            WithGame(() =>
            {
                Tap(0, Buttons.Start);
                VirtualPads.Press(0, Buttons.Back);
                game.Frames(2);
                VirtualPads.Release(0, Buttons.Back);
                Assert.Equal(State("game_over"), game.Get("gameState"));
                // With the trial mode left on, a game over moves to the buy screen one frame
                // later.
                game.Frames(1);
                Assert.Equal(State("buyMeScreen"), game.Get("gameState")); // trial
            });
        }

        [Fact]
        public void UnpluggingThePlayingPadPauses()
        {
            WithGame(() =>
            {
                VirtualPads.Unplug(0);
                game.Frames(1);
                Assert.Equal(State("paused"), game.Get("gameState"));
                VirtualPads.Plug(0);
            });
        }

        [Fact]
        public void HighScoreNamesGoIntoTheHallOfFame()
        {
            // Clones keep the tables as they were before the name entry writes into them, so the
            // finally can put them back.
            int[] scores = (int[])game.Get<int[]>("hiscore").Clone();
            string[] names = (string[])game.Get<string[]>("hiname").Clone();
            // In the full version the game over leads to name entry instead of the buy screen.
            Guide.IsTrialMode = false;
            try
            {
                WithGame(() =>
                {
                    Player two = game.Get<Player[]>("players")[1];
                    typeof(Player).GetField("miKillTimer", GameFixture.Any).SetValue(two, 0); // no second's wait to join
                    Tap(1, Buttons.A); // player 2 joins on pad two
                    Assert.True(two.IsActive);
                    // Scores chosen to fall between existing entries: 55555 lands at index 6 and
                    // 33333 at index 9, between 40000 and the entries below it.
                    game.Get<int[]>("score")[1] = 55555;
                    game.Get<int[]>("score")[2] = 33333;
                    Tap(0, Buttons.Start);
                    Tap(0, Buttons.Back);
                    Assert.Equal(State("enterHiScore"), game.Get("gameState"));
                    Tap(0, Buttons.A);
                    Assert.Equal("A", game.Get("nameentered"));
                    // Eleven letters with the cursor at position 11: the next A makes twelve, and
                    // the one after it is refused.
                    game.Set("nameentered", "AAAAAAAAAAA");
                    game.Set("uptoletter", 11);
                    Tap(0, Buttons.A);
                    Tap(0, Buttons.A); // 12 letters at most
                    Assert.Equal("AAAAAAAAAAAA", game.Get("nameentered"));
                    Tap(0, Buttons.DPadLeft); // round to END, then DEL
                    Tap(0, Buttons.DPadUp);
                    Tap(0, Buttons.DPadLeft);
                    // A on DEL takes the twelfth letter off, so eleven letters are stored; right
                    // then A confirms on END.
                    Tap(0, Buttons.A);
                    Tap(0, Buttons.DPadRight);
                    Tap(0, Buttons.A);
                    // The second player's entry is read from pad two on its own, while pad one has
                    // finished.
                    Tap(1, Buttons.DPadRight); // player 2: B, END
                    Tap(1, Buttons.A);
                    Tap(1, Buttons.DPadLeft);
                    Tap(1, Buttons.DPadLeft);
                    Tap(1, Buttons.DPadUp);
                    Tap(1, Buttons.A);
                    game.Frames(2);
                    string[] hiname = game.Get<string[]>("hiname");
                    int[] hiscore = game.Get<int[]>("hiscore");
                    Assert.Equal(new[] { 60000, 55555, 50000, 40000, 33333 }, hiscore[5..10]);
                    Assert.Equal("AAAAAAAAAAA", hiname[6]);
                    Assert.Equal("B", hiname[9]);
                    Assert.Equal(State("introLoop"), game.Get("gameState")); // back to the title, on the HALL OF FAME
                    Assert.Equal(1, game.Get<int>("roll_state"));
                });
            }
            finally
            {
                // Restored even if an assertion fails, so later tests see the original trial mode
                // and the original hall of fame.
                Guide.IsTrialMode = true;
                game.Set("hiscore", scores);
                game.Set("hiname", names);
            }
        }
    }
}
