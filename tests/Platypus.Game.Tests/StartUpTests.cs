/*
 * Checks what the shared game fixture's start-up leaves behind: the states it passed through, the
 * logo and resolution it picked, the title music it loaded, and the fallback for an unknown image.
 * It also checks that clearSound frees sounds without touching the images that share their
 * handles, and that Localisation.Init follows the current culture. Any test that swaps shared
 * state (the sound list, the current culture) puts it back in finally, so later tests in the
 * "game" collection still see the start-up state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using GarveNo;
using Xunit;

namespace Platypus.Tests
{
    [Collection("game")]
    public class StartUpTests
    {
        readonly GameFixture game;

        public StartUpTests(GameFixture fixture) { game = fixture; }

        // The game from its start on a French machine (GameFixture): logos (the non-English Solvofen one), the loading screen, then the title loop.
        [Fact]
        public void GameStartsThroughLogosAndLoadingToTheTitle()
        {
            // The whole state history is compared as one string, so both the order and the absence
            // of any extra state are checked.
            Assert.Equal(" beldarixLogo loading initialize start introLoop", game.StatesSeen);
            Assert.EndsWith("logo/Solvofen_nonEN", game.SolvofenLogo);
            Assert.Equal(854, Platypus.xRes);
            Assert.NotEqual(0, game.Get<int>("music_titleTune"));
            // An image name that is not in the list yields the same handle as the "dummy" image.
            Assert.Equal(game.Game.gmAsset.RetrieveImage("dummy"), game.Game.renvevikLoadImage("gfx/not in the list")); // unknown: the dummy
        }

        // clearSound lets go of the sounds the game loaded (Sound.Free), not of the images that have the same handles.
        [Fact]
        public void ClearSoundFreesTheSoundsNotTheImages()
        {
            // The real list is swapped for an empty one, so clearSound only meets the single entry
            // this test adds.
            object sounds = game.Get("SoundLoader_List");
            game.Set("SoundLoader_List", new CustomType());
            try
            {
                int sound = Sound.Load("sfx/click", false, false, 1);
                new Platypus.SoundLoader(game.Get<CustomType>("SoundLoader_List"), false) { sound_im = sound, filename = "sfx/click" };
                // The handle's width, read through Graphics, is checked again after clearSound to
                // show the image side survived.
                int width = Graphics.ImageWidth(sound);
                game.Call("clearSound");
                Assert.Equal(width, Graphics.ImageWidth(sound));
                // Once the sound is freed, playing its handle fails the lookup with
                // KeyNotFoundException.
                Assert.Throws<KeyNotFoundException>(() => Sound.Play(sound));
                Assert.Empty(game.Get<CustomType>("SoundLoader_List").list);
            }
            finally
            {
                game.Set("SoundLoader_List", sounds);
            }
        }

        // Localisation.Init picks the language from the machine's culture.
        [Fact]
        public void FrenchMachineGetsFrenchText()
        {
            System.Type localisation = typeof(Platypus).Assembly.GetType("Platypus.Localisation");
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                localisation.GetMethod("Init").Invoke(null, null);
                Assert.Equal("French", localisation.GetProperty("Language").GetValue(null).ToString());
                Assert.Equal("JOUER AU JEU", localisation.GetField("msStartGame", GameFixture.Any).GetValue(null));
                Assert.Equal("", localisation.GetField("msMusicProvidedBy", GameFixture.Any).GetValue(null));
            }
            finally
            {
                // Init runs again after the culture is restored, so the static texts match the
                // machine again for later tests.
                CultureInfo.CurrentCulture = culture;
                localisation.GetMethod("Init").Invoke(null, null);
            }
        }
    }
}
