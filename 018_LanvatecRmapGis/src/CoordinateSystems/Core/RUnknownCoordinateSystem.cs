/*
 * Coordinate system with no crsId and no datum. It converts to and from WGS84 by copying x, y and
 * z unchanged, and it measures distance as planar length scaled by its unit's factor to metres.
 */
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    public class RUnknownCoordinateSystem : RCoordinateSystem
    {
        public override int CrsType
        {
            get
            {
                return 4;
            }
        }

        public RUnknownCoordinateSystem(REnvelope validArea, RUnit units, RUnit verticalUnit, RAxisInfo axisInfo)
            : base(null, validArea, units, verticalUnit, axisInfo)
        {
        }

        /// <summary>
        /// Uses the same unit for horizontal and vertical values and the axis names X, Y, Z.
        /// </summary>
        public RUnknownCoordinateSystem(REnvelope validArea, RUnit units)
            : this(validArea, units, units, new RAxisInfo("X", "Y", "Z"))
        {
        }

        protected internal override void transformToWgs84(RCoordinate thisCs, RCoordinate geographicWgs84)
        {
            geographicWgs84.x = thisCs.x;
            geographicWgs84.y = thisCs.y;
            geographicWgs84.z = thisCs.z;
        }

        protected internal override void transformFromWgs84(RCoordinate geographicWgs84, RCoordinate thisCs)
        {
            thisCs.x = geographicWgs84.x;
            thisCs.y = geographicWgs84.y;
            thisCs.z = geographicWgs84.z;
        }

        /// <summary>
        /// For example, with kilometre units, (0,0) to (3,4) gives 5 × 1000.0 = 5000 m; z is
        /// ignored.
        /// </summary>
        public override double calculateDistanceInMeters(RCoordinate from, RCoordinate to)
        {
            double dx = to.x - from.x;
            double dy = to.y - from.y;
            return Math.Sqrt(dx * dx + dy * dy) * this.units.conversionFactor;
        }

        /// <summary>
        /// Returns metres per unit on each axis; these are the same at every point, so world is not
        /// used.
        /// </summary>
        public override RCoordinate measureUnitsInMeters(RCoordinate world)
        {
            return new RCoordinate(this.units.conversionFactor, this.units.conversionFactor, this.verticalUnit.conversionFactor);
        }
    }
}
