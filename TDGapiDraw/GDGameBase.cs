/*
 * Hooks the GapiDraw graphics system into the game loop. Init creates the shared graphics instance
 * and scale factors, and Draw presents each frame after the base drawing. Terminate clears the
 * screen to black, presents it and releases the graphics system. Graphics is static, so every
 * instance shares it.
 */
using Microsoft.WindowsMobile.DirectX;
using System;
using System.Drawing;
using System.Windows.Forms;
using TDBase;
using Math = System.Math;
using GapiDrawNet;
 
namespace TDGapiDraw
{
    public class GDGameBase : GameBase
    {
        public static bool DisplayFPS = false;
        public static GraphicsSystem Graphics;
 
        public override void Init(GameForm gameForm)
        {
            base.Init(gameForm);
            GDGameBase.Graphics = new GraphicsSystem(gameForm, null);
            // Layout is authored for 800x480, and other client sizes get proportional scale
            // factors; for example, 400x240 gives 0.5 for both.
            if (gameForm.ClientSize.Width != 800 ||
                gameForm.ClientSize.Height != 480) {
                WidthScale = gameForm.ClientSize.Width / 800f;
                HeightScale = gameForm.ClientSize.Height / 480f;
                GraphicsSystem.WidthScale = GameBase.WidthScale;
                GraphicsSystem.HeightScale = GameBase.HeightScale;
            }
        }
        public override void Draw(TimeSpan timeElapsed)
        {
            base.Draw(timeElapsed);
            if (DisplayFPS)
            {
                // FPS is the inverse of this frame's elapsed seconds, rounded to two decimals.
                GraphicsSystem.DrawText(GraphicsSystem.Display.SystemFontBorder, "FPS: " + Math.Round(1 / timeElapsed.TotalSeconds, 2), 20, 50, DrawTextOptions.Left);
            }
            Graphics.Present();
        }
        public override void Terminate()
        {
            base.Terminate();
            // Blanking the back buffer and presenting it leaves a black screen before the graphics
            // system is disposed.
            GraphicsSystem.Display.BackBuffer.Fill(Color.Black);
            Graphics.Present();
            Graphics.Dispose();
            Graphics = null;
        }
    }
}
