using System.Collections;
using System.Globalization;
using System.Reflection;
using GarveNo;
using Xunit;

namespace Platypus.Tests
{
    public class StartUpTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static object Field(System.Type type, object owner, string name) { return type.GetField(name, Any).GetValue(owner); }

        // The game from its start on a French machine: logos (the non-English Solvofen one), the loading screen, then the title loop.
        [Fact]
        public void GameStartsThroughLogosAndLoadingToTheTitle()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                using var game = new Platypus();
                game.RunOneFrame();
                game.IsFixedTimeStep = false; // the logos count updates, the loading counts milliseconds: no need to wait 60 ms a frame
                string seen = "";
                for (int frame = 0; frame < 5000 && !seen.EndsWith(" introLoop"); frame++)
                {
                    string state = Field(typeof(Platypus), game, "gameState").ToString();
                    if (!seen.EndsWith(" " + state)) seen += " " + state;
                    game.RunOneFrame();
                }
                Assert.Equal(" beldarixLogo loading initialize start introLoop", seen);

                var images = (IDictionary)Field(typeof(Graphics), null, "mdImages");
                Assert.EndsWith("logo/Solvofen_nonEN", (string)Field(typeof(Image), images[Field(typeof(Platypus), null, "solvoFenLogo")], "name"));
                Assert.Equal(854, Platypus.xRes);
                Assert.NotEqual(0, (int)Field(typeof(Platypus), game, "music_titleTune"));
                Assert.Equal(game.gmAsset.RetrieveImage("dummy"), game.renvevikLoadImage("gfx/not in the list")); // unknown: the dummy
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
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
                Assert.Equal("JOUER AU JEU", Field(localisation, null, "msStartGame"));
                Assert.Equal("", Field(localisation, null, "msMusicProvidedBy"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                localisation.GetMethod("Init").Invoke(null, null);
            }
        }
    }
}
