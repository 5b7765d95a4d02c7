/*
 * Alpha image object that blits its RGBA surface to the back buffer, adding constant alpha when it
 * is partly transparent.
 */
using GapiDrawNet;
using Microsoft.WindowsMobile.DirectX;

namespace TDGapiDraw
{
   public class FastAlphaImageObject : AlphaImageObject
   {
       public FastAlphaImageObject(SceneManager sceneManager, GapiRgbaSurface surface)
           : base(sceneManager, surface)
       {
       }

       public override void Draw(GraphicsSystem graphics, ref GDRect destRect,
          ref GDRect srcRect)
       {
          // Turns the 0–1 opacity into a byte by truncation, so 0.5 becomes 127.
          int opacity = (int)(Opacity * 255);
          // Full opacity takes the plain per-pixel alpha blit; any other value also applies the
          // constant alpha.
          if (opacity == 255)
          {
             GraphicsSystem.Display.BackBuffer.AlphaBlt(ref destRect, Surface, ref srcRect);
          }
          else
          {
             GraphicsSystem.Display.BackBuffer.AlphaBlt(
                ref destRect, Surface, ref srcRect, AlphaBltOptions.ConstantAlpha, opacity);
          }
       }
   }
}
