// Stand-in for GapiDrawNet, the .NET wrapper of the GapiDraw renderer of Windows Mobile, which no
// registry serves: a plain one that draws with System.Drawing, with only the members that TDGapiDraw calls.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GapiDrawNet
{
    // Center and HorizontalCenter both centre the text on x; y is always the top of the text.
    public enum DrawTextOptions
    {
        Left,
        Right,
        Center,
        HorizontalCenter
    }

    [Flags]
    public enum BltFastOptions
    {
        SRC_COLOR_KEY = 1
    }

    public struct BltFastFX
    {
    }

    public enum AlphaBltOptions
    {
        ConstantAlpha = 1
    }

    public struct GDRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public GDRect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Width
        {
            get { return Right - Left; }
            set { Right = Left + value; }
        }

        public int Height
        {
            get { return Bottom - Top; }
            set { Bottom = Top + value; }
        }

        public static explicit operator Rectangle(GDRect rect)
        {
            return new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
        }
    }

    public class GapiRgbaSurface
    {
        internal readonly Bitmap Image;

        public GapiRgbaSurface(string fileName)
        {
            Image = new Bitmap(fileName);
        }

        public int Width
        {
            get { return Image.Width; }
        }

        public int Height
        {
            get { return Image.Height; }
        }
    }

    public class GapiSurface : IDisposable
    {
        private readonly Bitmap image_;
        private Bitmap keyedImage_;
        private Color colorKey_;

        public GapiSurface(string fileName)
        {
            image_ = new Bitmap(fileName);
        }

        public GapiSurface(int width, int height)
        {
            image_ = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        }

        public int Width
        {
            get { return image_.Width; }
        }

        public int Height
        {
            get { return image_.Height; }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(0, 0, Width, Height); }
        }

        public Color ColorKey
        {
            get { return colorKey_; }
            set
            {
                colorKey_ = value;
                keyedImage_ = new Bitmap(image_);
                keyedImage_.MakeTransparent(value);
            }
        }

        public int GetPixel(int x, int y)
        {
            return image_.GetPixel(x, y).ToArgb();
        }

        /// <summary>
        /// The effect argument is never read here, while GapiDraw takes from it the values, such as
        /// opacity, that the options turn on.
        /// </summary>
        public void BltFast(int x, int y, GapiSurface source, Rectangle sourceRect, BltFastOptions options, ref BltFastFX effect)
        {
            Bitmap image = (options & BltFastOptions.SRC_COLOR_KEY) != 0 ? source.keyedImage_ : source.image_;
            using (Graphics graphics = Graphics.FromImage(image_))
            {
                graphics.DrawImage(image, new Rectangle(x, y, sourceRect.Width, sourceRect.Height), sourceRect, GraphicsUnit.Pixel);
            }
        }

        // Stretches to the nearest pixel; a negative width or height mirrors.
        public void Blt(Rectangle destRect, GapiSurface source, Rectangle sourceRect)
        {
            int[] sourcePixels = source.ReadPixels();
            int[] pixels = ReadPixels();
            Rectangle area = Rectangle.Intersect(Bounds, Rectangle.FromLTRB(
                Math.Min(destRect.Left, destRect.Right), Math.Min(destRect.Top, destRect.Bottom),
                Math.Max(destRect.Left, destRect.Right), Math.Max(destRect.Top, destRect.Bottom)));
            for (int y = area.Top; y < area.Bottom; y++)
            {
                int sourceY = sourceRect.Y + (int)((y + 0.5f - destRect.Y) / destRect.Height * sourceRect.Height);
                for (int x = area.Left; x < area.Right; x++)
                {
                    int sourceX = sourceRect.X + (int)((x + 0.5f - destRect.X) / destRect.Width * sourceRect.Width);
                    pixels[y * Width + x] = sourcePixels[sourceY * source.Width + sourceX];
                }
            }
            WritePixels(pixels);
        }

        private int[] ReadPixels()
        {
            int[] pixels = new int[Width * Height];
            BitmapData data = image_.LockBits(Bounds, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            image_.UnlockBits(data);
            return pixels;
        }

        private void WritePixels(int[] pixels)
        {
            BitmapData data = image_.LockBits(Bounds, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            image_.UnlockBits(data);
        }

        public void AlphaBlt(ref GDRect destRect, GapiRgbaSurface source, ref GDRect sourceRect)
        {
            AlphaBlt(ref destRect, source, ref sourceRect, AlphaBltOptions.ConstantAlpha, 255);
        }

        public void AlphaBlt(ref GDRect destRect, GapiRgbaSurface source, ref GDRect sourceRect, AlphaBltOptions options, int opacity)
        {
            ColorMatrix matrix = new ColorMatrix();
            matrix.Matrix33 = opacity / 255f;
            using (ImageAttributes attributes = new ImageAttributes())
            using (Graphics graphics = Graphics.FromImage(image_))
            {
                attributes.SetColorMatrix(matrix);
                graphics.DrawImage(source.Image, (Rectangle)destRect,
                    sourceRect.Left, sourceRect.Top, sourceRect.Width, sourceRect.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        // A colour under full alpha blends with what is there.
        public void Fill(Color color)
        {
            Fill(Bounds, color);
        }

        public void Fill(Rectangle rect, Color color)
        {
            using (Graphics graphics = Graphics.FromImage(image_))
            using (SolidBrush brush = new SolidBrush(color))
            {
                graphics.FillRectangle(brush, rect);
            }
        }

        public void DrawLine(Point from, Point to, Color color, int width, bool antialias)
        {
            using (Graphics graphics = Graphics.FromImage(image_))
            using (Pen pen = new Pen(color, width))
            {
                graphics.SmoothingMode = antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;
                graphics.DrawLine(pen, from, to);
            }
        }

        public void FillPolygon(Point[] points, Color color, bool antialias)
        {
            using (Graphics graphics = Graphics.FromImage(image_))
            using (SolidBrush brush = new SolidBrush(color))
            {
                graphics.SmoothingMode = antialias ? SmoothingMode.AntiAlias : SmoothingMode.None;
                graphics.FillPolygon(brush, points);
            }
        }

        public void DrawText(int x, int y, string text, GapiBitmapFont font, DrawTextOptions options, int opacity)
        {
            using (Graphics graphics = Graphics.FromImage(image_))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(opacity, font.Color)))
            {
                SizeF size = graphics.MeasureString(text, font.SystemFont);
                float width = size.Width * font.WidthScale;
                float left = x;
                if (options == DrawTextOptions.Right)
                    left -= width;
                else if (options != DrawTextOptions.Left)
                    left -= width / 2;
                // libgdiplus scales the glyphs of DrawString under a transform, not the spaces between them:
                // the line is drawn at the font's own width, then stretched across.
                using (Bitmap line = new Bitmap((int)size.Width + 1, (int)size.Height + 1))
                {
                    using (Graphics lineGraphics = Graphics.FromImage(line))
                    {
                        lineGraphics.DrawString(text, font.SystemFont, brush, 0, 0);
                    }
                    graphics.DrawImage(line, left, y, line.Width * font.WidthScale, line.Height);
                }
            }
        }

        internal void DrawOn(Graphics graphics)
        {
            graphics.DrawImageUnscaled(image_, 0, 0);
        }

        public void Dispose()
        {
            image_.Dispose();
        }
    }

    // The font image is a placeholder: text is drawn with a system font of this height, its glyphs
    // widthScale times as wide as the system font's own.
    public class GapiBitmapFont
    {
        public readonly int Height;
        public readonly Color Color;
        internal readonly Font SystemFont;
        internal readonly float WidthScale;

        public GapiBitmapFont(int height, Color color, float widthScale = 1f)
        {
            Height = height;
            Color = color;
            WidthScale = widthScale;
            SystemFont = new Font(FontFamily.GenericSansSerif, height, GraphicsUnit.Pixel);
        }
    }

    // The display of a window: its back buffer is shown in the window by Flip.
    public class GapiDisplay : IDisposable
    {
        private readonly Control control_;

        public readonly GapiSurface BackBuffer;
        public readonly GapiBitmapFont SystemFontBorder = new GapiBitmapFont(12, Color.White);

        public GapiDisplay(Control control)
        {
            control_ = control;
            BackBuffer = new GapiSurface(control.ClientSize.Width, control.ClientSize.Height);
        }

        public void Flip()
        {
            using (Graphics graphics = control_.CreateGraphics())
            {
                BackBuffer.DrawOn(graphics);
            }
        }

        public void Dispose()
        {
            BackBuffer.Dispose();
        }
    }
}
