/*
 * Declares the GeoJSON type name member shared by the geometry classes.
 */
namespace Lanvatec.Owin.Common.GeoJSON.Geometry
{
    public interface IGeometry
    {
        string type { get; set; }
    }
}
