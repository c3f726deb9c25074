/*
 * Reads a map style's JSON into the app's style model. For each clustered source, it splits every
 * layer that draws that source into an unclustered layer and a generated cluster badge layer.
 * HandleClustering needs the style already loaded on the map, because it fetches live layers by
 * the IDs in the model. It changes both the live style and the model's layer list.
 */
using Com.Mapbox.Mapboxsdk.Maps;
using Com.Mapbox.Mapboxsdk.Style.Expressions;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Java.Lang;
using Newtonsoft.Json;
using Lanvatec.AppXam.Map.DTO.Mapbox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lanvatec.AppXam.Map.Android.Extensions
{
    public static class StyleExtensions
    {
        public static MapboxStyle ToRMapMapboxStyleMetadata(this Com.Mapbox.Mapboxsdk.Maps.Style style)
        {
            // Parses the JSON of the live style, so the model matches the style as the map holds
            // it.
            return JsonConvert.DeserializeObject<MapboxStyle>(style.Json);
        }

        /// <param name="style"></param>
        /// <param name="map"></param>
        /// <returns>New Layer ID's</returns>
        public static IList<string> HandleClustering(this MapboxStyle style, MapboxMap map)
        {
            var newLayerIds = new List<string>();
            // Features of a clustered source that carry point_count are clusters, and the negation
            // selects the individual points.
            var ptCntGtExpr = Expression.Has("point_count");
            var ptCntLt = Expression.Not(ptCntGtExpr);
            var clusterSources = style.Sources.Where(s => s.Value.Cluster);
            foreach (var clusterSource in clusterSources)
            {
                var srcId = clusterSource.Key;
                // ToList copies the matches, so the Insert into style.Layers further down does not
                // affect this loop.
                var layersConsumingSrc = style.Layers.Where(l => srcId.Equals(l.Source)).ToList();
                foreach (var layerConsumingSrc in layersConsumingSrc)
                {
                    var cLayerBase = map.Style.GetLayer(layerConsumingSrc.Id);

                    // The original layer keeps only unclustered points; layer types other than
                    // circle and symbol are rejected with an exception.
                    if (cLayerBase is CircleLayer)
                        ((CircleLayer)cLayerBase).Filter = ptCntLt;
                    else if (cLayerBase is SymbolLayer)
                        ((SymbolLayer)cLayerBase).Filter = ptCntLt;
                    else
                        throw new System.Exception($"Tried applying cluster source to unsupported layer type: {cLayerBase.GetType()}");

                    // The badge layer reads the same source filtered to clusters only, and its ID
                    // is the base layer's ID plus a fixed suffix.
                    var cLayerSymbol = new SymbolLayer($"{cLayerBase.Id}_cluster-symbol", srcId);
                    cLayerSymbol.Filter = ptCntGtExpr;

                    // The label shows the count below 10 and "+" otherwise: point_count 7 gives
                    // "7" and 12 gives "+".
                    var symbolExpr = Expression.Get("point_count");
                    cLayerSymbol.SetProperties(
                        PropertyFactory.IconImage(layerConsumingSrc.Metadata.ClusterSymbol),
                        PropertyFactory.IconSize(new Java.Lang.Float(0.1f)),
                        PropertyFactory.IconAllowOverlap(new Java.Lang.Boolean(true)),
                        PropertyFactory.TextField(
                            Expression.SwitchCase(
                                Expression.Lt(symbolExpr, Expression.Literal(10)),//Less than 10
                                Expression.ToString(symbolExpr),
                                Expression.Literal("+")
                            )),
                        PropertyFactory.TextFont(Expression.Literal(new string[] { "Noto Sans Regular" })),
                        PropertyFactory.TextSize(new Java.Lang.Float("10")),
                        PropertyFactory.TextColor(layerConsumingSrc.Metadata.ClusterLabelColor),
                        PropertyFactory.TextAllowOverlap(new Java.Lang.Boolean(true)),
                        PropertyFactory.TextOffset(Expression.Literal(new float[] { 0.575f, -0.625f })));
                    var groupId = layerConsumingSrc.Metadata.GroupId;
                    if (!System.String.IsNullOrWhiteSpace(groupId))
                    {
                        // A model entry for the badge goes right after its base layer with the
                        // same GroupId, so the model lists both under one group.
                        style.Layers.Insert(style.Layers.IndexOf(layerConsumingSrc) + 1,
                            new MapboxLayer()
                            {
                                Id = cLayerSymbol.Id,
                                Metadata = new MapboxLayerMetadata() { GroupId = groupId }
                            });
                    }

                    // The badge is inserted beneath its base layer in draw order; the returned
                    // list holds only these generated IDs.
                    map.Style.AddLayerBelow(cLayerSymbol, cLayerBase.Id);
                    newLayerIds.Add(cLayerSymbol.Id);
                }
            }
            return newLayerIds;
        }
    }
}
