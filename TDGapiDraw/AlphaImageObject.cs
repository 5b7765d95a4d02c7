/*
 * Image object backed by an RGBA surface that reports the surface's size and draws scaled to the
 * display.
 */
using GapiDrawNet;
using Microsoft.WindowsMobile.DirectX;

namespace TDGapiDraw
{
   public abstract class AlphaImageObject : GraphicsObject
   {
       public GapiRgbaSurface Surface;

		/// <summary>
		/// The setter does nothing, so the width always follows the surface.
		/// </summary>
		public override int Width
		{
			get
			{
				return Surface.Width;
			}
			set
			{
			}
		}
		public override int Height
		{
			get
			{
				return Surface.Height;
			}
			set
			{
			}
		}

       public AlphaImageObject(SceneManager sceneManager, GapiRgbaSurface surface)
           : base(sceneManager)
       {
          Surface = surface;
		  // With scaling on, GraphicsObject.Draw multiplies the destination size by
		  // GraphicsSystem.WidthScale and HeightScale.
		  scaleSize_ = true;
       }
   }
}
