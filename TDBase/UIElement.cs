#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.WindowsMobile.DirectX;

#endregion

namespace TDBase
{
    /// <summary>
    /// Node of a UI tree; Position is relative to Parent. Children are drawn in add order and
    /// hit-tested in reverse, so the last added is on top.
    /// </summary>
    public class UIElement
    {
        protected Vector2 position_;
        protected float width_;
        protected float height_;

        public UIElement Parent;
        
        public bool IsEnable = true;
        public bool IsVisible = true;

        public virtual Vector2 Position
        {
            get { return position_; }
            set { position_ = value; }
        }

        /// <summary>
        /// Sums positions up the Parent chain: parent at (10,20) and child at (5,5) give (15,25).
        /// </summary>
        public Vector2 AbsPosition
        {
            get 
            {
                Vector2 result = position_;
                if (Parent != null)
                {
                    result += Parent.AbsPosition;
                }
                return result; 
            }
            set 
            {
                if (Parent != null)
                {
                    // Goes through the virtual Position so overrides see absolute moves too.
                    Position = (value - Parent.AbsPosition);
                }
                else
                {
                    Position = value;
                }
            }
        }

        public virtual float Width
        {
            get { return width_; }
            set { width_ = value; }
        }


        public virtual float Height
        {
            get { return height_; }
            set { height_ = value; }
        }

        /// <summary>
        /// A 40x20 element at (0,0) has its center at (20,10).
        /// </summary>
        public virtual Vector2 AbsCenter
        {
            get { return AbsPosition + new Vector2(Width/2f, Height/2f); }
            set { AbsPosition = value - new Vector2(Width/2f, Height/2f); }
        }

        public MouseEventHandler MouseMove;
        public MouseEventHandler MouseUp;
        public MouseEventHandler MouseDown;
        public MouseEventHandler DoubleClick;

        public MouseEventHandler MouseEnter;
        public MouseEventHandler MouseLeave;

        private List<UIElement> children_ = new List<UIElement>();

        public UIElement(float width, float height)
        {
            width_ = width;
            height_ = height;
        }

        /// <summary>
        /// Only Parent moves; an element already in another parent's list stays there, and adding
        /// it twice makes it draw twice.
        /// </summary>
        public void AddChild(UIElement element)
        {
            children_.Add(element);
            element.Parent = this;
        }

        /// <summary>
        /// Edges count as inside; x and y must be in the same absolute space as AbsPosition.
        /// </summary>
        public bool Contains(float x, float y)
        {
            Vector2 pos = AbsPosition;
            float right = pos.X + Width;
            float bot = pos.Y + Height;
            return x >= pos.X && x <= right && y >= pos.Y && y <= bot;
        }

        /// <summary>
        /// Overrides must call this to keep drawing visible children.
        /// </summary>
        public virtual void Draw()
        {
            foreach(UIElement child in children_)
            {
                if (child.IsVisible)
                {
                    child.Draw();
                }
            }
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            //Find which component is on top of the current click
            bool clickedOnChild = false;
            // Topmost enabled child under the point takes the event even without a handler, and
            // this element's handler is skipped. IsVisible is not checked here.
            for(int i = children_.Count-1; i>=0; i--)
            {
                if (children_[i].IsEnable && children_[i].Contains(e.X, e.Y))
                {
                    children_[i].OnMouseMove(e);
                    clickedOnChild = true;
                    break;
                }
            }
            //if the onTop component is not one of the children, we consider that the event is directed to us
            if (!clickedOnChild && MouseMove != null)
            {
                MouseMove(this, e);
            }
        }

        public void OnMouseUp(MouseEventArgs e)
        {
            //Find which component is on top of the current click
            bool clickedOnChild = false;
            // Same top-down routing as OnMouseMove.
            for (int i = children_.Count - 1; i >= 0; i--)
            {
                if (children_[i].IsEnable && children_[i].Contains(e.X, e.Y))
                {
                    children_[i].OnMouseUp(e);
                    clickedOnChild = true;
                    break;
                }
            }
            //if the onTop component is not one of the children, we consider that the event is directed to us
            if (!clickedOnChild && MouseUp != null)
            {
                MouseUp(this, e);
            }
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            //Find which component is on top of the current click
            bool clickedOnChild = false;
            for (int i = children_.Count - 1; i >= 0; i--)
            {
                if (children_[i].IsEnable && children_[i].Contains(e.X, e.Y))
                {
                    children_[i].OnMouseDown(e);
                    clickedOnChild = true;
                    break;
                }
            }
            //if the onTop component is not one of the children, we consider that the event is directed to us
            if (!clickedOnChild && MouseDown != null)
            {
                MouseDown(this, e);
            }
        }

        public void OnDoubleClick(MouseEventArgs e)
        {
            //Find which component is on top of the current click
            bool clickedOnChild = false;
            for (int i = children_.Count - 1; i >= 0; i--)
            {
                if (children_[i].IsEnable && children_[i].Contains(e.X, e.Y))
                {
                    children_[i].OnDoubleClick(e);
                    clickedOnChild = true;
                    break;
                }
            }
            //if the onTop component is not one of the children, we consider that the event is directed to us
            if (!clickedOnChild && DoubleClick != null)
            {
                DoubleClick(this, e);
            }
        }

        /// <summary>
        /// Enter and leave are raised only on this element, never passed to children.
        /// </summary>
        public void OnMouseEnter(MouseEventArgs e)
        {
            if (MouseEnter != null)
            {
                MouseEnter(this, e);
            }
        }

        public void OnMouseLeave(MouseEventArgs e)
        {
            if (MouseLeave != null)
            {
                MouseLeave(this, e);
            }
        }
    }
}
