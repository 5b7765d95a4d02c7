/*
 * Splits a sprite sheet into a grid of texture-coordinate rectangles, read row by row, and keeps
 * named Animations that refer to ranges of those frames.
 */
using System.Collections.Generic;
using Microsoft.WindowsMobile.DirectX;

namespace TDGapiDraw
{
   public class AnimationSet
   {
       private List<Vector4> frames_;
       public int FrameCount;
       private SortedList<string, Animation> animations_ = new SortedList<string, Animation>();

       public Vector4 this[int index]
       {
           get { return frames_[index]; }
       }
       public Animation this[string index]
       {
          get { return animations_[index]; }
       }

       public AnimationSet(int numOfCol, int numOfRow)
          : this(numOfCol, numOfRow, numOfCol * numOfRow)
       {
       }

       /// <summary>
       /// Passing a frameCount smaller than columns times rows allows a partly filled last row.
       /// </summary>
       public AnimationSet(int numOfCol, int numOfRow, int frameCount)
       {
          FrameCount = frameCount;
          frames_ = new List<Vector4>(frameCount);
          // Each cell is a fraction of the texture, so 4 columns give 0.25 per cell.
          float colWidth = 1.0f / numOfCol;
          float rowHeight = 1.0f / numOfRow;
          int num = 0;
          for (int i = 0; i < numOfRow; i++)
          {
             for (int j = 0; j < numOfCol; j++)
             {
                // Stops early once frameCount cells exist: with 4 columns, 2 rows and 6 frames,
                // the second row holds only two frames.
                if (num >= frameCount)
                   return;

                num++;

                // X and Y are the top-left corner and Z and W the bottom-right, in 0–1 texture
                // space, matching GraphicsObject.Texcoord.
                Vector4 v = new Vector4();
				v.X = j * colWidth;
                v.Y = i * rowHeight;
                v.Z = v.X + colWidth;
                v.W = v.Y + rowHeight;
                frames_.Add(v);
             }
          }
       }

       public Animation CreateDefaultAnimation(float duration)
       {
          // Uses the id "default", so a second call on the same set throws, just as SortedList.Add
          // does for any duplicate id.
          return CreateAnimation("default", 0, FrameCount, duration);
       }

       public Animation CreateAnimation(string id, int start, int numOfFrame, float duration)
       {
          Animation a = new Animation(this, start, numOfFrame, duration);
          animations_.Add(id, a);
          return a;
       }
   }
}
