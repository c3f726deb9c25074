/*
 * A polygon geometry with one outer ring and an array of inner rings.
 */
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Geometries
{
    public interface IRPolygon : IRGeometry, IREnveloped
    {
        IRCoordinateSequence OuterRing { get; }
        IRCoordinateSequence[] InnerRings { get; }
    }
}
