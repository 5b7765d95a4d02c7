/*
 * Panel UI element that fills its area with a background color at its opacity before the base
 * element draws.
 */
using TDBase;
using Microsoft.WindowsMobile.DirectX;
using System.Drawing;
using System.Windows.Forms;
using GapiDrawNet;

namespace TDGapiDraw
{
   public class UIPanel : UIElement
   {
       public Color BackgroundColor;
       public float Opacity = 0.5f;

        public UIPanel(float width, float height)
			: base(width, height)
        {
        }

       public override void Draw()
       {
           if (Opacity > 0)
           {
               Vector2 v = AbsPosition;
               // The rectangle runs from AbsPosition for width_ by height_, and Opacity is passed
               // through as a 0–1 value.
               GraphicsSystem.FillRect(new GDRect((int)v.X, (int)v.Y, (int)(v.X + width_), (int)(v.Y + height_)), BackgroundColor, Opacity);
           }
           base.Draw();
       }
   }
}
