/*
 * Exception type for datum transformations, carrying no message or inner exception.
 */
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Datum {
	public class RDatumTransformException : Exception {
		public RDatumTransformException() : base() { }
	}
}
