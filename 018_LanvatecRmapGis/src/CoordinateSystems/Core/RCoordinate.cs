namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    /// <summary>
    /// Simple Coordinate Object to represent a Vector or Position in the Coordinate System
    /// </summary>
    public class RCoordinate
    {
        /// <summary>
        /// Mutable public fields, because transform methods write their results into a
        /// caller-supplied instance. With the two-argument constructor, z stays 0.
        /// </summary>
        public double x;
        public double y;
        public double z;

        public RCoordinate()
        { }

        public RCoordinate(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public RCoordinate(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
