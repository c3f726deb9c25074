/*
 * Holds an ellipsoid's size and shape constants, all derived once in the constructor from the
 * semi-major axis and inverse flattening. A non-positive inverse flattening yields a sphere whose
 * inverse flattening is stored as positive infinity.
 */
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum {
	public class REllipsoid {
		public double semiMajorAxis;
		public double semiMinorAxis;
		public double flattening;
		public double inverseFlattening;
		public double eccentricity;
		public double eccentricitySquared;
		public double secondEccentricitySquared;

		private REllipsoid() : this(0, 0) { }

		/// <summary>
		/// Example with 6378137 and 298.257223563: flattening is about 0.0033528, the semi-minor
		/// axis about 6356752.314 and eccentricity squared about 0.0066944.
		/// </summary>
		public REllipsoid(double semiMajorAxis, double inverseFlattening) {
			this.semiMajorAxis = semiMajorAxis;
			if (inverseFlattening > 0) {
				flattening = 1/inverseFlattening;
				semiMinorAxis = semiMajorAxis*(1.0 - flattening);
				eccentricitySquared = 2*flattening - flattening*flattening;
				eccentricity = Math.Sqrt(eccentricitySquared);
				secondEccentricitySquared = (this.semiMajorAxis*this.semiMajorAxis - semiMinorAxis*semiMinorAxis)/(semiMinorAxis*semiMinorAxis);
				this.inverseFlattening = inverseFlattening;
			} else {
				flattening = 0;
				semiMinorAxis = semiMajorAxis;
				eccentricitySquared = 0;
				eccentricity = 0;
				secondEccentricitySquared = 0;
				this.inverseFlattening = Double.PositiveInfinity;
				}
		}

		/// <summary>
		/// The axis is divided by the unit's conversion factor before the main constructor derives
		/// the other constants.
		/// </summary>
		public REllipsoid(double semiMajorAxis, double inverseFlattening, RUnit unit) : this(semiMajorAxis/unit.conversionFactor, inverseFlattening) {
		}
	}
}
