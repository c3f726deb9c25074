namespace Lanvatec.AppXam.Core.Interfaces
{
    /// <summary>
    /// Snaps each accepted fix to the road network (implemented by the app).
    /// </summary>
    public interface ILocationSnapping
    {
        void Update(ILocationData locationData);
    }
}
