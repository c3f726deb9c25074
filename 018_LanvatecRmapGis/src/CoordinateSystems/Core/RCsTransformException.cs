/*
 * Thrown by the coordinate systems when a datum or projection step fails.
 */
using System;

namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core
{
    public class RCsTransformException : Exception
    {
        public RCsTransformException() : base()
        {
        }
    }
}
