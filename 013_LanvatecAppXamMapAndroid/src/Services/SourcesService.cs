/*
 * Checks for GeoJSON sources in the native Mapbox style and replaces their data. Both operations
 * do their map work on the UI thread, so results arrive later: SourceExists reports through a
 * callback, and SetSourceData returns before the data has been applied.
 */
using System;
using Caliburn.Micro;
using Com.Mapbox.Mapboxsdk.Maps;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using Newtonsoft.Json;
using Lanvatec.AppXam.Core.Extensions;
using Lanvatec.AppXam.Map.Android.Extensions;
using Lanvatec.AppXam.Map.Extensions;
using Lanvatec.AppXam.Map.Interfaces;
using Lanvatec.AppXam.Map.Services;
using Lanvatec.Owin.Common.GeoJSON;
using NLog;

namespace Lanvatec.AppXam.Map.Android.Services
{
    public class SourcesService : MapboxService, ISourcesService
    {
        private readonly MapService<MapboxMap> _mapService;

        public SourcesService(MapService<MapboxMap> mapService)
        {
            _mapService = mapService;
        }

        /// <summary>
        /// The callback receives false while the style is not loaded. A null callback is allowed
        /// and simply receives nothing.
        /// </summary>
        public void SourceExists(string sourceId, Action<bool> result)
        {
            Execute.OnUIThread(() =>
            {
                if (_mapService.Map.Style != null)
                {
                    var source = _mapService.Map.Style.GetSource(sourceId);
                    result?.Invoke(source != null);
                }
                else
                {
                    result?.Invoke(false);
                }
            });
        }

        public void SetSourceData(string sourceId, FeatureCollection<object, object> data)
        {
            // The id is checked on the caller's thread, so a blank id throws to the caller. A
            // missing source, by contrast, is only logged later.
            if(string.IsNullOrWhiteSpace(sourceId)) throw new ArgumentException("sourceId");

            // Null is turned into an empty collection, so passing null clears the source.
            if(data==null)
                data = new FeatureCollection<object, object>();

            Execute.OnUIThread(() =>
            {
                // The cast yields null both for an unknown id and for a source that is not a
                // GeoJSON source, and both cases end in the logged error.
                var source = _mapService.Map.Style.GetSource(sourceId) as GeoJsonSource;
                if (source != null)
                {
                    source.SetGeoJson(data.ToMapboxFeatureCollection());
                }
                else
                {
                    // This runs inside the UI thread callback, so the caller of SetSourceData
                    // never sees it; it is logged instead.
                    NLog.LogManager.GetCurrentClassLogger().Error($"Cannot find source with ID '{sourceId}'.");
                }
            });
        }
    }
}
