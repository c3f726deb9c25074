/*
 * Geometry contract: every geometry reports its envelope, its topological dimension as an
 * RGeometryDimension, its coordinate dimension with Z and M flags, emptiness and coordinate count,
 * and serializes to WKT and WKB.
 */
using Lanvatec.Rmap.Gis.Coordinates;

namespace Lanvatec.Rmap.Gis.Geometries
{
    public interface IRGeometry : IREnveloped
    {
        RGeometryDimension Dimension { get; }
        int CoordinateDimension { get; }
        bool HasZ { get; }
        bool HasM { get; }
        bool IsEmpty { get; }
        int CoordinatesCount { get; }

        string ToWkt();
        byte[] ToWkb();
    }

    public enum RGeometryDimension
    {
        Undefined = -1,
        Point = 0,
        Curve = 1,
        Surface = 2
    }
}
