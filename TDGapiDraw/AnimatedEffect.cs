/*
 * Groups several animatables so they run as one: each Update advances every child, and the group
 * counts as completed only once no child is still running. The group's graphics object is pushed
 * down to a child when it is added and to all children whenever it is reassigned, so every child
 * drives the same object.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsMobile.DirectX;
 
namespace TDGapiDraw
{
    public class AnimatedEffect : Animatable
    {
        private List<Animatable> animatables_ = new List<Animatable>();
        public Stack<AnimatedEffect> Pool;
 
        public AnimatedEffect(GraphicsObject go)
        {
            this.graphicsObject_ = go;
        }
 
        public void Add(Animatable animatable)
        {
            animatables_.Add(animatable);
            // Children added later inherit the current object, and reassigning through the
            // property below updates the existing ones.
            animatable.GraphicsObject = graphicsObject_;
        }
 
        public override object Clone()
        {
            AnimatedEffect effect = (AnimatedEffect)base.Clone();
            // Deep copy: without a new list the clone would share and advance the very same child
            // instances.
            effect.animatables_ = new List<Animatable>();
            foreach (Animatable item in animatables_) {
                effect.animatables_.Add((Animatable)item.Clone());
            }
            return effect;
        }
 
        public override void Update(TimeSpan timeElapsed)
        {
            // With no children this stays true, so an empty effect completes on its first update.
            bool isCompleted = true;
            foreach (Animatable animatable in animatables_) {
                animatable.Update(timeElapsed);
                if (!animatable.IsCompleted)
                    isCompleted = false;
            }
            IsCompleted = isCompleted;
        }
 
        public override GraphicsObject GraphicsObject
        {
            get { return base.GraphicsObject; }
            set
            {
                base.GraphicsObject = value;
                foreach(Animatable animatable in animatables_) {
                    animatable.GraphicsObject = value;
                }
            }
        }
    }
}
