/*
 * Wraps the geometry that a fit-to-position camera move should frame.
 */
using Lanvatec.Owin.Common.GeoJSON.Geometry;

namespace Lanvatec.AppXam.Map.DTO
{
    public class RMapFitToPosition
    {
        public IGeometry Geometry { get; set; }
    }
}
