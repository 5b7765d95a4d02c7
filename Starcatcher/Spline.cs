/*
 * Builds a ribbon from sampled points. AddPoint drops points closer than Spacing to the last
 * accepted one and stores, for each accepted point, a 15-unit perpendicular offset at the same
 * index in PointOffsetList. Draw hands both lists to DrawSwathe.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using GapiDrawNet;
using Microsoft.WindowsMobile.DirectX;

using TDBase;
using TDGapiDraw;

namespace Starcatcher
{
	public class Spline
	{
		public float Spacing = 10.0f;
		public List<Vector2> PointList = new List<Vector2>(100);
		public List<Vector2> PointOffsetList = new List<Vector2>(100);
		private Vector2 LastPoint;
        public bool Visible = true;

		public void Init()
		{
		}

		public void Draw()
		{
			if (this.Visible)
			{
				GraphicsSystem.DrawSwathe(PointList, PointOffsetList, Color.FromArgb(217, 144, 29), Color.FromArgb(117, 44, 9), 2, false, 1000);
			}
		}

		public void Terminate()
		{
		}

		public void AddPoint(Vector2 point)
		{
			if (this.PointList.Count > 0 && MathHelper.InRange(point, this.LastPoint, this.Spacing) == true)
			{
				// Ignore, too close to another point
			}
			else
			{
				this.PointList.Add(point);

				// Rotating the backward vector (x, y) to (y, -x) gives a perpendicular, which is
				// then scaled to length 15. For example, (0,0) to (10,0) gives (-10,0), then
				// (0,10), then (0,15).
				Vector2 NormalVector = this.LastPoint - point;
				Vector2 NormalLeft = NormalVector;
				NormalLeft.X = NormalVector.Y;
				NormalLeft.Y = -NormalVector.X;
				NormalLeft = NormalLeft * (15.0f / NormalLeft.Length());
				
				// The first offset was computed against LastPoint before any real predecessor
				// existed, so the second point's offset replaces it.
				if (this.PointList.Count == 2)
				{
					this.PointOffsetList[0] = NormalLeft;
				}

				this.PointOffsetList.Add(NormalLeft);

				this.LastPoint = point;
			}
		}

		public void Clear()
		{
			if (this.PointList.Count > 0)
			{
				this.PointList.Clear();
				this.PointOffsetList.Clear();
			}
		}

	}
}
