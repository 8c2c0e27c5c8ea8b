/*
 * Deserializes a binary sprite block into an ImageBlockContent, which ToImageBlock later converts
 * to the run-time ImageBlock. A leading count byte is followed by one record per sprite, each
 * holding a name, an optional hull, the width and height, and four planar colour channels. Fields
 * must be consumed in exactly this order, since nothing in the stream marks where a field starts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace PackedImageContent
{
    //Custom Binary content reader.
    public class ImageBlockContentReader : ContentTypeReader<ImageBlockContent>
    {
        protected override ImageBlockContent Read(ContentReader input, ImageBlockContent existingInstance)
        {
            // A fresh instance is built on every call and existingInstance is not used.
            ImageBlockContent imageBlockContent = new ImageBlockContent();

            Point[] tempHull = null;
            //Determine how many (N) SpriteSheets are to be read
            byte numberSprites = input.ReadByte();

            //Reads N number of SpriteSheets and colour channels
            for (int i = 0; i <= numberSprites; ++i)
            {
                string name = input.ReadString();
                // Resetting here gives a sprite without a hull a null Hull rather than the
                // previous sprite's points.
                tempHull = null;

                //Check if a hull is defined
                bool hasHull = input.ReadBoolean();
                if (hasHull)
                {
                    int hullSize = input.ReadInt32();
                    tempHull = new Point[hullSize];

                    //Determines whether hull should be stored as bytes or unsigned short
                    byte hullXSize = input.ReadByte();
                    byte hullYSize = input.ReadByte();

                    for (int j = 0; j < hullSize; ++j)
                    {
                        Point p = new Point();
                        
                        // A width byte of 1 means each coordinate is stored as one byte; any other
                        // value means an unsigned 16-bit value, and X and Y are sized
                        // independently.
                        if (hullXSize == 1)
                        {
                            p.X = input.ReadByte();
                        }
                        else
                        {
                            p.X = input.ReadUInt16();
                        }

                        if (hullYSize == 1)
                        {
                            p.Y = input.ReadByte();
                        }
                        else
                        {
                            p.Y = input.ReadUInt16();
                        }
                        tempHull[j] = p;
                    }
                }

                //Read ImageData attributes
                ushort spriteSheetWidth = input.ReadUInt16();
                ushort spriteSheetHeight = input.ReadUInt16();
                // For example, a 4 by 3 sprite gives 12 bytes in each channel.
                int pixelCount = spriteSheetWidth * spriteSheetHeight;

                //Read colour channel
                byte[] redChannel = readChannel(pixelCount, input);
                // Channels are stored one after another in red, green, blue, alpha order, each
                // pixelCount bytes long, and ConvertToColor recombines them by index.
                byte[] greenChannel = readChannel(pixelCount, input);
                byte[] blueChannel = readChannel(pixelCount, input);
                byte[] alphaChannel = readChannel(pixelCount, input);

                //Create ImageDataContent object and store in ImageBlockContent
                ImageDataContent imageDataContent = new ImageDataContent(name, spriteSheetWidth, spriteSheetHeight, 
                                                                         ref redChannel, ref greenChannel, ref blueChannel, 
                                                                         ref alphaChannel, ref tempHull);

                imageBlockContent.Add(imageDataContent);
            }
            return imageBlockContent;
        }

        //Reads an individual channel
        private byte[] readChannel(int pixelCount, ContentReader input)
        {
            // ContentReader.ReadBytes returns the next pixelCount bytes and advances the stream
            // past them.
            return input.ReadBytes(pixelCount);
        }
    }
}
