using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using PadStandIn;
using Xunit;

namespace Platypus.Tests
{
    [Collection("game")]
    public class StorageTests
    {
        readonly GameFixture game;

        public StorageTests(GameFixture fixture) { game = fixture; }

        // The fields a run keeps (loadConfig/saveConfig).
        static readonly string[] Kept = { "hiscore", "hiname", "musicMasterVolume", "soundFXMasterVolume", "mbMusic", "mbRumbleOn",
            "screenXOffset", "screenYOffset", "screenWidthOffset", "screenHeightOffset" };

        // Runs 'run' with the saves in a new empty folder (given the save file's path); 'nextRun' puts the kept fields back as
        // this run found them (the next start, before loadConfig). Afterwards the folder and the fields are as they were.
        void WithSaveDir(Action<string, Action> run)
        {
            string before = Environment.GetEnvironmentVariable("PLATYPUS_SAVE_DIR");
            // A new folder each time, so no file from another run or test is read.
            string dir = Directory.CreateTempSubdirectory("platypus-save").FullName;
            // Arrays are cloned because tests write into them in place. Other values are kept as
            // they are.
            object[] values = Array.ConvertAll(Kept, n => game.Get(n) is Array a ? a.Clone() : game.Get(n));
            GameSettings.Settings settings = GameSettings.settings;
            int highest = Variables.HighestLevel;
            Action nextRun = () =>
            {
                // It clones again on every call, because nextRun can run twice: once inside 'run'
                // and once in the finally block. Writes after the first call must not reach the
                // saved copies.
                for (int i = 0; i < Kept.Length; i++) game.Set(Kept[i], values[i] is Array a ? a.Clone() : values[i]);
                GameSettings.settings = new GameSettings.Settings();
                // The furthest level is set back to the value found, so 9 after loadConfig can
                // only come from the file.
                typeof(Variables).GetField("lastHighestLevel", GameFixture.Any).SetValue(null, highest);
            };
            try
            {
                Environment.SetEnvironmentVariable("PLATYPUS_SAVE_DIR", dir);
                // The save file is under the folder the environment variable names, in
                // Platypus/config.xml.
                run(Path.Combine(dir, "Platypus", "config.xml"), nextRun);
            }
            finally
            {
                nextRun();
                GameSettings.settings = settings;
                Environment.SetEnvironmentVariable("PLATYPUS_SAVE_DIR", before);
                // The delete is recursive, so the Platypus subfolder and the file go too.
                Directory.Delete(dir, true);
            }
        }

        // The first title run shows the selector; the device it gives is kept, so the menu has no "(Y) SELECT STORAGE DEVICE"
        // (drawn while !saveLocationSet && saveLocationDisplayed), and the settings are loaded once after the delay.
        [Fact]
        public void DeviceIsChosenOnTheFirstTitle()
        {
            // There is no State helper here, so the name is parsed into the type of the current
            // gameState value.
            game.Set("gameState", Enum.Parse(game.Get("gameState").GetType(), "introLoop"));
            // Settings load after a delay; up to 100 frames are allowed.
            Assert.True(game.Until(() => game.Get<bool>("configLoaded"), 100));
            Assert.NotNull(game.Get("gmStorageDevice"));
            Assert.True(game.Get<bool>("saveLocationDisplayed"));
            Assert.True(game.Get<bool>("saveLocationSet"));
            Assert.Null(game.Get("gmContainer"));
        }

        void Tap(Buttons button) { game.Tap(0, button); }

        // Options changed on the title with pad one and left with B (saveConfig), and the furthest level, are what the next
        // start loads.
        [Fact]
        public void OptionsAndFurthestLevelComeBackNextRun()
        {
            WithSaveDir((file, nextRun) =>
            {
                VirtualPads.Plug(0);
                try
                {
                    game.Set("mbSettingsMenu", false);
                    game.Set("mbQuitMenu", false);
                    // Both menu flags are cleared first so initIntro brings back the title with no
                    // menu open.
                    game.Call("initIntro", false);
                    game.Frames(2);
                    game.Set("menuItem", 3); // OPTIONS
                    Tap(Buttons.A);
                    // Known start values make the taps give known results: music 5 to 4, sound FX
                    // 2 to 1, rumble from on to off.
                    game.Set("musicMasterVolume", 5);
                    game.Set("soundFXMasterVolume", 2);
                    game.Set("mbRumbleOn", true);
                    Tap(Buttons.DPadLeft); // music 4
                    Tap(Buttons.DPadDown);
                    Tap(Buttons.DPadLeft); // sound FX 1
                    game.Set("menuItem", 4);
                    Tap(Buttons.A); // rumble off
                    // The offsets are set directly. screenYOffset is left alone, so it must come
                    // back as 20.
                    game.Set("screenXOffset", (short)14);
                    game.Set("screenHeightOffset", (short)37);
                    Variables.HighestLevel = 9;
                    // B leaves the options, and that is when saveConfig writes the file.
                    Tap(Buttons.B);
                    Assert.False(game.Get<bool>("mbSettingsMenu"));
                }
                finally
                {
                    VirtualPads.Unplug(0);
                    game.Call("activateScreenOffsets");
                }
                // The file is read before nextRun, so this checks what B wrote.
                Assert.Contains("<MusicVolume>4</MusicVolume>", File.ReadAllText(file));

                nextRun();
                game.Call("loadConfig");
                Assert.Equal(4, game.Get<int>("musicMasterVolume"));
                Assert.Equal(1, game.Get<int>("soundFXMasterVolume"));
                // loadConfig also fills GameSettings.settings, which nextRun replaced with a new
                // one.
                Assert.Equal(4f, GameSettings.settings.MusicVolume);
                Assert.False(game.Get<bool>("mbRumbleOn"));
                Assert.Equal((short)14, game.Get<short>("screenXOffset"));
                Assert.Equal((short)20, game.Get<short>("screenYOffset"));
                Assert.Equal((short)37, game.Get<short>("screenHeightOffset"));
                Assert.Equal(9, Variables.HighestLevel);
            });
        }

        // A high score entered (highScoreEntered, then endHighscores saves) is in the next start's HALL OF FAME.
        [Fact]
        public void HighScoreStandsNextRun()
        {
            WithSaveDir((file, nextRun) =>
            {
                game.Get<int[]>("highest_score")[1] = 123450;
                game.Set("nameentered", "DUCKBILL");
                game.Get<int[]>("highScoreEnter_player")[0] = 1;
                game.Call("highScoreEntered", 1);
                game.Call("endHighscores");

                nextRun();
                // nextRun put the table back, so 100000 before loadConfig shows that 123450 comes
                // from the file.
                Assert.Equal(100000, game.Get<int[]>("hiscore")[1]);
                game.Call("loadConfig");
                Assert.Equal(123450, game.Get<int[]>("hiscore")[1]);
                Assert.Equal("DUCKBILL", game.Get<string[]>("hiname")[1]);
                // The new score pushes the old top score down to second place.
                Assert.Equal(100000, game.Get<int[]>("hiscore")[2]);
                Assert.Equal(20000, game.Get<int[]>("hiscore")[10]);
            });
        }

        // With no save file, or one that is not a settings file, loadConfig leaves what initialize set.
        [Fact]
        public void DefaultsStandWithoutAReadableFile()
        {
            WithSaveDir((file, nextRun) =>
            {
                // 'before' holds the live hiscore array, so writes into it in place would not
                // show. 'scores' is a copy to catch them.
                object[] before = Array.ConvertAll(Kept, game.Get);
                int[] scores = (int[])game.Get<int[]>("hiscore").Clone();
                // null means there is no file. The next entry writes a file that does not parse as
                // settings. null must come first, because once written the file stays.
                foreach (string content in new[] { null, "<Config><hiscore>" })
                {
                    if (content != null) File.WriteAllText(file, content);
                    game.Call("loadConfig");
                    Assert.Equal(before, Array.ConvertAll(Kept, game.Get));
                    Assert.Equal(scores, game.Get<int[]>("hiscore"));
                }
            });
        }
    }
}
