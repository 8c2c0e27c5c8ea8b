/*
 * Loads a SpriteFont by asset name through the shared content manager.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GarveNo
{
    class font
    {
        public SpriteFont mfont;
        public int index;

        public font(string file)
        {
            mfont = BliXNA.gmContent.Load<SpriteFont>(file);
        }
    }
}
