/*
 * Wraps one building sprite. Init creates it from the BuildingName entry picked by Type, placed at
 * Position and anchored bottom-centre, and Terminate destroys it.
 */
using System;
using System.Collections.Generic;
using TDGapiDraw;
using Microsoft.WindowsMobile.DirectX;

namespace Starcatcher
{
    public class Building
    {
        /// <summary>
        /// This list is shared by all buildings and indexed by Type, so it must be filled before
        /// any Init call.
        /// </summary>
        public static List<String> BuildingName = new List<String>();

        public Vector2 Position;

        private FastBitmapObject BuildingGraphic;

        public int Type;

        public int GUID;

        public void Init()
        {
            BuildingGraphic = Cylaren.CreateFastBitmapObject(BuildingName[Type], Position, OriginEnum.BottomCenter, 1);
            BuildingGraphic.SetColorKey(2, 2);
        }

        public void Update()
        {

        }

        public void Terminate()
        {
            Cylaren.DestroyFastBitmapObject(BuildingGraphic);
        }
    }
}
