using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace GarveNo
{
    //
    // 2D Rendering API
    //
    public class imageObject
    {
        #region Public Instance Methods


        /// <summary>
        /// Holds one queued image draw, filled by AddImage and replayed by Draw.
        /// </summary>
        public imageObject(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
        }


        // Copies the relevant data from the image and sprite and stores
        // ready for drawing later on
        public void AddImage(int x, int y, ref Image image, bool useAlpha, 
            int frame, Vector2 scale, Color color, float rotation, 
            ref Viewport viewPort, Graphics.BlendModes blendMode)
        {
            // Copy the other various details
            positionX = x;
            positionY = y;
            this.image = image;
            this.useAlpha = useAlpha;
            this.frame = frame;
            this.scale = scale;
            this.color = color;
            // Callers pass degrees; SpriteBatch takes radians.
            this.rotation = MathHelper.ToRadians(rotation);
            // Copied into a Rectangle so Draw can shift it and intersect with it.
            this.viewPort = new Rectangle(viewPort.X, viewPort.Y, viewPort.Width, viewPort.Height);
            this.blendMode = blendMode;


            // Static, so it counts images added across all instances since the last Reset.
            miImageCount++;
        }


        // Reset the offset pointer
        // Should be called once every frame
        public static void Reset()
        {
            // Call once per frame so the count starts again from zero.
            miImageCount = 0;
        }


        // Return the current index
        public static int CurrentIndex
        {
            get
            {
                return miImageCount;
            }
        }


        // legacy name - deprecated
        public static void ResetIndex()
        {
            miImageCount = 0;
        }


        // Draws the current image
        public void Draw(ref SpriteBatch spriteBatch)
        {
            // Set the position of the image on screen
            positionRectangle.X = 0;
            positionRectangle.Y = 0;
            positionRectangle.Width = image.Width;
            // Unscaled image size; the source rectangle is measured in texture pixels.
            positionRectangle.Height = image.Height;

            // X HANDLE ----------------
            if (scale.X != 1.0f)
            {
                // Shifts this object's own viewport copy by the handle at draw scale, e.g. HandleX
                // 8 at scale 2 moves it 16 pixels.
                viewPort.X += (int)(image.HandleX * scale.X);
                // Truncated, so width 30 at scale 1.5 gives 45 and 31 gives 46.
                destRect.Width = (int)(positionRectangle.Width * scale.X);
            }
            else
            {
                viewPort.X += image.HandleX;
                destRect.Width = positionRectangle.Width;
            }

            // Y HANDLE ----------------
            if (scale.Y != 1.0f)
            {
                viewPort.Y += (int)(image.HandleY * scale.Y);
                destRect.Height = (int)(positionRectangle.Height * scale.Y);
            }
            else
            {
                viewPort.Y += image.HandleY;
                destRect.Height = positionRectangle.Height;
            }

            // Final positioning
            positionRectangle.X = positionX;
            positionRectangle.Y = positionY;
            destRect.X = positionX;
            destRect.Y = positionY;
            
            // Only draw the visible section into the border rectangle
            Rectangle.Intersect(ref viewPort, ref destRect, out destRect);

            // Work out the source rectangle we need for this image
            Rectangle.Intersect(ref viewPort, ref positionRectangle, out sourceRect);

            // How far the viewport's left edge cuts into the image: image at X 40 and viewport at
            // 50 start the source at column 10.
            if (positionRectangle.X < viewPort.X)
            {
                sourceRect.X = viewPort.X - positionRectangle.X;
            }
            else
            {
                sourceRect.X = 0;
            }
            
            if (positionRectangle.Y < viewPort.Y)
            {
                sourceRect.Y = viewPort.Y - positionRectangle.Y;
            }
            else
            {
                sourceRect.Y = 0;
            }

            // Draw the image on the screen
            // NB: Rotation must be handled after clipping
            spriteBatch.Draw(image.lmTexture[frame],       // the image to be drawn
                             destRect,           // the region of the screen
                             sourceRect,         // the source region from the image
                             color,              // tinge of color
                             rotation,           // rotation
                             image.HandleAsVector,        // the image tex coords origin
                             SpriteEffects.None, // effects (reflections)
                             0.0f);              // layer depth within sprite batch

        }


        #endregion


        #region Public Instance Properties


        // Retrieves the blend mode used to draw the image
        public Graphics.BlendModes BlendMode
        {
            get
            {
                return blendMode;
            }
        }
        #endregion


        #region Fields


        // Drawing stuff
        public Image image;
        private int positionX;
        private int positionY;
        private float rotation;
        private Vector2 scale;
        private Color color;
        private int frame;
        private Rectangle viewPort;
        private Graphics.BlendModes blendMode;
        private GraphicsDevice graphicsDevice;
        private bool useAlpha;


        // Offset command - the number of entity commands that have been processed
        private static int miImageCount = 0;

        // Working rectangles - just to keep garbage collection down
        static Rectangle positionRectangle;
        /// <summary>
        /// Shared by every instance, so one Draw must finish before the next begins.
        /// </summary>
        static Rectangle destRect;
        static Rectangle sourceRect;


        #endregion
    }
    

    public class Sprite
    {
        #region Public Methods


        /// <summary>
        /// Defaults to flags 1 and parent 0.
        /// </summary>
        public static int Load(string tex_file)
        {
            return Load(tex_file, 1, 0);
        }
        

        public static int Load(string tex_file, byte tex_flags)
        {
            return Load(tex_file, tex_flags, 0);
        }
        

        public static int Load(string tex_file, byte tex_flags, int parent)
        {
            // The extension is dropped and the content path prefix added, giving the asset name
            // passed to the content loader.
            sprite Sprite = new sprite(BliXNA.gmGame, Graphics.gmGraphics, 
                BliXNA.gsContentPathExtension + BliXNA.removeFileExtension(tex_file));
            
            entity spriteEntity = Sprite;
            Entity.assignEntityID(spriteEntity, parent);
            
            // This index is the handle the other Sprite methods take.
            return spriteEntity.index;
        }
        
        
        public static void Scale(int sprite, float x_scale, float y_scale)
        {
            Scale(sprite, new Vector2(x_scale, y_scale));
        }


        public static void Scale(int sprite, Vector2 scale)
        {
            entity entitySprite = Entity.mdEntities[sprite];
            // A null slot returns quietly, and entities of any other class are ignored below.
            if ( entitySprite == null) return;
            if (entitySprite.entityClass == BliXNA.entityClasses.Sprite)
            {
                sprite Sprite = (sprite)entitySprite;
                // Scale (1.5, 1) sets a size of (3, 2).
                Sprite.Scale = new Vector2(2, 2) * scale; //set, not multiplied: scale 1 is the first size, 2 units a side
            }
        }
        

        public static void Rotate(int sprite, float angle)
        {
            entity entitySprite = Entity.mdEntities[sprite];
            if (entitySprite == null) return;
            if (entitySprite.entityClass == BliXNA.entityClasses.Sprite)
            {
                sprite Sprite = (sprite)entitySprite;
                Sprite.RotationAngle = angle;
            }
        }
        

        public static void ViewMode(int sprite, int view_mode)
        {
            entity entitySprite = Entity.mdEntities[sprite];
            if (entitySprite == null) return;
            if (entitySprite.entityClass == BliXNA.entityClasses.Sprite)
            {
                sprite Sprite = (sprite)entitySprite;
                // The byte cast keeps the low 8 bits, so 257 becomes 1.
                Sprite.ViewMode = (byte)view_mode;
            }
        }
        

        public static void Handle(int sprite, float x_handle, float y_handle)
        {
            Handle(sprite, new Vector2(x_handle, y_handle));
        }
        

        public static void Handle(int sprite, Vector2 position)
        {
            entity entitySprite = Entity.mdEntities[sprite];
            if (entitySprite == null) return;
            if (entitySprite.entityClass == BliXNA.entityClasses.Sprite)
            {
                // Each handle axis is clamped to [-1, 1], so 2.5 becomes 1.
                position.X = MathHelper.Clamp(position.X, -1, 1);
                position.Y = MathHelper.Clamp(position.Y, -1, 1);
                sprite Sprite = (sprite)entitySprite;
                Sprite.HandlePosition = position;
            }
        }
        #endregion
    }

    //
    // Draws an arbitrary number of solid boxes on the screen
    //
    sealed public class PointObject
    {
        #region Constructor


        // Creates a point object given the various properties
        public PointObject(GraphicsDevice graphicsDevice, float alpha, int pointSize, Graphics.BlendModes blendMode)
        {
            this.graphicsDevice = graphicsDevice;
            this.pointSize = pointSize;
            this.blendMode = blendMode;
            // Each object starts at the shared offset, taking the next slice of the static array
            // after points already queued.
            this.pointStart = pointOffset;
        }
        #endregion



        #region Private Static Fields


        /// <summary>
        /// Points past this limit are dropped without notice until the next Draw resets the offset.
        /// </summary>
        const int maxPointCount = 16000;
        static VertexPositionColor[] vertexData = new VertexPositionColor[maxPointCount];
        static int pointOffset = 0;
        #endregion



        #region Private Fields


        int pointStart;
        int pointCount;

        GraphicsDevice graphicsDevice;
        int pointSize;
        Graphics.BlendModes blendMode;

        #endregion



        #region Public Instance Methods


        // Retrieves the blend mode used to draw the points
        public Graphics.BlendModes BlendMode
        {
            get
            {
                return blendMode;
            }
        }


        // Add a single point to be drawn
        public void Add(Vector2 point, Color color)
        {
           int vertexPos = pointStart + pointCount;

           if (vertexPos >= maxPointCount)
           {
                return;
           }

            // Z is never written anywhere, so it stays 0 from the array's allocation.
            vertexData[vertexPos].Position.X = point.X;
            vertexData[vertexPos].Position.Y = point.Y;
            vertexData[vertexPos].Color = color;

            this.pointCount++;

           // Prepare for the next line to be added.
           pointOffset += 1;
        }


        // Draw the points
        public void Draw()
        {
            if (pointCount > 0)
            {
                foreach (EffectPass pass in Graphics.PrimitivesBasicEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // For PointList the primitive count equals the vertex count.
                    graphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, vertexData, pointStart, pointCount);
                }

                pointCount = 0;
                // Resetting the shared offset lets the next frame's objects reuse the array from
                // index 0.
                pointOffset = 0;
            }
        }


        #endregion
    } // end of public sealed class PointObject




    //
    // Draws an arbitrary number of solid lines on the screen
    //
    sealed public class LineObject
    {
        const int maxLineCount = 1024;
        /// <summary>
        /// 2046 is the last even index that still leaves room for a pair, so the 2048-vertex array
        /// holds exactly 1024 lines.
        /// </summary>
        const int maxVertexCount = 2 * 1023;

        static VertexPositionColor[] vertexData = new VertexPositionColor[2048];
        static int lineOffset = 0;

        int lineStart;
        int lineCount;

        GraphicsDevice graphicsDevice;
        Graphics.BlendModes blendMode;

        #region Constructor


        // Creates a line object given the various properties
        public LineObject(GraphicsDevice graphicsDevice, float alpha, Graphics.BlendModes blendMode)
        {
            this.graphicsDevice = graphicsDevice;
            this.blendMode = blendMode;
            this.lineStart = lineOffset;
        }
        #endregion


        #region Public Instance Methods


        // Retrieves the blend mode used to draw the lines
        public Graphics.BlendModes BlendMode
        {
            get
            {
                return blendMode;
            }
        }
        

        // Add a single line to be drawn
        public void Add(Vector2 startPoint, Vector2 endPoint, Color color)
        {
            int vertexPos = lineStart * 2 + lineCount * 2;

            // Don't add lines once the vertex buffer is full
            if (vertexPos > maxVertexCount)
            {
                return;
            }
            vertexData[vertexPos].Position.X = startPoint.X;
            vertexData[vertexPos].Position.Y = startPoint.Y;
            vertexData[vertexPos].Color = color;

            vertexPos++;
            vertexData[vertexPos].Position.X = endPoint.X;
            vertexData[vertexPos].Position.Y = endPoint.Y;
            vertexData[vertexPos].Color = color;

            this.lineCount++;

            // Prepare for the next line to be added.
            lineOffset += 1;
        }


        // Add a single line to be drawn
        void Add(Vector2 startPoint, Color startColor, Vector2 endPoint, Color endColor)
        {
            int vertexPos = lineCount * 2;

            vertexData[vertexPos].Position.X = startPoint.X;
            vertexData[vertexPos].Position.Y = startPoint.Y;
            vertexData[vertexPos].Color = startColor;

            vertexPos++;
            vertexData[vertexPos].Position.X = endPoint.X;
            vertexData[vertexPos].Position.Y = endPoint.Y;
            vertexData[vertexPos].Color = endColor;
        }


        // Draw the lines
        public void Draw()
        {
            int vertexCount = lineCount * 2;

            if (vertexCount > 0)
            {
                foreach (EffectPass pass in Graphics.PrimitivesBasicEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // For LineList the primitive count is the number of lines, starting at vertex
                    // lineStart * 2.
                    graphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, vertexData, lineStart * 2, lineCount);
                }
                lineCount = 0;
                
                // Prepare for the next set of lines.
                lineOffset = 0;
            }
        }
        #endregion
    } // end of sealed public class LineObject


    //
    // Draws an arbitrary number of solid Polys on the screen
    //
    sealed public class PolyObject
    {
        #region Constructor


        public PolyObject(GraphicsDevice graphicsDevice, float alpha, Graphics.BlendModes blendMode)
        {
            this.graphicsDevice = graphicsDevice;
            this.blendMode = blendMode;
            this.polyStart = polyOffset;
        }
        #endregion


        #region Private Static Fields


        const int maxPolyCount = 1024;

        /// <summary>
        /// Three vertices per triangle, 3072 in all.
        /// </summary>
        static VertexPositionColor[] vertexData = new VertexPositionColor[3 * maxPolyCount];
        static int polyOffset = 0;
        #endregion



        #region Private Fields


        int polyStart;
        int polyCount;

        GraphicsDevice graphicsDevice;
        Graphics.BlendModes blendMode;
        #endregion


        #region PublicInstance Methods


        // Retrieves the blend mode used to draw the polys
        public Graphics.BlendModes BlendMode
        {
            get
            {
                return blendMode;
            }
        }


        // Add a single ploy to be drawn
        public void Add(Vector2 v1, Vector2 v2, Vector2 v3, Color color)
        {
            // Three vertices per poly, after the polys queued before this object.
            int vertexPos = polyStart * 3 + polyCount * 3;

            // Don't add polys once the vertex buffer is full
            if (vertexPos + 2 >= vertexData.Length)
            {
                return;
            }

            AddVertex(v1, color, vertexPos++);
            AddVertex(v2, color, vertexPos++);
            AddVertex(v3, color, vertexPos++);

            polyCount++;

            // Prepare for the next poly to be added.
            polyOffset += 1;
        }


        void AddVertex(Vector2 vertex, Color color, int vertexDataPos)
        {
            vertexData[vertexDataPos].Position.X = vertex.X;
            vertexData[vertexDataPos].Position.Y = vertex.Y;
            vertexData[vertexDataPos].Color = color;
        }


        // Draw the polys
        public void Draw()
        {
            if (polyCount  > 0)
            {
                // Draws triangles whatever their winding; the device keeps this state after the
                // call.
                graphicsDevice.RasterizerState = RasterizerState.CullNone;

                foreach (EffectPass pass in Graphics.PrimitivesBasicEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // For TriangleList the primitive count is the number of triangles, starting at
                    // vertex polyStart * 3.
                    graphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, vertexData, polyStart * 3, polyCount);
                }
                polyCount = 0;

                //already incremented in add
                polyOffset = 0;
            }
        }
        #endregion
    } // end of sealed public class PolyObject
} // end of GarveNo
