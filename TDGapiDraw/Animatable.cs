/*
 * Base for anything advanced by elapsed time. Each instance owns one linked-list node pointing
 * back to itself, so a list that holds it can unlink it directly. A clone gets a fresh node and no
 * bound graphics object.
 */
using System;
using System.Collections.Generic;
 
namespace TDGapiDraw
{
    public abstract class Animatable : ICloneable
    {
        public bool Enabled = true;
        public bool IsCompleted;
        protected GraphicsObject graphicsObject_;
        public LinkedListNode<Animatable> LinkedListNode;
 
        public Animatable()
        {
            this.LinkedListNode = new LinkedListNode<Animatable>(this);
        }
 
        public virtual void Init()
        {}
        public virtual void Terminate()
        {}
 
        public virtual object Clone()
        {
            Animatable obj = (Animatable)this.MemberwiseClone();
            // A clone starts unbound, and the caller assigns the graphics object it should drive.
            obj.graphicsObject_ = null;
            obj.LinkedListNode = new LinkedListNode<Animatable>(obj);
            return obj;
        }
 
        public abstract void Update(TimeSpan timeElapsed);
        public virtual GraphicsObject GraphicsObject {
            set { graphicsObject_ = value; }
            get { return graphicsObject_; }
        }
    }
}
