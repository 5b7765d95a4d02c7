/*
 * Bitmap object whose draw stretches the chosen source region over the whole back buffer.
 */
using System.Drawing;
using GapiDrawNet;

namespace TDGapiDraw
{
   public class ExtendedBitmapObject : BitmapObject
   {
       
       public ExtendedBitmapObject(SceneManager sceneManager, GapiSurface surface)
           : base(sceneManager, surface)
       {
       }

       public override void Draw(GraphicsSystem graphics, ref GDRect destRect,
          ref GDRect srcRect)
       {
          // destRect is not used: the target is always the full back buffer bounds, so position,
          // origin and scaling have no effect.
          GraphicsSystem.Display.BackBuffer.Blt(GraphicsSystem.Display.BackBuffer.Bounds, surface_, (Rectangle)srcRect);
       }
   }
}
