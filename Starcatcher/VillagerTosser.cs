/*
 * Lets a tap grab the first villager whose hit box contains the pointer. Each Update pins that
 * villager to the pointer, and pointer motion adds to its Velocity, which is damped by 10% per
 * update and capped at length 10. The grab lasts until Clear or Terminate.
 */
using System;
using System.Windows.Forms;

using GapiDrawNet;

using Microsoft.WindowsMobile.DirectX;

using TDBase;
using TDGapiDraw;

namespace Starcatcher
{
	public class VillagerTosser
	{
		/// <summary>
		/// Static, so at most one villager is held, across every instance.
		/// </summary>
		static Villager GrabbedVillie = null;
		Vector2 PreviousMousePos;

		public void Init()
		{
		}

		public void Update()
		{
			if (GrabbedVillie != null)
			{
				GrabbedVillie.Position = MainGameScreen.MousePos;
				GrabbedVillie.Velocity *= 0.9f;
				if (GrabbedVillie.Position.Y > World.Instance.GroundLevel())
					GrabbedVillie.Position.Y = World.Instance.GroundLevel();
			}
		}

		public void MouseDown()
		{
			foreach (Villager TheVillager in World.Instance.VillagerList)
			{
				if (MathHelper.Within( MainGameScreen.MousePos, 
									TheVillager.Position + new Vector2(-35, -60),
									TheVillager.Position + new Vector2(35,10)) == true)
				{
					GrabbedVillie = TheVillager;
					TheVillager.CharacterAnimation.Animation = Villager.Run;
					break;
				}
			}

			// Recorded even when nothing is grabbed, so the first move delta is measured from the
			// tap.
			PreviousMousePos = MainGameScreen.MousePos;
		}

		public bool MouseMove()
		{
			if (GrabbedVillie != null)
			{
				GrabbedVillie.Velocity += (MainGameScreen.MousePos-PreviousMousePos) * 0.1f;
				
				// A velocity above length 10 is rescaled to exactly 10. For example, (12, 16) has
				// length 20 and becomes (6, 8).
				if (GrabbedVillie.Velocity.LengthSq() > 100)
				{
					GrabbedVillie.Velocity *= 10/(float)Math.Sqrt(GrabbedVillie.Velocity.LengthSq());
				}
				
				PreviousMousePos = MainGameScreen.MousePos;
				return true;
			}

			PreviousMousePos = MainGameScreen.MousePos;
			return false;
		}

		public void Clear()
		{
			GrabbedVillie = null;
		}

		public void Terminate()
		{
			GrabbedVillie = null;
		}
	}
}
