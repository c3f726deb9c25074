using Lanvatec.Rmap.Gis.Geometries;

namespace Lanvatec.Rmap.Gis.Spatials
{
    /// <summary>
    /// Geometry tied to a coordinate system: the contract RSpatialGeometry implements.
    /// </summary>
    public interface IRSpatialGeometry : IRGeometry, IRSpatial, IRSpatialEnveloped, IRTransformable<IRSpatialGeometry>
    {
    }
}
