using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GapiDrawNet;
using Microsoft.WindowsMobile.DirectX;
using TDBase;
 
namespace TDGapiDraw
{
    /// <summary>
    /// Draws the scenes on a GapiDraw display. The game is authored for 800x480: positions are
    /// given in that size and scaled by WidthScale and HeightScale to the display.
    /// </summary>
    public class GraphicsSystem : IDisposable
    {
        /// <summary>
        /// These are static and shared by all instances. Each constructor replaces Display.
        /// </summary>
        public static GapiDisplay Display;
        public static float WidthScale = 1f;
        public static float HeightScale = 1f;
        /// <summary>
        /// In 800x480 units; it is subtracted from the Position of camera-relative objects before
        /// scaling.
        /// </summary>
        public static Vector2 CameraPosition = Vector2.Empty;

        private static Dictionary<string, GapiSurface> textures_ = new Dictionary<string, GapiSurface>();
        private static Dictionary<string, GapiRgbaSurface> alphaTextures_ = new Dictionary<string, GapiRgbaSurface>();
        private static List<GapiBitmapFont> fonts_ = new List<GapiBitmapFont>();

        /// <summary>
        /// Must be set before Draw or Update is called.
        /// </summary>
        public SceneManager SceneManager;

        /// <summary>
        /// Opens the display on the control, or uses the display given.
        /// </summary>
        public GraphicsSystem(Control control, GapiDisplay display)
        {
            Display = display ?? new GapiDisplay(control);
        }

        public void Present()
        {
            Display.Flip();
        }

        public void Dispose()
        {
            Display.Dispose();
        }

        /// <summary>
        /// Draws every visible object of the scene, render queue 0 first.
        /// </summary>
        public void Draw()
        {
            // Later queues paint over earlier ones.
            for (int i = 0; i < SceneManager.RenderQueueCount; i++)
            {
                // Enumerating a LinkedList throws InvalidOperationException if this queue gains or
                // loses an object while it is drawn.
                foreach (GraphicsObject go in SceneManager[i])
                {
                    if (go.Visible)
                    {
                        go.Draw(this);
                    }
                }
            }
        }

        public void Update(TimeSpan timeElapsed)
        {
            SceneManager.Update(timeElapsed);
        }

        private static string GetFullPath(string fileName)
        {
            // Path.Combine returns the second path alone when it is rooted, so a leading '/' would
            // otherwise drop GameBase.Path.
            return Path.Combine(GameBase.Path, fileName.TrimStart('/'));
        }

        private static GapiSurface CreateScaledTexture(GapiSurface source, int width, int height)
        {
            // Width and height are in 800x480 units. For example, 100 at WidthScale 0.6 gives 60
            // pixels.
            GapiSurface surface = new GapiSurface((int)(width * WidthScale), (int)(height * HeightScale));
            surface.Blt(surface.Bounds, source, source.Bounds);
            return surface;
        }

        /// <summary>
        /// Loads a bitmap texture at the file's own size.
        /// </summary>
        public static GapiSurface LoadAbsSizeTexture(string fileName)
        {
            return new GapiSurface(GetFullPath(fileName));
        }

        /// <summary>
        /// Loads a bitmap texture scaled to the display.
        /// </summary>
        public static GapiSurface LoadTexture(string fileName)
        {
            // The file-sized source is disposed; only the scaled copy is kept.
            using (GapiSurface source = LoadAbsSizeTexture(fileName))
            {
                return CreateScaledTexture(source, source.Width, source.Height);
            }
        }

        /// <summary>
        /// Loads a bitmap texture to the given 800x480 size, scaled to the display.
        /// </summary>
        public static GapiSurface LoadTexture(string fileName, int width, int height)
        {
            using (GapiSurface source = LoadAbsSizeTexture(fileName))
            {
                return CreateScaledTexture(source, width, height);
            }
        }

        public static GapiSurface LoadTexture(string id, string fileName)
        {
            // A later load under the same id replaces the earlier entry.
            return textures_[id] = LoadTexture(fileName);
        }

        public static GapiSurface GetTexture(string id)
        {
            // An id that was never loaded throws KeyNotFoundException.
            return textures_[id];
        }

        /// <summary>
        /// Loads an alpha texture at the file's own size: it is scaled when drawn.
        /// </summary>
        public static GapiRgbaSurface LoadAlphaTexture(string fileName)
        {
            return new GapiRgbaSurface(GetFullPath(fileName));
        }

        public static GapiRgbaSurface LoadAlphaTexture(string id, string fileName)
        {
            return alphaTextures_[id] = LoadAlphaTexture(fileName);
        }

        public static GapiRgbaSurface GetAlphaTexture(string id)
        {
            return alphaTextures_[id];
        }

        /// <summary>
        /// Stores under id a copy of the surface with each frame of its grid mirrored in its own cell.
        /// </summary>
        public static void CreateMirrorLeftRightTexture(string id, GapiSurface surface, int numOfCol, int numOfRow)
        {
            GapiSurface mirrored = new GapiSurface(surface.Width, surface.Height);
            // Integer division: pixels past the last whole cell are not copied, and zero columns
            // or rows throws DivideByZeroException.
            int cellWidth = surface.Width / numOfCol;
            int cellHeight = surface.Height / numOfRow;
            for (int row = 0; row < numOfRow; row++)
            {
                for (int col = 0; col < numOfCol; col++)
                {
                    Rectangle cell = new Rectangle(col * cellWidth, row * cellHeight, cellWidth, cellHeight);
                    // The destination starts at the cell's right edge with a negative width, so
                    // each frame is mirrored in place and frame indices stay valid.
                    mirrored.Blt(new Rectangle(cell.Right, cell.Top, -cellWidth, cellHeight), surface, cell);
                }
            }
            textures_[id] = mirrored;
        }

        public static void LoadFont(string fileName, Color color)
        {
            LoadFont(fileName, color, 1f);
        }

        /// <summary>
        /// Adds a font as tall as the font image, times scale, on the display: its text scales across
        /// by WidthScale and down by HeightScale, as the bitmap textures do.
        /// </summary>
        public static void LoadFont(string fileName, Color color, float scale)
        {
            using (GapiSurface image = LoadAbsSizeTexture(fileName))
            {
                // For example, a 40 px image at scale 0.5 and HeightScale 1 gives a 20 px font.
                // The width ratio stretches glyphs by WidthScale / HeightScale.
                fonts_.Add(new GapiBitmapFont((int)(image.Height * scale * HeightScale), color, WidthScale / HeightScale));
            }
        }

        public static GapiBitmapFont GetFont(int font)
        {
            return fonts_[font];
        }

        public static void DrawText(int font, string text, int x, int y, DrawTextOptions options)
        {
            DrawText(GetFont(font), text, x, y, options, 1f);
        }

        public static void DrawText(int font, string text, int x, int y, DrawTextOptions options, float opacity)
        {
            DrawText(GetFont(font), text, x, y, options, opacity);
        }

        public static void DrawText(GapiBitmapFont font, string text, int x, int y, DrawTextOptions options)
        {
            DrawText(font, text, x, y, options, 1f);
        }

        public static void DrawText(GapiBitmapFont font, string text, int x, int y, DrawTextOptions options, float opacity)
        {
            // x and y are in 800x480 units; opacity from 0 to 1 becomes an alpha from 0 to 255.
            Display.BackBuffer.DrawText((int)(x * WidthScale), (int)(y * HeightScale), text, font, options, (int)(opacity * 255));
        }

        private static Point ToDisplay(Vector2 position)
        {
            return new Point((int)(position.X * WidthScale), (int)(position.Y * HeightScale));
        }

        public static void FillRect(GDRect rect, Color color, float opacity)
        {
            Rectangle displayRect = Rectangle.FromLTRB(
                (int)(rect.Left * WidthScale), (int)(rect.Top * HeightScale),
                (int)(rect.Right * WidthScale), (int)(rect.Bottom * HeightScale));
            Display.BackBuffer.Fill(displayRect, color.WithAlpha((int)(opacity * 255)));
        }

        public static void DrawLine(Vector2 from, Vector2 to, Color color, int width, bool antialias, float opacity)
        {
            Display.BackBuffer.DrawLine(ToDisplay(from), ToDisplay(to), color.WithAlpha((int)(opacity * 255)), width, antialias);
        }

        /// <summary>
        /// Draws a band along the points, offset to both sides by the offsets: filled with fillColor,
        /// its two edges edgeWidth wide in edgeColor. Opacity is in thousandths (1000 is opaque).
        /// </summary>
        public static void DrawSwathe(List<Vector2> points, List<Vector2> offsets, Color fillColor, Color edgeColor, int edgeWidth, bool antialias, int opacity)
        {
            // Integer arithmetic: opacity 500 gives alpha 127.
            int alpha = opacity * 255 / 1000;
            // Fewer than two points draws nothing. Offsets needs at least as many entries as
            // points.
            for (int i = 1; i < points.Count; i++)
            {
                Point leftFrom = ToDisplay(points[i - 1] + offsets[i - 1]);
                Point leftTo = ToDisplay(points[i] + offsets[i]);
                Point rightFrom = ToDisplay(points[i - 1] - offsets[i - 1]);
                Point rightTo = ToDisplay(points[i] - offsets[i]);
                // The corners go along the left edge and back along the right edge, so the quad
                // does not cross itself.
                Display.BackBuffer.FillPolygon(new Point[] { leftFrom, leftTo, rightTo, rightFrom }, fillColor.WithAlpha(alpha), antialias);
                Display.BackBuffer.DrawLine(leftFrom, leftTo, edgeColor.WithAlpha(alpha), edgeWidth, antialias);
                Display.BackBuffer.DrawLine(rightFrom, rightTo, edgeColor.WithAlpha(alpha), edgeWidth, antialias);
            }
        }
    }
}
