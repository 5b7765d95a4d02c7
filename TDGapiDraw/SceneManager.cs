/*
 * Holds a fixed number of render queues of graphics objects and one list of running animatables.
 * Both are inserted by their own pre-made linked-list nodes, so each can sit in only one list at a
 * time and removal by node needs no search. Update advances every enabled animatable once per
 * frame and drops any that report completion. StartAnimation covers the common case of playing an
 * animation on an object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
 
namespace TDGapiDraw
{
    public class SceneManager
    {
        private List<LinkedList<GraphicsObject>> renderQueues_;
        private LinkedList<Animatable> animatables_ = new LinkedList<Animatable>();
 
        public SceneManager(int renderQueueCount)
        {
            // The queue count is fixed here, and indexes outside 0 to renderQueueCount - 1 throw.
            this.renderQueues_ = new List<LinkedList<GraphicsObject>>(renderQueueCount);
            for (int i = 0; i < renderQueueCount; ++i) {
                this.renderQueues_.Add(new LinkedList<GraphicsObject>());
            }
        }
 
        public void AddGraphicsObject(GraphicsObject go, int renderQueueIndex)
        {
            // Adding an object whose node already belongs to a queue throws, so use SetRenderQueue
            // to move it.
            renderQueues_[renderQueueIndex].AddLast(go.LinkedListNode);
        }
 
        public void SetRenderQueue(GraphicsObject go, int oldRenderQueueIndex, int newRenderQueueIndex)
        {
            renderQueues_[oldRenderQueueIndex].Remove(go.LinkedListNode);
            AddGraphicsObject(go, newRenderQueueIndex);
        }
 
        public void RemoveGraphicsObject(GraphicsObject go)
        {
            // Contains is a linear scan by value that guards against unlinking an object that is
            // not in the queue named by its RenderQueue.
            if (renderQueues_[go.RenderQueue].Contains(go)) {
                renderQueues_[go.RenderQueue].Remove(go.LinkedListNode);
            }
        }
 
        public void Update(TimeSpan timeElapsed)
        {
            LinkedListNode<Animatable> node = animatables_.First;
            while (node != null) {
                // The next node is captured first so the current one can be unlinked without
                // losing the walk.
                LinkedListNode<Animatable> current = node;
                node = node.Next;
                if (current.Value.Enabled) {
                    current.Value.Update(timeElapsed);
                }
                // Disabled animatables are not advanced, but they are still removed if already
                // completed.
                if (current.Value.IsCompleted) {
                    animatables_.Remove(current);
                }
            }
        }
 
        public void AddAnimatable(Animatable animatable)
        {
            animatables_.AddLast(animatable.LinkedListNode);
        }
 
        public void RemoveAnimatable(Animatable animatable)
        {
            animatables_.Remove(animatable.LinkedListNode);
        }
 
        public AnimationController StartAnimation(GraphicsObject go, Animation animation)
        {
            AnimationController controller = new AnimationController(go, animation);
            AddAnimatable(controller);
            return controller;
        }
 
        public int RenderQueueCount { get {return renderQueues_.Count;} }
 
        public LinkedList<GraphicsObject> this[int index]
        {
            get { return renderQueues_[index]; }
        }
    }
}
