// Layers of the platform map.
using System.Collections.Generic;

namespace Lanvatec.AppXam.Map.Interfaces
{
    public interface ILayersService
    {
        void SetLayerVisibility(string id, bool visible);
        void SetGroupsOpacity(IEnumerable<string> ids, float opacity);
    }
}
