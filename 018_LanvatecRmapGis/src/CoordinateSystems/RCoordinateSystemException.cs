/*
 * Base exception for coordinate-system failures raised by the public wrapper and the factory.
 */
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems
{
    public class RCoordinateSystemException : Exception
    {
        public RCoordinateSystemException()
        {
        }
        public RCoordinateSystemException(string message) : base(message)
        {
        }
        public RCoordinateSystemException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
