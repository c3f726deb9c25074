/*
 * Holds one acceleration sample as separate X, Y and Z values, each with its own timestamp.
 * SensorService fills all three timestamps with the same UtcNow value when it publishes.
 */
using System;

namespace Lanvatec.AppXam.SensorLibrary
{
    public class AccelerationData
    {
        public double X;
        public double Y;
        public double Z;

        public DateTime X_TimeStamp;
        public DateTime Y_TimeStamp;
        public DateTime Z_TimeStamp;

        public AccelerationData(double X, double Y, double Z, DateTime X_TimeStamp, DateTime Y_TimeStamp, DateTime Z_TimeStamp)
        {
            this.X = X;
            this.Y = Y;
            this.Z = Z;
            this.X_TimeStamp = X_TimeStamp;
            this.Y_TimeStamp = Y_TimeStamp;
            this.Z_TimeStamp = Z_TimeStamp;
        }
    }
}
