/*
 * Defines the common base for coordinate systems, in which every conversion pivots through
 * geographic WGS84. Subclasses supply the transforms to and from WGS84, and transformFrom chains
 * the source system's transformToWgs84 with this system's transformFromWgs84. The valid area is
 * derived lazily from a WGS84 envelope and cached. Distances are measured on a sphere after both
 * points are converted to WGS84, and the measured size of one unit builds on that distance.
 */
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    public abstract class RCoordinateSystem
    {
        public const int CRS_TYPE_PROJECTED = 1;
        public const int CRS_TYPE_AUTOPROJECTED = 2;
        public const int CRS_TYPE_GEOGRAPHIC = 3;
        public const int CRS_TYPE_UNKNOWN = 4;
        public RCrsId crsId;
        public REnvelope validAreaWgs84;
        public RUnit units;
        public RUnit verticalUnit;
        public RAxisInfo axisInfo;

        /// <summary>
        /// Cache for ValidArea in this system's own units; it stays null until first read and is
        /// reset to null when computing it fails.
        /// </summary>
        protected internal REnvelope validArea;

        public abstract int CrsType { get; }
        protected internal abstract void transformToWgs84(RCoordinate thisCs, RCoordinate geographicWgs84);
        protected internal abstract void transformFromWgs84(RCoordinate geographicWgs84, RCoordinate thisCs);

        public virtual REnvelope ValidArea
        {
            get
            {
                if (validArea == null)
                {
                    if (validAreaWgs84 == null)
                    {
                        // With no declared area the whole globe is assumed. The default is stored
                        // in validAreaWgs84, so later reads see it too.
                        validAreaWgs84 = new REnvelope(new RCoordinate(-180.0D, 90.0D), new RCoordinate(180.0D, -90.0D));
                    }
                    validArea = new REnvelope();
                    try
                    {
                        transformFromWgs84(validAreaWgs84.upperLeft, validArea.upperLeft);
                        transformFromWgs84(validAreaWgs84.lowerRight, validArea.lowerRight);
                    }
                    catch (RCsTransformException e)
                    {
                        // Clearing the partly filled envelope before rethrowing makes the next
                        // read retry rather than return half-transformed corners.
                        validArea = null;
                        throw e;
                    }
                }
                return validArea;
            }
        }

        protected internal RCoordinateSystem()
        {
            this.crsId = null;
            this.units = null;
            this.verticalUnit = null;
            this.axisInfo = null;
        }

        protected internal RCoordinateSystem(RCrsId crsId, REnvelope validAreaWgs84, RUnit units, RUnit verticalUnit, RAxisInfo axisInfo)
        {
            if (crsId != null)
            {
                this.crsId = crsId;
            }
            else
            {
                // A missing id is replaced so that Equals and GetHashCode can read crsId without a
                // null check.
                this.crsId = new RCrsId(); // undefined CRS
            }
            this.validAreaWgs84 = validAreaWgs84;
            this.units = units;
            this.verticalUnit = verticalUnit;
            this.axisInfo = axisInfo;
        }

        public void transformFrom(RCoordinateSystem sourceCs, RCoordinate source, RCoordinate dest)
        {
            // Equal systems skip the WGS84 round trip and copy x, y and z unchanged.
            if (sourceCs.Equals(this))
            {
                dest.x = source.x;
                dest.y = source.y;
                dest.z = source.z;
                return;
            }
            RCoordinate geographicWgs84 = new RCoordinate();
            sourceCs.transformToWgs84(source, geographicWgs84);
            transformFromWgs84(geographicWgs84, dest);
        }

        public virtual double calculateDistanceInMeters(RCoordinate from, RCoordinate to)
        {
            double Radius = 6.367E+006; // Earth's mean radius
            double PiDiv180 = 0.017453293;
            // This is the haversine formula. pos is reused for both points, so each result is read
            // into locals before the next transform overwrites it. Example: (0,0) to (1,0) in
            // degrees gives dlon 0.017453, temp 7.615e-5 and c 0.017453, which is about 111,124 m.
            RCoordinate pos = new RCoordinate();
            transformToWgs84(to, pos);
            double Lat2 = pos.y * PiDiv180;
            double Lon2 = pos.x * PiDiv180;
            transformToWgs84(from, pos);
            double Lat1 = pos.y * PiDiv180;
            double Lon1 = pos.x * PiDiv180;
            double dlon = Lon2 - Lon1;
            double dlat = Lat2 - Lat1;
            double temp = Math.Sin(dlat / 2.0) * Math.Sin(dlat / 2.0) + Math.Cos(Lat1) * Math.Cos(Lat2) * Math.Sin(dlon / 2.0) * Math.Sin(dlon / 2.0);
            double c = 2.0 * Math.Asin(Math.Sqrt(temp));
            return Radius * c;
        }

        public virtual RCoordinate measureUnitsInMeters(RCoordinate world)
        {
            // Each axis is measured across one unit centred on world, from minus half to plus half
            // a unit, which gives meters per unit at that spot. The third component is the
            // vertical unit's factor, not a measurement.
            double x = Math.Abs(calculateDistanceInMeters(new RCoordinate(world.x - 0.5d, world.y), new RCoordinate(world.x + 0.5d, world.y)));
            double y = Math.Abs(calculateDistanceInMeters(new RCoordinate(world.x, world.y - 0.5d), new RCoordinate(world.x, world.y + 0.5d)));

            if (x == 0 || double.IsNaN(x))
            {
                x = units.conversionFactor; // if the CS is ill defined, compute on unit
            }

            if (y == 0 || double.IsNaN(y))
            {
                y = units.conversionFactor;
            }

            return new RCoordinate(x, y, verticalUnit.conversionFactor);
        }

        public override bool Equals(object otherCs)
        {
            if (this == otherCs)
            {
                return true;
            }

            // A positive unique id takes precedence over the code, so two systems with different
            // positive ids are unequal even if their codes match.
            if (crsId.crsUniqueId > 0)
            {
                if (crsId.crsUniqueId == ((RCoordinateSystem)otherCs).crsId.crsUniqueId)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return crsId.crsCode.Equals(((RCoordinateSystem)otherCs).crsId.crsCode);
            }
        }

        public override int GetHashCode()
        {
            return crsId.crsCode.GetHashCode();
        }
    }
}
