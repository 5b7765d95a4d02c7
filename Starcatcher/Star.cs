/*
 * Manages two kinds of timed visuals that queue themselves on the world's removal lists. A Star
 * fades in over ten updates, shows a halo that fades away, fades out over its last 100 life
 * counts, then queues itself. A FutureStar, a nebula image, fades in, and after isFading is set it
 * fades out and queues itself. Position, Type and Shape must be set before Init, because Init uses
 * them to create the images, and Terminate destroys those images.
 */
using System;
using Microsoft.WindowsMobile.DirectX;
using TDBase;
using TDGapiDraw;

namespace Starcatcher
{
	public class Star
	{
		public Vector2 Position;
		public int Type;
		public int Shape;
		public int GUID;
		public int Life;
		public int NewlyAppeared = 50; // used to display say a halo so user can find him
		
		private FastAlphaImageObject StarGraphic;
		private FastAlphaImageObject StarShapeGraphic;
		private FastAlphaImageObject NewlyAppearedHalo;

		private int FadeIn;

		public void Init()
		{						
			// Life counts updates and drives both the fade-out and removal.
			Life = (int)(MathHelper.RandomNo()*1200 + 1200);
			// Image names are built by appending Type and Shape, so these must match registered
			// image names.
			StarGraphic = Cylaren.CreateFastAlphaImageObject("Star" +Type, Position, 2);
			StarShapeGraphic = Cylaren.CreateFastAlphaImageObject("StarShape" +Shape, Position, 2);

			int i = (int)(MathHelper.RandomNo()*3);
			NewlyAppearedHalo = 
				Cylaren.CreateFastAlphaImageObject("NewlyAppeared" +i, Position, 3);

			// Replaces the field's default with a randomised count of at least 80.
			NewlyAppeared = 80 + (int)(MathHelper.RandomNo()*20);

			FadeIn = 0;

			StarGraphic.Opacity = 0;
			NewlyAppearedHalo.Opacity = 0;
			
		}

		public void Update()
		{
			// FadeIn steps from 1 to 10, so opacity goes 0.1, 0.2 and on up to 1.0; the halo fades
			// in along with the star.
			if (FadeIn < 10)
			{
				FadeIn++;

				float opacity = FadeIn /10.0f;
				if (opacity > 1.0f)
					opacity = 1.0f;
				if (opacity < 0.0f)
					opacity = 0.0f;

				StarGraphic.Opacity = opacity;
				StarShapeGraphic.Opacity = opacity;
				NewlyAppearedHalo.Opacity = opacity;
			}


			// if nobody collected this.. make it fadeout
			if (Life < 100)
			{
				// For example, Life 50 gives 0.5. This runs after the fade-in block, so it takes
				// over whenever Life is short.
				float opacity = Life /100.0f;
				if (opacity > 1.0f)
					opacity = 1.0f;
				if (opacity < 0.0f)
					opacity = 0.0f;

				StarGraphic.Opacity = opacity;
				StarShapeGraphic.Opacity = opacity;
			}

			if (NewlyAppeared > 0) //newly appeared.. draw the halo
			{
				NewlyAppeared--;
				// The halo fades over the last 10 counts; for example, NewlyAppeared 4 gives 0.4,
				// and it is hidden at 0.
				if (NewlyAppeared < 10)
				{
					float opacity = NewlyAppeared /10.0f;
					if (opacity > 1.0f)
						opacity = 1.0f;
					if (opacity < 0.0f)
						opacity = 0.0f;
					NewlyAppearedHalo.Opacity = opacity;
				}
				if (NewlyAppeared <= 0)
				{
					NewlyAppearedHalo.Visible = false;
				}
			}


			Life--;				
			if (Life <= 0)
			{
				World.Instance.ToBeRemovedStarList.AddLast(this);
			}

		}
		public void Terminate()
		{
			// Each image is destroyed only if it exists.
			if (StarGraphic != null)
				Cylaren.DestroyFastAlphaImageObject(StarGraphic);
			if (NewlyAppearedHalo != null)
				Cylaren.DestroyFastAlphaImageObject(NewlyAppearedHalo);
			if (StarShapeGraphic != null)
				Cylaren.DestroyFastAlphaImageObject(StarShapeGraphic);


			StarGraphic = NewlyAppearedHalo = null;

		}
	}

	public class FutureStar
	{
		private FastAlphaImageObject FutureStarGraphic;

		public Vector2 Position;
		public int Type;
		public int Shape;

		public bool isFading;
		public float Fade;
		public float Spawn;
		
		public void Init()
		{						
			FutureStarGraphic = Cylaren.CreateFastAlphaImageObject("Nebula" + Type, Position, 2);
			isFading = false;

			Fade = 1.0f;
			Spawn = 0;
		}

		public void Update()
		{
			// Spawn rises by 0.1 per update and is capped at 1, so the nebula reaches full opacity
			// in about ten updates.
			if (Spawn < 1.0f) //spawn first..
			{
				Spawn += 0.1f;
				if (Spawn > 1.0f)
					Spawn = 1.0f;

				FutureStarGraphic.Opacity = Spawn;
			}
			if (isFading) //fadeout and relimbo
			{
				// Fade is clamped at zero and drives the opacity; once it reaches zero, the nebula
				// is queued for removal.
				Fade -= 0.1f;
				if (Fade < 0)
					Fade = 0;
				if (Fade >= 0)
				{
					FutureStarGraphic.Opacity = Fade;
				}
				if (Fade <= 0)
				{
					World.Instance.ToBeRemovedFutureStarList.AddLast(this);
				}
			}

		}
		public void Terminate()
		{
			Cylaren.DestroyFastAlphaImageObject(FutureStarGraphic);
		}
	}
}
