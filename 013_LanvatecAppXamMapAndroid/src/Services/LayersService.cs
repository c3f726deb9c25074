/*
 * Changes the visibility and opacity of layers that already exist in the native Mapbox style.
 * Visibility is set on one layer found by id. Opacity is applied to every layer whose entry in the
 * app's style description carries one of the given group ids; that entry is matched to the native
 * layer through the layer id. Opacity changes run on the UI thread, while visibility changes run
 * on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Com.Mapbox.Mapboxsdk.Maps;
using Com.Mapbox.Mapboxsdk.Style.Expressions;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Java.Lang;
using Lanvatec.AppXam.Map.DTO.Mapbox;
using Lanvatec.AppXam.Map.Interfaces;
using Lanvatec.AppXam.Map.Services;

namespace Lanvatec.AppXam.Map.Android.Services
{
    public class LayersService : MapboxService, ILayersService
    {
        private readonly MapService<MapboxMap> _mapService;

        public LayersService(MapService<MapboxMap> mapService)
        {
            _mapService = mapService;
        }

        /// <summary>
        /// An id with no matching layer is silently ignored.
        /// </summary>
        public void SetLayerVisibility(string id, bool visible)
        {
            var layer = FindLayer(id);
            layer?.SetProperties(PropertyFactory.Visibility(visible ? Property.Visible : Property.None));
        }

        public void SetGroupsOpacity(IEnumerable<string> ids, float opacity)
        {
            Execute.OnUIThread(() =>
            {
                if (_mapService.View.MapStyle == null)
                {
                    logger.Warn("MapStyle null");
                    return;
                }

                var opacityExp = Expression.Literal(opacity);
                // Group membership is read from the metadata of the app's style description, not
                // from the native layers, which are then looked up by the same id.
                var layers = _mapService.View.MapStyle?.Layers.Where(l => ids.Contains(l.Metadata.GroupId));
                foreach (var l in layers)
                {
                    var oLayer = _mapService.Map.Style.GetLayer(l.Id);
                    // Only symbol and line layers are supported. Any other type throws inside the
                    // UI callback, which stops the loop: layers handled before that point keep the
                    // new opacity, and the rest are left unchanged.
                    switch (oLayer)
                    {
                        case SymbolLayer symbolLayer:
                            symbolLayer.SetProperties(PropertyFactory.IconOpacity(opacityExp));
                            break;
                        case LineLayer lineLayer:
                            lineLayer.SetProperties(PropertyFactory.LineOpacity(opacityExp));
                            break;
                        default:
                            throw new NotImplementedException($"Layer type '{oLayer.GetType()}' not implemented.");
                    }
                }
            });
        }

        /// <summary>
        /// Linear search through the style's layers using exact, case-sensitive id comparison.
        /// Returns null when no layer matches.
        /// </summary>
        private Layer FindLayer(string id)
        {
            return _mapService.Map.Style.Layers.FirstOrDefault(l => l.Id.Equals(id));
        }
    }
}
