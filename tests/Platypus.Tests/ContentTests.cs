using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Platypus.Tests
{
    public class ContentTests
    {
        // Every placeholder picture the content project builds loads by name from the "Content" root as GarveNo loads it:
        // a Color texture (GarveNo splits sheets and makes collision maps from Color data) of one opaque colour
        // that the game does not mask out; the font loads and has the accented letters of the translations.
        [Fact]
        public void PlaceholderPicturesAndFontLoadByName()
        {
            // The GraphicsDeviceManager registers itself with the game when constructed, so it
            // needs no variable. RunOneFrame then creates the GraphicsDevice, which
            // Content.Load<Texture2D> needs.
            using var game = new Game();
            new GraphicsDeviceManager(game);
            game.RunOneFrame();
            game.Content.RootDirectory = "Content";
            int count = 0;
            foreach (string folder in new[] { "gfx", "logo" })
                foreach (string file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Content", folder), "*.xnb"))
                {
                    // An .xnb with an .ogg beside it is a Song, and Load<Texture2D> would fail on
                    // it.
                    if (File.Exists(Path.ChangeExtension(file, ".ogg"))) continue; // a song
                    var texture = game.Content.Load<Texture2D>(folder + "/" + Path.GetFileNameWithoutExtension(file));
                    var px = new Color[1];
                    // Each picture is one colour, so its top-left pixel stands for all of it.
                    texture.GetData(0, new Rectangle(0, 0, 1, 1), px, 0, 1);
                    Assert.Equal(SurfaceFormat.Color, texture.Format);
                    Assert.Equal(255, px[0].A);
                    Assert.NotEqual(new Color(248, 248, 248), px[0]);
                    count++;
                }
            // Without this floor, an empty or misplaced Content folder would pass with no picture
            // tested.
            Assert.True(count > 500);
            Assert.True(game.Content.Load<SpriteFont>("SpriteFont").MeasureString("TRÈS ÜBER").X > 0);
        }
    }
}
