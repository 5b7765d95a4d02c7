// Stand-in for the Sensors library, the G-sensor of a Windows Mobile device:
// it reports a device lying at rest, face up, so only gravity shows, along -Z.
using System;

namespace Sensors
{
    public struct GVector
    {
        public double X;
        public double Y;
        public double Z;
    }

    public interface IGSensor : IDisposable
    {
        GVector GetGVector();
    }

    public static class GSensorFactory
    {
        public static IGSensor CreateGSensor()
        {
            return new RestingGSensor();
        }

        private class RestingGSensor : IGSensor
        {
            public GVector GetGVector()
            {
                GVector vector = new GVector();
                vector.Z = -9.8;
                return vector;
            }

            public void Dispose()
            {
            }
        }
    }
}
