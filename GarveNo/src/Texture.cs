/*
 * Keeps a static registry that maps 1-based integer handles to texture objects. Create and Load
 * build a texture, then assignTextureID stores it and writes the handle back into the texture's
 * index. A handle popped from freeTextures is reused before the list grows. getTextureFromIndex
 * turns a handle back into its texture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GarveNo
{
    public class Texture
    {
        internal static System.Collections.ArrayList maTextureList = new System.Collections.ArrayList();
        /// <summary>
        /// Holds 1-based handles whose list slots can be refilled; it is checked before the list
        /// grows.
        /// </summary>
        internal static System.Collections.Stack freeTextures = new System.Collections.Stack();
        public static int Create(int width, int height, byte flags)
        {
            return Create(width, height, flags, 1);
        }
        public static int Create(int width, int height)
        {
            // Without an argument, flags default to 1 and frames to 1.
            byte flags = 1;
            return Create(width, height, flags, 1);
        }
        public static int Create(int width, int height, byte flags, int frames)
        {
            texture lTexture = new texture(Graphics.gmGraphics.GraphicsDevice, width, height, flags);
            assignTextureID(lTexture);
        
            return lTexture.index;
        }
        public static int Load(string file)
        {
            byte flags = 1;
            return Load(file, flags);
        }
        public static int Load(string file, byte flags)
        {
            texture lTexture =  new texture(BliXNA.contentPathAdd() + BliXNA.removeFileExtension(file), flags);
                  

            //assign handle and index
            assignTextureID(lTexture);

    return lTexture.index;
        }

        public static void Scale(int texture, float u_scale, float v_scale)
        {
            texture tTexture = getTextureFromIndex(texture);
            tTexture.Scale = new Vector2(u_scale, v_scale);
        }

        public static int TotalActive()
        {
            return maTextureList.Count;
        }
        //INTERNALS
        internal static void assignTextureID(texture texture)
        {
            int freeIndex, index = 0;
            //find valid ID to assign to this texture
            if (freeTextures.Count > 0)
            {
                // Handles count from 1, so popped handle 3 refills list slot 2.
                freeIndex = (int)freeTextures.Pop();

                //assign texture to a free node
                maTextureList[freeIndex - 1] = texture; // handles count from 1
                index = freeIndex;

            }
            else
            {
                //grow the arrays
                //assign new texture as last item
                index = maTextureList.Count + 1;
                maTextureList.Add(texture);
            }
            texture.index = index;
            
            return;
        }

        internal static texture getTextureFromIndex(int index)
        {
            texture returnValue = null;
           
            // Handles of 0, negative handles or handles above the list count give null.
            if (index > 0 && index <= maTextureList.Count)
                returnValue = (texture)maTextureList[index-1];

            return returnValue;            
        }
    }
}
