/*
 * Signals that converting coordinates between systems failed. The wrapper's Transform raises it in
 * place of the core transform exception and does not keep the original as an inner exception.
 */
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems
{
    public class RCoordinateSystemTransformationException : RCoordinateSystemException
    {
        public RCoordinateSystemTransformationException()
        {
        }
        public RCoordinateSystemTransformationException(string message) : base(message)
        {
        }
        public RCoordinateSystemTransformationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
