using System;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using PadStandIn;
using Xunit;

namespace Platypus.Tests
{
    // The trial (the Guide stand-in stays in trial): BUY NOW and the buy-me screen, the trial timer, and the full version.
    [Collection("game")]
    public class TrialTests
    {
        readonly GameFixture game;
        /// <summary>
        /// ErrorMessage is reached through reflection. Its fields are static, so they outlive each
        /// test.
        /// </summary>
        static readonly Type Error = typeof(Platypus).GetNestedType("ErrorMessage");

        public TrialTests(GameFixture fixture) { game = fixture; }

        object State(string name) { return game.State(name); }

        void Tap(Buttons button) { game.Tap(0, button); }

        bool ErrorShown { get { return (bool)Error.GetField("displayError", GameFixture.Any).GetValue(null); } }

        // Runs the test on the title with pad one plugged in; leaves the title with no error message up.
        void OnTheTitle(Action test)
        {
            VirtualPads.Plug(0);
            try
            {
                game.Set("gameState", State("start"));
                game.Frames(2);
                test();
            }
            finally
            {
                VirtualPads.Unplug(0);
                // Setting displayCount to 0 takes the message down on the next frame, as the BUY
                // NOW test shows.
                Error.GetField("displayCount", GameFixture.Any).SetValue(null, 0);
                game.Set("mbQuitMenu", false);
                game.Set("gameState", State("start"));
                game.Frames(2);
            }
        }

        void MenuItem(int item)
        {
            while (game.Get<int>("menuItem") < item) Tap(Buttons.DPadDown);
            Assert.Equal(item, game.Get<int>("menuItem"));
        }

        // START GAME on pad one, level 1 from the select screen: play runs, Start can pause it.
        void Play()
        {
            if (game.Get("leveldata") == null) game.Set("leveldata", new int[21, 2]); // no level scripts yet: no events
            game.Set("miMenuInputDelay", 0);
            // The first A is START GAME, which opens the select screen. The second starts the game
            // from there.
            Tap(Buttons.A);
            Tap(Buttons.A);
            Assert.Equal(State("playing"), game.Get("gameState"));
            game.Until(() => game.Get<int>("pausedCount") == 0, 60); // a pause of an earlier game blocks Start for 60 frames
        }

        [Fact]
        public void BuyNowAndXOnTheBuyMeScreenShowTheErrorAndTheGameStaysInTrial()
        {
            OnTheTitle(() =>
            {
                // In the trial, item 4 is BUY NOW.
                MenuItem(4);
                Tap(Buttons.A);
                Assert.True(ErrorShown);
                Assert.Equal(State("introLoop"), game.Get("gameState"));
                Error.GetField("displayCount", GameFixture.Any).SetValue(null, 0);
                game.Frames(1);
                Assert.False(ErrorShown);
                // The buy-me screen is opened directly, without a game over.
                game.Call("initBuyMeScreen");
                Tap(Buttons.X);
                Assert.True(ErrorShown);
                Assert.Equal(State("buyMeScreen"), game.Get("gameState"));
                Assert.True(Guide.IsTrialMode);
            });
        }

        // A on the buy-me screen after EXIT > YES sets the state whose next update calls Exit(): the test stops before it.
        [Fact]
        public void ExitYesOpensTheBuyMeScreenWhoseAQuits()
        {
            OnTheTitle(() =>
            {
                MenuItem(5);
                Tap(Buttons.A);
                Tap(Buttons.DPadUp); // NO is preselected
                Tap(Buttons.A);
                Assert.Equal(State("buyMeScreen"), game.Get("gameState"));
                // A is held, not tapped, so the state can be checked frame by frame. The test
                // stops before the update that calls Exit().
                VirtualPads.Press(0, Buttons.A);
                Assert.True(game.Until(() => game.Get("gameState").Equals(State("exit")), 3));
                // Set at once, so no further update reaches Exit().
                game.Set("gameState", State("start"));
            });
        }

        [Fact]
        public void GameOverInTrialOpensTheBuyMeScreenWhoseAReturnsToTheTitle()
        {
            OnTheTitle(() =>
            {
                Play();
                Tap(Buttons.Start);
                Assert.Equal(State("paused"), game.Get("gameState"));
                Tap(Buttons.Back); // quit: game over
                Assert.Equal(State("buyMeScreen"), game.Get("gameState"));
                Tap(Buttons.A);
                Assert.Equal(State("introLoop"), game.Get("gameState"));
                // After the trial's buy-me screen, the title opens on roller stage 0, not the hall
                // of fame.
                Assert.Equal(0, game.Get<int>("roll_state"));
            });
        }

        // The HUD shows demo_time_left (8 min 1 s from the program's start); at zero play pauses, and again 60 frames after Start.
        [Fact]
        public void TheTrialTimerCountsDownAndPlayPausesWhenItRunsOut()
        {
            // demoTimeTotal is static, so it is saved here and restored in the finally block.
            FieldInfo total = typeof(Platypus).GetField("demoTimeTotal", GameFixture.Any);
            object saved = total.GetValue(null);
            OnTheTitle(() =>
            {
                try
                {
                    Play();
                    TimeSpan left = game.Get<TimeSpan>("demo_time_left");
                    game.Frames(2);
                    // Two frames later less time is left, and at least a second still remains.
                    Assert.InRange(game.Get<TimeSpan>("demo_time_left"), TimeSpan.FromSeconds(1), left - TimeSpan.FromTicks(1));
                    Assert.Equal(State("playing"), game.Get("gameState"));
                    total.SetValue(null, TimeSpan.Zero); // the time is up
                    game.Frames(1);
                    Assert.Equal(State("paused"), game.Get("gameState"));
                    Tap(Buttons.Start);
                    Assert.Equal(State("playing"), game.Get("gameState"));
                    // The time is still up after Start. Play pauses again once the 60-frame hold
                    // on Start ends, so 65 frames are allowed.
                    Assert.True(game.Until(() => game.Get("gameState").Equals(State("paused")), 65));
                }
                finally { total.SetValue(null, saved); }
            });
        }

        // Full version: item 4 is HALL OF FAME, the time limit, game over and EXIT > YES skip the buy-me screen.
        [Fact]
        public void TheFullVersionTakesNoTrialBranch()
        {
            FieldInfo total = typeof(Platypus).GetField("demoTimeTotal", GameFixture.Any);
            object saved = total.GetValue(null);
            Guide.IsTrialMode = false;
            try
            {
                OnTheTitle(() =>
                {
                    MenuItem(4);
                    Tap(Buttons.A);
                    Assert.False(ErrorShown);
                    Assert.Equal(1, game.Get<int>("roll_state")); // the hall of fame
                    Tap(Buttons.A); // leave it
                    Assert.Equal(0, game.Get<int>("roll_state"));
                    Play();
                    // In the full game, a spent time limit does not pause play.
                    total.SetValue(null, TimeSpan.Zero);
                    game.Frames(2);
                    Assert.Equal(State("playing"), game.Get("gameState"));
                    Tap(Buttons.Start);
                    Tap(Buttons.Back); // quit: game over
                    // In the full game, game over goes straight back to the title on the hall of
                    // fame, with no buy-me screen.
                    Assert.Equal(State("introLoop"), game.Get("gameState"));
                    Assert.Equal(1, game.Get<int>("roll_state"));
                    game.Set("gameState", State("start"));
                    game.Frames(2);
                    MenuItem(5);
                    Tap(Buttons.A);
                    Tap(Buttons.DPadUp);
                    // Held A on YES reaches the exit state within three frames, with no buy-me
                    // screen.
                    VirtualPads.Press(0, Buttons.A);
                    Assert.True(game.Until(() => game.Get("gameState").Equals(State("exit")), 3));
                    game.Set("gameState", State("start"));
                });
            }
            finally
            {
                Guide.IsTrialMode = true;
                total.SetValue(null, saved);
            }
        }
    }
}
