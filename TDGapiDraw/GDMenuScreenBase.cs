/*
 * Menu screen made of text buttons that plays an optional sound on hover and bobs the highlighted
 * button. CreateButton registers each button with the UIManager and hooks its mouse events.
 * OnEnter highlights the first button, and Update animates whichever button is highlighted. A
 * press activates a button through HandleButtonDown only when it is already highlighted.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.IO;
using TDBase;
using TDGapiDraw;
using Microsoft.WindowsMobile.DirectX;
using System.Windows.Forms;

namespace TDGapiDraw
{
   public class GDMenuScreenBase : GDScreenBase
   {
       protected List<UIText> buttons_ = new List<UIText>();
       protected UIText animatedButton_;
       private string soundFile_;
       protected SoundPlayer uiSound_;

       public GDMenuScreenBase(int renderQueueCount, string soundFile)
           : base(renderQueueCount)
       {
           UIManager = new UIManager();
           soundFile_ = soundFile;
       }

       public override void Init(GameBase game)
       {
           base.Init(game);

           if (soundFile_ != null)
           {
               // The sound file is resolved against the game's path, so Init must run before any
               // hover sound can play.
               uiSound_ = new SoundPlayer(Path.Combine(GameBase.Path, soundFile_));
               uiSound_.Load();
           }
       }

       public override void OnEnter()
       {
           base.OnEnter();
           // Each entry starts with the first button highlighted and all text offsets cleared,
           // undoing the bobbing left from an earlier visit.
           if (buttons_.Count > 0)
               animatedButton_ = buttons_[0];
           else
               animatedButton_ = null;
           foreach (UIText button in buttons_)
               button.TextOffset = Vector2.Empty;
       }
       
       protected UIText CreateButton(int font, string text, int width, int height, Vector2 centerPos)
        {
            UIText button = new UIText(GraphicsSystem.GetFont(font), text, width, height);
            button.AbsCenter = centerPos;
            UIManager.AddElement(button);
            button.MouseEnter += ButtonEnter;
            button.MouseLeave += ButtonLeave;
            button.MouseDown += ButtonDown;
            buttons_.Add(button);
            return button;
        }
        protected virtual void ButtonEnter(object sender, MouseEventArgs e)
        {
            animatedButton_ = (UIText)sender;
            if (uiSound_ != null)
            {
                // Stopping first restarts the sound from the beginning when the pointer moves
                // quickly between buttons.
                uiSound_.Stop();
                uiSound_.Play();
            }
        }
        protected virtual void ButtonLeave(object sender, MouseEventArgs e)
        {
            // Only the offset is cleared; the button stays highlighted until another button is
            // entered or pressed.
            UIText prev = ((UIText)sender);
            prev.TextOffset = Vector2.Empty;
        }
        protected virtual void ButtonDown(object sender, MouseEventArgs e)
        {
            // The first press on a button that is not highlighted only highlights it, and a second
            // press activates it.
            if (animatedButton_ == sender)
                HandleButtonDown((UIText)sender);
            else
                animatedButton_ = (UIText)sender;
        }
        public virtual void HandleButtonDown(UIText button)
        {

        }

       public override void Update(TimeSpan timeElapsed)
       {
           base.Update(timeElapsed);
           if (animatedButton_ != null)
           {
               // TimeSpan.Milliseconds is only the millisecond part of the span (0–999), and the
               // modulo keeps Time on a one-second cycle.
               animatedButton_.Time += timeElapsed.Milliseconds;
               animatedButton_.Time %= 1000;
               // The sine is added every update, so the offset builds up over the cycle; at Time
               // 250 the step is sin(π/2), or 1 pixel.
               animatedButton_.TextOffset.Y += (float)Math.Sin(animatedButton_.Time * Math.PI * 2 / 1000);
           }
       }
   }
}
