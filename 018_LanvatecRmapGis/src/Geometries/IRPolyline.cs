/*
 * A line geometry defined by one coordinate sequence.
 */
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Geometries
{
    public interface IRPolyline : IRGeometry, IREnveloped
    {
        IRCoordinateSequence Coordinates { get; }
    }
}
