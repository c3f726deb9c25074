using System;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Projection
{

	using REllipsoid = REllipsoid;

	/// <summary>
	/// Mercator projection on an ellipsoid with one standard parallel or scale factor.
	/// </summary>
	public class RMercator1SpProjection : RProjection
	{
		public override int ProjectionId
		{
			get
			{
				return PROJECTIONID_MERCATOR1SP;
			}
		}

		private double ak0;

		/// <summary>
		/// Constructor for a mercator projection.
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
		public RMercator1SpProjection(REllipsoid ellipsoid, double latitudeOfOrigin, double centralMeridian, double scaleFactor, double falseEasting, double falseNorthing, RUnit linearUnits) : base(ellipsoid, latitudeOfOrigin, centralMeridian, scaleFactor, falseEasting, falseNorthing, linearUnits)
		{

			init();
		}

		/// <summary>
		/// method to init
		/// </summary>
		private void init()
		{
			// Limits latitude to ±85 degrees, in radians, because the Mercator y grows without
			// bound at the poles.
			minMaxLonLat.upperLeft.y = 85.0 * RProjection.degrees.conversionFactor;
			minMaxLonLat.lowerRight.y = -85.0 * RProjection.degrees.conversionFactor;
			// With scale factor 1, ak0 is the semi-major axis in linear units; any other value
			// applies scaleFactor together with the latitude of origin.
			if (scaleFactor == 1)
			{
				ak0 = ellipsoid.semiMajorAxis * scaleFactor / linearUnits.conversionFactor;
			}
			else
			{
				// latitudeOfOrigin is already in radians, so it is used as is.
				double ts = Math.Abs(latitudeOfOrigin);
				ak0 = (ellipsoid.semiMajorAxis * scaleFactor / linearUnits.conversionFactor) * msfn(Math.Sin(ts), Math.Cos(ts));
			}
		}

		public override void transform(RCoordinate geographic, RCoordinate projected)
		{
			projected.x = falseEasting + (geographic.x * RProjection.degrees.conversionFactor - centralMeridian) * ak0;

			double phi = geographic.y * RProjection.degrees.conversionFactor;
			// tsfn is zero at the north pole, so the log is infinite there; the ±85 degree limits
			// keep inputs away from it.
			projected.y = falseNorthing - ak0 * Math.Log(tsfn(phi, Math.Sin(phi)));

			projected.z = geographic.z;
		}
		public override void transformInverse(RCoordinate projected, RCoordinate geographic)
		{
			geographic.x = (((projected.x - falseEasting) / ak0 + centralMeridian) / RProjection.degrees.conversionFactor);
			// Holds the isometric ts value between the two steps, not a latitude.
			geographic.y = Math.Exp((falseNorthing - projected.y) / ak0);
			geographic.y = cphi2(geographic.y) / RProjection.degrees.conversionFactor;
			geographic.z = projected.z;
		}

		private double cphi2(double ts)
		{
			double eccnth = .5 * ellipsoid.eccentricity;
			// Spherical first guess, refined over a fixed 16 steps with no convergence test or
			// exception.
			double phi = Math.PI * 0.5 - 2.0 * Math.Atan(ts);

			for (int i = 0; i < 16; i++)
			{
				double con = ellipsoid.eccentricity * Math.Sin(phi);
				double dphi = Math.PI * 0.5 - (2.0 * Math.Atan(ts * Math.Pow((1.0 - con) / (1.0 + con), eccnth))) - phi;
				phi += dphi;
			}
			return phi;
		}

		private double msfn(double s, double c)
		{
			// Scale factor along the parallel: cos(phi) / sqrt(1 - e² sin²phi).
			return c / (Math.Sqrt(1.0 - s * s * ellipsoid.eccentricitySquared));
		}

		private double tsfn(double phi, double sinphi)
		{
			sinphi *= ellipsoid.eccentricity;
			// Conformal latitude term; the sine is multiplied by the eccentricity on the line
			// above before use.
			return (Math.Tan(.5 * (Math.PI * 0.5 - phi)) / Math.Pow((1.0 - sinphi) / (1.0 + sinphi), .5 * ellipsoid.eccentricity));
		}

	}

}
