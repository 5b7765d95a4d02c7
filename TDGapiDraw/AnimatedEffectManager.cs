using System.Collections.Generic;
using Microsoft.WindowsMobile.DirectX;

namespace TDGapiDraw
{
   public class AnimatedEffectManager
   {
       private LinkedList<AnimatedEffect> playingEffects_ = new LinkedList<AnimatedEffect>();
       private SortedList<string, AnimatedEffect> effects_ = new SortedList<string, AnimatedEffect>();
       private SceneManager sceneManager_;

       public AnimatedEffectManager(SceneManager sceneManager)
       {
          sceneManager_ = sceneManager;
       }

       /// <summary>
       /// Stores a template under id and takes go off the scene so the template itself is never
       /// drawn. A duplicate id throws from SortedList.Add.
       /// </summary>
       public AnimatedEffect CreateEffect(string id, GraphicsObject go, int renderQueue)
       {
          AnimatedEffect ae = new AnimatedEffect(go);
          ae.GraphicsObject = go;
          ae.GraphicsObject.RenderQueue = renderQueue;
          sceneManager_.RemoveGraphicsObject(go);
          effects_.Add(id, ae);
          return ae;
       }

       public void PlayEffect(AnimatedEffect effect, int x, int y)
       {
          effect.GraphicsObject.Position = new Vector2(x, y);
          sceneManager_.AddAnimatable(effect);
          playingEffects_.AddLast(effect);
       }

       /// <summary>
       /// The purpose of cloning GraphicsObject is to pull object out of the GFAPI list first
       /// so that the same instance does not loop on while being played.
       /// 
       /// The purpose of cloning the animation is to preserve the Time property of the animation
       /// </summary>
       public AnimatedEffect PlayEffect(string id, int x, int y)
       {
          // An unknown id throws KeyNotFoundException.
          AnimatedEffect ae = effects_[id];
          AnimatedEffect clone = (AnimatedEffect)ae.Clone();
          
          // Each play uses fresh copies; the stored template is never added to the scene.
          clone.GraphicsObject = (GraphicsObject)ae.GraphicsObject.Clone();

          PlayEffect(clone, x, y);

          return clone;
       }

       public void Update()
       {
          LinkedListNode<AnimatedEffect> node = playingEffects_.First;
          while (node != null)
          {
             LinkedListNode<AnimatedEffect> current = node;
             // Next is read before the current node may be removed.
             node = node.Next;
             // A finished effect leaves the scene and drops its graphics object.
             if (current.Value.IsCompleted)
             {
               sceneManager_.RemoveGraphicsObject(current.Value.GraphicsObject);
               current.Value.GraphicsObject = null;
                playingEffects_.Remove(current);
             }
          }
       }
   }
}
