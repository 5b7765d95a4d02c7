/*
 * Draws a line of bitmap-font text as a UI element, optionally over a translucent black box
 * covering the element's bounds. Text is centered on the element, or starts at its left edge under
 * left alignment, shifted by TextOffset and vertically centered on the font height.
 */
using GapiDrawNet;
using Microsoft.WindowsMobile.DirectX;
 
namespace TDGapiDraw
{
    public class UIText : TDBase.UIElement
    {
        public string Text;
        public GapiBitmapFont Font;
        public DrawTextOptions Alignment = DrawTextOptions.Center;
        public float Opacity = 1f;
        public Vector2 TextOffset;
        public float Time;
        public bool DisplayBackground;
        public float BackgroundOpacity = 0.4f;
 
        public UIText(GapiBitmapFont font, string text, float width, float height) :
            base(width, height)
        {
            this.Font = font;
            this.Text = text;
            this.Time = 0f;
        }
 
        public override void Draw()
        {
            base.Draw();
            if (DisplayBackground) {
                Vector2 absPosition = AbsPosition;
                GraphicsSystem.FillRect(
                    new GDRect(
                        (int)(absPosition.X), (int)(absPosition.Y),
                        (int)(absPosition.X + width_), (int)(absPosition.Y + height_)),
                    System.Drawing.Color.Black, BackgroundOpacity);
            }
            Vector2 textPosition = AbsCenter + TextOffset;
            // Left alignment replaces the centered X, so TextOffset.X has no effect in that case.
            if (Alignment == DrawTextOptions.Left)
                textPosition.X = AbsPosition.X;
            // Half the font height, divided by the vertical scale, is subtracted so the text's
            // middle lands on the target point; for example, height 20 at scale 1 moves it up 10.
            textPosition.Y = (int)(textPosition.Y - Font.Height / 2 / GraphicsSystem.HeightScale);
            GraphicsSystem.DrawText(Font, Text, (int)textPosition.X, (int)textPosition.Y, Alignment, this.Opacity);
        }
    }
}
