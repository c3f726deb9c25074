/*
 * Hosts a native Mapbox map inside the Xamarin.Forms RMapView element and relays map state and
 * gestures back to that element. OnElementChanged builds the native view once and requests the
 * map. OnMapReady then registers map services, loads the style and hooks events. OnStyleLoaded
 * applies the style metadata: clustering, camera bounds, zoom limits, initial view and layer
 * visibility. Camera moves are reported at once, filtered by per-value thresholds, plus one
 * debounced view-state update. Taps become feature collections that the element sees in a fixed
 * order. A failed style load is retried once from a local asset URL.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Caliburn.Micro;
using Com.Mapbox.Mapboxsdk.Geometry;
using Com.Mapbox.Mapboxsdk.Maps;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using Newtonsoft.Json.Linq;
using NLog;
using Lanvatec.AppXam.CaliburnMicro;
using Lanvatec.AppXam.Map.Android.Extensions;
using Lanvatec.AppXam.Map.Android.Services;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Map.DTO.Mapbox;
using Lanvatec.AppXam.Map.Extensions;
using Lanvatec.AppXam.Map.Interfaces;
using Lanvatec.AppXam.Map.Services;
using Lanvatec.Owin.Common.GeoJSON;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Forms.Platform.Android;
using Point = Xamarin.Forms.Point;

namespace Lanvatec.AppXam.Map.Android
{
    public class RMapViewRenderer : ViewRenderer<RMapView, View>, IOnMapReadyCallback, Com.Mapbox.Mapboxsdk.Maps.Style.IOnStyleLoaded, Com.Mapbox.Mapboxsdk.Maps.MapView.IOnDidFailLoadingMapListener
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private Com.Mapbox.Mapboxsdk.Maps.MapView _mapView;
        private MapboxMap _map;
        /// <summary>
        /// Layer ids that HandleClustering returns on each style load, used to detect taps on
        /// cluster circles. The list stays empty until a style has loaded, so cluster detection
        /// does nothing before then.
        /// </summary>
        private IList<string> _clusterCircleIds = new List<string>();
        /// <summary>
        /// Created in OnMapReady without a due time, so it fires only after HandleCameraMove arms
        /// it. Each camera move re-arms it, so it fires once, 30 ms after the last move.
        /// </summary>
        private Timer handleCameraMoveTimer;
        /// <summary>
        /// Last URL passed to SetStyle, so OnDidFailLoadingMap knows which URL failed.
        /// </summary>
        private string _currentStyleUrl;
        private IRMapViewSharedHandler RMapHandler => Element;
        /// <summary>
        /// The starting value of -1 makes the first camera move almost always exceed a threshold.
        /// For example, a first tilt of 0 differs by 1, which is at least 0.5, so HandleTilt fires.
        /// </summary>
        private double lastLng = -1;
        private double lastLat = -1;
        private double lastBearing = -1;
        private double lastTilt = -1;

        public RMapViewRenderer(Context context) : base(context)
        {
        }

        public RMapViewRenderer() : base(IoC.Get<Context>())
        {
        }

        /// <summary>
        /// The JNI handle arguments are ignored; the context comes from the IoC container, as in
        /// the parameterless constructor.
        /// </summary>
        public RMapViewRenderer(IntPtr javaReference, JniHandleOwnership transfer) : base(IoC.Get<Context>())
        {
        }

        /// <summary>
        /// Must run before any renderer creates a MapView, because the Mapbox instance is set up
        /// here with a null access token and marked as connected.
        /// </summary>
        public static void Initialize(Context context)
        {
            Com.Mapbox.Mapboxsdk.Mapbox.GetInstance(context, null);
            Com.Mapbox.Mapboxsdk.Mapbox.SetConnected(Java.Lang.Boolean.True);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<RMapView> e)
        {
            base.OnElementChanged(e);

            try
            {
                // The native view is built only on the first element assignment; later element
                // changes keep the existing control and map.
                if (Control == null)
                {
                    var opt = MapboxMapOptions.CreateFromAttributes(Context);
                    opt.InvokeAttributionEnabled(false);
                    opt.InvokeLogoEnabled(false);
                    opt.InvokeCompassEnabled(false);
                    _mapView = new Com.Mapbox.Mapboxsdk.Maps.MapView(Context, opt);
                    SetNativeControl(_mapView);
                    RMapHandler.AddControls();
                    _mapView.AddOnDidFailLoadingMapListener(this);
                    // OnMapReady is called back once the map is available.
                    _mapView.GetMapAsync(this);
                }
            }
            catch (Exception exc)
            {
                logger.Error(exc, "Error in RMapViewRenderer OnElementChanged");
            }
        }

        public void OnMapReady(MapboxMap map)
        {
            try
            {
                // Returning here leaves _map unset, so no services, style or events are set up for
                // this view.
                if (Element == null || Element.Options == null) { return; }

                _map = map;

                // Services must be registered before SetStyle, because OnStyleLoaded resolves
                // IUserLocationTrackingService and IHighlightService from the container.
                InitializeServices();
                SetStyle(Element.Options.StyleUrl);
                handleCameraMoveTimer = new Timer((s) => OnHandleCameraMoveTimer());

                SetMapEvents();
                Element.IsReady = true;

            }
            catch (Exception exc)
            {
                logger.Error(exc, $"Error in {nameof(OnMapReady)}");
            }
        }

        public void OnStyleLoaded(Style style)
        {
            try
            {
                string offlineDatabaseRoute = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "mbgl-offline.db");
                RMapHandler.ConnectToDatabase(offlineDatabaseRoute);
                IoC.Get<IUserLocationTrackingService>().Initialize();
                IoC.Get<IHighlightService>().Initialize();
                var mapStyle = style.ToRMapMapboxStyleMetadata();
                _clusterCircleIds = mapStyle.HandleClustering(_map);
                RMapHandler.HandleNewStyle(mapStyle);

                // Mapbox expects north, east, south, west. The extent is read as row 0 = west lng,
                // south lat and row 1 = east lng, north lat. For example, {{-10,35},{5,44}} gives
                // north 44, east 5, south 35, west -10.
                double[,] b = mapStyle.Metadata.Extent;
                LatLngBounds bounds = LatLngBounds.From(b[1, 1], b[1, 0], b[0, 1], b[0, 0]);
                _map.SetLatLngBoundsForCameraTarget(bounds);
                _map.SetMinZoomPreference(mapStyle.Metadata.MinZoom);
                _map.SetMaxZoomPreference(mapStyle.Metadata.MaxZoom);

                RMapHandler.HandleInitialViewState();
                SetInitialLayerVisibility();

                // Later style loads, such as the asset fallback, leave the flag true and do not
                // reset it.
                if (!Element.IsStyleLoaded)
                {
                    Element.IsStyleLoaded = true;
                }
            }
            catch (Exception exc)
            {
                logger.Error(exc, $"Error in {nameof(OnStyleLoaded)}");
            }
        }

        public void OnDidFailLoadingMap(string msg)
        {
            try
            {
                // If SetStyle was never reached, the options URL is taken as the one that failed.
                string currentStyleUrl = _currentStyleUrl ?? Element.Options.StyleUrl;

                if (!currentStyleUrl.StartsWith("asset://"))
                {
                    SetStyle(currentStyleUrl.ToLocalStyleAssetsUrl());
                }
                else
                {
                    logger.Warn($"Failed transforming URL to local in {nameof(OnDidFailLoadingMap)}: {currentStyleUrl}");
                }
            }
            catch (Exception exc)
            {
                logger.Error(exc, $"Error in {nameof(OnDidFailLoadingMap)}");
            }
        }

        private void SetMapEvents()
        {
            _map.MapClick += OnMapClick;
            _map.MapLongClick += OnMapLongClick;
            _map.Move += OnMapMove;
            _map.CameraMove += HandleCameraMove;
            // This is the only subscription to a static, app-wide event, and Dispose removes it.
            Xamarin.Forms.Application.Current.RequestedThemeChanged += RequestedThemeChanged;
        }

        /// <summary>
        /// Applies persisted layer and group visibility, then group visibility, after the theme
        /// layers are refreshed. A setting id is matched against groups first and then against
        /// style layers. Settings with no match, or with no Visible value, change nothing. The
        /// group index found in Element.Groups is used to index Metadata.Groups, so both must list
        /// groups in the same order.
        /// </summary>
        private void SetInitialLayerVisibility()
        {
            // Refresh dark/light theme layers
            RefreshThemeLayers();

            // metadata groups with defined visibility and id defined
            var groups = Element.Groups.ToList();

            // Apply metadata persist layer settings
            if (Element.MapStyle.Metadata.PersistLayerSettings)
            {
                foreach (var ls in RMapHandler.DatabaseService.GetLayersSettings())
                {
                    // If is a group, apply layerSettings
                    var findGrIndex = groups.FindIndex(g => g.Id.Equals(ls.Id));
                    if (findGrIndex != -1)
                    {
                        if (ls.Visible.HasValue)
                        {
                            Element.MapStyle.Metadata.Groups[findGrIndex].Visible = ls.Visible.Value;
                        }
                    }
                    else if (_map.Style.GetLayer(ls.Id) is { } l)
                    {
                        if (ls.Visible.HasValue)
                        {
                            l.SetProperties(PropertyFactory.Visibility(ls.Visible.Value ? Property.Visible : Property.None));
                        }
                    }
                }
            }

            // Group visibility is applied last, so it overrides any per-layer setting for layers
            // in that group. Layers with a blank GroupId are left as they are.
            foreach (MapboxLayerGroupMetadata group in groups)
            {
                foreach (MapboxLayer rmapLayer in Element.MapStyle.Layers.Where(l => !string.IsNullOrWhiteSpace(l.Metadata.GroupId) && group.Id.Equals(l.Metadata.GroupId)))
                {
                    if (_map.Style.GetLayer(rmapLayer.Id) is { } l)
                    {
                        l.SetProperties(PropertyFactory.Visibility(group.Visible ? Property.Visible : Property.None));
                    }
                }
            }
        }

        private void HandleCameraMove(object sender, EventArgs e)
        {
            if (RMapHandler == null)
            {
                return;
            }

            // These run before the camera position is forwarded, so the move, rotate and tilt
            // callbacks see the new values first.
            CheckLngLatChange();
            CheckBearingChange();
            CheckTiltChange();

            RMapHandler.HandleCameraPositionChange(_map.CameraPosition.ToRMapViewData());
            // The first argument sets a due time of 30 ms, and -1 disables repeating. Each move
            // restarts the countdown, which debounces HandleViewStateChange.
            handleCameraMoveTimer?.Change(30, -1);
        }

        private void OnHandleCameraMoveTimer()
        {
            if (RMapHandler == null)
            {
                return;
            }

            // The timer callback runs on a thread-pool thread, so the map is read and the handler
            // called on the UI thread.
            Execute.OnUIThread(() =>
            {
                RMapHandler.HandleViewStateChange(_map.CameraPosition.ToRMapViewData());
            });
        }

        private void CheckLngLatChange()
        {
            double newLng = _map.CameraPosition.Target.Longitude;
            double newLat = _map.CameraPosition.Target.Latitude;

            // Detect move threshold
            if (Math.Abs(newLng - lastLng) >= 0.00005 || Math.Abs(newLat - lastLat) >= 0.00005)
            {
                RMapHandler.HandleMove(new RMapLngLat(newLng, newLat));
                lastLng = newLng;
                lastLat = newLat;
            }
        }

        private void CheckBearingChange()
        {
            double newBearing = _map.CameraPosition.Bearing;

            if (Math.Abs(newBearing - lastBearing) >= 0.5)
            {
                RMapHandler.HandleRotate(newBearing);
            }

            // Unlike lng/lat, this is updated on every call. A rotation of 0.3° per event (10,
            // 10.3, 10.6, and so on) never reaches 0.5 and is never reported. The same holds for
            // tilt.
            lastBearing = newBearing;
        }

        private void CheckTiltChange()
        {
            double newTilt = _map.CameraPosition.Tilt;

            if (Math.Abs(newTilt - lastTilt) >= 0.5)
            {
                RMapHandler.HandleTilt(newTilt);
            }

            lastTilt = newTilt;
        }

        private void InitializeServices()
        {
            // Falls back to a new container if none is registered.
            var container = IoC.Get<SimpleContainer>() ?? new SimpleContainer();
            var mapService = new MapService<MapboxMap>(Element, _map);
            // Registers this specific MapService, which wraps the element and the native map, so
            // the singletons below can receive it.
            container.NewInstance(mapService);
            container.NewSingleton<IHighlightService, HighlightService>();
            container.NewSingleton<ICameraService, CameraService>();
            container.NewSingleton<IUserLocationTrackingService, UserLocationTrackingService>();
            container.NewSingleton<ILayersService, LayersService>();
            container.NewSingleton<ISourcesService, SourcesService>();
        }

        private void SetStyle(string url)
        {
            _currentStyleUrl = url;
            // This renderer receives OnStyleLoaded when loading finishes.
            _map.SetStyle(url, this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the static application's reference to this renderer when it is disposed.
                Xamarin.Forms.Application.Current.RequestedThemeChanged -= RequestedThemeChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The theme string is "dark" or "light"; an unspecified app theme counts as light. Each
        /// layer whose id ends with the theme is shown, and every layer whose id starts with the
        /// same base is hidden. For example, with "roads-dark" and theme "dark", five characters
        /// are cut off, giving "roads", so "roads-light" is hidden.
        /// </summary>
        private void RefreshThemeLayers()
        {
            string newTheme = Xamarin.Forms.Application.Current.UserAppTheme == Xamarin.Forms.OSAppTheme.Dark ? Xamarin.Forms.OSAppTheme.Dark.ToString().ToLower() : Xamarin.Forms.OSAppTheme.Light.ToString().ToLower();

            // set visibility for theme-dependent layers
            foreach (var newThemeLayer in _map.Style.Layers.Where(l => l.Id.EndsWith(newTheme, ignoreCase: true, null)))
            {
                newThemeLayer.SetProperties(PropertyFactory.Visibility(Property.Visible));
                // hide other layer theme variants
                var layerId = newThemeLayer.Id[..^(newTheme.Length + 1)];
                foreach (var l in _map.Style.Layers.Where(l => l.Id.StartsWith(layerId) && !l.Id.Equals(newThemeLayer.Id)))
                {
                    l.SetProperties(PropertyFactory.Visibility(Property.None));
                }
            }
        }

        private FeatureCollection<object, RMapTapProperties> FtsAtPointToJson(LatLng loc, RMapUserAction.Types actionType)
        {
            // The hit box is in screen pixels and defaults to 40 when the style has no HitBuffer.
            float hitBuffer = RMapHandler.MapStyle?.Metadata?.HitBuffer ?? 40;
            double lat = loc.Latitude;
            double lon = loc.Longitude;
            var screenLocation = _map.Projection.ToScreenLocation(new LatLng(lat, lon));
            // A square centred on the touch point. For example, a point at (200,300) with buffer
            // 40 gives the rectangle (180,280)-(220,320).
            RectF click = new RectF(screenLocation.X - hitBuffer / 2, screenLocation.Y - hitBuffer / 2, screenLocation.X + hitBuffer / 2, screenLocation.Y + hitBuffer / 2);

            FeatureCollection<object, RMapTapProperties> collection = new FeatureCollection<object, RMapTapProperties>()
            {
                properties = new RMapTapProperties()
                {
                    ActionType = actionType,
                    MapCoordinate = (lon, lat),
                    ScreenCoordinate = new Point(screenLocation.X / Resources.DisplayMetrics.Density, screenLocation.Y / Resources.DisplayMetrics.Density),
                    Zoom = _map.CameraPosition.Zoom
                }
            };

            string[] hitLayers = Element.GetIdentifiableLayers();

            // Any hit on an identifiable layer returns here, so the cluster check is skipped.
            if (hitLayers.Length > 0)
            {
                var features = _map.QueryRenderedFeatures(click, hitLayers);
                int c = features.Count;

                if (c > 0)
                {
                    var fs = features
                        .Select(x =>
                        {
                            try
                            {
                                // Geometry is removed before deserializing, so the returned
                                // features carry only their properties.
                                var xObj = JObject.Parse(x.ToJson());
                                if (xObj.ContainsKey("geometry"))
                                    xObj.Remove("geometry");
                                return Feature.DeserializeFromJObject<object>(xObj);
                            }
                            catch (Exception exc)
                            {
                                logger.Error(exc, $"Error deserializing mapbox feature");
                            }
                            // Features that fail to parse are dropped. The collection can end up
                            // with no features even though the query hit something, and the
                            // cluster check is still skipped.
                            return null;
                        })
                        .Where(x => x != null)
                        .ToList();
                    collection.features = fs;
                    return collection;
                }
            }

            // Clusters are resolved only for taps, never for long taps.
            if (_clusterCircleIds.Count > 0 && actionType == RMapUserAction.Types.Tap)
            {
                var cluster = _map.QueryRenderedFeatures(click, _clusterCircleIds.ToArray()).FirstOrDefault();
                if (cluster != null)
                {
                    var cId = cluster.GetStringProperty("cluster_id");
                    var source = cluster.GetStringProperty("source");
                    var source2 = _map.Style.GetSource(source) as GeoJsonSource;
                    var zoom = source2.GetClusterExpansionZoom(cluster);
                    var coords = ((Com.Mapbox.Geojson.Point)cluster.Geometry()).Coordinates();
                    collection.properties.IsCluster = true;
                    // GeoJSON coordinates are ordered longitude then latitude, which matches
                    // MapCoordinate as (lon, lat). Zoom is replaced by the cluster expansion zoom.
                    collection.properties.MapCoordinate = ((double)coords.First(), (double)coords.Last());
                    collection.properties.Zoom = zoom;
                    return collection;
                }
            }

            return collection;
        }

        /// <summary>
        /// Resolves a tap in priority order: control tap, cluster tap, feature hits, the
        /// user-location puck, and finally a plain tap. The first match wins.
        /// </summary>
        private void OnMapClick(object s, MapboxMap.MapClickEventArgs e)
        {
            try
            {
                RMapHandler.HandleUserAction(RMapUserAction.Create(RMapUserAction.Types.Tap));
                var collection = FtsAtPointToJson(e.P0, RMapUserAction.Types.Tap);

                if (RMapHandler.CheckControlTap(collection)) return;
                if (RMapHandler.CheckClusterTap(collection)) return;

                if (collection.features.Count > 0)
                {
                    RMapHandler.EmitTap(collection);
                    return;
                }

                var userLocationService = IoC.Get<IUserLocationTrackingService>();

                if (userLocationService.GetUserLocationVisibility())
                {
                    double lat = e.P0.Latitude;
                    double lon = e.P0.Longitude;
                    // The user-location hit box is fixed at 80 px, twice the default feature
                    // buffer, and ignores the style's HitBuffer.
                    int hitbuffer = 80;
                    var screenLocation = _map.Projection.ToScreenLocation(new LatLng(lat, lon));
                    RectF click = new RectF(screenLocation.X - hitbuffer / 2, screenLocation.Y - hitbuffer / 2, screenLocation.X + hitbuffer / 2, screenLocation.Y + hitbuffer / 2);
                    var loc = _map.QueryRenderedFeatures(click, userLocationService.GetLayerIds().ToArray());
                    // A puck hit counts only if the handler has location listeners; otherwise it
                    // falls through to a plain tap.
                    if (loc.Count > 0 && RMapHandler.HasAnyMyLocationListeners())
                    {
                        RMapHandler.EmitMyLocationTap(Element.UserLocation);
                        return;
                    }
                }

                RMapHandler.EmitTap(collection);

            }
            catch (Exception exc)
            {
                logger.Error(exc);
            }
        }

        private void OnMapLongClick(object s, MapboxMap.MapLongClickEventArgs e)
        {
            try
            {
                // Long taps always emit the collection, with no control, cluster or location
                // checks.
                var collection = FtsAtPointToJson(e.P0, RMapUserAction.Types.LongTap);
                RMapHandler.HandleUserAction(RMapUserAction.Create(RMapUserAction.Types.LongTap, hide: true));
                RMapHandler.EmitTap(collection);
            }
            catch (Exception exc)
            {
                logger.Error(exc);
            }
        }

        private void OnMapMove(object s, MapboxMap.MoveEventArgs e)
        {
            // Any map move reports a user action of type None with hide set.
            RMapHandler.HandleUserAction(RMapUserAction.Create(RMapUserAction.Types.None, hide: true));
        }

        private void RequestedThemeChanged(object s, Xamarin.Forms.AppThemeChangedEventArgs a)
        {
            // Reapplies theme visibility to the current style's layers when the app theme changes.
            RefreshThemeLayers();
        }
    }
}
