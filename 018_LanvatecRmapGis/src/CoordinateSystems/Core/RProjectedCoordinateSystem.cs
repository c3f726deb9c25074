/*
 * Projected coordinate system that reaches WGS84 in two steps. First, the projection's inverse
 * gives geographic coordinates on this system's datum; then RGeodeticDatumTransform shifts them to
 * WGS84. The reverse path runs the same steps in the opposite order. Each step turns its own
 * failure type into RCsTransformException. ValidArea is derived lazily from the WGS84 area given
 * to the constructor and cached.
 */
using System;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Projection;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    public class RProjectedCoordinateSystem : RCoordinateSystem
    {
        public override int CrsType
        {
            get
            {
                return 1;
            }
        }
        public override REnvelope ValidArea
        {
            get
            {
                // The result is cached after the first success. The WGS84 corners are projected
                // first; if that throws, the projection's own valid area is used. When neither
                // gives an area, nothing is cached, and every call retries and throws.
                if (validArea == null)
                {
                    if (validAreaWgs84 != null)
                    {
                        // A fresh envelope keeps the projected corners from overwriting
                        // validAreaWgs84.
                        validArea = new REnvelope();
                        try
                        {
                            transformFromWgs84(validAreaWgs84.upperLeft,
                                    validArea.upperLeft);
                            transformFromWgs84(validAreaWgs84.lowerRight,
                                    validArea.lowerRight);
                        }
                        catch (RCsTransformException)
                        {
                            // Reset so that a half-filled envelope is never cached.
                            validArea = null;
                        }
                    }
                    if (validArea == null)
                    {
                        try
                        {
                            validArea = projection.ValidArea;
                        }
                        catch (RProjectionTransformException)
                        {
                            validArea = null;
                        }
                    }
                }
                if (validArea == null)
                {
                    throw new RCsTransformException();
                }
                else
                {
                    return validArea;
                }
            }
        }

        public RProjection projection;
        public RGeodeticDatum datum;
        public Boolean computeGeoidHeight = false;

        public RProjectedCoordinateSystem(RCrsId crsId, REnvelope validAreaWgs84,
                RUnit units, RUnit verticalUnits, RAxisInfo axisInfo,
                RGeodeticDatum datum, RProjection projection)
            : base(crsId, validAreaWgs84, units, verticalUnits, axisInfo)
        {
            this.datum = datum;
            this.projection = projection;
        }

        protected internal override void transformToWgs84(RCoordinate projected,
                RCoordinate geographicWgs84)
        {
            // The intermediate starts as a copy of the input, so z is carried into the datum step.
            RCoordinate geographic = new RCoordinate(projected.x, projected.y,
                    projected.z);
            try
            {
                projection.transformInverse(projected, geographic);
            }
            catch (RProjectionTransformException)
            {
                throw new RCsTransformException();
            }

            try
            {
                RGeodeticDatumTransform.geographicToGeographicWgs84(
                        datum, geographic, geographicWgs84, computeGeoidHeight);
            }
            catch (RDatumTransformException)
            {
                throw new RCsTransformException();
            }
        }

        protected internal override void transformFromWgs84(RCoordinate geographicWgs84,
                RCoordinate projected)
        {
            // Same reason as in transformToWgs84: the copy brings z along before the datum step
            // writes into it.
            RCoordinate geographic = new RCoordinate(geographicWgs84.x,
                    geographicWgs84.y, geographicWgs84.z);
            try
            {
                RGeodeticDatumTransform.geographicWgs84ToGeographic(datum,
                        geographicWgs84, geographic, computeGeoidHeight);
            }
            catch (RDatumTransformException)
            {
                throw new RCsTransformException();
            }

            try
            {
                projection.transform(geographic, projected);
            }
            catch (RProjectionTransformException)
            {
                throw new RCsTransformException();
            }
        }
    }
}
