// Marks a route snapping implementation.
namespace Lanvatec.AppXam.Core.Interfaces
{
    public interface IRouteSnappingProvider
    {
    }
}
