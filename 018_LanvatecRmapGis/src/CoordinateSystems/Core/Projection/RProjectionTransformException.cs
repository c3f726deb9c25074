using System;

/// <summary>
/// Exception thrown when a projection transformation fails.
/// </summary>
namespace Lanvatec.Rmap.Gis.CoordinateSystems.Core.Projection
{


    /// <summary>
    /// Marker exception with no message; callers catch it to fall back or return false.
    /// </summary>
    public class RProjectionTransformException : Exception
    {
        public RProjectionTransformException()
        {
        }
    }
}
