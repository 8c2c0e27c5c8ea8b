/*
 * Holds a surface's look: color, alpha, texture, and specular power and color. New brushes start
 * with alpha 1, specular black at power 0 and no texture, with the color given or white by
 * default. The copy constructor copies those five settings from another brush.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GarveNo
{
    public class brush
    {
        private Color mColor;
        private float mAlpha = 1;
        private texture mTexture;
        private float mSpecularPower = 0;
        private Color mSpecularColor = Color.Black;

        /// <summary>
        /// The copy constructor does not copy this field, so a copied brush starts at 0.
        /// </summary>
        public int index = 0;

        //
        // Methods
        //

        //
        // Constructor and Destructor
        //
        public brush()
        {
            createBrush(Color.White);
        }
        public brush(Color color)
        {
            createBrush(color);
        }
        /// <summary>
        /// A null origBrush throws NullReferenceException on the first field read.
        /// </summary>
        public brush(brush origBrush)
        {
            this.mColor = origBrush.mColor;
            this.mAlpha = origBrush.mAlpha;
            this.mTexture = origBrush.mTexture;
            this.mSpecularPower = origBrush.mSpecularPower;
            this.mSpecularColor = origBrush.mSpecularColor;
        }
        /// <summary>
        /// Sets only the color; every other field keeps its initializer value.
        /// </summary>
        private void createBrush(Color color)
        {
            mColor = color;
        }

        //
        //Properties
        //
        public texture Texture
        {
            get
            {
                return mTexture;
            }
            set
            {
                mTexture = value;
            }
        }
        /// <summary>
        /// The setter accepts any float as given, with no clamping to 0..1.
        /// </summary>
        public float Alpha
        {
            get
            {
                return mAlpha;
            }
            set
            {
                mAlpha = value;
            }
        }
        public Color Color
        {
            get
            {
                return mColor;
            }
            set
            {
                mColor = value;

            }
        }
        public float SpecularPower
        {
            get
            {
                return mSpecularPower;
            }
            set
            {
                mSpecularPower = value;
            }
        }
        public Color SpecularColor
        {
            get
            {
                return mSpecularColor;
            }
            set
            {
                mSpecularColor = value;
            }
        }
    }
}
