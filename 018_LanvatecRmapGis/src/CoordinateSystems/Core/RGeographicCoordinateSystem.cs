/*
 * Longitude/latitude coordinate system whose conversion to and from WGS84 is only a datum shift
 * through RGeodeticDatumTransform. Horizontal units are fixed to degrees in the constructor, and
 * datum failures are rethrown as RCsTransformException.
 */
using System;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    public class RGeographicCoordinateSystem : RCoordinateSystem
    {
        public override int CrsType
        {
            get
            {
                return 3;
            }
        }

        public RGeodeticDatum datum;
        /// <summary>
        /// Passed unchanged to every datum transform call; false unless a caller sets it.
        /// </summary>
        public Boolean computeGeoidHeight = false;

        public RGeographicCoordinateSystem(RCrsId crsId, REnvelope validAreaWgs84,
                RUnit verticalUnit, RAxisInfo axisInfo, RGeodeticDatum datum)
            : base(crsId, validAreaWgs84, RUnit.createAngularUnit(RUnit.DEGREE),
                    verticalUnit, axisInfo)
        {
            this.datum = datum;
        }

        protected internal override void transformToWgs84(RCoordinate geographic,
                RCoordinate geographicWgs84)
        {
            try
            {
                RGeodeticDatumTransform.geographicToGeographicWgs84(this.datum,
                        geographic, geographicWgs84, computeGeoidHeight);
            }
            catch (RDatumTransformException)
            {
                // The new exception carries no message and does not keep the datum exception as
                // its inner exception.
                throw new RCsTransformException();
            }
        }

        protected internal override void transformFromWgs84(RCoordinate geographicWgs84, RCoordinate geographic)
        {
            try
            {
                RGeodeticDatumTransform.geographicWgs84ToGeographic(this.datum,
                        geographicWgs84, geographic, computeGeoidHeight);
            }
            catch (RDatumTransformException)
            {
                throw new RCsTransformException();
            }
        }
    }
}
