/*
 * Stores a seven-parameter WGS84 shift. Rotations are scaled by the unit's conversion factor, and
 * dS in parts per million gives scale m and its approximate inverse mInv. The shift is flagged as
 * needed when any raw argument is nonzero.
 */
namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum {
	public class RToWgs84Parameters {
		public double dX;
		public double dY;
		public double dZ;
		public double rX;
		public double rY;
		public double rZ;
		public double dS;

		public double m;
		public double mInv;
		public RUnit unitsForRotationParams;

		private bool needsBursaWolf_Renamed_Field;

		private RToWgs84Parameters() : this(0, 0, 0, 0, 0, 0, 0, null) { }

		public RToWgs84Parameters(double dX, double dY, double dZ, double rX, double rY, double rZ, double dS, RUnit unit) {
			unitsForRotationParams = unit;
			this.dX = dX;
			this.dY = dY;
			this.dZ = dZ;
			this.rX = unit.conversionFactor*rX;
			this.rY = unit.conversionFactor*rY;
			this.rZ = unit.conversionFactor*rZ;
			this.dS = dS;

			// Example: a dS of 2 gives m of 1.000002 and mInv of 0.999998.
			m = 1 + dS/1000000;
			mInv = 1 - dS/1000000;

			if (dX != 0 || dY != 0 || dZ != 0 || rX != 0 || rY != 0 || rZ != 0 || dS != 0) {
				needsBursaWolf_Renamed_Field = true;
			}
		}

		public virtual bool needsBursaWolf() {
			return needsBursaWolf_Renamed_Field;
		}
	}
}
