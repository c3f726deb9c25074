/*
 * Holds three orientation angles, which SensorService fills in degrees from the quaternion
 * components.
 */
namespace Lanvatec.AppXam.SensorLibrary
{
    public class OrientationData
    {
        public double X;
        public double Y;
        public double Z;

        public OrientationData(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }
}
