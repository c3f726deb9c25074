/*
 * Lets map services reach the RMapView, and through the generic form also a typed map object; only
 * the generic form can be constructed from outside.
 */
using NLog;

namespace Lanvatec.AppXam.Map.Services
{
    public class MapService<T> : MapService where T : class
    {
        public T Map { get; }

        public MapService(RMapView view, T map) : base(view)
        {
            Map = map;
        }
    }

    public class MapService : MapboxService
    {
        public RMapView View { get; }

        protected MapService(RMapView view)
        {
            View = view;
        }
    }
}
