/*
 * Draws a bitmap with the fast unscaled blit onto the display back buffer, choosing between the
 * normal surface and an optional pre-flipped copy. The destination rectangle supplies only its
 * top-left corner, so the image is copied at the source rectangle's size. Setting a color key
 * applies it to both surfaces and turns on source color keying for later blits.
 */
using System.Drawing;
using GapiDrawNet;
 
namespace TDGapiDraw
{
    public class FastBitmapObject : BitmapObject
    {
        private BltFastOptions option_;
        private BltFastFX bltFastEffect_ = new BltFastFX();
        public bool IsFlipped;
        private GapiSurface flippedSurface_;
 
        public FastBitmapObject(SceneManager sceneManager, GapiSurface surface) :
            base(sceneManager, surface)
        { }
        public FastBitmapObject(SceneManager sceneManager, GapiSurface surface, GapiSurface flippedSurface) :
            base(sceneManager, surface)
        {
            this.flippedSurface_ = flippedSurface;
        }
        public FastBitmapObject(SceneManager sceneManager, string fileName, int width, int height) :
            base(sceneManager, fileName, width, height)
        { }
 
        public override void Draw(GraphicsSystem graphics, ref GDRect destRect, ref GDRect srcRect)
        {
            // IsFlipped relies on a flipped surface passed to the three-argument constructor; the
            // other constructors leave that surface null.
            if (IsFlipped) {
                GraphicsSystem.Display.BackBuffer.BltFast(
                    destRect.Left, destRect.Top, flippedSurface_, (Rectangle)srcRect, option_, ref bltFastEffect_);
            }
            else {
                GraphicsSystem.Display.BackBuffer.BltFast(
                    destRect.Left, destRect.Top, surface_, (Rectangle)srcRect, option_, ref bltFastEffect_);
            }
        }
 
        public override void SetColorKey(Color color)
        {
            base.SetColorKey(color);
            // The flag is OR-ed in, so once set it stays on for every later draw.
            this.option_ |= BltFastOptions.SRC_COLOR_KEY;
            if (this.flippedSurface_ != null) {
                this.flippedSurface_.ColorKey = color;
            }
        }
    }
}
