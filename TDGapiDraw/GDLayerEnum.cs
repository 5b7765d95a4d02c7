 
/*
 * Names drawing layers by number; only UILayer, 1, exists.
 */
namespace TDGapiDraw
{
    public enum GDLayerEnum
    {
        UILayer = 1,
    }
}
