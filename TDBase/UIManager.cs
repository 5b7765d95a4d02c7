/*
 * Holds a screen's top-level UI elements, draws them in insertion order and sends mouse events to
 * the topmost enabled element under the pointer, found by scanning back from the last one added.
 * It tracks the hovered element to raise enter and leave events, and detects double clicks per
 * element from successive mouse-downs.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

#endregion

namespace TDBase
{
    public class UIManager
    {
        List<UIElement> elements_= new List<UIElement>();
      
        public bool IsVisible = true;

        public virtual void Draw()
        {
            if (IsVisible)
            {
                foreach (UIElement element in elements_)
                {
                    if (element.IsVisible)
                    {
                        element.Draw();
                    }
                }
            }
        }

        public void AddElement(UIElement element)
        {
            elements_.Add(element);
        }

        public void RemoveElement(UIElement element)
        {
            elements_.Remove(element);
        }

        UIElement focusedElement_;
        /// <summary>
        /// Raises leave on the old element and enter on the new one only when they differ; passing
        /// null clears the hover with a leave.
        /// </summary>
        void HandleMouseEnter(UIElement element, MouseEventArgs e)
        {
            if (element != focusedElement_)
            {
                if (focusedElement_ != null)
                {
                    focusedElement_.OnMouseLeave(e);
                }
                focusedElement_ = element;
                if (focusedElement_ != null)
                {
                    focusedElement_.OnMouseEnter(e);
                }
            }
        }

        /// <summary>
        /// When no element is hit, elementOnClick stays null and the hovered element gets a leave
        /// event.
        /// </summary>
        public void OnMouseMove(MouseEventArgs e)
        {
            //Find which component is on top of the current click
            UIElement elementOnClick = null;
            for (int i = elements_.Count - 1; i >= 0; i--)
            {
                // Later elements lie on top, so the first hit found scanning backwards wins and
                // the scan stops there.
                if (elements_[i].IsEnable && elements_[i].Contains(e.X, e.Y))
                {
                    elementOnClick = elements_[i];
                    elements_[i].OnMouseMove(e);
                    break;
                }
            }
            //Send leave event
            HandleMouseEnter(elementOnClick, e);
        }

        /// <summary>
        /// Mouse-up leaves the hover state unchanged.
        /// </summary>
        public void OnMouseUp(MouseEventArgs e)
        {
            for (int i = elements_.Count - 1; i >= 0; i--)
            {
                if (elements_[i].IsEnable && elements_[i].Contains(e.X, e.Y))
                {
                    elements_[i].OnMouseUp(e);
                    break;
                }
            }
        }

        UIElement lastClickElement_;
        int lastClickTime_ = 0;
        public void OnMouseDown(MouseEventArgs e)
        {
            //Find which component is on top of the current click
            UIElement elementOnClick = null;
            for (int i = elements_.Count - 1; i >= 0; i--)
            {
                if (elements_[i].IsEnable && elements_[i].Contains(e.X, e.Y))
                {
                    elementOnClick = elements_[i];
                    elementOnClick.OnMouseDown(e);
                    // A press also updates hover, so a tap with no prior movement still enters the
                    // element.
                    HandleMouseEnter(elementOnClick, e);
                    int clickTime = Environment.TickCount;
                    // A double click needs two presses on the same element within 500 ms, with no
                    // position check, unlike GameForm's test. Example: presses at 1000 and 1300 ms
                    // on one element raise OnDoubleClick on the second.
                    if (lastClickElement_ == elementOnClick)
                    {
                        int ticks = clickTime - lastClickTime_;
                        if (ticks < 500)
                        {
                            elementOnClick.OnDoubleClick(e);
                            clickTime -= 500; //a third click starts a new pair
                        }
                    }
                    lastClickElement_ = elementOnClick;
                    lastClickTime_ = clickTime;
                    break;
                }
            }
        }
    }
}
