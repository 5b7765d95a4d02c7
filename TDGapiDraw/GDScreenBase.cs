/*
 * Screen base with its own SceneManager that fills the back buffer with a fade color, then draws
 * and updates the shared GDGameBase.Graphics against that scene.
 */
using System;
using System.Drawing;

namespace TDGapiDraw
{
   public abstract class GDScreenBase : TDBase.ScreenBase
   {
        public SceneManager SceneManager;
        public float Opacity = 0.0f;
        public System.Drawing.Color FadeColor = Color.Black;

        public GDScreenBase(int renderQueueCount)
        {
            SceneManager = new SceneManager(renderQueueCount);
        }

        public override void Draw(TimeSpan timeElapsed)
        {
            // An Opacity of 0 skips the fill; 0.5 fills FadeColor at alpha 127.
            if (Opacity > 0)
                GraphicsSystem.Display.BackBuffer.Fill(FadeColor.WithAlpha((int)(Opacity * 255)));

            // The graphics object is shared by all screens, so it is pointed at this screen's
            // scene before every draw and update.
            GDGameBase.Graphics.SceneManager = SceneManager;
            GDGameBase.Graphics.Draw();

            base.Draw(timeElapsed);
        }

        public override void Update(TimeSpan timeElapsed)
        {
            base.Update(timeElapsed);
            GDGameBase.Graphics.SceneManager = SceneManager;
            GDGameBase.Graphics.Update(timeElapsed);
        }
   }
}
