// Stand-in for Microsoft.WindowsCE.Forms, the Windows Mobile device's screen settings:
// the screen orientation keeps the value last set, Angle0 before any.
namespace Microsoft.WindowsCE.Forms
{
    public enum ScreenOrientation
    {
        Angle0,
        Angle90,
        Angle180,
        Angle270
    }

    public static class SystemSettings
    {
        public static ScreenOrientation ScreenOrientation = ScreenOrientation.Angle0;
    }
}
