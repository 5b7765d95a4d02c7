/*
 * Keeps a stack of game screens and drives them from the form's timer, paint and input events.
 * AddScreen pushes a screen, initialising it once and disabling the screen below it; RemoveScreen
 * and SetScreen pop or replace screens. Each Update rebuilds screensToUpdate_ by walking down from
 * the top through enabled screens until the first modal one. The mouse and key handlers reuse that
 * list, so input reaches only the screens updated on the last tick. Draw walks the stack from the
 * bottom, so upper screens paint over lower ones.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Microsoft.WindowsCE.Forms;
using ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation;

using System.Reflection;

#endregion

namespace TDBase
{
    public class GameBase
    {
        /// <summary>
        /// Directory of the executing assembly, taken from its code-base URI converted to a local
        /// file path.
        /// </summary>
        public static string Path = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);

        public GameForm GameForm;

        /// <summary>
        /// Set by Init from the form's size; zero until then, so GetAbsWidth and GetAbsHeight
        /// return 0 before Init runs.
        /// </summary>
        public static int ScreenWidth;
        public static int ScreenHeight;

        /// <summary>
        /// GameForm divides incoming mouse coordinates by these before passing them to the game.
        /// </summary>
        public static float WidthScale = 1;
        public static float HeightScale = 1;

        /// <summary>
        /// Converts a fraction of the screen width to pixels, truncating toward zero: 0.5 with
        /// ScreenWidth 240 gives 120.
        /// </summary>
        public static int GetAbsWidth(float relWidth)
        {
            return (int)(relWidth * ScreenWidth);
        }

        public static int GetAbsHeight(float relHeight)
        {
            return (int)(relHeight * ScreenHeight);
        }

        /// <summary>
        /// Every screen added and not yet terminated, whether or not it is still stacked, so
        /// Terminate can reach screens that SetScreen or RemoveScreen dropped.
        /// </summary>
        List<ScreenBase> managedScreen_ = new List<ScreenBase>();
        /// <summary>
        /// Rebuilt by each Update and read by every input handler until the next Update.
        /// </summary>
        List<ScreenBase> screensToUpdate_ = new List<ScreenBase>();
        /// <summary>
        /// The screen stack, with Last as the top screen.
        /// </summary>
        LinkedList<ScreenBase> gameScreens_ = new LinkedList<ScreenBase>();

        public void AddScreen(ScreenBase screen)
        {
            // Registration is deduplicated, so pushing a screen again after it was popped without
            // termination does not list it twice.
            if (!managedScreen_.Contains(screen))
            {
                managedScreen_.Add(screen);
            }
            // Init runs only on the first push; ScreenBase.Init sets IsInitialise, so later pushes
            // skip it.
            if (!screen.IsInitialise)
            {
                screen.Init(this);
            }
            if (gameScreens_.Last != null)
            {
                // The previous top is disabled, so Update and input skip it while the new screen
                // sits above it.
                gameScreens_.Last.Value.IsEnable = false;
            }
            gameScreens_.AddLast(screen);
            // ScreenBase.OnEnter sets IsEnable to true.
            screen.OnEnter();
        }

        public bool ContainsScreen(ScreenBase screen)
        {
            return gameScreens_.Contains(screen);
        }

        public void RemoveScreen(ScreenBase screen, bool terminateScreen)
        {
            // A screen not on the stack still gets OnExit, and the current top is still
            // re-enabled.
            gameScreens_.Remove(screen);
            screen.OnExit();
            if (gameScreens_.Last != null)
            {
                // Re-enables the screen now on top, mirroring the disable in AddScreen.
                gameScreens_.Last.Value.IsEnable = true;
            }
            // Without termination the screen stays registered and keeps its initialised state, so
            // a later AddScreen reuses it without calling Init again.
            if (terminateScreen)
            {
                screen.Terminate();
                managedScreen_.Remove(screen);
            }
        }

        public void SetScreen(ScreenBase newScreen)
        {
            // Every stacked screen exits from top to bottom; none is terminated, and all stay
            // registered.
            for (LinkedListNode<ScreenBase> node = gameScreens_.Last; node != null; node = node.Previous) //Eager coding, but should work.
            {
                node.Value.OnExit();
            }
            gameScreens_.Clear();
            AddScreen(newScreen);
        }

        public virtual void Draw(TimeSpan timeElapsed)
        {
            // Bottom to top: every stacked screen is drawn, enabled or not, and later screens
            // paint over earlier ones.
            foreach (ScreenBase screen in gameScreens_)
            {
                screen.Draw(timeElapsed);
            }
        }

        /// <summary>
        /// Must run before screens rely on ScreenWidth or ScreenHeight; GameForm calls it from
        /// OnLoad.
        /// </summary>
        public virtual void Init(GameForm gameForm)
        {
            GameForm = gameForm;

            ScreenWidth = GameForm.Width;
            ScreenHeight = GameForm.Height;
        }

        public virtual void Terminate()
        {
            for (LinkedListNode<ScreenBase> node = gameScreens_.Last; node != null; node = node.Previous) //Eager coding, but should work.
            {
                node.Value.OnExit();
            }
            // Terminates every registered screen, in reverse order of registration, including
            // screens no longer on the stack.
            for (int i = managedScreen_.Count - 1; i >= 0; i--)
            {
                ScreenBase screen = managedScreen_[i];
                screen.Terminate();
            }
            screensToUpdate_.Clear();
            gameScreens_.Clear();
        }

        public virtual void Update(TimeSpan timeElapsed)
        {
            screensToUpdate_.Clear();
            // Walks top-down, skipping disabled screens and stopping after the first enabled modal
            // one. Example: with A modal, B and C non-modal, stacked A, B, C and all enabled, the
            // list is [C, B, A]; if C were modal it would be [C].
            for (LinkedListNode<ScreenBase> node = gameScreens_.Last; node != null; node = node.Previous) //Eager coding, but should work.
            {
                if (node.Value.IsEnable)
                {
                    screensToUpdate_.Add(node.Value);
                    if (node.Value.IsModal)
                    {
                        break;
                    }
                }
            }
            // Screens update in list order, top screen first.
            foreach (ScreenBase screen in screensToUpdate_)
            {
                screen.Update(timeElapsed);
            }
        }
        #region Handle input
        public virtual void OnMouseMove(MouseEventArgs e)
        {
            // Uses the list from the last Update; IsEnable is checked again because a screen may
            // have been disabled since, and the modal stop keeps the event from screens below.
            for (int i = 0; i < screensToUpdate_.Count; i++)
            {
                ScreenBase screen = screensToUpdate_[i];
                if (screen.IsEnable)
                {
                    screen.OnMouseMove(e);
                    if (screen.IsModal) return;
                }    
            }
        }

        public virtual void OnMouseUp(MouseEventArgs e)
        {
            for (int i = 0; i < screensToUpdate_.Count; i++)
            {
                ScreenBase screen = screensToUpdate_[i];
                if (screen.IsEnable)
                {
                    screen.OnMouseUp(e);
                    if (screen.IsModal) return;
                }
            }
        }

        public virtual void OnMouseDown(MouseEventArgs e)
        {
            for (int i = 0; i < screensToUpdate_.Count; i++)
            {
                ScreenBase screen = screensToUpdate_[i];
                if (screen.IsEnable)
                {
                    screen.OnMouseDown(e);
                    if (screen.IsModal) return;
                }
            }
        }

        public virtual void OnMouseDoubleClick(MouseEventArgs e)
        {
            for (int i = 0; i < screensToUpdate_.Count; i++)
            {
                ScreenBase screen = screensToUpdate_[i];
                if (screen.IsEnable)
                {
                    screen.OnMouseDoubleClick(e);
                    if (screen.IsModal) return;
                }
            }
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
            for (int i = 0; i < screensToUpdate_.Count; i++)
            {
                ScreenBase screen = screensToUpdate_[i];
                if (screen.IsEnable)
                {
                    screen.OnKeyDown(e);
                    if (screen.IsModal) return;
                }
            }
        }

        public virtual void OnKeyUp(KeyEventArgs e)
        {
            for (int i = 0; i < screensToUpdate_.Count; i++)
            {
                ScreenBase screen = screensToUpdate_[i];
                if (screen.IsEnable)
                {
                    screen.OnKeyUp(e);
                    if (screen.IsModal) return;
                }
            }
        }
        #endregion
        /// <summary>
        /// Empty hook that GameForm calls after it reapplies the preferred orientation; subclasses
        /// override it to respond.
        /// </summary>
        public virtual void OnScreenOrientationChanged(ScreenOrientation preferred, ScreenOrientation current)
        { }
    }
}
