using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PadStandIn;
using Xunit;

namespace Platypus.Tests
{
    [Collection("game")]
    public class PadTests
    {
        readonly GameFixture game;

        public PadTests(GameFixture fixture) { game = fixture; }

        void Tap(Buttons button) { game.Tap(0, button); }

        // Pad one (the stand-in) moves the title loop's menu cursor down and up; unplugged, a joined player reads as unplugged.
        [Fact]
        public void PadOneMovesTheTitleMenuAndUnpluggedReadsUnplugged()
        {
            VirtualPads.Plug(0);
            try
            {
                // Forcing the start state and running three frames lets the title menu take input
                // before the cursor position is read.
                game.Set("gameState", Enum.Parse(game.Get("gameState").GetType(), "start"));
                game.Frames(3);
                int item = game.Get<int>("menuItem");
                Tap(Buttons.DPadDown);
                Assert.Equal(item + 1, game.Get<int>("menuItem"));
                Tap(Buttons.DPadUp);
                Assert.Equal(item, game.Get<int>("menuItem"));
                VirtualPads.Stick(0, "LeftY", -1); // the left stick down
                game.Frames(2);
                VirtualPads.Stick(0, "LeftY", 0);
                game.Frames(2);
                Assert.Equal(item + 1, game.Get<int>("menuItem"));
                // Brings the cursor back to the item it started on, since the same game serves
                // every test in the collection.
                Tap(Buttons.DPadUp);

                // A player made here rather than one of the game's players, so the game's own
                // players are not touched.
                var player = new Player();
                player.Join(PlayerIndex.One);
                Assert.False(player.IsUnplugged());
                VirtualPads.Unplug(0);
                Assert.True(player.IsUnplugged());
            }
            finally
            {
                VirtualPads.Unplug(0);
            }
        }
    }
}
