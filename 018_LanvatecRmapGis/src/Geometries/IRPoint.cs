/*
 * A geometry holding a single settable coordinate.
 */
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Geometries
{
    public interface IRPoint : IRGeometry, IREnveloped
    {
        IRCoordinate Coordinate { get; set; }
    }
}
