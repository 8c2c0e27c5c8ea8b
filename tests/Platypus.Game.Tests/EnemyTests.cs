using System;
using System.Linq;
using GarveNo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using PadStandIn;
using Xunit;

namespace Platypus.Tests
{
    // Enemies in a level being played (enemyUpdate): made by make_enemy as the level scripts make them, run by the game's frames.
    [Collection("game")]
    public class EnemyTests : IDisposable
    {
        readonly GameFixture game;
        /// <summary>
        /// The real level data, kept so Dispose can put it back.
        /// </summary>
        readonly object leveldata;

        public EnemyTests(GameFixture fixture)
        {
            game = fixture;
            leveldata = game.Get("leveldata");
            // Level 1 with a script that waits for all enemies to go (opcode 50), then waits long
            int[,] script = new int[21, 4];
            // Only row 0 is filled, so Variables.Level has to be 0.
            script[0, 0] = 1; script[0, 1] = 50; script[0, 2] = 100000;
            game.Set("leveldata", script);
            Variables.Level = 0;
            game.Set("recording", 1); // initialiseGame then skips the select screen
            State("playInit");
            game.Frames(1);
            // Recording is back to 0 after one frame, so only initialiseGame sees the 1.
            game.Set("recording", 0);
            VirtualPads.Plug(0);
            Guide.IsTrialMode = false; // the trial's time runs out in a long test run and pauses the game
            game.Get<Player[]>("players")[0].Join(PlayerIndex.One);
            // Turned off again in Dispose.
            game.Set("cheating_nocollide", true);
            game.Set("difficulty", 1);
        }

        /// <summary>
        /// xUnit builds this class anew for each test, so this undoes the constructor after every
        /// test.
        /// </summary>
        public void Dispose()
        {
            game.Get<Player[]>("players")[0].Kill();
            game.Call("delete_all");
            game.Set("leveldata", leveldata);
            game.Set("cheating_nocollide", false);
            State("start");
            Guide.IsTrialMode = true;
            VirtualPads.Unplug(0);
        }

        void State(string s) { game.Set("gameState", Enum.Parse(game.Get("gameState").GetType(), s)); }

        void Run(int n) { game.Frames(n); }

        System.Collections.Generic.LinkedList<object> List(string name) { return game.Get<CustomType>(name).list; }

        Platypus.enemy Make(float x, float y, int type, int xtra = 0, int xtra2 = 0)
        {
            game.Game.make_enemy(x, y, type, xtra, xtra2);
            // This relies on make_enemy adding the new enemy at the end of enemy_List.
            return (Platypus.enemy)List("enemy_List").Last.Value;
        }

        // A player 1 shot just in front of the enemy
        void Shoot(Platypus.enemy e) { new Platypus.playershot(game.Get<CustomType>("playershot_List"), false) { x = (int)e.x - 10, y = (int)e.y, shottype = 1, fromplayer = 1 }; }

        [Fact]
        public void EnemiesMoveAsSetUpAndLeaveTheScreenOrStay()
        {
            var saucer = Make(700, 100, 1);
            var gunship = Make(-100, 200, 10);
            var block = Make(0, 0, 13, 1);
            var sub = Make(0, 0, 31);
            var fish = Make(700, 300, 7, 1, 4);           // whipper ship on ship_script 1 (climb) at 4
            float blockx = block.x;
            Run(10);
            // 700 - 10 frames x 4 = 660.
            Assert.Equal(660, saucer.x);                  // left at 4
            // 100 + 10 x 0.2 = 102.
            Assert.Equal(102, saucer.y, 2);               // 0.2 a frame towards the player
            // -100 + 10 x 4 = -60.
            Assert.Equal(-60, gunship.x);                 // right at 4 from the left
            // 25 in 10 frames is 2.5 a frame.
            Assert.Equal(blockx - 25, block.x, 2);        // with the ground
            Assert.Equal(0, gunship.oktofire);            // its turret waits till it is on screen
            Assert.Equal(15, fish.frame);                 // its script's second step (8 updates a step)...
            Assert.True(fish.x < 668 && fish.y < 300);    // ...climbing to the left
            Assert.True(game.Until(() => sub.y <= 450, 400)); // the sub rises...
            Run(20);
            Assert.Equal(450, sub.y);                     // ...and stays
            Assert.Equal(0, fish.frame);                  // script ended (0): flies on on its last frame
            Assert.Equal(1, gunship.oktofire);
            // From x 660 at 4 a frame the saucer reaches x 0 after 165 frames, inside the 300
            // allowed.
            Assert.True(game.Until(() => !List("enemy_List").Contains(saucer), 300)); // gone past the left edge
        }

        [Fact]
        public void ShotEnemiesExplodeWithTheirSoundAndScore()
        {
            var saucer = Make(500, 400, 5);
            Shoot(saucer);
            // One frame is enough because the shot starts 10 px in front of the enemy.
            Run(1);
            Assert.DoesNotContain(saucer, List("enemy_List"));
            Assert.Contains(List("explosion_List"), o => ((Platypus.explosion)o).frame == 1);
            Assert.NotEqual(0, game.Get<int[]>("Soundplaying")[1]);   // small explosion sound
            Assert.Equal(10, game.Get<int[]>("score")[1]);
            Assert.Equal(1, game.Get<int>("secs_hit"));

            var bigun = Make(300, 450, 2);                // 350 hits
            int shots = 0;
            // Capped at 200 shots, so an enemy that never dies fails the test instead of hanging
            // it.
            for (; shots < 200 && List("enemy_List").Contains(bigun); shots++) { Shoot(bigun); Run(1); }
            Assert.InRange(shots, 30, 199);
            // The saucer's 10 plus the big un's 1000.
            Assert.Equal(1010, game.Get<int[]>("score")[1]);
            Assert.Equal(5, game.Get<int>("prims_hit"));
            Assert.Contains(List("explosion_List"), o => ((Platypus.explosion)o).frame == 41);
            Assert.NotEmpty(List("scores_List"));         // the 1000 floats up
        }

        [Fact]
        public void EnemiesFireAtThePlayerByDifficulty()
        {
            int Fire(int difficulty, int type)
            {
                game.Set("difficulty", difficulty);
                game.Get<CustomType>("enemyshot_List").DeleteEach();
                for (int i = 0; i < 20; i++) Make(800, 100 + i * 10, type).var1 = 1;
                Run(1);
                // The enemies are deleted right after that one frame, so only that frame's shots
                // are counted.
                game.Get<CustomType>("enemy_List").DeleteEach();
                return List("enemyshot_List").Count;
            }
            Assert.Equal(20, Fire(1, 5));                 // hard: every shot
            Assert.All(List("enemyshot_List"), o => Assert.True(((Platypus.enemyshot)o).mx < 0 && ((Platypus.enemyshot)o).shottype == 1)); // aimed at the player
            // Firing is random, so only loose bounds are checked. At one in two, the chance that
            // all 20 or none fire is 2 in 2^20.
            Assert.InRange(Fire(3, 5), 0, 15);            // easy: one in six
            Assert.InRange(Fire(2, 5), 1, 19);            // normal: one in two
            Assert.InRange(Fire(2, 1), 1, 19);
            Assert.Equal(20, Fire(1, 1));
            Assert.All(List("enemyshot_List"), o => Assert.Equal(2, ((Platypus.enemyshot)o).shottype)); // the laser
            // Two players (one above, two below the enemy): either is aimed at
            game.Get<CustomType>("enemyshot_List").DeleteEach();
            game.Get<Player[]>("players")[1].Join(PlayerIndex.Two);
            // The enemy fires from y 300 with one player above it at 100 and one below at 500, so
            // the sign of my shows which player was aimed at.
            game.Get<int[]>("x")[1] = game.Get<int[]>("x")[2] = 100;
            game.Get<int[]>("y")[1] = 100; game.Get<int[]>("y")[2] = 500;
            for (int i = 0; i < 40; i++) game.Game.fire_enemy_bullet(800, 300);
            // Killed before the asserts so player two never stays joined for later tests.
            game.Get<Player[]>("players")[1].Kill();
            Assert.Contains(List("enemyshot_List"), o => ((Platypus.enemyshot)o).my < 0);
            Assert.Contains(List("enemyshot_List"), o => ((Platypus.enemyshot)o).my > 0);
        }

        [Fact]
        public void BossTakesManyHitsItsTurretFiresAndItsEndLetsTheScriptGoOn()
        {
            var sub = Make(0, 0, 31);
            Assert.Single(List("turret_List"));
            Assert.True(game.Until(() => List("enemyshot_List").Count > 0, 600)); // the turret aims and fires
            // The script is still waiting on its opcode 50 step.
            Assert.True(game.Get<int>("dataevent") < 2);   // the script waits for it
            int shots = 0;
            for (; shots < 300 && List("enemy_List").Contains(sub); shots++) { Shoot(sub); Run(1); }
            Assert.InRange(shots, 30, 299);
            Assert.Equal(2500, game.Get<int[]>("score")[1]);
            Assert.True(List("explosion_List").Count(o => ((Platypus.explosion)o).frame == 41) >= 5);
            // Three frames for the turret to go and the script to move on.
            Run(3);
            Assert.Empty(List("turret_List"));
            Assert.Equal(2, game.Get<int>("dataevent"));  // the script went on
        }
    }
}
