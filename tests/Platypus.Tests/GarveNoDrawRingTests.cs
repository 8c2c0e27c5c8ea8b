using System.Reflection;
using GarveNo;
using Microsoft.Xna.Framework;
using Xunit;

namespace Platypus.Tests
{
    [Collection("garveno")]
    public class GarveNoDrawRingTests
    {
        readonly GarveNoGame game;

        public GarveNoDrawRingTests(GarveNoFixture fixture) { game = fixture.Game; }

        // The ring of draw objects starts again after its last slot for a primitive as it does for an image
        // (the title's stars, menu box and images reached the end of the ring within a minute).
        [Fact]
        public void ARectangleFlushedPastTheLastSlotOfTheDrawRingIsDrawn()
        {
            // Reflection on a private static counter: if the type or field is renamed, GetType or
            // GetField returns null and the test fails with a null reference, not an assertion.
            FieldInfo count = typeof(Graphics).Assembly.GetType("GarveNo.DrawObject").GetField("miObjectCount", BindingFlags.NonPublic | BindingFlags.Static);
            int image = Graphics.CreateImage(2, 2);
            game.Frame = () =>
            {
                Graphics.ClsColor(0, 0, 0);
                Graphics.Cls();
                // Set inside the frame, after Cls, so the next draw object lands in the ring's
                // last slot.
                count.SetValue(null, 2999);
                Graphics.DrawImage(image, 60, 40); // the last slot
                Graphics.SetColor(255, 0, 0);
                Graphics.Rect(0, 0, 4, 4, true);
                Graphics.DrawImage(image, 60, 40); // flushes the rectangle
            };
            game.RunOneFrame();
            // Cleared so frames run later by other tests on the shared game don't repeat this
            // drawing and counter change.
            game.Frame = () => { };
            // Index 0 is pixel (0,0), inside the 4x4 rectangle.
            Assert.Equal(Color.Red, game.Pixels[0]);
        }

        // A block drawn when the rectangle before it takes the last slot of the draw ring, and the image ring is full.
        [Fact]
        public void ABlockDrawnPastTheLastSlotOfBothRingsIsDrawn()
        {
            FieldInfo count = typeof(Graphics).Assembly.GetType("GarveNo.DrawObject").GetField("miObjectCount", BindingFlags.NonPublic | BindingFlags.Static);
            FieldInfo images = typeof(imageObject).GetField("miImageCount", BindingFlags.NonPublic | BindingFlags.Static);
            int image = Graphics.CreateImage(2, 2);
            game.Frame = () =>
            {
                Graphics.ClsColor(0, 0, 0);
                Graphics.Cls();
                count.SetValue(null, 2999);
                // Sets the image counter to the value this test treats as a full image ring.
                images.SetValue(null, 2500);
                Graphics.SetColor(255, 0, 0);
                Graphics.Rect(0, 0, 4, 4, true);
                Graphics.DrawBlock(image, 8, 0); // flushes the rectangle into the last slot
            };
            game.RunOneFrame();
            game.Frame = () => { };
            Graphics.FreeImage(image);
            // Index 8 is pixel (8,0), the block's first pixel; a created image draws white.
            Assert.Equal(new[] { Color.Red, Color.White }, new[] { game.Pixels[0], game.Pixels[8] });
        }
    }
}
