namespace Lanvatec.AppXam.Core.Interfaces
{
    /// <summary>
    /// Marks a route snapping implementation.
    /// </summary>
    public interface IRouteSnappingProvider
    {
    }
}
