/*
 * Projects degree longitude/latitude onto a plane touching a sphere at the projection center,
 * viewed orthographically, using only the ellipsoid's semi-major axis as the radius. init caches
 * the sine and cosine of the latitude of origin and the radius in linear units, so it must run
 * again whenever latitudeOfOrigin changes, as setProjectionCenterLonLat does. Points on the far
 * hemisphere make both directions throw RProjectionTransformException unless showWholeSphere(true)
 * has been called.
 */
using System;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Projection
{

    using REllipsoid = REllipsoid;

    /// <summary>
    /// Class to project coordinates using the orthographic projection.
    /// </summary>
    public class ROrthographicObliqueProjection : RProjection
    {
        public override int ProjectionId
        {
            get
            {
                return PROJECTIONID_ORTHOGRAPHIC_OBLIQUE;
            }
        }

        /// <summary>
        /// False by default, so far-side points are rejected; when true, far-side points are
        /// projected onto the front disc and inverse points just outside the disc are clamped to
        /// its rim.
        /// </summary>
        private bool showWholeSphere_Renamed_Field;
        private double sinphi0;
        private double cosphi0;
        private double globalScale;
        /// <summary>
        /// Tolerance on the unit sphere, used both for the hemisphere test and for how far past the
        /// disc edge an inverse point may lie.
        /// </summary>
        private const double EPS = 1e-6;

        /// <summary>
        /// Constructor for an orthographic oblique projection.
        /// </summary>
        /// <param name="ellispoid">
        ///            the reference ellipsoid to use
        /// </param>
        /// <param name="latitudeOfOrigin">
        ///            the latitude of origin in degrees
        /// </param>
        /// <param name="centralMeridian">
        ///            the central meridian in degrees
        /// </param>
        /// <param name="linearUnits">
        ///            the linear units for the projection
        /// </param>
        public ROrthographicObliqueProjection(REllipsoid ellipsoid, double latitudeOfOrigin, double centralMeridian, RUnit linearUnits) : base(ellipsoid, latitudeOfOrigin, centralMeridian, 1.0, 0.0, 0.0, linearUnits)
        {
            init();
        }

        /// <summary>
        /// Set true to show whole sphere/false to show partial
        /// </summary>
        /// <param name="showWholeSphere"> true to show whole sphere/false to show partial </param>
        public virtual void showWholeSphere(bool showWholeSphere)
        {
            this.showWholeSphere_Renamed_Field = showWholeSphere;
        }

        /// <summary>
        /// initialization commands after change
        /// </summary>
        private void init()
        {
            sinphi0 = Math.Sin(latitudeOfOrigin);
            cosphi0 = Math.Cos(latitudeOfOrigin);
            // Radius in output linear units; a conversion factor of 1 leaves the semi-major axis
            // unchanged.
            globalScale = ellipsoid.semiMajorAxis / linearUnits.conversionFactor;
        }

        public override RCoordinate setProjectionCenterLonLat(RCoordinate geogPC)
        {
            // Both latitude and longitude of the center move, and the returned forward transform
            // of the center itself comes out at (0,0).
            latitudeOfOrigin = geogPC.y * RProjection.degrees.conversionFactor;
            centralMeridian = geogPC.x * RProjection.degrees.conversionFactor;
            init();
            RCoordinate fwd = new RCoordinate();
            transform(geogPC, fwd);
            return fwd;
        }

        public override void transform(RCoordinate geographic, RCoordinate projected)
        {
            // The check is on the degree input, before conversion to radians.
            ensureLatLonInRange(geographic);
            // Longitude offset from the center, wrapped into [-π, π]; an offset of 3π/2 becomes
            // -π/2.
            projected.x = normalizeLon(geographic.x * RProjection.degrees.conversionFactor - centralMeridian);
            projected.y = geographic.y * RProjection.degrees.conversionFactor;
            double cosphi = Math.Cos(projected.y);
            double d = Math.Cos(projected.x);
            double sinphi = Math.Sin(projected.y);
            if (!showWholeSphere_Renamed_Field)
            {
                // This expression is the cosine of the angular distance from the center, so a
                // value below -EPS means more than 90° away. With center (0,0), the point (90°, 0)
                // gives 0, is accepted and lands at x = globalScale.
                if (sinphi0 * sinphi + cosphi0 * cosphi * d < -EPS)
                {
                    throw new RProjectionTransformException();
                }
            }
            projected.y = (cosphi0 * sinphi - sinphi0 * cosphi * d) * globalScale;
            projected.x = cosphi * Math.Sin(projected.x) * globalScale;
            projected.z = geographic.z;
        }

        public override void transformInverse(RCoordinate projected, RCoordinate geographic)
        {
            // On the unit sphere, rho is the distance from the center, which equals the sine of
            // the angular distance z.
            geographic.x = projected.x / globalScale;
            geographic.y = projected.y / globalScale;

            double rho = Math.Sqrt(geographic.x * geographic.x + geographic.y * geographic.y);
            double sinz = rho;
            if (sinz > 1.0)
            {
                if (!showWholeSphere_Renamed_Field)
                {
                    if (sinz - 1.0 > EPS)
                    {
                        throw new RProjectionTransformException();
                    }
                }
                // Only reached when the point is within EPS of the rim or whole-sphere mode is on.
                sinz = 1.0;
            }
            double cosz = Math.Sqrt(1.0 - sinz * sinz);
            // The center itself maps back to the latitude of origin, and the central meridian is
            // added below.
            if (rho == 0.0)
            {
                geographic.y = latitudeOfOrigin;
                geographic.x = 0.0;
            }
            else
            {
                // tempval is the sine of the latitude; rounding can push its magnitude to 1 or
                // more, which is clamped to a pole instead of calling Asin.
                double tempval = cosz * sinphi0 + geographic.y * sinz * cosphi0 / rho;
                geographic.y = (cosz - sinphi0 * tempval) * rho;
                geographic.x *= sinz * cosphi0;
                if (Math.Abs(tempval) >= 1)
                {
                    tempval = tempval < 0 ? -Math.PI / 2 : Math.PI / 2;
                }
                else
                {
                    tempval = Math.Asin(tempval);
                }
                // Zero denominator gives ±π/2 or 0 directly instead of relying on Atan2.
                if (geographic.y == 0)
                {
                    if (geographic.x == 0)
                    {
                        geographic.x = 0;
                    }
                    else
                    {
                        geographic.x = geographic.x < 0 ? -Math.PI / 2 : Math.PI / 2;
                    }
                }
                else
                {
                    geographic.x = Math.Atan2(geographic.x, geographic.y);
                }
                geographic.y = tempval;
            }
            // The result goes back to degrees and is range checked; a NaN component also throws
            // there, since every comparison with NaN fails.
            geographic.x = normalizeLon(geographic.x + centralMeridian) / RProjection.degrees.conversionFactor;
            geographic.y = geographic.y / RProjection.degrees.conversionFactor;
            geographic.z = projected.z;

            ensureLatLonInRange(geographic);
        }
    }

}
