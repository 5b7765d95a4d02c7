/*
 * Base class for the screens that GameBase stacks. By default a screen draws and takes mouse input
 * through its optional UIManager, while Update, double-click and key handlers do nothing.
 * GameBase.AddScreen calls Init once, guarded by IsInitialise, then OnEnter, which enables the
 * screen; OnExit disables it.
 */
#region Using Directives

using System;
using System.Windows.Forms;

#endregion

namespace TDBase
{
    public abstract class ScreenBase
    {
        public bool IsInitialise;

        protected bool isEnabled_;
        /// <summary>
        /// Virtual so subclasses can react to being enabled or disabled; GameBase reads it to pick
        /// which screens update and receive input.
        /// </summary>
        public virtual bool IsEnable
        {
            get { return isEnabled_; }
            set { isEnabled_ = value; }
        }

        public GameBase Game;
        public UIManager UIManager;

        /// <summary>
        /// Modal by default, which stops GameBase's updates and input at this screen, so screens
        /// below it get none.
        /// </summary>
        public bool IsModal = true;

        public virtual void Draw(TimeSpan timeElapsed)
        {
            DrawUI();
        }

        protected void DrawUI()
        {
            if (UIManager != null)
            {
                UIManager.Draw();
            }
        }

        public virtual void Update(TimeSpan timeElapsed)
        {
        }

        #region Handle input

        public virtual void OnMouseMove(MouseEventArgs e)
        {
            if (UIManager != null)
            {
                UIManager.OnMouseMove(e);
            }
        }

        public virtual void OnMouseUp(MouseEventArgs e)
        {
            if (UIManager != null)
            {
                UIManager.OnMouseUp(e);
            }
        }

        public virtual void OnMouseDown(MouseEventArgs e)
        {
            if (UIManager != null)
            {
                UIManager.OnMouseDown(e);
            }
        }

        public virtual void OnMouseDoubleClick(MouseEventArgs e)
        {
          
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
            
        }

        public virtual void OnKeyUp(KeyEventArgs e)
        {
           
        }
        #endregion

        public virtual void OnEnter()
        {
            IsEnable = true;
        }

        public virtual void OnExit()
        {
            IsEnable = false;
        }

        public virtual void Init(GameBase game)
        {
            IsInitialise = true;
            Game = game;
        }

        public virtual void Terminate()
        {
        }
    }
}
