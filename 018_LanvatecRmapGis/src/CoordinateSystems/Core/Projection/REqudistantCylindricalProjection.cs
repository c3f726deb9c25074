using System;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Projection
{

	using REllipsoid = REllipsoid;

	/// <summary>
	/// Class to project coordinates using the equidistant cylindrical projection.
	/// </summary>
	public class REqudistantCylindricalProjection : RProjection
	{
		public override int ProjectionId
		{
			get
			{
				return PROJECTIONID_EQUIDISTANT_CYLINDRICAL;
			}
		}

		private double clo;
		private double r;

		/// <summary>
		/// Constructor for an equidistant cylindrical projection.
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
		public REqudistantCylindricalProjection(REllipsoid ellipsoid, double latitudeOfOrigin, double centralMeridian, RUnit linearUnits) : base(ellipsoid, latitudeOfOrigin, centralMeridian, 1.0, 0.0, 0.0, linearUnits)
		{
			init();
		}

		/// <summary>
		/// initialize the instance
		/// </summary>
		private void init()
		{
			// latitudeOfOrigin is already in radians here, converted in the base constructor.
			clo = Math.Cos(latitudeOfOrigin);
			// The radius takes its ellipsoid term from the sine of the latitude of origin.
			double testval = Math.Sin(latitudeOfOrigin);
			double testdet = 1 - ellipsoid.eccentricitySquared * testval * testval;
			double testrad = (ellipsoid.semiMajorAxis * ellipsoid.semiMajorAxis) / (linearUnits.conversionFactor * linearUnits.conversionFactor);
			// r is in projection linear units; the semi-major axis is divided by the unit
			// conversion factor.
			r = Math.Sqrt(testrad * (1.0 - ellipsoid.eccentricitySquared) / (testdet * testdet));
		}

		public override RCoordinate setProjectionCenterLonLat(RCoordinate geogPC)
		{
			// Only the latitude of origin moves; the central meridian stays as it was.
			latitudeOfOrigin = geogPC.y * RProjection.degrees.conversionFactor;
			init();
			RCoordinate fwd = new RCoordinate();
			transform(geogPC, fwd);
			return fwd;
		}

		public override void transform(RCoordinate geographic, RCoordinate projected)
		{
			// Input is in degrees; x is radians from the central meridian times r times cos(origin
			// latitude).
			projected.x = r * (geographic.x * RProjection.degrees.conversionFactor - centralMeridian) * clo;
			projected.y = r * geographic.y * RProjection.degrees.conversionFactor;
			projected.z = geographic.z;
		}
		public override void transformInverse(RCoordinate projected, RCoordinate geographic)
		{
			// Inverse of the forward x formula; cos(origin latitude) of zero gives infinite or NaN
			// results.
			geographic.x = (centralMeridian + projected.x / (r * clo)) / RProjection.degrees.conversionFactor;
			geographic.y = projected.y / r / RProjection.degrees.conversionFactor;
			geographic.z = projected.z;
		}
	}

}
