/*
 * Image object drawn from a GapiSurface, made from a given surface or loaded from a file, whose
 * size comes from the surface and which can set a transparent color key.
 */
using System.Drawing;
using GapiDrawNet;

namespace TDGapiDraw
{
   public abstract class BitmapObject : GraphicsObject
   {
       protected GapiSurface surface_;

		/// <summary>
		/// The setter does nothing, so the size always matches the surface.
		/// </summary>
		public override int Width
		{
			get
			{
				return surface_.Width;
			}
			set
			{
			}
		}
		public override int Height
		{
			get
			{
				return surface_.Height;
			}
			set
			{
			}
		}

       public BitmapObject(SceneManager sceneManager, GapiSurface surface)
          : base(sceneManager)
       {
           surface_ = surface;
       }

       public BitmapObject(SceneManager sceneManager, string fileName, int width, int height)
          : base(sceneManager)
       {
          surface_ = GraphicsSystem.LoadTexture(fileName, width, height);
       }

       public virtual void SetColorKey(System.Drawing.Color color)
       {
           surface_.ColorKey = color;
           var q = surface_.ColorKey; //This is to force 16 bit optimization
       }
       public virtual void SetColorKey(int pixelX, int pixelY)
       {
          // Takes the surface pixel at the given coordinates as the transparent color, so a corner
          // pixel of the background can key the whole image out.
          SetColorKey(Color.FromArgb(surface_.GetPixel(pixelX, pixelY)));
       }    
   }
}
