using System.Collections.Generic;

namespace Lanvatec.AppXam.Map.Interfaces
{
    /// <summary>
    /// Layers of the platform map.
    /// </summary>
    public interface ILayersService
    {
        void SetLayerVisibility(string id, bool visible);
        void SetGroupsOpacity(IEnumerable<string> ids, float opacity);
    }
}
