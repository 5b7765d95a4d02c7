 
/*
 * Anchor points that an object's position can refer to when it is placed.
 */
namespace TDGapiDraw
{
    public enum OriginEnum
    {
        TopLeft = 0,
        Center = 1,
        BottomCenter = 2,
        CenterRight = 3,
    }
}
