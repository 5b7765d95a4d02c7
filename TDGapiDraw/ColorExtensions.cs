/*
 * Returns the colour with its alpha replaced, red, green and blue kept.
 */
using System.Drawing;
 
namespace TDGapiDraw
{
    public static class ColorExtensions
    {
        public static Color WithAlpha(this Color color, int alpha)
        {
            return Color.FromArgb(alpha, color);
        }
    }
}
