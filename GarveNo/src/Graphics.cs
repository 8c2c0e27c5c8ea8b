/*
 * Wraps XNA in a static drawing layer that keeps 2D draw state, images and the per-frame render
 * pass. Primitive, image and text calls do not draw at once: each is stamped with the current
 * colour, blend mode and transform, then placed in a pooled DrawObject slot and added to
 * mDrawQueue. RenderWorld runs once per frame. It updates input and sound, renders the 3D entity
 * lists through the active camera, drains the queue with draw2DGraphics, and then disposes images
 * freed during the frame. Init must run before Create, and Create's first call builds the sprite
 * batch, effect and pools that every draw call depends on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using PackedImageContent;
using Microsoft.Xna.Framework.Input;

namespace GarveNo
{
    public class Graphics
    {
        #region Declarations

        /// <summary>
        /// Created by Init. Every device access goes through this manager, so Init must come before
        /// Create or any drawing.
        /// </summary>
        public static GraphicsDeviceManager gmGraphics;
        /// <summary>
        /// Filled from the device viewport at initialization and changed only by Viewport(). Image
        /// and text objects receive it when they are queued, so a change affects only draws made
        /// after it.
        /// </summary>
        public static Viewport gmViewPort;

        /// <summary>
        /// Set by Create and returned by Width and Height. These hold the requested size, not a
        /// value read back from the device.
        /// </summary>
        internal static int giScreenWidth;
        internal static int giScreenHeight;

        #region Draw State Variables

        /// <summary>
        /// Sort mode passed to every SpriteBatch.Begin that draw2DGraphics issues for images and
        /// text.
        /// </summary>
        private static SpriteSortMode gmSpriteSortMode = SpriteSortMode.Deferred;
        /// <summary>
        /// Keeps the device viewport captured at first initialization.
        /// </summary>
        private static Viewport defaultViewport = new Viewport();
        /// <summary>
        /// Colour used by Cls. Set through either ClsColor overload.
        /// </summary>
        private static Color clsColor = Color.Black;
        /// <summary>
        /// Current draw colour. Each primitive vertex, DrawImage and Text copies it when the call
        /// is made, so later SetColor calls do not recolour work already queued.
        /// </summary>
        private static Color gmDrawColor = Color.White;
        /// <summary>
        /// Segment count used by the short Arc and Oval overloads. SetOvalSides changes it.
        /// </summary>
        private static int gi2DShapeSides = 32;
        /// <summary>
        /// Above 1, Line draws a quad through DrawPoly instead of a one-pixel line primitive.
        /// </summary>
        private static float gfLineWidth = 1;
        /// <summary>
        /// Read by RenderWorld. 0 selects solid counter-clockwise culling, 1 selects wireframe, and
        /// 2 or any other value leaves the rasterizer state as it is.
        /// </summary>
        private static int giRenderMode = 0;
        /// <summary>
        /// Text position for Print. Each Print moves it down by the font's line spacing.
        /// </summary>
        private static Vector2 gvPrintPos = Vector2.Zero;
        /// <summary>
        /// Set after the first Create, so graphicsInitialize runs once and later Create calls only
        /// resize or switch to full screen.
        /// </summary>
        private static bool gbGraphicsCreated = false;

        /// <summary>
        /// Scale and rotation, in degrees, applied by Line and Rect. Oval applies only the scale.
        /// DrawImage uses both when no explicit values are given.
        /// </summary>
        private static Vector2 gmScale = Vector2.One;
        private static float gmRotation = 0;
        /// <summary>
        /// Point size handed to each new PointObject.
        /// </summary>
        private static int giPointSize = 1;
        /// <summary>
        /// The blend mode and the mode it last had. When they differ, the open primitive batch is
        /// flushed so that objects drawn with different blend states never share one batch.
        /// </summary>
        private static BlendModes gmBlendMode = BlendModes.Alpha;
        private static BlendModes gmBlendModeCache = BlendModes.Not_Set;
        /// <summary>
        /// The primitive type of the latest draw call and the one before it. A change of type
        /// flushes the open batch into the queue, which keeps queue order equal to call order.
        /// </summary>
        private static DrawObjectTypes gmPrimitive = DrawObjectTypes.None;
        private static DrawObjectTypes gmPrimitiveCache = DrawObjectTypes.None;
        #endregion

        /// <summary>
        /// One SpriteBatch shared by queued images and text, Print and back-buffer writes. Only one
        /// of these may have it begun at a time.
        /// </summary>
        private static SpriteBatch gmSpriteBatch;
        /// <summary>
        /// Added to the x and y of DrawImage only. Primitives and DrawBlock ignore it.
        /// </summary>
        private static Vector2 gmOrigin = Vector2.Zero;

        /// <summary>
        /// Effect and vertex layout set up for screen-space coloured vertices. They are exposed
        /// internally for the primitive objects.
        /// </summary>
        internal static BasicEffect PrimitivesBasicEffect;
        internal static VertexDeclaration PrimitivesVertexDeclaration;

        private static BasicEffect basicEffect;
        /// <summary>
        /// The batches that primitive calls are currently filling. A batch stays open while
        /// consecutive calls share its type and blend mode, and it is moved into the queue when
        /// either changes.
        /// </summary>
        private static PointObject currentPointObject;
        private static LineObject currentLineObject;
        private static PolyObject currentPolyObject;

        /// <summary>
        /// Pools allocated once by createBuffers and reused as rings, so queuing draws does not
        /// allocate these objects each frame.
        /// </summary>
        private static DrawObject[] maDrawObjectBuffer;
        private static imageObject[] maImageObjectBuffer;

        /// <summary>
        /// The frame's 2D draw list in call order. RenderWorld drains it through draw2DGraphics.
        /// </summary>
        internal static Queue<DrawObject> mDrawQueue = new Queue<DrawObject>();
        /// <summary>
        /// Maps image handles to images. Handles start at 1, so 0 is left free to mean no image.
        /// </summary>
        private static Dictionary<int, Image> mdImages = new Dictionary<int, Image>();
        /// <summary>
        /// Handles released by FreeImage. They are reused last-in first-out before any new handle
        /// is made.
        /// </summary>
        private static Stack<int> freeImages = new Stack<int>();
        /// <summary>
        /// Images removed from the handle map but not yet disposed. garbageCollectImages empties it
        /// at the end of RenderWorld.
        /// </summary>
        private static Stack<Image> deletedImages = new Stack<Image>();
        /// <summary>
        /// Packed image blocks in load order. Lookups take the first block that contains a name.
        /// </summary>
        private static List<ImageBlock> imageBlockList = new List<ImageBlock>();
        /// <summary>
        /// Entity render lists chosen by DrawOrder. Zero goes to the depth-sorted list, positive
        /// values are drawn before it and negative values after it.
        /// </summary>
        internal static LinkedList<entity> maDrawZbuffered = new LinkedList<entity>();
        internal static LinkedList<entity> maDrawFirst = new LinkedList<entity>();
        internal static LinkedList<entity> maDrawLast = new LinkedList<entity>();
        public static bool AutoMakeCollision = true;
        private static bool alphaEnabled;

        /// <summary>
        /// Set to true by any pixel hit in ImagesCollide. Only the ImageCollisionThisFrame setter
        /// clears it.
        /// </summary>
        private static bool mbImagesCollidedThisFrame = false;

        /// <summary>
        /// Name and hull of the last packed image loaded that had a hull.
        /// </summary>
        private static Point[] hullCache;
        private static string nameCache;
        /// <summary>
        /// Applied to primitive vertices with Vector2.Transform when they are added, and handed to
        /// SpriteBatch.Begin for images and text. Both paths end up in the same space.
        /// </summary>
        private static Matrix spriteDrawMatrix = Matrix.Identity;
        /// <summary>
        /// Additive: the source colour is weighted by its alpha and added to the destination
        /// unchanged.
        /// </summary>
        private static BlendState additiveBlendState = new BlendState { ColorSourceBlend = Blend.SourceAlpha, AlphaSourceBlend = Blend.SourceAlpha, ColorDestinationBlend = Blend.One, AlphaDestinationBlend = Blend.One };
        /// <summary>
        /// Multiply: the source is weighted by the destination colour and the destination term is
        /// zero, so the result is source times destination.
        /// </summary>
        private static BlendState multiplyBlendState = new BlendState { ColorSourceBlend = Blend.DestinationColor, AlphaSourceBlend = Blend.DestinationColor, ColorDestinationBlend = Blend.Zero, AlphaDestinationBlend = Blend.Zero };
        /// <summary>
        /// Overlay: source times destination plus destination times source, which is twice the
        /// product before clamping.
        /// </summary>
        private static BlendState overlayBlendState = new BlendState { ColorSourceBlend = Blend.DestinationColor, AlphaSourceBlend = Blend.DestinationColor, ColorDestinationBlend = Blend.SourceColor, AlphaDestinationBlend = Blend.SourceColor };
        private static RasterizerState wireFrameRasterizerState = new RasterizerState { FillMode = FillMode.WireFrame };
        public static Matrix DrawMatrix
        {
            get { return spriteDrawMatrix; }
            set { spriteDrawMatrix = value; }
        }
        /// <summary>
        /// Pool sizes. Once a frame queues more than these, the index wraps around and earlier
        /// slots are written again.
        /// </summary>
        private static int miDrawObjectBufferSize = 3000;
        private static int miImageObjectBufferSize = 2500;
        private static bool autoCentreHandles = false;

        /// <summary>
        /// Statistics counters. draw2DGraphics resets the state-change and sprite-batch counts at
        /// its start and increments them as it goes.
        /// </summary>
        private static int miCollisionPointsMaskCount = 0;
        private static int miCollisionPointsCount = 0;
        private static int stateChangeCount = 0;
        private static int spriteBatchCount = 0;


        #endregion

        #region Init / Create

        // Initializes DirectX
        internal static void Init(Game thisGame)
        {
            // Only creates the manager. The device and everything built on it come later, from
            // Create.
            gmGraphics = new GraphicsDeviceManager(thisGame);
        }
        /// <summary>
        /// Defaults to a depth of 32 and windowed mode (mode 0).
        /// </summary>
        public static void Create(int width, int height)
        {
            Create(width, height, 32, 0);
        }
        public static void Create(int width, int height, int depth)
        {
            Create(width, height, depth, 0);
        }
        /// <summary>
        /// Mode 1 is full screen and any other value is windowed. ApplyChanges runs before
        /// initialization so the device exists at the new size when graphicsInitialize reads its
        /// viewport.
        /// </summary>
        public static void Create(int width, int height, int depth, int mode)
        {
            gmGraphics.PreferredBackBufferWidth = width;
            gmGraphics.PreferredBackBufferHeight = height;

            giScreenWidth = width;
            giScreenHeight = height;

            switch (mode)
            {
                default:
                    gmGraphics.IsFullScreen = false;
                    break;
                case 1:
                    gmGraphics.IsFullScreen = true;
                    break;
            }
            // Applies the new size and window mode to the device immediately.
            gmGraphics.ApplyChanges();
           

            // Only the first call builds the sprite batch, effect and pools. Later calls keep
            // them.
            if (!gbGraphicsCreated)
            {
                graphicsInitialize(gmGraphics, BliXNA.gmGame);
            }

            gbGraphicsCreated = true;
        }

        /// <summary>
        /// Builds everything the drawing calls depend on: the sprite batch, the primitive effect,
        /// the viewport copies and the object pools.
        /// </summary>
        private static void graphicsInitialize(GraphicsDeviceManager graphics, Game game)
        {
            GraphicsDevice device = graphics.GraphicsDevice;
            gmSpriteBatch = new SpriteBatch(device);

            PrimitivesBasicEffect = new BasicEffect(device);
            PrimitivesBasicEffect.VertexColorEnabled = true;
            // Off-centre orthographic projection with top 0 and bottom equal to the height, so y
            // grows downward as in screen pixels. For an 800×600 viewport, vertex (800, 600) lands
            // at the bottom-right corner. The projection uses the size at first initialization.
            PrimitivesBasicEffect.Projection =
                Matrix.CreateOrthographicOffCenter(0, device.Viewport.Width,
                    device.Viewport.Height, 0, 0, -1);
            PrimitivesBasicEffect.View = Matrix.Identity;
            PrimitivesBasicEffect.World = Matrix.Identity;

            PrimitivesVertexDeclaration = VertexPositionColor.VertexDeclaration;

            Microsoft.Xna.Framework.Input.Mouse.WindowHandle = BliXNA.gmGame.Window.Handle; //I think I need the window handle to allow the mouse to move the mouse position outside the window and update for the UI.

            // Both copies come from the device viewport after ApplyChanges, so they match the
            // created size.
            gmViewPort = graphics.GraphicsDevice.Viewport;

            defaultViewport = graphics.GraphicsDevice.Viewport;

            createBuffers();
        }

        /// <summary>
        /// Fills both pools up front, 3000 draw objects and 2500 image objects by default. Each
        /// imageObject is given the graphics device, so this must run after the device exists.
        /// </summary>
        private static void createBuffers()
        {
            //This was a big change since the animations refactoring. It was done to improve the intitialisation performance but animations are still slow.
            maDrawObjectBuffer = new DrawObject[miDrawObjectBufferSize];
            for(int i = 0; i < miDrawObjectBufferSize; ++i)
            {
                maDrawObjectBuffer[i] = new DrawObject();
            }

            maImageObjectBuffer = new imageObject[miImageObjectBufferSize];
            for (int i = 0; i < miImageObjectBufferSize; ++i)
            {
                maImageObjectBuffer[i] = new imageObject(Graphics.gmGraphics.GraphicsDevice);
            }
        }

        #endregion

        #region Window/Video Mode Management Functions

        /// <summary>
        /// Depth 0 means any pixel format and any refresh rate.
        /// </summary>
        public static bool ModeExists(int width, int height)
        {
            return ModeExists(width, height, 0, 0);
        }
        public static bool ModeExists(int width, int height, int depth)
        {
            return ModeExists(width, height, depth, 0);
        }
        /// <summary>
        /// Depth 16 requires Bgr565, depths 24 and 32 require Color, and any other depth leaves the
        /// cast -1 sentinel, which accepts every format. For example, ModeExists(1024, 768, 32) is
        /// true only if the adapter lists a 1024×768 mode in Color format.
        /// </summary>
        public static bool ModeExists(int width, int height, int depth, int hertz)
        {
            SurfaceFormat format = (SurfaceFormat)(-1);
            switch (depth)
            {
                case 16:
                    format = SurfaceFormat.Bgr565;
                    break;

                case 24:
                    format = SurfaceFormat.Color;
                    break;

                case 32:
                    format = SurfaceFormat.Color;
                    break;
            }

            DisplayModeCollection modes = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes;
            foreach (DisplayMode mode in modes)
            {
                // Skips the format test when the sentinel shows that no depth was given.
                if (format != (SurfaceFormat)(-1))
                {
                    if (mode.Format != format)
                    {
                        continue;
                    }
                }
                if (mode.Width == width && mode.Height == height)
                {
                    //XNA 4.0 has no DisplayMode.RefreshRate, so hertz cannot be checked.
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // *****************
        // Gets space spare in video memory (in bytes)
        // 
        public static int AvailVidMem()
        {
            return int.MaxValue;
        }

        // *****************
        // Gets width of mode
        // 
        public static int Width()
        {
            return giScreenWidth;
        }

        // *****************
        // Gets height of mode
        // 
        public static int Height()
        {
            return giScreenHeight;
        }

        // *****************
        // Sets anti-aliasing
        // 
        public static void AntiAlias(bool enable)
        {
            // Setting the preference alone does nothing until ApplyChanges, so the change takes
            // effect right away.
            gmGraphics.PreferMultiSampling = enable;
            gmGraphics.ApplyChanges();
        }

        #endregion

        #region Render State Functions

        // *****************
        // Set rendermode
        // 
        public static void RenderMode(int mode)
        {
            // Stored only. RenderWorld reads it when it sets the rasterizer state for the next
            // frame.
            giRenderMode = mode;
        }

        #endregion

        #region Draw State Functions

        // *****************
        // Chooses the color used when drawing
        // 
        public static void SetColor(byte red, byte green, byte blue, byte alpha)
        {
            // The bytes are scaled to 0–1 floats, and the float Color constructor scales them
            // back, so 128 becomes 0.502 and returns as 128. Without an alpha argument the colour
            // is opaque.
            SetColor(new Color(red / 255f, green / 255f, blue / 255f, alpha / 255f));
        }

        public static void SetColor(byte red, byte green, byte blue)
        {
            SetColor(new Color(red / 255f, green / 255f, blue / 255f));
        }

        /// <summary>
        /// Copies each channel into the shared draw colour and does not replace the field, so
        /// queued objects keep the colour they were given.
        /// </summary>
        public static void SetColor(Color color)
        {
            gmDrawColor.R = color.R;
            gmDrawColor.G = color.G;
            gmDrawColor.B = color.B;
            gmDrawColor.A = color.A;
        }


        // *****************
        // Gets the red component of the current clscolor
        // 
        public byte ColorRed()
        {
            return gmDrawColor.R;
        }

        // *****************
        // Gets the green component of the current clscolor
        // 
        public byte ColorGreen()
        {
            return gmDrawColor.G;
        }

        // *****************
        // Gets the blue component of the current clscolor
        // 
        public byte ColorBlue()
        {
            return gmDrawColor.B;
        }

        // *****************
        // Change the point of rotation and origin position for the next drawing operations.
        // 
        public static void SetOrigin(float x, float y)
        {
            gmOrigin.X = x;
            gmOrigin.Y = y;
        }


        // *****************
        // Chooses the alpha texture blend value used when drawing
        // 
        public static void SetAlpha(float alpha)
        {
            // Maps 0–1 to a byte by truncation, so 0.5 gives 127 and 1 gives 255. The colour
            // channels are left unchanged.
            gmDrawColor.A = (byte)(alpha * 255);
        }

        public static void SetScale(float scale_x, float scale_y)
        {
            gmScale.X = scale_x;
            gmScale.Y = scale_y;
        }

        public static void SetBlend(BlendModes mode)
        {
            // Keeps the previous mode in the cache so the next primitive call sees a difference
            // and flushes the open batch before switching.
            gmBlendModeCache = gmBlendMode;
            gmBlendMode = mode;
        }

        public static BlendModes GetBlend()
        {
            return gmBlendMode;
        }

        // *****************
        // Set the sprite rendering order mode
        // 
        public static void SetSpriteSortMode(SpriteSortMode mode)
        {
            // Takes effect at the next sprite batch begun in draw2DGraphics.
            gmSpriteSortMode = mode;
        }


        public static void SetRotation(float rotation)
        {
            // Degrees. Line, Rect and the DrawImage overloads convert it or pass it on.
            gmRotation = rotation;
        }

        public static void SetTransform(float rotation, float scale_x, float scale_y)
        {
            gmRotation = rotation;
            gmScale.X = scale_x;
            gmScale.Y = scale_y;
        }

        public static void SetOvalSides(int sides)
        {
            // Affects only the Arc and Oval overloads that do not take a side count.
            gi2DShapeSides = sides;
        }

        // Draws a filled polygon from x,y pairs
        public static void DrawPoly(float[] xy)
        {
            // Flushes any open line or point batch first, so the polygon keeps its place in draw
            // order.
            updateCurrentState(DrawObjectTypes.Poly, false);
            PolyObject p = getCurrentPolyObject();
            // Triangulates as a fan from the first vertex. For four pairs (a square), i=4 gives
            // triangle (p0, p1, p2) and i=6 gives (p0, p2, p3). Fewer than three pairs adds
            // nothing. Scale and rotation are not applied here, only the draw matrix.
            Vector2 first = Vector2.Transform(new Vector2(xy[0], xy[1]), spriteDrawMatrix);
            for (int i = 4; i + 1 < xy.Length; i += 2)
                p.Add(first, Vector2.Transform(new Vector2(xy[i - 2], xy[i - 1]), spriteDrawMatrix), Vector2.Transform(new Vector2(xy[i], xy[i + 1]), spriteDrawMatrix), gmDrawColor);
        }

        #endregion

        #region DrawPrimitives

        // *****************
        // Clears the current drawing buffer with the current clscolor
        // 
        public static void Cls()
        {
            // Clears the device at once and is not queued, so it runs before any 2D work queued
            // this frame reaches the screen.
            gmGraphics.GraphicsDevice.Clear(clsColor);
        }

        // *****************
        // Sets the color used when clearing the screen
        // 
        public static void ClsColor(byte red, byte green, byte blue)
        {
            // Uses the 0–255 integer Color constructor, so the bytes pass through unchanged.
            ClsColor(new Color(red, green, blue));
        }

        public static void ClsColor(Color color)
        {
            clsColor = color;
        }


        // *****************
        // Plots a single pixel
        // 
        public static void Plot(int x, int y)
        {
            // A change from another primitive type or blend mode flushes the open batch before the
            // point is added.
            updateCurrentState(DrawObjectTypes.Point, false);
            PointObject p = getCurrentPointObject();
            Vector2 pos = new Vector2(x, y);
            // The point is moved into draw-matrix space now, because primitives draw without the
            // sprite batch's transform.
            pos = Vector2.Transform(pos, spriteDrawMatrix);
            p.Add(pos, gmDrawColor);
        }

        // *****************
        // Change the line width
        // 
        public static void SetLineWidth(float width)
        {
            gfLineWidth = width;
        }

        // *****************
        // Draws a line
        // 
        // DirectX draws lines with the border pixel only fills the width of the line with horizontal lines (both on and off screen!), so add offset.
        public static void Line(Vector2 startPos, Vector2 endPos)
        {
            Line(startPos, endPos, true);
        }
        public static void Line(float x1, float y1, float x2, float y2)
        {
            Line(new Vector2(x1, y1), new Vector2(x2, y2), true);
        }

        public static void Line(float x1, float y1, float x2, float y2, bool drawLastPixel)
        {
            Line(new Vector2(x1, y1), new Vector2(x2, y2), drawLastPixel);
        }
        /// <summary>
        /// The span from start to end is scaled by gmScale and then rotated. Its x part follows the
        /// rotation and its y part follows the rotation plus 90 degrees. At rotation 0 the end is
        /// unchanged, up to float rounding of cos 90°. At rotation 90, a span of (10, 0) becomes
        /// (0, 10).
        /// </summary>
        public static void Line(Vector2 startPos, Vector2 endPos, bool drawLastPixel)
        {
            float inRadians;
            float rotationOffsetValue = MathHelper.ToRadians(gmRotation + 90);
            inRadians = MathHelper.ToRadians(gmRotation);

            Vector2 vector = (endPos - startPos) * gmScale;
            Vector2 newOffsetVector = new Vector2((float)(vector.X * Math.Cos(inRadians)), (float)(vector.X * Math.Sin(inRadians)));
            Vector2 rotatedWidth = new Vector2((float)(vector.Y * Math.Cos(rotationOffsetValue)), (float)(vector.Y * Math.Sin(rotationOffsetValue)));
            endPos = startPos + newOffsetVector + rotatedWidth;

            // The side vector is perpendicular to the line with length half the width. The four
            // corners go through DrawPoly, which applies the draw matrix, so those points are not
            // transformed here first.
            if (gfLineWidth > 1) // a wide line is a quad around it
            {
                Vector2 side = Vector2.Normalize(new Vector2(startPos.Y - endPos.Y, endPos.X - startPos.X)) * gfLineWidth / 2;
                DrawPoly(new float[] { startPos.X + side.X, startPos.Y + side.Y, endPos.X + side.X, endPos.Y + side.Y, endPos.X - side.X, endPos.Y - side.Y, startPos.X - side.X, startPos.Y - side.Y });
                return;
            }
            // Thin lines join the open line batch. Both end points are put through the draw matrix
            // before they are stored.
            updateCurrentState(DrawObjectTypes.Line, false);
            LineObject l = getCurrentLineObject();
            startPos = Vector2.Transform(startPos, spriteDrawMatrix);
            endPos = Vector2.Transform(endPos, spriteDrawMatrix);
            l.Add(startPos, endPos, gmDrawColor);
        }


        #region Vertex Arrays
        // *****************
        // Draws a 2D arc. If solid=true then the arc is drawn solid. If centered=true then the arc's center is x, y, otherwise the right-middle pixel of the arc is x, y.
        // 
        public static void Arc(float x, float y, float radius, float angle1, float angle2, bool solid)
        {
            Arc(x, y, radius, angle1, angle2, solid, false, gi2DShapeSides);
        }

        /// <summary>
        /// Angles are in degrees and are swapped so that angle1 is the smaller. Equal angles draw
        /// nothing. The step is the span divided by the side count, so 0 to 90 with 4 sides steps
        /// by 22.5.
        /// </summary>
        public static void Arc(float x, float y, float radius, float angle1, float angle2, bool solid, bool centred, int sides)
        {
            if (angle1 == angle2)
            {
                return;
            }
            float temp;
            if (angle1 > angle2)
            {
                temp = angle1;
                angle1 = angle2;
                angle2 = temp;
            }

            float angle = angle2 - angle1;
            angle = angle / sides;

            if (!centred)
            {
                x += radius / 2;
                y += radius / 2;//This has to do with BlitzMax's name for this diameter parameter.
            }

            Vector2 vectorEnd;
            vectorEnd = new Vector2();
            // The 90-degree shift makes angle 0 point straight up on screen: cos(-90°)=0 and
            // sin(-90°)=-1 give (x, y - radius).
            Vector2 vectorStart = Vector2.Transform(new Vector2(x + (float)(radius * Math.Cos(MathHelper.ToRadians(angle1 - 90))), y + (float)(radius * Math.Sin(MathHelper.ToRadians(angle1 - 90)))), spriteDrawMatrix);
            Vector2 centre = Vector2.Transform(new Vector2(x, y), spriteDrawMatrix);
            Vector2 vectorFirst = new Vector2();
            // The point at angle2, used by the closing segment after the loop so the arc ends
            // exactly at angle2 even when float steps stop short.
            vectorFirst = Vector2.Transform(new Vector2(x + (float)(radius * Math.Cos(MathHelper.ToRadians(angle2 - 90))), y + (float)(radius * Math.Sin(MathHelper.ToRadians(angle2 - 90)))), spriteDrawMatrix); //The end of the arc, where the last piece closes it.
            LineObject l = null;
            PolyObject p = null;

            // Solid arcs are triangles fanned to the centre. Outline arcs are segments between
            // consecutive points on the edge.
            if (solid)
            {
                updateCurrentState(DrawObjectTypes.Poly, false);
                p = getCurrentPolyObject();
            }
            else
            {
                updateCurrentState(DrawObjectTypes.Line, false);
                l = getCurrentLineObject();
            }


            // The first pass runs at angle1 itself, so its segment starts and ends at the same
            // point. Each later pass joins the previous edge point to the new one.
            for (float a = angle1; a <= angle2; a += angle)
            {
                vectorEnd.X = x + (float)(radius * Math.Cos(MathHelper.ToRadians(a - 90)));
                vectorEnd.Y = y + (float)(radius * Math.Sin(MathHelper.ToRadians(a - 90)));
                vectorEnd = Vector2.Transform(vectorEnd, spriteDrawMatrix);

                if (solid)
                {
                    p.Add(vectorStart, vectorEnd, centre, gmDrawColor);
                }
                else
                {
                    l.Add(vectorStart, vectorEnd, gmDrawColor);
                }

                vectorStart = vectorEnd;
            }
            // If the loop already reached angle2 exactly, this closing piece has zero length.
            if (solid)
            {
                p.Add(vectorStart, vectorFirst, centre, gmDrawColor);
            }
            else
            {
                l.Add(vectorStart, vectorFirst, gmDrawColor);
            }
        }

        // *****************
        // Draws a 2D oval. Solid overload = True, angle_offset=0, sides=0
        // 
        public static void Oval(float x, float y, float width, float height)
        {
            // Draws a filled oval with the default side count.
            Oval(x, y, width, height, true, 0, gi2DShapeSides);
        }

        // *****************
        // Draws a 2D oval. angle_offset=0, sides=0
        // 
        public static void Oval(float x, float y, float width, float height, bool solid)
        {
            Oval(x, y, width, height, solid, 0, gi2DShapeSides);
        }

        /// <summary>
        /// x, y are the top-left of the bounding box. Width and height become radii scaled by
        /// gmScale, and the centre is shifted to their midpoint. For 100×50 at scale 1 the radii
        /// are 50 and 25 and the centre is (x+50, y+25). Rotation is not applied.
        /// </summary>
        public static void Oval(float x, float y, float width, float height, bool solid, float angle_offset, int sides)
        {
            float radianCircle = MathHelper.TwoPi;
            float angle = radianCircle / sides;

            float baseX = 0;
            float baseY = 0;

            width *= (gmScale.X / 2);
            height *= (gmScale.Y / 2);

            x += width;
            y += height;

            Vector2 vectorEnd;
            vectorEnd = new Vector2();
            // The outline starts at angle 0, the rightmost point, and is stored again as the point
            // the shape closes back to.
            Vector2 vectorStart = Vector2.Transform(new Vector2(x + width, y), spriteDrawMatrix);
            Vector2 centre = Vector2.Transform(new Vector2(x, y), spriteDrawMatrix);
            Vector2 vectorFirst = new Vector2();
            vectorFirst = vectorStart;

            LineObject l = null;
            PolyObject p = null;

            if (solid)
            {
                updateCurrentState(DrawObjectTypes.Poly, false);
                p = getCurrentPolyObject();
            }
            else
            {
                updateCurrentState(DrawObjectTypes.Line, false);
                l = getCurrentLineObject();
            }

            // Runs from one step up to just under a full circle. The closing add after the loop
            // then joins the last point back to the start, so sides steps produce sides edges.
            for (float a = angle; a < radianCircle; a += angle)
            {
                vectorEnd.X = x + (float)(baseX + (width * Math.Cos(a)));
                vectorEnd.Y = y + (float)(baseY + (height * Math.Sin(a)));
                vectorEnd = Vector2.Transform(vectorEnd, spriteDrawMatrix);
                if (solid)
                {
                    p.Add(vectorStart, vectorEnd, centre, gmDrawColor);
                }
                else
                {
                    l.Add(vectorStart, vectorEnd, gmDrawColor);
                }
                vectorStart = vectorEnd;
            }
            if (solid)
            {
                p.Add(vectorStart, vectorFirst, centre, gmDrawColor);
            }
            else
            {
                l.Add(vectorStart, vectorFirst, gmDrawColor);
            }

        }
        #endregion

        public static void Rect(Rectangle rectangle, bool solid)
        {
            Rect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, solid);
        }

        public static void Rect(float x, float y, float width, float height)
        {
            Rect(x, y, width, height, true);
        }
        /// <summary>
        /// Only the corner is put through the draw matrix, and the edge vectors are added
        /// afterwards. The edge lengths therefore carry the matrix's scale themselves: with a
        /// matrix scale of 2, width 10 draws 20 pixels wide. The matrix's own rotation does not
        /// turn the edges; only gmRotation does.
        /// </summary>
        public static void Rect(float x, float y, float width, float height, bool solid)
        {

            width *= gmScale.X;
            height *= gmScale.Y;

            Vector3 outPos;
            Quaternion outQuaternion;
            Vector3 outScale;
            // Splits the draw matrix so its scale factors can be applied to the edge lengths.
            spriteDrawMatrix.Decompose(out outScale, out outQuaternion, out outPos);

            width *= outScale.X;
            height *= outScale.Y;

            Vector2 vectorStart = new Vector2(x, y);

            float inRadians;
            float rotationOffsetValue = MathHelper.ToRadians(gmRotation + 90);
            inRadians = MathHelper.ToRadians(gmRotation);            

            // The width runs along the rotation and the height along the rotation plus 90 degrees.
            // At rotation 0 these are (width, 0) and (0, height).
            Vector2 newOffsetVector = new Vector2((float)(width * Math.Cos(inRadians)), (float)(width * Math.Sin(inRadians)));
            Vector2 rotatedHeightOffsetVector = new Vector2((float)(height * Math.Cos(rotationOffsetValue)), (float)(height * Math.Sin(rotationOffsetValue)));
            vectorStart = Vector2.Transform(vectorStart, spriteDrawMatrix);

            if (solid)
            {
                updateCurrentState(DrawObjectTypes.Poly, false);
                PolyObject p = getCurrentPolyObject();

                // The quad is split along its diagonal into two triangles that share the start
                // corner and the opposite corner.
                p.Add(vectorStart, vectorStart + newOffsetVector, vectorStart + newOffsetVector + rotatedHeightOffsetVector, gmDrawColor);
                p.Add(vectorStart + newOffsetVector + rotatedHeightOffsetVector, vectorStart + rotatedHeightOffsetVector, vectorStart, gmDrawColor);
            }
            else
            {
                updateCurrentState(DrawObjectTypes.Line, false);
                LineObject l = getCurrentLineObject();

                // The outline is four segments, clockwise on screen from the start corner.
                l.Add(vectorStart, vectorStart + newOffsetVector, gmDrawColor);
                l.Add(vectorStart + newOffsetVector, vectorStart + newOffsetVector + rotatedHeightOffsetVector, gmDrawColor);
                l.Add(vectorStart + newOffsetVector + rotatedHeightOffsetVector, vectorStart + rotatedHeightOffsetVector, gmDrawColor);
                l.Add(vectorStart + rotatedHeightOffsetVector, vectorStart, gmDrawColor);
            }
        }
        #endregion

        #region DrawPrimitive Support

        //The next slot of the draw object ring, back to the start once it is full (the queue holds copies).
        private static int drawObjectIndex()
        {
            // Checked before every use, so the index stays in range even if it ran past the end
            // since the last call.
            if (DrawObject.CurrentIndex >= maDrawObjectBuffer.Length)
            {
                DrawObject.ResetIndex();
            }
            return DrawObject.CurrentIndex;
        }

        /// <summary>
        /// Records the type of the call being made. If the type or blend mode differs from before,
        /// or forceEnqueue is set, every open primitive batch is moved into the current pool slot
        /// and queued. RenderWorld passes None with force to push the frame's last batch.
        /// </summary>
        private static void updateCurrentState(DrawObjectTypes primitive, bool forceEnqueue)
        {
            int index = drawObjectIndex();

            gmPrimitiveCache = gmPrimitive;
            gmPrimitive = primitive;

            if (gmPrimitive != gmPrimitiveCache || gmBlendMode != gmBlendModeCache || forceEnqueue)
            {
                if (currentPointObject != null)
                {
                    maDrawObjectBuffer[index].Add(ref currentPointObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[index]);
                    currentPointObject = null;
                }
                if (currentPolyObject != null)
                {
                    maDrawObjectBuffer[index].Add(ref currentPolyObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[index]);
                    currentPolyObject = null;
                }
                if (currentLineObject != null)
                {
                    maDrawObjectBuffer[index].Add(ref currentLineObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[index]);
                    currentLineObject = null;
                }
            }
            // Matches the cache to the mode now in force, so later calls in the same mode keep
            // adding to one batch.
            gmBlendModeCache = gmBlendMode;
        }

        /// <summary>
        /// Runs after updateCurrentState has already matched the blend cache, so a flush here comes
        /// from a change of type. The returned batch takes the blend mode in force when it was
        /// created.
        /// </summary>
        private static PointObject getCurrentPointObject()
        {
            int index = drawObjectIndex();
            bool blendValuesChanged = gmBlendMode != gmBlendModeCache;
            bool primitiveTypeChanged = gmPrimitive != gmPrimitiveCache;

            if (blendValuesChanged || primitiveTypeChanged)
            {
                if (currentPointObject != null)
                {
                    maDrawObjectBuffer[index].Add(ref currentPointObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[index]);
                    currentPointObject = null;
                }
            }

            // A new batch is made whenever the previous one was flushed or none was open yet.
            if (currentPointObject == null)
            {
                currentPointObject = new PointObject(Graphics.gmGraphics.GraphicsDevice, 1, giPointSize, gmBlendMode);
            }

            return currentPointObject;
        }

        /// <summary>
        /// Same flush-then-create rule as for points, applied to the open line batch.
        /// </summary>
        private static LineObject getCurrentLineObject()
        {
            int index = drawObjectIndex();
            bool blendValuesChanged = gmBlendMode != gmBlendModeCache;
            bool primitiveTypeChanged = gmPrimitive != gmPrimitiveCache;

            if (blendValuesChanged || primitiveTypeChanged)
            {
                if (currentLineObject != null)
                {
                    maDrawObjectBuffer[index].Add(ref currentLineObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[index]);
                    currentLineObject = null;
                }
            }

            if (currentLineObject == null)
            {
                currentLineObject = new LineObject(Graphics.gmGraphics.GraphicsDevice, 1, gmBlendMode);
            }

            return currentLineObject;
        }

        /// <summary>
        /// Same flush-then-create rule, applied to the open triangle batch used by DrawPoly, Rect,
        /// solid Arc and solid Oval.
        /// </summary>
        private static PolyObject getCurrentPolyObject()
        {
            int index = drawObjectIndex();
            bool blendValuesChanged = gmBlendMode != gmBlendModeCache;
            bool primitiveTypeChanged = gmPrimitive != gmPrimitiveCache;

            if (blendValuesChanged || primitiveTypeChanged)
            {
                if (currentPolyObject != null)
                {
                    maDrawObjectBuffer[index].Add(ref currentPolyObject);
                    mDrawQueue.Enqueue(maDrawObjectBuffer[index]);
                    currentPolyObject = null;
                }
            }

            if (currentPolyObject == null)
            {
                currentPolyObject = new PolyObject(Graphics.gmGraphics.GraphicsDevice, 1, gmBlendMode);
            }

            return currentPolyObject;
        }
        #endregion

        #region Image Functions

        /// <summary>
        /// A freed handle is reused first. Otherwise the handle is the map count plus one, so the
        /// first image gets 1. With images 1–3 and handle 2 freed, the next image receives 2 again.
        /// </summary>
        private static void assignImageID(Image image)
        {
            int id;

            if (freeImages.Count > 0)
            {
                id = freeImages.Pop();
                mdImages.Add(id, image);
            }
            else
            {
                id = mdImages.Count + 1;
                mdImages.Add(id, image);
            }

            image.index = id;
        }

        // *****************
        // Creates an empty single frame image with width and height
        // 
        public static int CreateImage(int width, int height)
        {
            return CreateImage(width, height, 1);
        }

        // *****************
        // Creates an empty multi frame image with width, height and frame count
        // 
        public static int CreateImage(int width, int height, int frames)
        {
            // Handles are centred at creation only if AutoMidHandle was enabled when the call was
            // made.
            Image image = new Image(width, height, autoCentreHandles, frames);
            assignImageID(image);
            return image.index;
        }
        // *****************
        // Loads an image from file.
        // 
        public static int LoadImage(string filename)
        {
            // Packed blocks are searched first. If none holds the name, the image is loaded from
            // the content path with the file extension removed.
            Image image = retrievePackedImage(filename, autoCentreHandles);
            if (image == null)
            {
                image = new Image(BliXNA.contentPathAdd() + BliXNA.removeFileExtension(filename), autoCentreHandles);
            }

            if (image != null)
            {
                assignImageID(image);
            }

            return image.index;
        }

        // *****************
        // Loads an image from file as a spritesheet.
        // 
        public static int LoadAnimImage(string filename, int width, int height, int first, int count)
        {
            int index = 0;

            Image image = null;
            if (count < 2)
            {
                image = retrievePackedImage(filename, autoCentreHandles);
                if (image == null) //You can load a spritesheet with more than 2 images but the packed image pipeline is supposed to handle that.
                {
                    image = new Image(BliXNA.contentPathAdd() + BliXNA.removeFileExtension(filename), autoCentreHandles);
                }
            }
            else
            {
                // For several frames, a packed block is tried first, then the content file is cut
                // into frames of width by height starting at frame first.
                image = retrievePackedAnimatedImage(filename, autoCentreHandles, width, height, first, count);

                if (image == null)
                {
                    image = new Image(BliXNA.contentPathAdd() + BliXNA.removeFileExtension(filename), autoCentreHandles, width, height, first, count);
                }
            }

            if (image != null)
            {
                assignImageID(image);
                index = image.index;
            }

            return index;
        }

        // *****************
        // Creates copy of an existing image
        // 
        public static int CopyImage(int handle)
        {
            // An unknown handle throws KeyNotFoundException from the dictionary. The copy gets its
            // own new handle.
            Image imageToCopy = mdImages[handle];
            Image image = new Image(imageToCopy);
            assignImageID(image);
            return image.index;
        }

        // *****************
        // Loads a packed image block generated from a spritesheet by a content pipeline extension
        // 
        public static void LoadPackedImages(string filename)
        {
            // The name is turned into a content-relative path without its extension, loaded
            // through the content manager, and converted into an ImageBlock.
            filename = BliXNA.contentPathAdd() + BliXNA.removeFileExtension(filename);
            ImageBlock imageBlock = BliXNA.gmContent.Load<ImageBlockContent>(filename).ToImageBlock();

            // Blocks are appended, so a name found in several blocks resolves to the one loaded
            // earliest.
            imageBlockList.Add(imageBlock);
        }

        // *****************
        // Retrieves a named image from a packed image block and loads it into a BliXNA Image object with a new ID.
        // 
        public static int RetrievePackedImage(string filename)
        {
            // Returns 0 when no loaded block has the name, and no handle is used in that case.
            int index = 0;
            Image image = retrievePackedImage(filename, autoCentreHandles);

            if (image != null)
            {
                assignImageID(image);
                index = image.index;
            }

            return index;
        }

        private static Image retrievePackedImage(string filename, bool autoCentreHandles)
        {
            // Only the bare name counts, so "gfx/ship.png" and "ship" find the same entry.
            filename = Path.GetFileName(BliXNA.removeFileExtension(filename));
            Image image = null;

            foreach (ImageBlock imageBlock in imageBlockList)
            {
                if (imageBlock.Contains(filename))
                {
                    ImageData imageData = imageBlock.Retrieve(filename);
                    image = new Image(imageData.Width, imageData.Height, imageData.Pixels, imageData.Hull, autoCentreHandles);

                    // Only hulled entries update the cache, so it keeps the last hulled image even
                    // after hull-less loads.
                    if (imageData.Hull != null)
                    {
                        nameCache = filename;
                        hullCache = imageData.Hull;
                    }
                    
                    break;
                }
            }
            return image;
        }

        private static Image retrievePackedAnimatedImage(string filename, bool autoCentreHandles, int width, int height, int first, int count)
        {
            // Same name matching as for single images. The block entry's pixels are then cut into
            // count frames of width by height from frame first, and the hull cache is not touched.
            filename = Path.GetFileName(BliXNA.removeFileExtension(filename));
            Image image = null;

            foreach (ImageBlock imageBlock in imageBlockList)
            {
                if (imageBlock.Contains(filename))
                {
                    ImageData imageData = imageBlock.Retrieve(filename);
                    image = new Image(
                        imageData.Width,
                        imageData.Height,
                        imageData.Pixels,
                        imageData.Hull,
                        autoCentreHandles,
                        width,
                        height,
                        first,
                        count);

                    break;
                }
            }
            return image;
        }

        // *****************
        // Draws an image frame to use every frame
        //
        public static void DrawBlock(int image, int x, int y)
        {
            DrawBlock(image, x, y, 0);
        }

        // *****************
        // Draws an image frame to use every frame
        // 
        public static void DrawBlock(int image, int x, int y, int frame)
        {
            // An unknown handle throws before any state changes. After that, the image call
            // flushes any open primitive batch.
            Image imageToDraw = mdImages[image];
            updateCurrentState(DrawObjectTypes.Image, false);

            // Wraps the image pool to its start when the index reaches the pool size.
            if (imageObject.CurrentIndex == maImageObjectBuffer.Count())
            {
                imageObject.ResetIndex();
            }
            imageObject i = maImageObjectBuffer[imageObject.CurrentIndex];
            // Drawn in white at scale one with the current rotation and blend mode. The origin
            // offset and the draw colour are not applied here, unlike DrawImage.
            i.AddImage(x, y, ref imageToDraw, false, frame, Vector2.One, Color.White, gmRotation, ref gmViewPort, gmBlendMode);

            // The slot index is taken after the image is filled in, and the image goes into the
            // queue in call order.
            int index = drawObjectIndex();
            maDrawObjectBuffer[index].Add(ref i);
            mDrawQueue.Enqueue(maDrawObjectBuffer[index]);
        }

        // *****************
        // Draws an image to use every frame
        // 
        public static void DrawImage(int image, float x, float y)
        {
            DrawImage(image, x, y, 0, gmScale, gmRotation);
        }

        // *****************
        // Draws an image frame to use every frame
        // 
        public static void DrawImage(int image, float x, float y, int frame)
        {
            DrawImage(image, x, y, frame, gmScale, gmRotation);
        }

        // *****************
        // Draws an image frame to use every frame
        // 
        public static void DrawImage(int image, float x, float y, ref Vector2 scale)
        {
            DrawImage(image, x, y, 0, scale, gmRotation);
        }

        // *****************
        // Draws an image frame to use every frame
        // 
        public static void DrawImage(int image, float x, float y, int frame, Vector2 scale, float rotation)
        {
            if (frame < 0)
            {
                throw new Exception("Invalid parameter: frame = " + frame);
            }

            Image imageToDraw = mdImages[image];
            updateCurrentState(DrawObjectTypes.Image, false);

            //Wrap around to the start of the buffers when they are full.
            if (imageObject.CurrentIndex == maImageObjectBuffer.Count())
            {
                imageObject.ResetIndex();
            }
            imageObject i = maImageObjectBuffer[imageObject.CurrentIndex];

            i.AddImage((int)(x + gmOrigin.X), (int)(y + gmOrigin.Y), ref imageToDraw, true, frame, scale, gmDrawColor, rotation, ref gmViewPort, gmBlendMode);

            int index = drawObjectIndex();
            maDrawObjectBuffer[index].Add(ref i);
            mDrawQueue.Enqueue(maDrawObjectBuffer[index]);
        }

        public static void MaskImage(int image, int red, int green, int blue)
        {
            // The 0–255 integer Color constructor builds the mask colour, which the image then
            // uses for its mask.
            mdImages[image].Mask(new Color(red, green, blue));
        }
        #endregion

        #region Image Collection

        /// <summary>
        /// The handle goes back for reuse at once, but the Image is disposed only after the 2D
        /// queue has been drawn at the end of RenderWorld. Freeing the same handle twice throws,
        /// because it has already left the map.
        /// </summary>
        public static void FreeImage(int image)
        {
            Image imageToFree = mdImages[image];
            freeImages.Push(image);
            deletedImages.Push(imageToFree);
            mdImages.Remove(image);
        }

        private static void garbageCollectImages()
        {
            // Disposes every image freed since the last frame, last freed first.
            while (deletedImages.Count > 0)
            {
                Image image = deletedImages.Pop();
                image.Dispose();
            }
        }
        #endregion

        #region Image Handles


        // *****************
        // Changes whether images have their handles midpoint automatically assigned
        // 
        public static void AutoMidHandle(bool enable)
        {
            // Affects only images created or loaded after the call.
            autoCentreHandles = enable;
        }

        // *****************
        // Gets whether images have their handles midpoint automatically assigned
        // 
        public static bool GetAutoMidHandle
        {
            get { return autoCentreHandles; }
        }

        // *****************
        // Centers an image's handle
        // 
        public static void MidHandle(int image)
        {
            // Throws for an unknown handle. Otherwise the handle is placed at the image centre.
            Image i = mdImages[image];
            i.CentreHandle(true);
        }

        // *****************
        // Moves an image's handle
        // 
        public static void HandleImage(int image, int x, int y)
        {
            // The handle is the point drawn at x, y, and it is subtracted from positions in the
            // collision and overlap tests.
            Image i = mdImages[image];
            i.HandleX = x;
            i.HandleY = y;
        }

        #endregion

        #region Image Sizes

        //*****************
        // Gets an image height
        // 
        public static int ImageHeight(int image)
        {
            Image img = mdImages[image];
            return img.Height;
        }

        // *****************
        // Gets an image width
        // 
        public static int ImageWidth(int image)
        {
            Image img = mdImages[image];
            return img.Width;
        }

        // *****************
        // Gets an image's current x handle
        // 
        public static int ImageXHandle(int image)
        {
            Image img = mdImages[image];
            return img.HandleX;
        }

        // *****************
        // Gets an image's current y handle
        // 
        public static int ImageYHandle(int image)
        {
            Image img = mdImages[image];
            return img.HandleY;
        }
        #endregion

        #region Image Collision Detections

        // *****************
        // Checks for collision between two images
        // 
        public static bool ImagesCollide(int image1, int x1, int y1, int image2, int x2, int y2)
        {
            return ImagesCollide(image1, x1, y1, 0, image2, x2, y2, 0, false);
        }

        // *****************
        // Checks for collision between two images
        // 
        public static bool ImagesCollide(int image1, int x1, int y1, int frame1, int image2, int x2, int y2, int frame2)
        {
            return ImagesCollide(image1, x1, y1, frame1, image2, x2, y2, frame2, false);
        }

        // *****************
        // Checks for collision between two images
        // 
        public static bool ImagesCollide(int image1, int x1, int y1, int frame1, int image2, int x2, int y2, int frame2, bool debug)
        {
            bool result = false;
            Image imageObject1 = mdImages[image1];
            Image imageObject2 = mdImages[image2];

            if (imageObject1 == null && imageObject2 == null) throw new Exception("Neither of the images exist");
            if (imageObject1 == null) throw new Exception("Image1 does not exist");
            if (imageObject2 == null) throw new Exception("Image2 does not exist");

            // Either image being non-collidable means no collision, before any geometry is tested.
            if (!imageObject1.Collidable || !imageObject2.Collidable) return false;

            x1 = x1 - imageObject1.HandleX; y1 = y1 - imageObject1.HandleY;
            x2 = x2 - imageObject2.HandleX; y2 = y2 - imageObject2.HandleY;

            Rectangle imageRect1 = new Rectangle(x1, y1, imageObject1.Width, imageObject1.Height);
            Rectangle imageRect2 = new Rectangle(x2, y2, imageObject2.Width, imageObject2.Height);

            if (imageRect1.Intersects(imageRect2))
            {
              
                int offsetX, offsetY;
                int width1, height1, pointX, pointY;

                // Here image1 sticks out of image2, so image2's hull is tested and each point is
                // range-checked against image1's size.
                if (!imageRect2.Contains(imageRect1))
                {
                    offsetX = x2 - x1;
                    offsetY = y2 - y1;

                    width1 = imageObject1.Width;
                    height1 = imageObject1.Height;

                    //Main collision check
                    foreach (Point p in imageObject2.maFrames[frame2].hull)
                    {
                        pointX = p.X + (offsetX);
                        pointY = p.Y + (offsetY);

                        // Hull points outside image1's rectangle are skipped rather than indexing
                        // outside its mask.
                        if (pointX >= 0 && pointY >= 0 && pointX < width1 && pointY < height1)
                        {
                            if (imageObject1.maFrames[frame1].maskMap[pointX, pointY])
                            {
                                mbImagesCollidedThisFrame = true;
                                result = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Here image1 lies wholly inside image2, so the roles swap and image1's hull
                    // points are tested against image2's mask.
                    offsetX = x1 - x2;
                    offsetY = y1 - y2;

                    foreach (Point p in imageObject1.maFrames[frame1].hull)
                    {
                        pointX = p.X + (offsetX);
                        pointY = p.Y + (offsetY);

                        if (imageObject2.maFrames[frame2].maskMap[pointX, pointY])
                        {
                            mbImagesCollidedThisFrame = true;
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True once any pixel test has hit since a caller last set it to false.
        /// </summary>
        public static bool ImageCollisionThisFrame
        {
            get
            {
                return mbImagesCollidedThisFrame;
            }
            set
            {
                mbImagesCollidedThisFrame = value;
            }
        }

        public static void ClearCollisionDebugDisplay()
        {
            // Resets both collision point counters to zero.
            miCollisionPointsCount = 0;
            miCollisionPointsMaskCount = 0;
        }

        public static bool ImagesOverlap(int image1, int x1, int y1, int image2, int x2, int y2)
        {
            // Box test only. Handles are applied, but masks and the Collidable flag are not
            // consulted.
            Image img1 = mdImages[image1];
            Image img2 = mdImages[image2];

            Rectangle imageRect1 = new Rectangle(x1 - img1.HandleX, y1 - img1.HandleY, img1.Width, img1.Height);
            Rectangle imageRect2 = new Rectangle(x2 - img2.HandleX, y2 - img2.HandleY, img2.Width, img2.Height);

            return imageRect1.Intersects(imageRect2);
        }

        // *****************
        // Checks for collision between two rects
        // 
        public static bool RectsOverlap(int x1, int y1, int width1, int height1, int x2, int y2, int width2, int height2)
        {
            // XNA's Rectangle.Intersects is strict, so boxes that only touch do not overlap:
            // (0,0,10,10) and (10,0,10,10) give false.
            Rectangle imageRect1 = new Rectangle(x1, y1, width1, height1);
            Rectangle imageRect2 = new Rectangle(x2, y2, width2, height2);

            return imageRect1.Intersects(imageRect2);
        }


        /// <summary>
        /// Parametric segment test. Each segment is crossed at a fraction between 0 and 1
        /// inclusive, so touching end points count. Parallel and collinear segments give false. For
        /// (0,0)–(10,10) against (0,10)–(10,0), both fractions are 0.5 and the result is true.
        /// </summary>
        private bool linesIntersect(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4)
        {
            float ua = ((x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3));
            float ub = ((x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3));
            float denom = ((y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1));

            if (denom == 0) // lines are parallel
            {
                return false;
            }

            float uaf = ua / denom;
            float ubf = ub / denom;

            bool uaCheck = (uaf >= 0 && uaf <= 1);
            bool ubCheck = (ubf >= 0 && ubf <= 1);

            if (uaCheck && ubCheck)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Viewport
        // *****************
        // Sets the current viewport
        // 
        public static void Viewport(int x, int y, int width, int height)
        {
            // Changes only the stored copy, not the device viewport. Images and text queued after
            // the call carry the new value.
            gmViewPort.X = x;
            gmViewPort.Y = y;
            gmViewPort.Width = width;
            gmViewPort.Height = height;
        }
        #endregion

        #region Buffer Functions
        // *****************
        // Copies a portion of the active drawing buffer to another portion of the active drawing buffer
        // 
        public static void CopyRect(int src_x, int src_y, int src_width, int src_height, int dest_x, int dest_y)
        {
            CopyRect(src_x, src_y, src_width, src_height, dest_x, dest_y, 0, 0);
        }

        // *****************
        // Copies a portion of a drawing buffer to the active drawing buffer
        // 
        public static void CopyRect(int src_x, int src_y, int src_width, int src_height, int dest_x, int dest_y, int src_buffer)
        {
            CopyRect(src_x, src_y, src_width, src_height, dest_x, dest_y, src_buffer, 0);
        }

        // *****************
        // Copies a portion of one drawing buffer to another
        // 
        public static void CopyRect(int src_x, int src_y, int src_width, int src_height, int dest_x, int dest_y, int src_buffer, int dest_buffer)
        {
            // Reads the source rectangle into a colour array, then writes it at the destination
            // with the same size. Buffer 0 is the back buffer and any other value is an image
            // handle.
            setBufferData(new Rectangle(dest_x, dest_y, src_width, src_height), getBufferData(new Rectangle(src_x, src_y, src_width, src_height), src_buffer), dest_buffer);
        }

        // A buffer is an image handle (its first frame), 0 the back buffer.
        private static Color[] getBufferData(Rectangle rect, int buffer)
        {
            // One colour per pixel, width times height.
            Color[] data = new Color[rect.Width * rect.Height];
            if (buffer == 0)
                gmGraphics.GraphicsDevice.GetBackBufferData(rect, data, 0, data.Length);
            else
                mdImages[buffer].lmTexture[0].GetData(0, rect, data, 0, data.Length);
            return data;
        }

        private static void setBufferData(Rectangle rect, Color[] data, int buffer)
        {
            if (buffer != 0)
            {
                // Writes straight into the first frame of the image's texture at the given
                // rectangle.
                mdImages[buffer].lmTexture[0].SetData(0, rect, data, 0, data.Length);
                return;
            }
            // The back buffer takes the pixels drawn at once, like Print.
            Texture2D texture = new Texture2D(gmGraphics.GraphicsDevice, rect.Width, rect.Height);
            texture.SetData(data);
            gmSpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            gmSpriteBatch.Draw(texture, new Vector2(rect.X, rect.Y), Color.White);
            gmSpriteBatch.End();
            texture.Dispose();
        }
        #endregion

        #region Pixel Operations
        // *****************
        // Reads a single pixel (as ARGB)
        // 
        public static int ReadPixelFast(int x, int y)
        {
            return ReadPixelFast(x, y, 0);
        }

        // *****************
        // Reads a single pixel from a buffer
        // 
        public static int ReadPixelFast(int x, int y, int buffer)
        {
            // Packs as ARGB. A=255, R=16, G=32, B=48 gives 0xFF102030. For opaque pixels the alpha
            // in the top byte makes the int negative.
            Color pixel = getBufferData(new Rectangle(x, y, 1, 1), buffer)[0];
            return (pixel.A << 24) | (pixel.R << 16) | (pixel.G << 8) | pixel.B;
        }

        // *****************
        // Writes a single pixel
        // 
        public static void WritePixelFast(int x, int y, int rgb)
        {
            // Bits 16–23 give red, bits 8–15 green and bits 0–7 blue. The top byte is ignored and
            // the pixel is always opaque. It always writes to the back buffer.
            setBufferData(new Rectangle(x, y, 1, 1), new[] { new Color((rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255) }, 0);
        }

        #endregion

        #region Text Functions

        public void Print(string txt)
        {

            // Draws at once in its own sprite batch with default settings, outside the queue,
            // blend mode and draw matrix.
            gmSpriteBatch.Begin();
            gmSpriteBatch.DrawString(BliXNA.gmFont, txt, gvPrintPos, gmDrawColor);
            gmSpriteBatch.End();

            gvPrintPos.Y += BliXNA.gmFont.LineSpacing;
        }

        public static void DrawText(ref string txt, int x, int y)
        {
            // Draws the text at x, y with no centring.
            Text(new Vector2(x, y), ref txt, false, false);
        }

        public static void Text(int x, int y, string txt, bool centerX)
        {
            Text(new Vector2(x, y), ref txt, centerX, false);
        }

        public static void Text(int x, int y, string txt, bool centerX, bool centerY)
        {
            Text(new Vector2(x, y), ref txt, centerX, centerY);
        }

        public static void Text(int x, int y, string txt)
        {
            Text(new Vector2(x, y), ref txt, false, false);
        }

        public static void Text(Vector2 pos, string txt)
        {
            Text(pos, ref txt, false, false);
        }

        public static void Text(Vector2 pos, string txt, bool centerX)
        {
            Text(pos, ref txt, centerX, false);
        }

        /// <summary>
        /// Measures the text. Centring subtracts half its size: a 20×16 string centred on both axes
        /// at (100,100) starts at (90,92). The position is then truncated to whole pixels. Each
        /// call fills its own pool slot and carries the colour, blend mode and viewport in force
        /// when it was made.
        /// </summary>
        public static void Text(Vector2 pos, ref string txt, bool centerX, bool centerY)
        {
            // Flushes any open primitive batch so the text follows earlier primitives in draw
            // order.
            updateCurrentState(DrawObjectTypes.Text, false);
            int index = drawObjectIndex();
            Vector2 origin = BliXNA.gmFont.MeasureString(txt);
            Vector2 alignment = Vector2.Zero;
            if (centerX)
            {
                alignment.X = origin.X / 2;
            }
            if (centerY)
            {
                alignment.Y = origin.Y / 2;
            }

            pos = pos - alignment;
            pos.X = (int)pos.X;
            pos.Y = (int)pos.Y;

            text2D t = new text2D(BliXNA.gmFont, txt, pos, gmDrawColor, gmBlendMode, gmViewPort);
            maDrawObjectBuffer[index].Add(ref t);
            mDrawQueue.Enqueue(maDrawObjectBuffer[index]);
        }

        // Debug drawing: a screen line and text in their own colour, whatever the draw state.
        internal static void debugLine(Vector2 start, Vector2 end, Color color)
        {
            // The end points skip the draw matrix that Line applies, so they are in screen pixels.
            updateCurrentState(DrawObjectTypes.Line, false);
            getCurrentLineObject().Add(start, end, color);
        }

        /// <summary>
        /// Unlike Text, the position is used as given, without measuring or rounding.
        /// </summary>
        internal static void debugText(Vector2 pos, string txt, Color color)
        {
            updateCurrentState(DrawObjectTypes.Text, false);
            int index = drawObjectIndex();
            text2D t = new text2D(BliXNA.gmFont, txt, pos, color, gmBlendMode, gmViewPort);
            maDrawObjectBuffer[index].Add(ref t);
            mDrawQueue.Enqueue(maDrawObjectBuffer[index]);
        }
        #endregion

        #region Rendering

        // *****************
        // World
        // 
        public static int RenderWorld(GameTime time)
        {
            // Renders with a tween value of 1.
            return RenderWorld(time, 1.0f);
        }
        /// <summary>
        /// Per frame: update input and sound, set up lights and render state, update entity
        /// transforms, draw the three entity lists through the active camera, then draw debug
        /// output, flush and draw the 2D queue, and dispose freed images. The return value counts
        /// the entities the camera could see.
        /// </summary>
        public static int RenderWorld(GameTime time, float tween)
        {
            int renderedEntityCount = 0;
            //This needs to be before rendering so that the debug joystick text is ready
            Joy.update((int)time.ElapsedGameTime.TotalMilliseconds);
            Key.update(Keyboard.GetState());
            Mouse.updateMouse(Microsoft.Xna.Framework.Input.Mouse.GetState());
            Sound.update(); //Updates sound, used for distance from listener calculations.

            Light.setupLights();

            // Starts each frame with non-premultiplied alpha blending for the 3D pass.
            gmGraphics.GraphicsDevice.BlendState = BlendState.NonPremultiplied;

            // Wireframe set here is reset to solid culling after the entity lists are drawn.
            switch (giRenderMode)
            {
                case 0:
                    gmGraphics.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
                    break;
                case 1:
                    gmGraphics.GraphicsDevice.RasterizerState = wireFrameRasterizerState;
                    break;
                case 2:
                    //XNA 4.0 has no FillMode.Point.
                    break;
            }

            // Only root entities start the recursion. Scale 1, no rotation and zero translation
            // combine to the identity matrix, so roots keep their own transforms.
            foreach (System.Collections.Generic.KeyValuePair<int, entity> pair in Entity.mdEntities)
            {
                entity current = pair.Value;
                if (current.parent == null)
                {
                    current.calculateTransformsRecursive(current, Matrix.CreateScale(new Vector3(1, 1, 1)) * Matrix.CreateFromYawPitchRoll(0, 0, 0) * Matrix.CreateTranslation(Vector3.Zero));
                }
            }

            // Without an active camera, no entity is drawn and the screen is not cleared here, but
            // debug output and the 2D queue are still drawn.
            camera camera = BliXNA.activeCamera;
            if (camera != null)
            {
                if (BliXNA.activeCamera.modeClsColor)
                {
                    gmGraphics.GraphicsDevice.Clear(camera.clsColor);
                }

                // Positive draw orders are drawn first, in ascending order with depth testing off,
                // so later entries paint over earlier ones. Array.Sort is not stable, so entities
                // with equal orders may swap.
                if (maDrawFirst.Count > 0)
                {
                    entity[] array = new entity[maDrawFirst.Count];
                    array = maDrawFirst.ToArray();
                    int[] values = new int[maDrawFirst.Count];

                    for (int i = 0; i < maDrawFirst.Count; i++)
                    {
                        values[i] = array[i].DrawOrder;
                    }

                    Array.Sort<int, entity>(values, array);
                    gmGraphics.GraphicsDevice.DepthStencilState = DepthStencilState.None; ;

                    foreach (entity entity in array)
                    {
                        renderedEntityCount += render(entity, camera);
                    }
                }

                // Entities with order zero are sorted by distance to the camera.
                if (maDrawZbuffered.Count > 0)
                {
                    //Sort the arrays out by distance to camera position. Distances are saved back in order
                    //to the other array which the balance of the values is driven from (Sorted major).
                    entity[] array = new entity[maDrawZbuffered.Count];
                    array = maDrawZbuffered.ToArray();
                    float[] distances = new float[maDrawZbuffered.Count];

                    Vector3 cameraPos = BliXNA.activeCamera.PositionGlobal;

                    //Only need to do a single pass as that is sufficient for all 1st and 2nd pass rendering (Mapped backdrops mostly)
                    for (int i = 0; i < maDrawZbuffered.Count; i++)
                    {
                        // Distances are negated so an ascending sort puts the farthest first: 5
                        // and 20 become -5 and -20, and the entity 20 away is drawn first.
                        distances[i] = -(Vector3.Distance(cameraPos, array[i].PositionGlobal));
                    }

                    Array.Sort<float, entity>(distances, array);
                    // Depth testing here follows the camera's z-buffer clear setting.
                    gmGraphics.GraphicsDevice.DepthStencilState = camera.modeClsZbuffer ? DepthStencilState.Default : DepthStencilState.None;

                    //render loop
                    foreach (entity entity in array)
                    {
                        renderedEntityCount += render(entity, camera);
                    }
                }

                // Negative orders are drawn last, ascending, so -5 comes before -1, again with
                // depth testing off.
                if (maDrawLast.Count > 0)
                {
                    entity[] array = new entity[maDrawLast.Count];
                    array = maDrawLast.ToArray();
                    int[] values = new int[maDrawLast.Count];

                    for (int i = 0; i < maDrawLast.Count; i++)
                    {
                        values[i] = array[i].DrawOrder;
                    }

                    Array.Sort<int, entity>(values, array);
                    gmGraphics.GraphicsDevice.DepthStencilState = DepthStencilState.None; ;
                    //used to draw reflect meshes as they work a bit differently and use Blend mode.
                    foreach (entity entity in array)
                    {
                        renderedEntityCount += render(entity, camera);
                    }
                }

                // Restores solid culling only if another mode was set at the start of the frame.
                if (giRenderMode != 0)
                {
                    gmGraphics.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
                }
            }
            // Debug output is queued before the forced flush so it is part of the same 2D pass.
            Debug.drawDebug();
            // Forces the open primitive batch into the queue. Otherwise the last primitives of the
            // frame would never be drawn.
            updateCurrentState(DrawObjectTypes.None, true);
            // draw2DGraphics peeks at the first item, and Queue.Peek throws on an empty queue, so
            // it only runs when something is queued.
            if (mDrawQueue.Count != 0)
            {
                draw2DGraphics();
            }
            // Runs after the 2D pass, so images freed this frame are still undisposed while their
            // queued draws happen.
            garbageCollectImages();
            return renderedEntityCount;
        }

        private static int render(entity entity, camera camera)
        {      
            Matrix shaderView = camera.View;

            int renderedMeshCount = 0;

            // The bounding sphere is moved into world space with the entity's matrix before the
            // camera's visibility test.
            BoundingSphere entityWorldBounds = entity.TransformBoundingSphere(entity.BoundingSphere, entity.Matrix);
            bool meshIsInView = camera.canSee(entityWorldBounds);

            if (meshIsInView)
            {
                // Counts one per visible entity, whatever its class, even one not handled by the
                // switch below.
                renderedMeshCount = 1;

                switch (entity.entityClass)
                {
                    case BliXNA.entityClasses.Mesh:
                        mesh mesh = entity.mesh;                     

                        mesh.drawAllSurfaces(camera, gmGraphics.GraphicsDevice, entity);


                        break;
                    case BliXNA.entityClasses.Sprite:
                        // Sprite and terrain entities are cast to their own types and draw
                        // themselves with the camera.
                        sprite sprite = (sprite)entity;
                        sprite.draw(camera);
                        break;
                    case BliXNA.entityClasses.Terrain:
                        terrain terrain = (terrain)entity;
                        terrain.draw(camera, entity);
                        break;
                }
            }

            return renderedMeshCount;
        }

        //NOTE FOR ANYONE WORKING ON THIS
        //These light rendering functions are designed for use with BasicEffect.
        //Simply putting these calls in the draw function will not make lighting work
        //unless you enable lighting calls which may not be possible/practical with your meshes or shaders.
        //Check the MSDN documentation for BasicEffect and Lighting in the XNA documentation.

        internal static void renderLightsBasic(BasicEffect basicEffect)
        {
            basicEffect.AmbientLightColor = Light.gvAmbientLightColor;
            int lightIndex = 0;
            basicEffect.LightingEnabled = true;
            foreach (light currentLight in Light.maLightList)
            {
                switch (lightIndex)
                {
                    case 0:
                        basicEffect.DirectionalLight0.Enabled = currentLight.visible;
                        basicEffect.DirectionalLight0.DiffuseColor = currentLight.DiffuseColor.ToVector3();
                        basicEffect.DirectionalLight0.Direction = currentLight.Direction;
                        basicEffect.DirectionalLight0.SpecularColor = Vector3.One; //Visual problems with specularity when calculated, removing it - need to visually see why, and see what is available with HiDef.
                        break;
                    case 1:
                        basicEffect.DirectionalLight1.Enabled = currentLight.visible;
                        basicEffect.DirectionalLight1.DiffuseColor = currentLight.DiffuseColor.ToVector3();
                        basicEffect.DirectionalLight1.Direction = currentLight.Direction;
                        basicEffect.DirectionalLight1.SpecularColor = Vector3.One;
                        break;
                    default:
                        basicEffect.DirectionalLight2.Enabled = currentLight.visible;
                        basicEffect.DirectionalLight2.DiffuseColor = currentLight.DiffuseColor.ToVector3();
                        basicEffect.DirectionalLight2.Direction = currentLight.Direction;
                        basicEffect.DirectionalLight2.SpecularColor = Vector3.One;
                        break;
                }

                lightIndex++;
            }
        }

        internal static void renderFog(BasicEffect effect, camera camera)
        {
            // Fog is switched on or off from the camera. Colour and range are copied only when fog
            // is on.
            effect.FogEnabled = camera.fogEnabled;
            if (camera.fogEnabled)
            {
                effect.FogColor = camera.fogColor.ToVector3();
                effect.FogStart = camera.fogStart;
                effect.FogEnd = camera.fogEnd;
            }
        }

        /// <summary>
        /// Chooses the list from the entity's current DrawOrder, so that order must still match the
        /// list the entity was added to. Change an order by removing, then adding again. The stored
        /// node makes removal constant-time, and it is cleared afterwards.
        /// </summary>
        internal static void drawListRemove(entity entity)
        {
            if (entity.DrawOrder == 0)
            {
                maDrawZbuffered.Remove(entity.drawListNode);
            }
            else if (entity.DrawOrder > 0)
            {
                maDrawFirst.Remove(entity.drawListNode);
            }
            else
            {
                maDrawLast.Remove(entity.drawListNode);
            }
            entity.drawListNode = null;
        }

        /// <summary>
        /// The new node is kept on the entity so drawListRemove can unlink it without a search.
        /// </summary>
        internal static void drawListAdd(entity entity, int order)
        {
            if (order == 0)
            {
                maDrawZbuffered.AddLast(entity);
                entity.drawListNode = maDrawZbuffered.Last;
            }
            else if (order > 0)
            {
                maDrawFirst.AddLast(entity);
                entity.drawListNode = maDrawFirst.Last;
            }
            else
            {
                maDrawLast.AddLast(entity);
                entity.drawListNode = maDrawLast.Last;
            }
        }

        /// <summary>
        /// Drains the queue in order. Images and text share one sprite batch, so switching between
        /// them does not end it. Any other change of type ends a sprite batch and marks the next
        /// image or text to begin one. Points, lines and polygons draw directly after setting the
        /// device blend state. Afterwards the primitive state and both pool indices are reset for
        /// the next frame.
        /// </summary>
        private static void draw2DGraphics()
        {
            DrawObject d;
            DrawObjectTypes currentDoT;
            imageObject image = null;
            PointObject p;
            LineObject l;
            PolyObject poly;
            text2D t;

            int i = 0;

            stateChangeCount = 0;
            spriteBatchCount = 0;

            bool firstRun = true;
            bool beginBatch;
            // Needs a non-empty queue. The only caller checks this first.
            DrawObjectTypes previousDoT = mDrawQueue.Peek().DrawObjectType;
            BlendModes blendModeCache = BlendModes.Not_Set;
            BlendModes currentBlendMode = BlendModes.Not_Set;

            while (mDrawQueue.Count > 0)
            {
                d = mDrawQueue.Dequeue();
                currentDoT = d.DrawObjectType;

                beginBatch = false;
                // The first item always begins a batch. After that, only a change of type can,
                // unless the change is between images and text.
                if (currentDoT != previousDoT || firstRun)
                {
                    if (!(currentDoT == DrawObjectTypes.Image && previousDoT == DrawObjectTypes.Text)
                     && !(currentDoT == DrawObjectTypes.Text && previousDoT == DrawObjectTypes.Image))
                    {
                        if (!firstRun)
                        {
                            // Ends the sprite batch of the previous type. For primitive types
                            // endDrawBatch does nothing.
                            endDrawBatch(previousDoT);
                        }
                        beginBatch = true;
                        firstRun = false;
                    }
                }

                if (currentDoT == DrawObjectTypes.Image || currentDoT == DrawObjectTypes.Text)
                {
                    if (currentDoT == DrawObjectTypes.Image)
                    {
                        image = d.Image;
                        currentBlendMode = image.BlendMode;
                    }
                    else
                    {
                        t = d.Text.Value;
                        currentBlendMode = t.blendMode;
                    }
   
                    // A sprite batch captures its blend state at Begin, so a new blend mode ends
                    // it and begins another. The Not_Set check stops this firing before any mode
                    // has been set.
                    if (currentBlendMode != blendModeCache && blendModeCache != BlendModes.Not_Set)
                    {
                        endDrawBatch(previousDoT);
                        beginBatch = true;
                    }

                    if (beginBatch)
                    {                        
                        // The device blend state is set first because Begin reads it from the
                        // device.
                        setBlendMode(currentBlendMode, ref blendModeCache, true);
                        // Images and text get the draw matrix here, while primitives were
                        // transformed when they were added.
                        gmSpriteBatch.Begin(gmSpriteSortMode, gmGraphics.GraphicsDevice.BlendState, null, null, RasterizerState.CullNone, null, spriteDrawMatrix);                        
                        spriteBatchCount++;
                    }

                    if (currentDoT == DrawObjectTypes.Image)
                    {
                        // Forces the blend state again when coming from another type or a fresh
                        // batch, since primitives may have changed the device state.
                        if (currentDoT != previousDoT || beginBatch)
                        {
                            setBlendMode(image.BlendMode, ref blendModeCache, true);                            
                        }
                        image.Draw(ref gmSpriteBatch);
                    }
                    else
                    {
                        t = d.Text.Value;
                        gmSpriteBatch.DrawString(t.font, t.txt, t.pos, t.color);                       
                    }
                }
                else
                {
                    switch (currentDoT)
                    {
                        case DrawObjectTypes.Point:
                            p = d.Point;
                            // Without the override, the device state changes only when this
                            // primitive's mode differs from the last one used.
                            setBlendMode(p.BlendMode, ref blendModeCache, false);                            
                            p.Draw();
                            break;
                        case DrawObjectTypes.Line:
                            l = d.Line;
                            setBlendMode(l.BlendMode, ref blendModeCache, false);
                            l.Draw();
                            break;
                        case DrawObjectTypes.Poly:
                            poly = d.Poly;
                            setBlendMode(poly.BlendMode, ref blendModeCache, false);
                            poly.Draw();
                            break;
                    }
                }

                // Ends an open sprite batch after the final item. For primitives this does
                // nothing.
                if (mDrawQueue.Count == 0) 
                {
                    endDrawBatch(currentDoT);
                }

                previousDoT = currentDoT;
                i++;
            }

            // With the cache at Not_Set and the type at None, the first primitive call next frame
            // counts as a change and starts fresh batches.
            gmBlendModeCache = BlendModes.Not_Set;
            gmPrimitive = DrawObjectTypes.None;
            gmPrimitiveCache = DrawObjectTypes.None;
            currentLineObject = null;
            currentPolyObject = null;
            DrawObject.Reset();
            imageObject.Reset();
        }

        /// <summary>
        /// Sets the device blend state when the mode changed, when no mode is cached yet, or when
        /// forced. Solid and Not_Set have no case and leave the device state as it is. The cache
        /// takes the requested mode either way.
        /// </summary>
        private static void setBlendMode(BlendModes blendMode, ref BlendModes blendModeCache, bool SetModeOverride)
        {
            if (blendMode != blendModeCache || blendModeCache == BlendModes.Not_Set || SetModeOverride)
            {
                GraphicsDevice gd = Graphics.gmGraphics.GraphicsDevice;
                // Counts actual state sets for this frame's statistics.
                stateChangeCount++;
                switch (blendMode)
                {
                    case BlendModes.Mask:
                        gd.BlendState = BlendState.Opaque;
                        break;

                    case BlendModes.Alpha:
                        gd.BlendState = BlendState.NonPremultiplied;
                        break;

                    case BlendModes.Additive:
                        gd.BlendState = additiveBlendState;
                        break;

                    case BlendModes.Multiply:
                        gd.BlendState = multiplyBlendState;
                        break;
                    case BlendModes.Overlay:
                        gd.BlendState = overlayBlendState;
                        break;
                }
            }
            blendModeCache = blendMode;
        }

        /// <summary>
        /// Only images and text use the sprite batch, so only those types have a batch to end.
        /// </summary>
        private static void endDrawBatch(DrawObjectTypes objectType)
        {
            switch (objectType)
            {
                case DrawObjectTypes.Text:
                    gmSpriteBatch.End();
                    break;

                case DrawObjectTypes.Image:
                    gmSpriteBatch.End();  
                    break;
            }
        }

        /// <summary>
        /// None is what RenderWorld passes to force the end-of-frame flush.
        /// </summary>
        internal enum DrawObjectTypes
        {
            None,
            Point,
            Line,
            Poly,
            Image,
            Text
        }

        /// <summary>
        /// Not_Set is the empty value for the blend caches and appears only there. Solid has no
        /// case in setBlendMode.
        /// </summary>
        public enum BlendModes
        {
            Not_Set,
            Solid,
            Alpha,
            Mask,
            Additive,
            Multiply,
            Overlay
        }

        #endregion
    }
}
