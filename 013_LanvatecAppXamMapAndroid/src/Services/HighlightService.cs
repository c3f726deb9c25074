/*
 * Draws temporary highlight markers, lines and circles on an Android Mapbox map, using one GeoJSON
 * source and one style layer for each kind. Initialize adds the three sources and layers to the
 * map style. The layers take icon, colour, size and opacity from properties stored on each
 * feature, so each draw call only has to build features that carry those properties. Draw methods
 * build their features on the calling thread and then replace the whole contents of the matching
 * source on the UI thread, so each draw discards what that source showed before; each Clear method
 * swaps in an empty collection. Until Initialize has run, the source fields are null and draw and
 * clear calls change nothing on the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Caliburn.Micro;
using Com.Mapbox.Geojson;
using Com.Mapbox.Mapboxsdk.Maps;
using Com.Mapbox.Mapboxsdk.Style.Expressions;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using Lanvatec.AppXam.Map.Android.Extensions;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Map.Interfaces;
using Lanvatec.AppXam.Map.Services;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using Expression = Com.Mapbox.Mapboxsdk.Style.Expressions.Expression;
using IGeometry = Lanvatec.Owin.Common.GeoJSON.Geometry.IGeometry;
using LineString = Lanvatec.Owin.Common.GeoJSON.Geometry.LineString;
using MultiLineString = Lanvatec.Owin.Common.GeoJSON.Geometry.MultiLineString;
using Point = Lanvatec.Owin.Common.GeoJSON.Geometry.Point;

namespace Lanvatec.AppXam.Map.Android.Services
{
    public class HighlightService : Map.Services.HighlightService, IHighlightService
    {
        /// <summary>
        /// Supplies the native map. Initialize dereferences Map.Style directly, so the style must
        /// already be loaded when it runs.
        /// </summary>
        private readonly MapService<MapboxMap> _mapService;

        /// <summary>
        /// One source per highlight kind. Each stays null until Initialize runs, which is why every
        /// update goes through a null-conditional call.
        /// </summary>
        private GeoJsonSource markersSource;
        private GeoJsonSource linesSource;
        private GeoJsonSource circlesSource;

        public HighlightService(MapService<MapboxMap> mapService, ICameraService cameraService)
            : base(cameraService)
        {
            _mapService = mapService;
        }

        /// <summary>
        /// Must run after the style has loaded and before any draw. A second call would add the
        /// same source and layer ids to the style again.
        /// </summary>
        public void Initialize()
        {
            var map = _mapService.Map;

            //Setup markers
            markersSource = new GeoJsonSource(MarkersSourceId);
            // The source is added before the layer, because the layer refers to it by id.
            map.Style.AddSource(markersSource);

            // Every styling value is read from the feature's own properties with Expression.Get,
            // using the keys that CreateMarkerFeatureCollection writes.
            var layer = new SymbolLayer(MarkersLayerId, MarkersSourceId);
            layer.SetProperties(
                PropertyFactory.IconAllowOverlap(new Java.Lang.Boolean(true)),
                PropertyFactory.IconImage(Expression.Get(Key_MarkerIcon)),
                PropertyFactory.IconSize(Expression.Get(Key_MarkerScale)),
                PropertyFactory.IconAnchor(Expression.Get(Key_MarkerAnchor)),
                PropertyFactory.IconOpacity(Expression.Get(Key_MarkerOpacity))
            );
            map.Style.AddLayer(layer);

            //Setup lines
            linesSource = new GeoJsonSource(LinesSourceId);
            map.Style.AddSource(linesSource);

            // Caps and joins are fixed to round. Colour, opacity and width come from the
            // properties of each feature.
            var linesLayer = new LineLayer(LinesLayerId, LinesSourceId);
            linesLayer.SetProperties(
                PropertyFactory.LineCap(Expression.Literal("round")),
                PropertyFactory.LineJoin(Expression.Literal("round")),
                PropertyFactory.LineColor(Expression.Get(Key_LineColor)),
                PropertyFactory.LineOpacity(Expression.Get(Key_LineOpacity)),
                PropertyFactory.LineWidth(Expression.Get(Key_LineWidth))
            );
            map.Style.AddLayer(linesLayer);

            //Setup circles
            circlesSource = new GeoJsonSource(CirclesSourceId);
            map.Style.AddSource(circlesSource);

            var circlesLayer = new CircleLayer(CirclesLayerId, CirclesSourceId);
            // Pitch alignment and scale set to "map" make circles lie flat on the map plane and
            // shrink with distance when the camera is tilted. Stroke width is fixed at 1, and
            // every other value comes from the feature.
            circlesLayer.SetProperties(
                PropertyFactory.CirclePitchAlignment(Expression.Literal("map")),
                PropertyFactory.CirclePitchScale(Expression.Literal("map")),
                PropertyFactory.CircleColor(Expression.Get(Key_CircleFillColor)),
                PropertyFactory.CircleStrokeColor(Expression.Get(Key_CircleStrokeColor)),
                PropertyFactory.CircleStrokeWidth(Expression.Literal(new Java.Lang.Float(1f))),
                PropertyFactory.CircleOpacity(Expression.Get(Key_CircleOpacity)),
                PropertyFactory.CircleRadius(Expression.Get(Key_CircleRadius))
            );
            map.Style.AddLayer(circlesLayer);
        }

        public override void DrawMarker(Point point, RMapMarkerHighlightOptions opts)
        {
            // Only the source update is marshalled to the UI thread; the feature is built on the
            // caller's thread. Replacing the GeoJSON means only the latest marker stays visible.
            var ftColl = CreateMarkerFeatureCollection(point, opts);
            Execute.OnUIThread(() => markersSource?.SetGeoJson(ftColl));
            // Called after the marker update has been queued, with the same point and options.
            Pan(point, opts);
        }

        public override void ClearMarkers()
        {
            Execute.OnUIThread(() => markersSource?.SetGeoJson(FeatureCollection.FromFeatures(new Feature[0])));
        }

        public override void DrawLine(LineString lineString, RMapLineHighlightOptions opts)
        {
            var ftColl = CreateLineFeatureCollection(lineString, opts);
            Execute.OnUIThread(() => linesSource?.SetGeoJson(ftColl));
        }

        /// <summary>
        /// Builds one feature per line so that each line can carry its own colour, and does not use
        /// CreateLineFeatureCollection, which puts a single colour on a single feature. Opacity and
        /// width are shared by all the lines.
        /// </summary>
        public override void DrawLine(MultiLineString multiLineString, RMapLineHighlightOptions opts)
        {
            // Color may hold several colours separated by '|'.
            var colors = opts.Color.Split('|').ToList();

            var ftColl = new List<Feature>();
            for (var i = 0; i < multiLineString.coordinates.Count(); i++)
            {
                // Each position is read as longitude first and latitude second, whatever its length.
                var feature = Feature.FromGeometry(Com.Mapbox.Geojson.LineString.FromLngLats(
                    multiLineString.coordinates.ElementAt(i).Select(c =>
                        Com.Mapbox.Geojson.Point.FromLngLat(c.First(), c.ElementAt(1))).ToList()));
                // Colours are reused in a cycle by index. For example, "red|blue" with three lines
                // gives red, blue, red.
                feature.AddStringProperty(Key_LineColor, colors[i%colors.Count]);
                feature.AddNumberProperty(Key_LineOpacity, new Java.Lang.Float(opts.Opacity));
                feature.AddNumberProperty(Key_LineWidth, new Java.Lang.Float(opts.Width));
                ftColl.Add(feature);
            }

            Execute.OnUIThread(() => linesSource?.SetGeoJson(FeatureCollection.FromFeatures(ftColl)));
        }

        public override void ClearLines()
        {
            Execute.OnUIThread(() => linesSource?.SetGeoJson(FeatureCollection.FromFeatures(new Feature[0])));
        }

        public override void DrawCircle(Point point, RMapCircleHighlightOptions opts)
        {
            var ftColl = CreateCircleFeatureCollection(point, opts);
            Execute.OnUIThread(() => circlesSource?.SetGeoJson(ftColl));
        }

        public override void ClearCircles()
        {
            Execute.OnUIThread(() => circlesSource?.SetGeoJson(FeatureCollection.FromFeatures(new Feature[0])));
        }

        private static FeatureCollection CreateMarkerFeatureCollection(
            Point point, RMapMarkerHighlightOptions opts)
        {
            var feature = Feature.FromGeometry(point.ToMapboxPoint());
            feature.AddStringProperty(Key_MarkerIcon, opts.Marker);
            feature.AddNumberProperty(Key_MarkerScale, new Java.Lang.Float(opts.Scale));
            feature.AddStringProperty(Key_MarkerAnchor, opts.Anchor);
            feature.AddNumberProperty(Key_MarkerOpacity, new Java.Lang.Float(opts.Opacity));
            return FeatureCollection.FromFeature(feature);
        }

        /// <summary>
        /// Wraps the whole geometry in one feature with a single colour. In this class it is called
        /// only with a LineString.
        /// </summary>
        private static FeatureCollection CreateLineFeatureCollection<T>(
            T json, RMapLineHighlightOptions opts) where T : IGeometry
        {
            Com.Mapbox.Geojson.IGeometry mbJson = null;
            if (json is LineString linestring)
            {
                mbJson = linestring.ToMapboxLineString();
            }
            else if (json is MultiLineString multiLinestring)
            {
                mbJson = multiLinestring.ToMapboxMultiLineString();
            }

            // Reached for any geometry other than LineString or MultiLineString, because the type
            // constraint also admits points and polygons.
            if (mbJson == null)
                throw new Exception("Invalid (Multi)LineString format.");

            var feature = Feature.FromGeometry(mbJson);

            feature.AddStringProperty(Key_LineColor, opts.Color);
            feature.AddNumberProperty(Key_LineOpacity, new Java.Lang.Float(opts.Opacity));
            feature.AddNumberProperty(Key_LineWidth, new Java.Lang.Float(opts.Width));

            return FeatureCollection.FromFeature(feature);
        }

        private static FeatureCollection CreateCircleFeatureCollection(
            Point point, RMapCircleHighlightOptions opts)
        {
            var feature = Feature.FromGeometry(point.ToMapboxPoint());
            feature.AddStringProperty(Key_CircleFillColor, opts.FillColor);
            feature.AddStringProperty(Key_CircleStrokeColor, opts.StrokeColor);
            feature.AddNumberProperty(Key_CircleOpacity, new Java.Lang.Float(opts.Opacity));
            feature.AddNumberProperty(Key_CircleRadius, new Java.Lang.Float(opts.Radius));
            return FeatureCollection.FromFeature(feature);
        }

        #region Explicit implementations of IHighlightService

        /// <summary>
        /// These explicit interface members pass the calls on to the base class implementations.
        /// </summary>
        void IHighlightService.Highlight(IGeometry highlight, RMapHighlightOptions opts)
        {
            base.Highlight(highlight, opts);
        }

        void IHighlightService.ClearAll()
        {
            base.ClearAll();
        }

        #endregion
    }
}
