using System;
using Lanvatec.Owin.Common.GeoJSON;

namespace Lanvatec.AppXam.Map.Interfaces
{
    /// <summary>
    /// GeoJSON sources of the platform map.
    /// </summary>
    public interface ISourcesService
    {
        void SourceExists(string sourceId, Action<bool> result);
        void SetSourceData(string sourceId, FeatureCollection<object, object> data);
    }
}
