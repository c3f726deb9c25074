// Geometry tied to a coordinate system: the contract RSpatialGeometry implements.
using Lanvatec.Rmap.Gis.Geometries;

namespace Lanvatec.Rmap.Gis.Spatials
{
    public interface IRSpatialGeometry : IRGeometry, IRSpatial, IRSpatialEnveloped, IRTransformable<IRSpatialGeometry>
    {
    }
}
