// Snaps each accepted fix to the road network (implemented by the app).
namespace Lanvatec.AppXam.Core.Interfaces
{
    public interface ILocationSnapping
    {
        void Update(ILocationData locationData);
    }
}
