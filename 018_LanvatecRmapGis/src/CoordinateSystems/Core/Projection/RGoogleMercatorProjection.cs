using System;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Projection
{

	using REllipsoid = REllipsoid;

	/// <summary>
	/// Google Mercator is defined using a unit sphere meaning that Earth's
	/// semi-major axis is defined as 1. <para/>
	/// <para/>
	/// IMPORTANT: Google Mercator projection is forced to handle longitude from -PI
	/// to PI.
	/// </summary>
	public class RGoogleMercatorProjection : RProjection
	{
		public override int ProjectionId
		{
			get
			{
				return PROJECTIONID_GOOGLE_MERCATOR;
			}
		}

		/// <summary>
		/// Constructor for a Google Mercator projection that uses a spherical earth.
		/// </summary>
		public RGoogleMercatorProjection() : base(new REllipsoid(1.0, 0.0), 0.0, 0.0, 1.0, 0.0, 0.0, RUnit.createLinearUnit(RUnit.METER))
		{
		}

		public override void transform(RCoordinate geographic, RCoordinate projected)
		{
			// Longitude passes through unchanged, so x is in degrees, not meters.
			projected.x = geographic.x;
			double sinphi = Math.Sin(geographic.y * RProjection.degrees.conversionFactor);
			// Mercator y on a unit sphere, given back in degrees; latitude ±90 makes the log
			// infinite.
			projected.y = 0.5 * Math.Log((1 + sinphi) / (1 - sinphi)) / RProjection.degrees.conversionFactor;
			projected.z = geographic.z;
		}

		public override void transformInverse(RCoordinate projected, RCoordinate geographic)
		{
			geographic.x = projected.x;
			// The inverse of the log formula above: sin(lat) = (e^2y - 1)/(e^2y + 1).
			double rate = Math.Exp(2.0 * projected.y * RProjection.degrees.conversionFactor);
			geographic.y = Math.Asin((rate - 1) / (rate + 1)) / RProjection.degrees.conversionFactor;
			geographic.z = projected.z;
		}
	}
}
