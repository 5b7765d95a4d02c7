/*
 * Starts the game by handing a new SCGame to GameForm with a 270-degree screen orientation.
 */
using System;
using System.Windows.Forms;
using TDGapiDraw;
using TDBase;

using Microsoft.WindowsCE.Forms;
using ScreenOrientation = Microsoft.WindowsCE.Forms.ScreenOrientation;

namespace Starcatcher
{
    static class Program
    {
        [MTAThread]
        static void Main()
        {
            GameForm.StartGame(new SCGame(), ScreenOrientation.Angle270, false);
        }
    }
}
