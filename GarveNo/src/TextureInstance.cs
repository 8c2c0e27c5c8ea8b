/*
 * Wraps a Texture2D that is loaded by name through the shared content manager, created blank at a
 * given size, or taken from a BasicEffect, and reads per-axis clamp settings from a flags byte.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GarveNo
{
    public class texture
    {
        public Texture2D lmTexture;
        public int index;
        Vector2 scale = new Vector2(1f, 1f);

        public bool ClampU;
        public bool ClampV;

        public texture(string textureName, byte flags)
        {
            createTexture(BliXNA.gmContent.Load<Texture2D>(textureName), flags);
        }

        public texture(GraphicsDevice device, int width, int height, byte flags)
        {
            createTexture(new Texture2D(device, width, height), flags);
        }

        public texture(GraphicsDevice device, BasicEffect effect)
        {
            // Flags are 0 here, so neither axis clamps.
            createTexture(effect.Texture, 0);
        }

        #region internal

        void createTexture(Texture2D pTexture, byte flags)
        {
            this.lmTexture = pTexture;
            // Bit 0x10 sets ClampU and bit 0x20 sets ClampV, so flags 0x30 sets both and 0x01 sets
            // neither.
            this.ClampU = Convert.ToBoolean(flags & 0x10);
            this.ClampV = Convert.ToBoolean(flags & 0x20);
        }

        #endregion

        public Vector2 Scale { get { return scale; } set { scale = value; } }
    }
}
