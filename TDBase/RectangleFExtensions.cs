/*
 * Adds point-containment and center helpers to RectangleF.
 */
#region Using Directives

using System.Drawing;
using Microsoft.WindowsMobile.DirectX;

#endregion

namespace TDBase
{
    public static class RectangleFExtensions
    {
        /// <summary>
        /// Unlike RectangleF.Contains, the right and bottom edges count as inside.
        /// </summary>
        public static bool Contains(this RectangleF rect, float x, float y)
        {
            return x >= rect.Left && x<=rect.Right && y>=rect.Top && y <= rect.Bottom;
        }

        public static Vector2 GetCenter(this RectangleF rect)
        {
            return new Vector2(rect.Left + rect.Width / 2, rect.Top + rect.Height /2);
        }
    }
    
}
