using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using GarveNo;
using Microsoft.Xna.Framework.Input;
using PadStandIn;
using Xunit;

namespace Platypus.Tests
{
    // The real game, started once a process (GarveNo sets itself up once) as Program.Main starts it, on a French machine:
    // logos, loading, initialize, then the title loop. Every test class that drives the game joins the collection "game".
    public class GameFixture : IDisposable
    {
        /// <summary>
        /// Static is included so Get and Set also reach static fields. FieldInfo ignores the
        /// instance for those.
        /// </summary>
        public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public readonly Platypus Game;
        /// <summary>
        /// Each state is added with a leading space, e.g. " logos loading ... introLoop". A state
        /// is added when it differs from the last one added.
        /// </summary>
        public readonly string StatesSeen = ""; // the game states the start went through, each once
        public readonly string SolvofenLogo; // the name of the Solvofen logo image the start loaded

        public GameFixture()
        {
            // The game saves to a folder of this process, never the user's (the Storage stand-in reads PLATYPUS_SAVE_DIR).
            Environment.SetEnvironmentVariable("PLATYPUS_SAVE_DIR", Directory.CreateTempSubdirectory("platypus-tests").FullName);
            CultureInfo culture = CultureInfo.CurrentCulture;
            // fr-FR writes decimals with a comma, so the start runs with number text that is not
            // in the invariant format.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                Game = new Platypus();
                Game.RunOneFrame();
                Game.IsFixedTimeStep = false; // the logos count updates, the loading counts milliseconds: no need to wait 60 ms a frame
                // At most 5000 frames. The loop stops once introLoop is the latest state seen.
                for (int frame = 0; frame < 5000 && !StatesSeen.EndsWith(" introLoop"); frame++)
                {
                    string state = Get("gameState").ToString();
                    if (!StatesSeen.EndsWith(" " + state)) StatesSeen += " " + state;
                    Game.RunOneFrame();
                }
                // GarveNo's private static image table, keyed by the value the game keeps in
                // solvoFenLogo.
                var images = (IDictionary)typeof(Graphics).GetField("mdImages", Any).GetValue(null);
                SolvofenLogo = (string)typeof(Image).GetField("name", Any).GetValue(images[Get("solvoFenLogo")]);
            }
            finally
            {
                // Restored even if the start throws. Localisation.Init is run again after the
                // culture is put back.
                CultureInfo.CurrentCulture = culture;
                typeof(Platypus).Assembly.GetType("Platypus.Localisation").GetMethod("Init").Invoke(null, null);
            }
        }

        // A field of the game (instance or static) by name.
        public object Get(string name) { return Field(name).GetValue(Game); }
        public T Get<T>(string name) { return (T)Get(name); }
        /// <summary>
        /// SetValue throws ArgumentException when value is not of the field's type.
        /// </summary>
        public void Set(string name, object value) { Field(name).SetValue(Game, value); }
        // A method of the game by name.
        public object Call(string name, params object[] args) { return typeof(Platypus).GetMethod(name, Any).Invoke(Game, args); }

        public void Frames(int count) { for (int i = 0; i < count; i++) Game.RunOneFrame(); }

        // A button pressed and let go on a pad of the stand-in, two frames each.
        public void Tap(int pad, Buttons button)
        {
            VirtualPads.Press(pad, button);
            Frames(2);
            VirtualPads.Release(pad, button);
            Frames(2);
        }

        // A game state by its name.
        public object State(string name) { return Enum.Parse(Get("gameState").GetType(), name); }

        // Runs frames until 'done' (at most 'max'); true when it came.
        public bool Until(Func<bool> done, int max = 5000)
        {
            for (int i = 0; i < max && !done(); i++) Game.RunOneFrame();
            // done() is checked once more so a condition that came on the last frame still counts.
            return done();
        }

        static FieldInfo Field(string name)
        {
            // Walks up the base types because GetField on a class does not return private fields
            // declared in its base classes.
            for (Type t = typeof(Platypus); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) return f;
            }
            throw new MissingFieldException("Platypus", name);
        }

        public void Dispose()
        {
            Game.Dispose();
            // Removes the temporary save folder with everything the game wrote there.
            Directory.Delete(Environment.GetEnvironmentVariable("PLATYPUS_SAVE_DIR"), true);
        }
    }

    /// <summary>
    /// One GameFixture is built for all classes in the "game" collection and disposed after the
    /// last of them.
    /// </summary>
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
