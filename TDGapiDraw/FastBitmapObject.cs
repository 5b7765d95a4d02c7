using System.Drawing;
using GapiDrawNet;
 
namespace TDGapiDraw
{
    public class FastBitmapObject : BitmapObject
    {
        private BltFastOptions option_;
        private BltFastFX bltFastEffect_ = new BltFastFX();
        public bool IsFlipped;
        private GapiSurface flipedSurface_;
 
        public FastBitmapObject(SceneManager sceneManager, GapiSurface surface) :
            base(sceneManager, surface)
        { }
        public FastBitmapObject(SceneManager sceneManager, GapiSurface surface, GapiSurface flipedSurface) :
            base(sceneManager, surface)
        {
            this.flipedSurface_ = flipedSurface;
        }
        public FastBitmapObject(SceneManager sceneManager, string fileName, int width, int height) :
            base(sceneManager, fileName, width, height)
        { }
 
        public override void Draw(GraphicsSystem graphics, ref GDRect destRect, ref GDRect srcRect)
        {
            if (IsFlipped) {
                GraphicsSystem.Display.BackBuffer.BltFast(
                    destRect.Left, destRect.Top, flipedSurface_, (Rectangle)srcRect, option_, ref bltFastEffect_);
            }
            else {
                GraphicsSystem.Display.BackBuffer.BltFast(
                    destRect.Left, destRect.Top, surface_, (Rectangle)srcRect, option_, ref bltFastEffect_);
            }
        }
 
        public override void SetColorKey(Color color)
        {
            base.SetColorKey(color);
            this.option_ |= BltFastOptions.SRC_COLOR_KEY;
            if (this.flipedSurface_ != null) {
                this.flipedSurface_.ColorKey = color;
            }
        }
    }
}
