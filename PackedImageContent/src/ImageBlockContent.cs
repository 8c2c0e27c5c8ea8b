using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;



namespace PackedImageContent
{
    //Custom intermediary format for storing a collection of sub-images.
    public class ImageBlockContent
    {
        //Collection of all ImageDataContent objects
        public List<ImageDataContent> imageDataContent = new List<ImageDataContent>();

        //Adds ImageDataContent objects to the ImageBlockContent collection
        public void Add(ImageDataContent image)
        {
            imageDataContent.Add(image);
        }

        //Converts ImageBlockContent object to the run-time format
        public ImageBlock ToImageBlock()
        {
            ImageBlock imageBlock = new ImageBlock();

            foreach (ImageDataContent idc in imageDataContent)
            {
                Color[] cols = idc.ConvertToColor();
                // The hull array is shared with the content object rather than copied.
                ImageData id = new ImageData(idc.width, idc.height, ref cols, ref idc.hull);
                // A repeated name throws from ImageBlock.Add and abandons the whole conversion.
                imageBlock.Add(idc.name, id);
            }

            return imageBlock;
        }
    }

    //Intermediary format for storing ImageData objects.
    public class ImageDataContent
    {
        public string name;
        public ushort width;
        public ushort height;
        public byte[] redChannel;
        public byte[] greenChannel;
        public byte[] blueChannel;
        public byte[] alphaChannel;
        public Point[] hull;

        //Constructor
        public ImageDataContent(string name, ushort width, ushort height, ref byte[] redChannel, ref byte[] greenChannel, 
                                                                          ref byte[] blueChannel, ref byte[] alphaChannel,
                                                                          ref Point[] hull)
        {
            this.name = name;
            this.width = width;
            this.height = height;
            this.redChannel = redChannel;
            this.greenChannel = greenChannel;
            this.blueChannel = blueChannel;
            this.alphaChannel = alphaChannel;
            this.hull = hull;
        }

        //Converts image channels into Xna color objects (Prepares data to be used in Texture2D)
        public Color[] ConvertToColor()
        {
            // The ushort sizes are promoted to int before multiplying; e.g. 100 by 50 gives 5000
            // pixels, and a zero size gives an empty array.
            Color[] returnArray = new Color[width * height];
            for (int i = 0; i < (width * height); i++)
            {
                // The four channels are parallel arrays indexed in the same pixel order. Each must
                // hold at least width * height bytes, or this throws IndexOutOfRangeException.
                returnArray[i] = new Color(redChannel[i], greenChannel[i], blueChannel[i], alphaChannel[i]);
            }
            return returnArray;
        }
    }
}
