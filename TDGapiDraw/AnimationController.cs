/*
 * Steps a sprite through a frame range at a fixed rate and writes the current frame's texture
 * coordinates into the bound graphics object on every update. Elapsed milliseconds accumulate, and
 * at most one frame advances per Update call. Looping animations wrap to the first frame, while
 * others hold the last frame and mark themselves completed.
 */
using System;
 
namespace TDGapiDraw
{
    public class AnimationController : Animatable
    {
        private Animation animation_;
        public int CurrentFrame;
        private float animationTimeInMS_;
        
        public AnimationController(Animation animation) : this(null, animation)
        { }
        public AnimationController(GraphicsObject go, Animation animation)
        {
            this.animation_ = animation;
            this.GraphicsObject = go;
        }
 
        public override void Update(TimeSpan timeElapsed)
        {
            animationTimeInMS_ += (float)timeElapsed.TotalMilliseconds;
            // Example: with TimePerFrameMS 50 and 120 ms pending, one frame advances and 70
            // remains, so the next frame advances on the following call.
            if (animationTimeInMS_ >= animation_.TimePerFrameMS) {
                animationTimeInMS_ -= animation_.TimePerFrameMS;
                CurrentFrame += 1;
                if (CurrentFrame >= animation_.NumOfFrame) {
                    if (animation_.IsLooping) {
                        CurrentFrame = 0;
                    }
                    else {
                        CurrentFrame = animation_.NumOfFrame - 1;
                        IsCompleted = true;
                    }
                }
            }
            // Frames are indexed relative to StartFrame, so CurrentFrame stays within 0 to
            // NumOfFrame - 1.
            GraphicsObject.Texcoord = animation_.AnimationSet[animation_.StartFrame + CurrentFrame];
        }
 
        public override GraphicsObject GraphicsObject
        {
            set
            {
                graphicsObject_ = value;
                // Binding an object shows the animation's first frame at once, before any Update
                // runs.
                if (GraphicsObject != null) {
                    GraphicsObject.Texcoord = animation_.AnimationSet[animation_.StartFrame];
                }
            }
            get { return graphicsObject_; }
        }
        public Animation Animation
        {
            set
            {
                this.animation_ = value;
                // Swapping animations restarts at frame 0 with no carried-over time, and the
                // object's texcoords change on the next Update.
                CurrentFrame = 0;
                animationTimeInMS_ = 0f;
            }
            get { return animation_; }
        }
    }
}
