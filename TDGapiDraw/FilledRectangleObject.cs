/*
 * Draws a translucent solid-color rectangle anchored at its top-left position by filling width by
 * height pixels from Position with BackgroundColor at the current Opacity, which starts at 0.5.
 */
using Microsoft.WindowsMobile.DirectX;
using GapiDrawNet;
 
namespace TDGapiDraw
{
    public class FilledRectangleObject : GraphicsObject
    {
        private int width_;
        private int height_;
        public System.Drawing.Color BackgroundColor;
 
        public FilledRectangleObject(SceneManager sceneManager, int width, int height) :
            base(sceneManager)
        {
            Origin = OriginEnum.TopLeft;
            width_ = width;
            height_ = height;
            Opacity = 0.5f;
        }
 
        public override void Draw(GraphicsSystem graphics)
        {
            // GDRect takes right and bottom edges rather than a size: Position (10,20) with size
            // 100x40 fills (10,20) to (110,60).
            GraphicsSystem.FillRect(
                new GDRect((int)Position.X, (int)Position.Y,
                    (int)(Position.X + width_), (int)(Position.Y + height_)),
                BackgroundColor, Opacity);
        }
 
        public override int Width
        {
            set { width_ = value; }
            get { return width_; }
        }
        public override int Height
        {
            set { height_ = value; }
            get { return height_; }
        }
    }
}
