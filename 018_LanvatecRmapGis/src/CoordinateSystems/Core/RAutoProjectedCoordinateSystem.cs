/*
 * Specializes a projected coordinate system whose identity also depends on its projection center.
 * The valid area is read from the projection on every access instead of from the base class cache.
 * Equality and hashing add the center longitude and latitude to the base comparison.
 */
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Projection;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    public class RAutoProjectedCoordinateSystem : RProjectedCoordinateSystem
    {
        public override int CrsType => RCoordinateSystem.CRS_TYPE_AUTOPROJECTED;

        public override REnvelope ValidArea { get
            {
                REnvelope area = null;

                try
                {
                    // Projection failures are rethrown as the coordinate-system exception type,
                    // the same type the base ValidArea getter lets through, so callers catch a
                    // single type.
                    area = projection.ValidArea;
                }
                catch (RProjectionTransformException)
                {
                    throw new RCsTransformException();
                }
                return area;
            }
        }

        public RAutoProjectedCoordinateSystem(RCrsId crsId, REnvelope validAreaWgs84, RUnit units, RUnit verticalUnits, RAxisInfo axisInfo, RGeodeticDatum datum, RProjection projection)
            : base(crsId, validAreaWgs84, units, verticalUnits, axisInfo, datum, projection)
        { }

           public override bool Equals(object otherCs)
        {
            if (!base.Equals(otherCs))
            {
                return false;
            }

            // Beyond base identity, the projection centers must match exactly.
            RAutoProjectedCoordinateSystem other = otherCs as RAutoProjectedCoordinateSystem;
            if (other == null)
            {
                return false;
            }
            RCoordinate c = projection.getProjectionCenterLonLat();
            RCoordinate oc = other.projection.getProjectionCenterLonLat();
            return c.x == oc.x && c.y == oc.y;
        }

        public override int GetHashCode()
        {
            // Example: a base hash of 5 and a center of (10.8, 47.3) give 17*5 + 37*10 = 455, then
            // 17*455 + 37*47 = 9474. The long is cast back to int at the end.
            long hash = base.GetHashCode();
            RCoordinate c = projection.getProjectionCenterLonLat();
            // The center is truncated to whole values. Centers of 10.2 and 10.8 hash the same.
            hash = 17 * hash + 37 * ((long)c.x);
            hash = 17 * hash + 37 * ((long)c.y);
            return (int)hash;
        }
    }
}
