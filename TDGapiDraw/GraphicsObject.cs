/*
 * Base for anything drawn by a SceneManager. Each instance registers itself in render queue 0 when
 * built and keeps the list node that the manager links it by. Draw turns Position, Texcoord,
 * Origin and the camera and display scales into source and destination pixel rectangles. It then
 * passes them to the overload that subclasses override to do the blit. Clone makes a copy that has
 * its own node and is registered in the same queue.
 */
using System;
using System.Collections.Generic;
using TDBase;
using GapiDrawNet;

namespace TDGapiDraw
{
   public abstract class GraphicsObject : ICloneable
   {
       public Microsoft.WindowsMobile.DirectX.Vector2 Position = new Microsoft.WindowsMobile.DirectX.Vector2();
	   /// <summary>
	   /// The default covers the whole texture; smaller ranges pick one frame, as AnimationSet
	   /// builds them.
	   /// </summary>
	   public Microsoft.WindowsMobile.DirectX.Vector4 Texcoord = new Microsoft.WindowsMobile.DirectX.Vector4(0, 0, 1, 1);
       public float Rotation = 0.0f;
		public abstract int Width
		{
			get;
			set;
		}
		public abstract int Height
		{
			get;
			set;
		}
       public bool Visible = true;
       public OriginEnum Origin = OriginEnum.Center;
       public float Opacity = 1.0f;
       public bool IsRelativeToCamera = true;
       
       /// <summary>
       /// Each object owns exactly one node, so it can sit in only one list at a time; Clone gives
       /// the copy a new node.
       /// </summary>
       public LinkedListNode<GraphicsObject> LinkedListNode = null;
       private int renderQueue_ = 0;
       public SceneManager SceneManager = null;

       /// <summary>
       /// When false, the drawn size stays in texture pixels while the position is still scaled.
       /// </summary>
       protected bool scaleSize_ = false;

       public Microsoft.WindowsMobile.DirectX.Vector2 AbsPosition
       {
          get { return new Microsoft.WindowsMobile.DirectX.Vector2(Position.X * GraphicsSystem.WidthScale, Position.Y * GraphicsSystem.HeightScale); }
       }
       
       public int RenderQueue
       {
         get { return renderQueue_; }
         set
         {
            // The SceneManager gets both the old and the new queue so it can move the object
            // between lists.
            if (renderQueue_ != value)
            {
               SceneManager.SetRenderQueue(this, renderQueue_, value);
               renderQueue_ = value;
            }
         }
       }

       public GraphicsObject(SceneManager sceneManager)
       {
          SceneManager = sceneManager;
         LinkedListNode = new LinkedListNode<GraphicsObject>(this);
         // Every new object starts in queue 0 of the manager it is given.
         sceneManager.AddGraphicsObject(this, renderQueue_);
       }       

       public virtual void Draw(GraphicsSystem graphics)
       {
          GDRect srcRect = new GDRect();

          int destLeft;
          int destTop;

          if (IsRelativeToCamera)
          {
             // Objects tied to the camera are shifted by the camera position before scaling; the
             // others keep screen positions.
             destLeft = (int)((Position.X - GraphicsSystem.CameraPosition.X) * GraphicsSystem.WidthScale);
             destTop = (int)((Position.Y - GraphicsSystem.CameraPosition.Y) * GraphicsSystem.HeightScale);
          }
          else
          {
             destLeft = (int)(Position.X * GraphicsSystem.WidthScale);
             destTop = (int)(Position.Y * GraphicsSystem.HeightScale);
          }
         // Gets the part of the image the texture coordinates select: X 0.25 to Z 0.5 on a
         // 256-wide image gives 64.
         float texWidth = (Texcoord.Z - Texcoord.X) * Width;
         float texHeight = (Texcoord.W - Texcoord.Y) * Height;
          int destWidth, destHeight;

          if (scaleSize_)
          {
             destWidth = (int)(texWidth * GraphicsSystem.WidthScale);
             destHeight = (int)(texHeight * GraphicsSystem.HeightScale);
          }
          else
          {
             destWidth = (int)texWidth;
             destHeight = (int)texHeight;
          }

          // Position is the anchor point; the case moves the top-left corner to it, and any other
          // origin leaves Position as the top-left.
          switch (Origin)
          {
             case OriginEnum.Center:
               destLeft -= destWidth / 2;
               destTop -= destHeight / 2;
               break;
             case OriginEnum.BottomCenter:
               destLeft -= destWidth / 2;
               destTop -= destHeight;
               break;
             case OriginEnum.CenterRight:
               destLeft -= destWidth;
               destTop -= destHeight / 2;
               break;
          }

         srcRect.Left = (int)(Texcoord.X * Width);
         srcRect.Top = (int)(Texcoord.Y * Height);
         srcRect.Width = (int)(texWidth);
         srcRect.Height = (int)(texHeight);

          // A zero or negative source size is not drawn.
          if (srcRect.Height > 0 && srcRect.Width > 0)
          {
             // Built from the left, top, right and bottom edges.
             GDRect destRect = new GDRect(destLeft, destTop, destLeft + destWidth, destTop + destHeight);

             Draw(graphics, ref destRect, ref srcRect);
          }
       }

       /// <summary>
       /// Overridden by subclasses to blit with the rectangles worked out above.
       /// </summary>
       public virtual void Draw(GraphicsSystem graphics, ref GDRect destRect, ref GDRect srcRect)
       {

       }

       public virtual object Clone()
       {
          // MemberwiseClone copies the field values, so the clone starts at the same position,
          // texcoords and queue.
          GraphicsObject clone = (GraphicsObject)MemberwiseClone();
          clone.LinkedListNode = new LinkedListNode<GraphicsObject>(clone);
          // The clone is added to the scene through the original's manager, in the original's
          // queue.
          this.SceneManager.AddGraphicsObject(clone, clone.renderQueue_);
          return clone;
       }
   }
}
