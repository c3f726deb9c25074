/*
 * Converts coordinates between datums using geographic, geocentric and WGS84 geocentric forms.
 * Geographic coordinates carry longitude in x, latitude in y and height in z, scaled by the degree
 * unit's conversion factor on the way in and out. A datum-to-datum move goes from geographic to
 * geocentric on the source ellipsoid, through WGS84 geocentric by the forward and then the reverse
 * seven-parameter shift, and back to geographic on the target ellipsoid. When heights are not
 * computed, the ellipsoid steps use zero height and the input height is copied back afterwards.
 */
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum {
	public class RGeodeticDatumTransform {
		private static readonly RGeodeticDatum wgs84Datum = new RGeodeticDatum(new REllipsoid(6378137.0, 298.257223563), 0.0, null);
		private static readonly RUnit degrees = RUnit.createAngularUnit(RUnit.DEGREE);

		private const double AD_C = 1.0026;
		private const double COS_67P5 = 0.38268343236508977;

	    private RGeodeticDatumTransform() {}

		/// <summary>
		/// Every later step reads and writes to, so to serves as working storage. From is read
		/// again only for its height.
		/// </summary>
		public static void geographicToGeographic(RGeodeticDatum fromDatum, RGeodeticDatum toDatum, RCoordinate from, RCoordinate to, bool computeGeoidHeight) {
			geographicToGeocentric(fromDatum, from, to, computeGeoidHeight);
			geocentricToGeocentric(fromDatum, toDatum, to, to);
			geocentricToGeographic(toDatum, to, to, computeGeoidHeight);
			if (!computeGeoidHeight) {
				to.z = from.z;
			}
		}

		public static void geographicToGeocentric(RGeodeticDatum datum, RCoordinate geographic, RCoordinate geocentric, bool computeGeoidHeight) {
			geogToGeoc(geographic, geocentric, datum.ellipsoid.semiMajorAxis, datum.ellipsoid.eccentricitySquared, computeGeoidHeight);
		}

		public static void geocentricToGeographic(RGeodeticDatum datum, RCoordinate geocentric, RCoordinate geographic, bool computeGeoidHeight) {
			geocToGeog(geocentric, geographic, datum.ellipsoid.semiMajorAxis, datum.ellipsoid.semiMinorAxis, datum.ellipsoid.eccentricitySquared, datum.ellipsoid.secondEccentricitySquared, computeGeoidHeight);
		}

		public static void geocentricToGeocentric(RGeodeticDatum fromDatum, RGeodeticDatum toDatum, RCoordinate from, RCoordinate to) {
			// The intermediate must be a separate object because the shift writes to.x before it
			// reads from.y and from.z, so it cannot run in place. From and to may themselves be
			// the same object.
			RCoordinate geocentricWgs84 = new RCoordinate();
			geocToGeocWgs84(from, geocentricWgs84, fromDatum.toWgs84Parameters);
			geocWgs84ToGeoc(geocentricWgs84, to, toDatum.toWgs84Parameters);
		}

		public static void geographicToGeographicWgs84(RGeodeticDatum datum, RCoordinate geographic, RCoordinate geographicWgs84, bool computeGeoidHeight) {
			// Without shift parameters the coordinates are copied unchanged, with no conversion
			// between this datum's ellipsoid and the WGS84 one.
			if (datum.toWgs84Parameters.needsBursaWolf()) {
				// GeographicWgs84 first holds the geocentric form on the datum's own ellipsoid,
				// then receives the final WGS84 geographic result.
				geographicToGeocentric(datum, geographic, geographicWgs84, computeGeoidHeight);
				RCoordinate geocentricWgs84 = new RCoordinate();
				geocToGeocWgs84(geographicWgs84, geocentricWgs84, datum.toWgs84Parameters);
				geocentricToGeographic(wgs84Datum, geocentricWgs84, geographicWgs84, computeGeoidHeight);
				if (!computeGeoidHeight) {
					geographicWgs84.z = geographic.z;
				}
			} else {
				geographicWgs84.x = geographic.x;
				geographicWgs84.y = geographic.y;
				geographicWgs84.z = geographic.z;
			}
		}

		public static void geographicWgs84ToGeographic(RGeodeticDatum datum, RCoordinate geographicWgs84, RCoordinate geographic, bool computeGeoidHeight) {
			// Mirrors geographicToGeographicWgs84: WGS84 ellipsoid to geocentric, then the reverse
			// shift, then the datum's ellipsoid back to geographic.
			if (datum.toWgs84Parameters.needsBursaWolf()) {
				geographicToGeocentric(wgs84Datum, geographicWgs84, geographic, computeGeoidHeight);
				RCoordinate geocentricDatum = new RCoordinate();
				geocWgs84ToGeoc(geographic, geocentricDatum, datum.toWgs84Parameters);
				geocentricToGeographic(datum, geocentricDatum, geographic, computeGeoidHeight);
				if (!computeGeoidHeight) {
					geographic.z = geographicWgs84.z;
				}
			} else {
				geographic.x = geographicWgs84.x;
				geographic.y = geographicWgs84.y;
				geographic.z = geographicWgs84.z;
			}
		}

		/// <summary>
		/// Uses ellipsoid-to-Earth-centred formulas with prime vertical radius RN. Example with
		/// WGS84 at longitude 0, latitude 0 and height 0: RN equals a, so x is 6378137 and y and z
		/// are 0. Each input ordinate is read before its output slot is written, so both arguments
		/// may be the same object.
		/// </summary>
		private static void geogToGeoc(RCoordinate geographic, RCoordinate geocentric, double a, double e2, bool computeGeoidHeight)
        {
            geocentric.x = geographic.x * degrees.conversionFactor; //Longitude
            geocentric.y = geographic.y * degrees.conversionFactor; //Latitude
            geocentric.z = computeGeoidHeight ? geographic.z : 0; // Height
            double cosLat = Math.Cos(geocentric.y);
            double sinLat = Math.Sin(geocentric.y);
            double RN = a / Math.Sqrt(1.0 - e2 * (sinLat*sinLat));
            double lon = geocentric.x;
            geocentric.x = (RN + geocentric.z)
                           * cosLat * Math.Cos(lon);
            geocentric.y = (RN + geocentric.z)
                           * cosLat * Math.Sin(lon);
            geocentric.z = (RN * (1.0 - e2)
                            + geocentric.z) * sinLat;
		}

		/// <summary>
		/// Non-iterative conversion: it estimates the latitude from W and z, corrects both by the
		/// eccentricity terms, and takes the latitude from the corrected pair. The input is copied
		/// into geographic first, so both arguments may be the same object.
		/// </summary>
		private static void geocToGeog(RCoordinate geocentric, RCoordinate geographic, double a, double b, double e2, double ep2, bool computeGeoidHeight)
        {
            geographic.x = geocentric.x;
            geographic.y = geocentric.y;
            geographic.z = geocentric.z;
            double W2 = geographic.x * geographic.x + geographic.y * geographic.y;
            double W = Math.Sqrt(W2);
            double Z_by_AD_C = geographic.z * AD_C;
            double C_Squared = Z_by_AD_C * Z_by_AD_C + W2;
            double C = Math.Sqrt(C_Squared);
            double S_AD_C0 = Z_by_AD_C / C;
            double A_by_CW = W / C;
            double Z_by_AD_CS_AD_C0 = S_AD_C0 * S_AD_C0 * S_AD_C0;
            double Z_Prime = geographic.z + b * ep2
                             * Z_by_AD_CS_AD_C0;
            double W_Prime = W - a * e2
                             * (A_by_CW * A_by_CW * A_by_CW);
            double R_Prime = Math.Sqrt(Z_Prime
                                       * Z_Prime + W_Prime * W_Prime);
            double S_AD_C1 = Z_Prime / R_Prime;
            double C_AD_C1 = W_Prime / R_Prime;

            // Longitude comes straight from atan2 of y over x, so a point on the positive x axis
            // gives 0.
            geographic.x = Math.Atan2(geographic.y, geographic.x) / degrees.conversionFactor;
            geographic.y = Math.Atan(S_AD_C1 / C_AD_C1)
                           / degrees.conversionFactor;

            if (computeGeoidHeight)
            {
                double N = a / (Math.Sqrt(1.0 - e2
                                          * (S_AD_C1 * S_AD_C1)));
                // Where the latitude's cosine has a magnitude of at least COS_67P5, height is W
                // over that magnitude minus N. At smaller magnitudes, nearer the poles, it is z
                // over the sine plus N times (e2 - 1).
                if (C_AD_C1 >= COS_67P5)
                {
                    geographic.z = W / C_AD_C1 - N;
                }

                else if (C_AD_C1 <= -COS_67P5)
                {
                    geographic.z = W / -C_AD_C1 - N;
                }
                else
                {
                    geographic.z = (geographic.z
                                    / S_AD_C1) + (N * (e2 - 1.0)
                                                  );
                }
            }
            else
            {
                geographic.z = 0.0;
            }
		}

		/// <summary>
		/// Forward seven-parameter shift with small-angle rotations: scale m times the rotated
		/// point, plus the translation.
		/// </summary>
		private static void geocToGeocWgs84(RCoordinate from, RCoordinate to, RToWgs84Parameters p) {
			to.x = p.m*(from.x - p.rZ*from.y + p.rY*from.z) + p.dX;
			to.y = p.m*(p.rZ*from.x + from.y - p.rX*from.z) + p.dY;
			to.z = p.m*(-p.rY*from.x + p.rX*from.y + from.z) + p.dZ;
		}

		/// <summary>
		/// Reverse shift using mInv and transposed rotations, subtracting the translation after
		/// scaling.
		/// </summary>
		private static void geocWgs84ToGeoc(RCoordinate from, RCoordinate to, RToWgs84Parameters p) {
			to.x = p.mInv*(from.x + p.rZ*from.y - p.rY*from.z) - p.dX;
			to.y = p.mInv*(-p.rZ*from.x + from.y + p.rX*from.z) - p.dY;
			to.z = p.mInv*(p.rY*from.x - p.rX*from.y + from.z) - p.dZ;
		}
	}
}
