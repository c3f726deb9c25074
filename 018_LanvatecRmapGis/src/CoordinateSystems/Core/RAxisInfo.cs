namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    /// <summary>
    /// This object describes the order of the coordinate axes for a coordinate system. Specification are alloways following.
    /// X is Easting, Y is Northing
    /// </summary>
    public class RAxisInfo
    {
        /// <summary>
        /// Orientation codes name the first axis and then the second. This class stores the code
        /// but does not interpret it.
        /// </summary>
        public const int EAST_NORTH = 1;
        public const int NORTH_EAST = 2;
        public const int NORTH_WEST = 3;
        public const int WEST_NORTH = 4;
        public const int WEST_SOUTH = 5;
        public const int SOUTH_WEST = 6;

        /// <summary>
        /// The x and y abbreviations are copied into RCoordinateSystemProperties when a wrapper's
        /// CoreCs is set. The z abbreviation is not copied.
        /// </summary>
        public string xAxisAbbreaviation;
        public string yAxisAbbreaviation; 
        public string zAxisAbbreaviation;
        public int axisOrderOrientation;

        /// <summary>
        /// Constructs an axis info
        /// </summary>
        /// <param name="xAxisAbbreaviation">Abbreviation of x axis</param>
        /// <param name="yAxisAbbreaviation">Abbreviation of y axis</param>
        /// <param name="zAxisAbbreaviation">Abbreviation of z axis</param>
        /// <param name="axisOrderOrientation">Axis order orientation that indictes the orientation of the coordinate axis</param>
        public RAxisInfo(string xAxisAbbreaviation, string yAxisAbbreaviation, string zAxisAbbreaviation, int axisOrderOrientation)
        {
            this.xAxisAbbreaviation = xAxisAbbreaviation;
            this.yAxisAbbreaviation = yAxisAbbreaviation;
            this.zAxisAbbreaviation = zAxisAbbreaviation;
            this.axisOrderOrientation = axisOrderOrientation;
        }

        /// <summary>
        /// Defaults to EAST_NORTH orientation.
        /// </summary>
        public RAxisInfo(string xAxisAbbreaviation, string yAxisAbbreaviation, string zAxisAbbreaviation)
            : this(xAxisAbbreaviation, yAxisAbbreaviation, zAxisAbbreaviation, RAxisInfo.EAST_NORTH)
        { }
    }
}
