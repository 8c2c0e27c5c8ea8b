using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using PadStandIn;
using Xunit;

namespace Platypus.Tests
{
    // The level scripts (Content/levels.txt) played by updategame, started as the game starts play (playInit: initialiseGame, init_level).
    // Full version (the trial ends the game after the first area and pauses after 8 minutes); pad one is the stand-in's.
    [Collection("game")]
    public class LevelTests
    {
        readonly GameFixture game;

        public LevelTests(GameFixture fixture) { game = fixture; }

        Player Player(int i) { return game.Get<Player[]>("players")[i]; }
        GarveNo.CustomType List(string name) { return game.Get<GarveNo.CustomType>(name); }
        /// <summary>
        /// Column dataevent of the level's row holds the current step's wait, and column dataevent
        /// + 1 holds the opcode after it.
        /// </summary>
        int Next() { return game.Get<int[,]>("leveldata")[Variables.Level, game.Get<int>("dataevent") + 1]; } // the script's next opcode
        void Make(string name, params object[] args) // one overload of a game method, by its argument types
        {
            // The overload is picked by the exact runtime types of args: ints pick int parameters
            // and 0f picks float. A null argument throws here.
            typeof(Platypus).GetMethod(name, GameFixture.Any, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(game.Game, args);
        }
        string State() { return game.Get("gameState").ToString(); }

        void Play(int level, Action test)
        {
            Guide.IsTrialMode = false;
            VirtualPads.Plug(0);
            try
            {
                Player(0).Join(PlayerIndex.One);
                // Player two is killed so only pad one plays.
                Player(1).Kill();
                // 0 means a played game, not a demo.
                game.Set("recording", 0);
                Variables.Level = level;
                game.Set("selectCounter", level); // the level the select screen chose
                game.Set("gameState", Enum.Parse(game.Get("gameState").GetType(), "playInit"));
                // Two frames take playInit through to play.
                game.Frames(2);
                test();
            }
            finally
            {
                Guide.IsTrialMode = true;
                VirtualPads.Unplug(0);
            }
        }

        // Runs the script until 'done', each scripted wait cut to one frame (but a train's, whose art loads meanwhile), the enemies taken off as their deaths would (enemyUpdate is issue 14's).
        bool Run(Func<bool> done, int max = 400, bool kill = true)
        {
            return game.Until(() =>
            {
                int counter = game.Get<int>("counter");
                if (Next() != 56 && counter < game.Get<int[,]>("leveldata")[Variables.Level, game.Get<int>("dataevent")] + game.Get<int>("oldcounter"))
                    game.Set("oldcounter", counter + 1 - game.Get<int[,]>("leveldata")[Variables.Level, game.Get<int>("dataevent")]);
                // Enemies are deleted every frame, so no wave blocks the script or the ship.
                if (kill) List("enemy_List").DeleteEach();
                return done();
            }, max);
        }

        // Area 1: the hills scroll and the script sends its first waves.
        [Fact]
        public void LevelStartsScrollsAndSendsWaves()
        {
            Play(0, () =>
            {
                object hill = List("hill_List").list.First();
                float x = (float)hill.GetType().GetField("x").GetValue(hill);
                Assert.True(Run(() => Next() == 5)); // up to the first big un: the speeder waves are out
                Assert.True((float)hill.GetType().GetField("x").GetValue(hill) < x);
                Assert.True(game.Get<int>("secs") >= 8);
                Assert.Equal("playing", State());
            });
        }

        // Pad one moves and fires the ship; it shoots a crate balloon and picks up a star (new weapon) and a points bonus.
        [Fact]
        public void PlayerMovesFiresAndCollectsBonuses()
        {
            Play(0, () =>
            {
                Assert.True(Run(() => Variables.NoFire == 0));
                int x = game.Get<int[]>("x")[1], y = game.Get<int[]>("y")[1];
                VirtualPads.Press(0, Buttons.DPadRight);
                game.Frames(5);
                VirtualPads.Release(0, Buttons.DPadRight);
                Assert.True(game.Get<int[]>("x")[1] > x);
                x = game.Get<int[]>("x")[1];
                // Ints pick the int overload of make_balloon.
                Make("make_balloon", x + 130, y + 30, 3); // the shots leave the ship 26-36 px below its y
                VirtualPads.Press(0, Buttons.A);
                Assert.True(game.Until(() => game.Get<int[]>("score")[1] >= 250, 150)); // the balloon popped (after its 60 frames proof)
                VirtualPads.Release(0, Buttons.A);
                Make("make_star", x + 40, y, 2);
                Assert.True(game.Until(() => game.Get<int[]>("weapon")[1] != 1, 60));
                Assert.True(game.Get<int[]>("weapon_count")[1] > 0);
                int score = game.Get<int[]>("score")[1];
                // 0f picks the float overload of make_bonus.
                Make("make_bonus", x, y, 0f, 0f, 9, 1);
                Assert.True(game.Until(() => game.Get<int[]>("score")[1] == score + 500, 60));
                // A ground base, as a hill 99 on layer 1 brings it with load_base: shot down, not a crash on its unloaded image
                Make("make_ground_target", x + 160, y + 30, 1);
                Make("load_base", 1);
                int hit = game.Get<int>("prims_hit");
                VirtualPads.Press(0, Buttons.A);
                Assert.True(game.Until(() => game.Get<int>("prims_hit") > hit, 150));
                VirtualPads.Release(0, Buttons.A);
            });
        }

        // Losing the last life: CONTINUE? with its counter from 10 down to 0, then GAME OVER and the game over state.
        [Fact]
        public void LosingAllLivesCountsDownToGameOver()
        {
            Play(0, () =>
            {
                Player(0).Lives = -1;
                game.Frames(2);
                Assert.True(game.Get<int>("deathcounter") > 0);
                game.Set("deathcounter", 105);
                game.Frames(6);
                Assert.Equal(10, game.Get<int[]>("countervalue")[8]);
                game.Set("deathcounter", 218);
                game.Frames(3);
                Assert.Equal(9, game.Get<int[]>("countervalue")[8]);
                game.Set("deathcounter", 1390);
                // 1390 is set near the end of the countdown, so the state changes within 20
                // frames.
                Assert.True(game.Until(() => State() != "playing", 20));
                Assert.Equal("game_over", State());
            });
        }

        // A second pad joins with START while credits remain, taking one.
        [Fact]
        public void SecondPadJoinsWithStart()
        {
            Play(0, () =>
            {
                VirtualPads.Plug(1);
                try
                {
                    Assert.True(game.Until(() => Player(1).AbleToJoin, 70));
                    int credits = game.Get<int>("credits");
                    VirtualPads.Press(1, Buttons.Start);
                    game.Frames(2);
                    VirtualPads.Release(1, Buttons.Start);
                    game.Frames(2);
                    Assert.True(Player(1).IsActive);
                    Assert.Equal(1, game.Get<int[]>("playerIndex")[1]);
                    Assert.Equal(credits - 1, game.Get<int>("credits"));
                }
                finally
                {
                    // Pad two is handled here, while Play's finally unplugs pad one.
                    Player(1).Kill();
                    VirtualPads.Unplug(1);
                }
            });
        }

        // The last area of world 1 to its end: boss tune and boss, evaluation with the bonus of bonusscore, a credit, LEVEL COMPLETE, then area 6 (world 2).
        [Fact]
        public void LevelRunsToItsEndAndTheNextStarts()
        {
            Play(4, () =>
            {
                Assert.True(Run(() => Next() == 48));
                Assert.Equal(game.Get<int>("music_baddieTune"), game.Get<int>("musicfile"));
                game.Frames(1);
                Assert.Contains(List("enemy_List").list, e => (int)e.GetType().GetField("sprite").GetValue(e) == 14); // the tank train's gun car
                int credits = game.Get<int>("credits");
                Assert.True(Run(() => Next() == 16));
                int score = game.Get<int[]>("score")[1];
                // Run deletes enemies every frame, so this bonus is the only score added before
                // the check below.
                game.Set("prims_hit", game.Get<int>("prims")); // all primary targets, no secondary craft: 50% overall, bonus 1000
                game.Set("secs_hit", 0);
                Assert.True(Run(() => Next() == 60));
                Assert.Equal(score + 1000, game.Get<int[]>("score")[1]);
                Assert.True(Run(() => Variables.Level == 5));
                Assert.Equal(credits + 1, game.Get<int>("credits"));
                Assert.Equal(game.Get<int>("music_level2"), game.Get<int>("musicfile"));
                Assert.True(Run(() => Next() == 1, 10));
            });
        }

        // The first area of each world starts with its music and scenery; the last area of worlds 2-4 brings its boss.
        [Fact]
        public void EachWorldStartsAndItsBossAppears()
        {
            // Indexed by world. Index 0 is never read because world 0 is skipped below.
            int[] boss = { 0, 26, 58, 67 }; // boss 2 body, level 3 boss, last boss
            for (int world = 0; world < 4; world++)
            {
                // Five areas a world: the first areas are 0, 5, 10 and 15.
                Play(world * 5, () =>
                {
                    Assert.Equal(game.Get<int>("music_level" + (world + 1)), game.Get<int>("musicfile"));
                    Assert.NotEmpty(List("hill_List").list);
                });
                if (world > 0)
                {
                    // The last area of the world: 4, 9, 14 or 19.
                    Play(world * 5 + 4, () =>
                    {
                        Assert.True(Run(() => Next() == 94, 150));
                        // kill is false so the boss is not deleted before it is seen. test() runs
                        // inside Play, so world is read before the loop moves on.
                        Assert.True(Run(() => List("enemy_List").list.Any(e => (int)e.GetType().GetField("sprite").GetValue(e) == boss[world]), 5, false), "world " + (world + 1));
                    });
                }
            }
        }
    }
}
