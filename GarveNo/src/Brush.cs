/*
 * Static front end that turns brush settings into integer handles. Each create or load call builds
 * a brush, stores it in the shared list BliXNA.maBrushList and returns its 1-based handle. The
 * setters look the handle up with getBrushFromIndex and do nothing when the handle is out of
 * range. Handles waiting in BliXNA.freeBrushes are reused before the list grows.
 */
namespace GarveNo {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class Brush
    {
        public static int Create()
        {
            return Brush.Create(Microsoft.Xna.Framework.Color.Black);
        }
        
        public static int Create(float red, float green, float blue)
        {
            // Takes channels on a 0-255 scale and divides them by 255, so (255,128,0) becomes
            // about (1.0,0.502,0.0).
            return Brush.Create(new Color(red / 255, green / 255, blue / 255));
        }

        public static int Create(Color color)
        {
            brush tmpBrush = new brush(color);
            Brush.assignBrushID(tmpBrush);
            return tmpBrush.index;
        }

        public static int Load(string texture_file)
        {
            return Brush.Load(texture_file, 1, 1.0f, 1.0f);
        }

        public static int Load(string texture_file, byte flags)
        {
            return Brush.Load(texture_file, flags, 1.0f, 1.0f);
        }

        /// <summary>
        /// The asset name is the content path plus the file name without its extension. The texture
        /// gets its own handle before the brush is built around it.
        /// </summary>
        public static int Load(string texture_file, byte flags, float u_scale, float v_scale)
        {            
            texture loadedTexture = new texture(
                BliXNA.contentPathAdd() + BliXNA.removeFileExtension(texture_file),
                flags);
            GarveNo.Texture.assignTextureID(loadedTexture); 

            // Create and return a brush.
            GarveNo.brush tmpBrush = new GarveNo.brush();
            tmpBrush.Texture = loadedTexture;
            Brush.assignBrushID(tmpBrush); 

            return tmpBrush.index;
        }
        
        public static void Alpha(int brush, float alpha)
        {
            GarveNo.brush tmpBrush = Brush.getBrushFromIndex(brush);
            // Alpha is clamped to 0..1, so 1.5 is stored as 1 and -0.2 as 0.
            if (tmpBrush != null)
                tmpBrush.Alpha = MathHelper.Clamp(alpha, 0, 1);
        }

        public static void Color(int brush, float red, float green, float blue)
        {
            Brush.Color(brush, new Color(red/255, green/255, blue/255));
        }

        public static void Color(int brush, Color color)
        {
            GarveNo.brush tmpBrush = Brush.getBrushFromIndex(brush);
            if (tmpBrush != null)
                tmpBrush.Color = color;
        }
        
        public static void Shininess(int brush, float shininess)
        {
            GarveNo.brush _brush = Brush.getBrushFromIndex(brush);
            if (_brush != null)
            {
                // Values outside 0..1 are clamped first. Shininess 0.5 then gives a specular power
                // of 5 and a mid-grey specular color of (0.5,0.5,0.5).
                shininess = MathHelper.Clamp(shininess, 0.0f, 1.0f);
                _brush.SpecularPower = shininess * 10f; //try to avoid using powers of 2 here.  Can cause bandingthings here and
                _brush.SpecularColor = new Color(shininess, shininess, shininess); // red looks funny behind a blue model, for example.
            }
        }

        public static void Specular(int brush, float specular)
        {
            GarveNo.brush _brush = Brush.getBrushFromIndex(brush);
            if (_brush != null)
            {
                // Sets only the power, from 0 to 10; the specular color keeps its previous value.
                specular = MathHelper.Clamp(specular, 0.0f, 1.0f);
                _brush.SpecularPower = specular * 10f; //try to avoid using powers of 2 here.
            }
        }

        public static void SpecularColor(int brush, float red, float green, float blue)
        {
            Brush.SpecularColor(brush, new Color(red / 255, green / 255, blue / 255));
        }

        public static void SpecularColor(int brush, Color specularColor)
        {
            GarveNo.brush tmpBrush = Brush.getBrushFromIndex(brush);
            if (tmpBrush != null)
                tmpBrush.SpecularColor = specularColor;
        }
        
        public static void Texture(int brush, int texture)
        {
            Brush.Texture(brush, texture, 0, 0);                                          
        }	

        public static void Texture(int brush, int texture, int frame)
        {
            Brush.Texture(brush, texture, frame, 0);                                           
        }	

        public static void Texture(int brush, int texture, int frame, int index)
        {                                                                               
            GarveNo.texture tmpTexture = GarveNo.Texture.getTextureFromIndex(texture);
            GarveNo.brush tmpBrush = Brush.getBrushFromIndex(brush);
            if (tmpBrush != null)
                tmpBrush.Texture=tmpTexture;
        }       

        private static void assignBrushID(GarveNo.brush brush)
        {
            int newBrushIndex;
            // A waiting handle is reused first, so the list does not grow. The popped handle is
            // 1-based, which is why its slot is newBrushIndex - 1. Otherwise the new handle is
            // Count + 1: with three brushes stored, the next handle is 4.
            if (BliXNA.freeBrushes.Count > 0)
            {
                newBrushIndex = (int)BliXNA.freeBrushes.Pop();
                BliXNA.maBrushList[newBrushIndex - 1] = brush;
            }
            else
            {
                newBrushIndex = BliXNA.maBrushList.Count + 1;
                BliXNA.maBrushList.Add(brush);
            }

            // The brush keeps its own handle, which is how Create and Load can return it.
            brush.index = newBrushIndex;
        }

        internal static GarveNo.brush getBrushFromIndex(int index)
        {
            GarveNo.brush tmpBrush = null;
            // Handle 0, negative handles and handles past the end of the list give null, which
            // callers treat as nothing to change.
            if (index > 0 && index <= BliXNA.maBrushList.Count)
                tmpBrush = (GarveNo.brush)BliXNA.maBrushList[index - 1];

            return tmpBrush;
        }
    }
}
