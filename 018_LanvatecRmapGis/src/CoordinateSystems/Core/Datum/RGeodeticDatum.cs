/*
 * Bundles an ellipsoid, prime meridian and WGS84 shift parameters. A null parameter set is
 * replaced by all-zero parameters, which report no Bursa-Wolf shift and have unit scale.
 */
namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum {
	public class RGeodeticDatum {
		public REllipsoid ellipsoid;
		public double primeMeridian;
		public RToWgs84Parameters toWgs84Parameters;

		private RGeodeticDatum() : this(null, 0, null) { }

		public RGeodeticDatum(REllipsoid ellipsoid, double primeMeridian, RToWgs84Parameters toWgs84Parameters) {
			this.ellipsoid = ellipsoid;
			this.primeMeridian = primeMeridian;

			if (toWgs84Parameters == null) {
				this.toWgs84Parameters = new RToWgs84Parameters(0, 0, 0, 0, 0, 0, 0, RUnit.createAngularUnit(RUnit.RADIAN));
			} else {
				this.toWgs84Parameters = toWgs84Parameters;
			}
		}
	}
}
