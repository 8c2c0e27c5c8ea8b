/*
 * Bundles a font, a string, its position, colour, blend mode and viewport, so that one text draw
 * can be stored as a single value, as DrawObject does.
 */
namespace GarveNo
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    internal struct text2D
    {
        public SpriteFont font;
        public string txt;
        public Vector2 pos;
        public Color color;
        public Graphics.BlendModes blendMode;
        public Viewport viewport;
        public text2D(SpriteFont font, string txt, Vector2 pos, Color color, Graphics.BlendModes blendMode, Viewport viewPort)
        {
            this.font = font;
            this.txt = txt;
            this.pos = pos;
            this.color = color;
            this.blendMode = blendMode;
            viewport = viewPort;
        }
    }
}
