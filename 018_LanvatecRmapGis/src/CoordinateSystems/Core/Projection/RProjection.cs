using System;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;

/// <summary>
/// A class to represent a collection of projection parameters supported by rMap.
/// 
/// 
/// </summary>
namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Projection
{

    using REllipsoid = REllipsoid;

    /// <summary>
    /// This abstract class defines the interface implemented by coordinate
    /// projection classes. The interface is used heavily during display
    /// operations in order to enable re-projecting retrieved data to the
    /// preferred display coordinate system.
    /// </summary>
    public abstract class RProjection
    {
        /// <summary>
        /// Public and mutable; subclasses derive cached values from these fields in init, so direct
        /// writes are not seen until init runs again.
        /// </summary>
        public REllipsoid ellipsoid;
        public double centralMeridian;
        public double latitudeOfOrigin;
        public double scaleFactor;
        public double falseEasting;
        public double falseNorthing;
        public RUnit linearUnits;
        /// <summary>
        /// Angular limits in radians; longitudes are relative to the central meridian. Each
        /// instance has its own envelope, and subclasses narrow it.
        /// </summary>
        public REnvelope minMaxLonLat = new REnvelope(new RCoordinate(-Math.PI, Math.PI / 2), new RCoordinate(Math.PI, -Math.PI / 2));

        protected internal static readonly RUnit degrees = RUnit.createAngularUnit(RUnit.DEGREE);

        public const int PROJECTIONID_MERCATOR1SP = 1;

        public const int PROJECTIONID_TRANSVERSE_MERCATOR = 2;

        public const int PROJECTIONID_EQUIDISTANT_CYLINDRICAL = 3;

        public const int PROJECTIONID_ORTHOGRAPHIC_OBLIQUE = 4;

        public const int PROJECTIONID_GOOGLE_MERCATOR = 5;

        public abstract int ProjectionId { get; }
        public abstract void transform(RCoordinate geographic, RCoordinate projected);
        public abstract void transformInverse(RCoordinate projected, RCoordinate geographic);
        protected internal RProjection()
        {
        }
        public RProjection(REllipsoid ellipsoid, double latitudeOfOrigin, double centralMeridian, double scaleFactor, double falseEasting, double falseNorthing, RUnit linearUnits)
        {
            this.ellipsoid = ellipsoid;
            // Angles are stored in radians; constructors take degrees.
            this.centralMeridian = centralMeridian * degrees.conversionFactor;
            this.latitudeOfOrigin = latitudeOfOrigin * degrees.conversionFactor;
            this.scaleFactor = scaleFactor;
            this.falseEasting = falseEasting;
            this.falseNorthing = falseNorthing;
            this.linearUnits = linearUnits;
        }

        /// <summary>
        /// Set the projection center of the current projection to the supplied projected value. <para>
        /// After the supplied projection center is set successfully, the value of getCenter should return
        /// the input value supplied. Clients should use the result of the getCenter and compare to the requested
        /// value to determine whether the operation succeeded. If a center is successfully set on a perspective
        /// projection, the getCenter value may jump substantially from the client's input value to reflect the
        /// new perspective necessary to keep the original projection center in the visible viewport when the
        /// scale is changed.</para>
        /// </summary>
        /// <param name="projPC">  the new projection center to use for the refractive projection </param>
        /// <exception cref="RProjectionTransformException"> thrown if the projection cannot be reprojected to geographic and back to
        /// the same projected coordinates </exception>
        public virtual RCoordinate setProjectionCenter(RCoordinate projPC)
        {
            RCoordinate geogPC = new RCoordinate();
            this.transformInverse(projPC, geogPC);
            return this.setProjectionCenterLonLat(geogPC);
        }

        /// <summary>
        /// Changes the center of the projection to the supplied lon/lat position.<para>
        /// After the supplied geographic projection center is set successfully, the value of getCenter should
        /// return the reverse projection of the input value supplied. Clients should use the result of the
        /// getCenter and compare to the requested value to determine whether the operation succeeded. If a
        /// center is successfully set on a perspective projection, the return value from getCenter may jump
        /// substantially from the client's input value to reflect the new perspective necessary to keep the
        /// original projection center in the visible viewport when the scale is changed.</para>
        /// </summary>
        /// <returns> the projection center of the projection represented in geographic coordinates
        /// </returns>
        /// <param name="projectionCenter">
        /// </param>
        public virtual RCoordinate setProjectionCenterLonLat(RCoordinate projectionCenter)
        {
            throw new RProjectionTransformException();
        }

        /// <summary>
        /// Gets the projection center of the projection in lon/lat
        /// </summary>
        /// <returns> the projection center of the projection in lon/lat </returns>
        public virtual RCoordinate getProjectionCenterLonLat()
        {
            // Returns degrees, converted back from the stored radians.
            return new RCoordinate(centralMeridian / degrees.conversionFactor, latitudeOfOrigin / degrees.conversionFactor);
        }

        /// <summary>
        /// returns the defined envelope for the projection in projected coordinates
        /// </summary>
        /// <seealso cref= RCoordinateSystem#ValidArea </seealso>
        /// <returns> defined envelope for the projection in projected coordinates </returns>
        public virtual REnvelope ValidArea
        {
            get
            {
                // Default behavior is to construct a rectangle from the min/max lon/lat area of the projection
                // transformed to projected coordinates

                REnvelope env = new REnvelope();

                RCoordinate geogMidLeft = new RCoordinate();
                RCoordinate temp = new RCoordinate();

                // determine the longitude of the left edge
                geogMidLeft.x = (minMaxLonLat.upperLeft.x + centralMeridian) / degrees.conversionFactor;

                // determine the latitude of the middle latitude
                geogMidLeft.y = ((minMaxLonLat.upperLeft.y + minMaxLonLat.lowerRight.y) / 2) / degrees.conversionFactor;

                // transform may throw for edge points, and that exception propagates out of this
                // property.
                transform(geogMidLeft, temp);
                env.upperLeft.x = temp.x;

                // determine the longitude of the center meridian
                geogMidLeft.x = centralMeridian / degrees.conversionFactor;

                // determine the latitude of the top edge
                geogMidLeft.y = minMaxLonLat.upperLeft.y / degrees.conversionFactor;

                transform(geogMidLeft, temp);
                env.upperLeft.y = temp.y;

                // determine the longitude of the right edge
                geogMidLeft.x = (minMaxLonLat.lowerRight.x + centralMeridian) / degrees.conversionFactor;

                // determine the latitude of the middle latitude
                geogMidLeft.y = ((minMaxLonLat.upperLeft.y + minMaxLonLat.lowerRight.y) / 2) / degrees.conversionFactor;

                transform(geogMidLeft, temp);
                env.lowerRight.x = temp.x;

                // determine the longitude of the center meridian
                geogMidLeft.x = centralMeridian / degrees.conversionFactor;

                // determine the latitude of the bottom edge
                geogMidLeft.y = minMaxLonLat.lowerRight.y / degrees.conversionFactor;

                transform(geogMidLeft, temp);
                env.lowerRight.y = temp.y;

                return env;
            }
        }

        /// <summary>
        /// Throws a RProjectionTransformException if the specified coordinate is outside the
        /// appropriate longitude/latitude range.
        /// </summary>
        /// <param name="c"> the <seealso cref="RCoordinate"/> to range check with the x value
        /// used as the longitude and the y value used as the latitude. </param>
        protected internal static void ensureLatLonInRange(RCoordinate c)
        {
            // Bounds are inclusive; NaN fails every comparison and so throws.
            if (c.x <= 180.0d && c.x >= -180.0d && c.y <= 90.0d && c.y >= -90.0d)
            {
                return;
            }
            else
            {
                throw new RProjectionTransformException();
            }
        }

        /// <summary>
        /// Shift lon into [-PI,PI] interval.
        /// </summary>
        protected internal static double normalizeLon(double lon)
        {
            // Wraps to the nearest multiple of 2π; for example 4 radians becomes about -2.283.
            return (lon - (2 * Math.PI) * Math.Floor(lon / (2 * Math.PI) + 0.5));
        }

        /// <summary>
        /// Throws an RProjectionTransformException if the specified latitude is outside the range.
        /// </summary>
        /// <param name="c">  The coordinate whose y (latitude) is to be validated with the specified range. </param>
        /// <param name="includeEdge">  Controls the inclusivity of the check - true for the check to be
        /// a closed interval and false for an open interval </param>
        protected internal virtual void validateMinMaxLat(RCoordinate c, bool includeEdge)
        {
            // true if the y value is greater than or equal to the minimum value specified in the min/max envelope
            bool passMinLat = includeEdge ? (c.y >= minMaxLonLat.lowerRight.y) : (c.y > minMaxLonLat.lowerRight.y);
            // Latitude bounds come from this instance's envelope, in radians, so c must be in
            // radians as well.
            bool passMaxLat = includeEdge ? (c.y <= minMaxLonLat.upperLeft.y) : (c.y < minMaxLonLat.upperLeft.y);

            if (passMinLat && passMaxLat)
            {
                return;
            }

            throw new RProjectionTransformException();
        }

        /// <summary>
        /// Throws an RProjectionTransformException if the specified longitude is outside the range.
        /// </summary>
        /// <param name="c">  The coordinate whose x (longitude) is to be validated with the specified range. </param>
        /// <param name="includeEdge">  Controls the inclusivity of the check - true for the check to be
        /// a closed interval and false for an open interval </param>
        protected internal virtual void validateMinMaxLon(RCoordinate c, bool includeEdge)
        {
            // true if the x value is greater than or equal to the minimum value specified in the min/max envelope
            bool passMinLon = includeEdge ? (c.x >= minMaxLonLat.upperLeft.x) : (c.x > minMaxLonLat.upperLeft.x);
            // Longitude bounds are relative to the central meridian, so c.x must already have it
            // subtracted.
            bool passMaxLon = includeEdge ? (c.x <= minMaxLonLat.lowerRight.x) : (c.x < minMaxLonLat.lowerRight.x);

            if (passMinLon && passMaxLon)
            {
                return;
            }

            throw new RProjectionTransformException();
        }
    }

}
