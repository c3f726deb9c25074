/*
 * Converts between degree longitude/latitude and transverse Mercator coordinates on an ellipsoid
 * using truncated power series. init precomputes everything that depends only on the ellipsoid,
 * scale factor, units and latitude of origin: the meridian-arc coefficients en0–en4, the second
 * eccentricity squared and the arc length ml0 at the latitude of origin. transform measures
 * northing from ml0 with mlfn, and transformInverse recovers the footpoint latitude with the
 * iterative inv_mlfn before applying the inverse series. Both directions scale by globalScale and
 * add or remove the false easting and northing.
 */
using System;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Projection
{

    using REllipsoid = REllipsoid;

    public class RTransverseMercatorProjection : RProjection
    {
        public override int ProjectionId
        {
            get
            {
                return PROJECTIONID_TRANSVERSE_MERCATOR;
            }
        }

        /// <summary>
        /// Scale factor times semi-major axis, in output linear units.
        /// </summary>
        private double globalScale;
        /// <summary>
        /// Second eccentricity squared, e²/(1−e²).
        /// </summary>
        private double esp;
        /// <summary>
        /// Meridian-arc coefficients; on a sphere (e² = 0) en0 is 1 and the others are 0, so mlfn
        /// reduces to the latitude itself.
        /// </summary>
        private double en0, en1, en2, en3, en4;
        /// <summary>
        /// Meridian arc length at the latitude of origin, subtracted so northing is measured from
        /// that latitude.
        /// </summary>
        private double ml0;

        private const double C00 = 1.0;
        private const double C02 = .25;
        private const double C04 = .046875;
        private const double C06 = .01953125;
        private const double C08 = .01068115234375;
        private const double C22 = .75;
        private const double C44 = .46875;
        private const double C46 = .01302083333333333333;
        private const double C48 = .00712076822916666666;
        private const double C66 = .36458333333333333333;
        private const double C68 = .00569661458333333333;
        private const double C88 = .3076171875;

        /// <summary>
        /// For k ≥ 2 each FCk is 1/(k(k−1)), so the nested products yield factorials: FC2·FC4 =
        /// 1/24 and FC2·FC4·FC6 = 1/720.
        /// </summary>
        private const double FC1 = 1.0;
        private const double FC2 = .5;
        private const double FC3 = .16666666666666666666666666666666;
        private const double FC4 = .08333333333333333333;
        private const double FC5 = .05;
        private const double FC6 = .03333333333333333333;
        private const double FC7 = .02380952380952380952;
        private const double FC8 = .01785714285714285714;
        private const double TOL = 1.0e-11;

        /// <summary>
        /// When |cos φ| is at most EPS the point is treated as at a pole and tan φ is set to 0 so
        /// the series do not blow up.
        /// </summary>
        private const double EPS = 1.0e-6;
        /// <summary>
        /// inv_mlfn throws after this many Newton steps without reaching TOL.
        /// </summary>
        private const int MAX_ITER = 15;

        /// <summary>
        /// Constructor for a transverse mercator projection.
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
        /// <param name="scaleFactor">
        ///            the scale factor
        /// </param>
        /// <param name="falseEasting">
        ///            the false easting in linear units
        /// </param>
        /// <param name="falseNorthing">
        ///            the false northing in linear units
        /// </param>
        /// <param name="linearUnits">
        ///            the linear units for the projection
        /// </param>
        public RTransverseMercatorProjection(REllipsoid ellipsoid, double latitudeOfOrigin, double centralMeridian, double scaleFactor, double falseEasting, double falseNorthing, RUnit linearUnits) : base(ellipsoid, latitudeOfOrigin, centralMeridian, scaleFactor, falseEasting, falseNorthing, linearUnits)
        {

            init();
        }

        private void init()
        {
            // Longitude limits are relative to the central meridian, since ValidArea adds
            // centralMeridian, giving ±45° around it.
            minMaxLonLat.upperLeft.x = -45 * RProjection.degrees.conversionFactor;
            minMaxLonLat.lowerRight.x = 45 * RProjection.degrees.conversionFactor;

            globalScale = scaleFactor * ellipsoid.semiMajorAxis / linearUnits.conversionFactor;

            esp = ellipsoid.eccentricitySquared / (1.0 - ellipsoid.eccentricitySquared);
            en0 = C00 - ellipsoid.eccentricitySquared * (C02 + ellipsoid.eccentricitySquared * (C04 + ellipsoid.eccentricitySquared * (C06 + ellipsoid.eccentricitySquared * C08)));
            en1 = ellipsoid.eccentricitySquared * (C22 - ellipsoid.eccentricitySquared * (C04 + ellipsoid.eccentricitySquared * (C06 + ellipsoid.eccentricitySquared * C08)));
            en2 = (ellipsoid.eccentricitySquared * ellipsoid.eccentricitySquared) * (C44 - ellipsoid.eccentricitySquared * (C46 + ellipsoid.eccentricitySquared * C48));
            en3 = (ellipsoid.eccentricitySquared * ellipsoid.eccentricitySquared * ellipsoid.eccentricitySquared) * (C66 - ellipsoid.eccentricitySquared * C68);
            en4 = (ellipsoid.eccentricitySquared * ellipsoid.eccentricitySquared * ellipsoid.eccentricitySquared * ellipsoid.eccentricitySquared) * C88;
            ml0 = mlfn(latitudeOfOrigin, Math.Sin(latitudeOfOrigin), Math.Cos(latitudeOfOrigin));
        }

        public override RCoordinate setProjectionCenterLonLat(RCoordinate geogPC)
        {
            // Only the central meridian moves; the latitude of origin and ml0 stay as they were,
            // and init also resets the longitude limits.
            centralMeridian = geogPC.x * RProjection.degrees.conversionFactor;
            init();
            RCoordinate fwd = new RCoordinate();
            transform(geogPC, fwd);
            return fwd;
        }

        public override void transform(RCoordinate geographic, RCoordinate projected)
        {
            projected.x = normalizeLon((geographic.x * RProjection.degrees.conversionFactor) - centralMeridian);
            projected.y = geographic.y * RProjection.degrees.conversionFactor;

            double sinphi = Math.Sin(projected.y);
            double cosphi = Math.Cos(projected.y);
            double tanphi = Math.Abs(cosphi) > EPS ? sinphi / cosphi : 0.0;
            tanphi *= tanphi;
            // als is taken from cos φ·Δλ before al is divided by the radius-of-curvature term, so
            // the two use different values.
            double al = cosphi * projected.x;
            double als = al * al;
            al /= Math.Sqrt(1.0 - ellipsoid.eccentricitySquared * sinphi * sinphi);
            double n = esp * cosphi * cosphi;
            // Northing series; for a point on the central meridian al is 0 and this reduces to
            // mlfn(φ) − ml0, which is φ − φ0 on a sphere.
            projected.y = mlfn(projected.y, sinphi, cosphi) - ml0 + sinphi * al * projected.x * FC2 * (FC1 + FC4 * als * (5.0 - tanphi + n * (9.0 + 4.0 * n) + FC6 * als * (61.0 + tanphi * (tanphi - 58.0) + n * (270.0 - 330.0 * tanphi) + FC8 * als * (1385.0 + tanphi * (tanphi * (543.0 - tanphi) - 3111.0)))));
            projected.x = al * (FC1 + FC3 * als * (1.0 - tanphi + n + FC5 * als * (5.0 + tanphi * (tanphi - 18.0) + n * (14.0 - 58.0 * tanphi) + FC7 * als * (61.0 + tanphi * (tanphi * (179.0 - tanphi) - 479.0)))));

            // Series results are on a unit semi-major axis, so scaling happens only here, followed
            // by the false offsets.
            projected.x = projected.x * globalScale + falseEasting;
            projected.y = projected.y * globalScale + falseNorthing;
            projected.z = geographic.z;
        }

        public override void transformInverse(RCoordinate projected, RCoordinate geographic)
        {
            geographic.x = (projected.x - falseEasting) / globalScale;
            geographic.y = (projected.y - falseNorthing) / globalScale;
            // Footpoint latitude: the latitude whose meridian arc equals ml0 plus the unscaled
            // northing.
            double con = inv_mlfn(ml0 + geographic.y);

            // At or beyond a pole the latitude is set to ±90° by the sign of the northing and the
            // longitude to the central meridian.
            if (Math.Abs(con) >= Math.PI / 2)
            {
                geographic.y = geographic.y < 0 ? -(Math.PI / 2) : (Math.PI / 2);
                geographic.x = 0.0;
            }
            else
            {
                double sinphi = Math.Sin(con);
                double cosphi = Math.Cos(con);
                double tanphi = Math.Abs(cosphi) > EPS ? sinphi / cosphi : 0;
                double n = esp * cosphi * cosphi;
                double m = 1.0 - ellipsoid.eccentricitySquared * sinphi * sinphi;
                // s is the unscaled easting times sqrt(1 − e² sin² φ); the factor m is reused,
                // multiplied by tan φ, in the latitude correction.
                double s = geographic.x * Math.Sqrt(m);
                m *= tanphi;
                tanphi *= tanphi;
                double forceSquare = s * s;
                geographic.y = con - m * forceSquare / (1.0 - ellipsoid.eccentricitySquared) * FC2 * (1.0 - forceSquare * FC4 * (5.0 + tanphi * (3.0 - 9.0 * n) + n * (1.0 - 4 * n) - forceSquare * FC6 * (61.0 + tanphi * (90.0 - 252.0 * n + 45.0 * tanphi) + 46.0 * n - forceSquare * FC8 * (1385.0 + tanphi * (3633.0 + tanphi * (4095.0 + 1574.0 * tanphi))))));
                geographic.x = s * (1.0 - forceSquare * FC3 * (1.0 + 2.0 * tanphi + n - forceSquare * FC5 * (5.0 + tanphi * (28.0 + 24.0 * tanphi + 8.0 * n) + 6.0 * n - forceSquare * FC7 * (61.0 + tanphi * (662.0 + tanphi * (1320.0 + 720.0 * tanphi)))))) / cosphi;
            }
            // Adds the central meridian back, wraps into [-π, π] and converts both values to
            // degrees.
            geographic.x = normalizeLon(geographic.x + centralMeridian) / RProjection.degrees.conversionFactor;
            geographic.y = geographic.y / RProjection.degrees.conversionFactor;
            geographic.z = projected.z;
        }

        /// <summary>
        /// Meridian arc length from the equator to phi for a unit semi-major axis, taking the
        /// precomputed sine and cosine to avoid recomputing them.
        /// </summary>
        private double mlfn(double phi, double sphi, double cphi)
        {
            cphi *= sphi;
            sphi *= sphi;
            return (en0 * phi - cphi * (en1 + sphi * (en2 + sphi * (en3 + sphi * en4))));
        }

        /// <summary>
        /// Newton iteration starting from arg itself; each step divides the arc error by the arc's
        /// derivative (1−e²)/(1−e² sin² s)^1.5. On a sphere the first step is already 0, so arg is
        /// returned unchanged.
        /// </summary>
        private double inv_mlfn(double arg)
        {
            double sinphi, cosphi, temp;
            double onedivtwominuseccsq = 1.0 / (1.0 - ellipsoid.eccentricitySquared);
            double s = arg;
            int i = MAX_ITER;
            do
            {
                // i is decremented before the test, so at most MAX_ITER steps run and the
                // exception is thrown at the start of the next pass.
                if ((i = i - 1) < 0)
                {
                    throw new RProjectionTransformException();
                }
                sinphi = Math.Sin(s);
                temp = 1.0 - ellipsoid.eccentricitySquared * sinphi * sinphi;
                temp = (mlfn(s, sinphi, Math.Cos(s)) - arg) * (temp * Math.Sqrt(temp)) * onedivtwominuseccsq;
                s -= temp;
            }
            while (!(Math.Abs(temp) < TOL));
            return s;
        }
    }
}
