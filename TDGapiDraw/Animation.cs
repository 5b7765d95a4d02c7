/*
 * Stores one named clip of an AnimationSet: its first frame, its frame count, its looping flag and
 * the milliseconds each frame shows.
 */
using Microsoft.WindowsMobile.DirectX;

namespace TDGapiDraw
{
   public class Animation
   {
       public int StartFrame;
       public int NumOfFrame;
       public float TimePerFrameMS;
       public bool IsLooping = true;
       public AnimationSet AnimationSet = null;

       public Animation(AnimationSet animationSet, int startFrame, int numOfFrame, float duration)
       {
          AnimationSet = animationSet;
          StartFrame = startFrame;
          NumOfFrame = numOfFrame;
          // Duration is in seconds and is spread evenly over the frames, so 2 seconds over 4
          // frames gives 500 ms per frame.
          TimePerFrameMS = (duration / numOfFrame) * 1000;
       }
   }
}
