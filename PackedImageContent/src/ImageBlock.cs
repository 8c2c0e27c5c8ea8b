using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace PackedImageContent
{
    //Run time format for storing a collection of sub-textures.
    public class ImageBlock
    {
        //Dictionary of sub-textures
        private Dictionary<String, ImageData> imageDictionary = new Dictionary<string, ImageData>();

        //Adds a ImageData object to collection
        public void Add(String name, ImageData image)
        {
            // Dictionary.Add throws on a duplicate or null name, so each sub-texture name must be
            // unique within a block.
            imageDictionary.Add(name, image);
        }

        //Determines whether ImageBlock collection contains the key 'name'
        public bool Contains(string name)
        {
            return imageDictionary.ContainsKey(name);
        }

        //Retrieves ImageData object from ImageBlock collection given the key 'name'
        public ImageData Retrieve(string name)
        {
            // The indexer throws KeyNotFoundException for an unknown name; call Contains first
            // when the name may be absent.
            return imageDictionary[name];
        }
    }

    //Stores single sub-texture information and image properties.
    public class ImageData
    {
        private int width;
        private int height;
        private Color[] pixels; 
        private Point[] hull; 

        //Constructor
        public ImageData(int width, int height, ref Color[] pixels, ref Point[] hull)
        {
            this.width = width;
            this.height = height;
            // The arrays are stored by reference, not copied, so later changes by the caller show
            // up in this image.
            this.pixels = pixels;
            this.hull = hull;
        }

        //Return array of pixels
        public Color[] Pixels
        {
            get
            {
                // This hands out the stored array itself, so writes through it change this image's
                // pixels.
                return pixels;
            }
        }

        //Return 2D Physics polygon shape
        public Point[] Hull
        {
            get
            {
                return hull;
            }
        }

        //Return sub-image width
        public int Width
        {
            get
            {
                return width;
            }
        }

        //Return sub-image height
        public int Height
        {
            get
            {
                return height;
            }
        }
    }
}
