// Stand-in for the Mapbox renderer of 013 (RMapViewRenderer and its services): keeps the style, sources,
// layers, highlights, camera and user location of the app's RMapView in memory and answers taps from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Caliburn.Micro;
using Lanvatec.AppXam.CaliburnMicro;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Map;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Map.DTO.Mapbox;
using Lanvatec.AppXam.Map.Interfaces;
using Lanvatec.AppXam.Map.Services;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using Xamarin.Forms;
using Point = Lanvatec.Owin.Common.GeoJSON.Geometry.Point;
using ScreenPoint = Xamarin.Forms.Point;

namespace JallaTro.Host
{
    public class MapLayer
    {
        public string Source;
        public bool Visible = true;
        public float Opacity = 1;
    }

    public class MapRenderer
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();
        static readonly HttpClient http = new HttpClient();
        const double HitPx = 30;

        HostHighlightService _highlight;
        HostUserLocationTrackingService _tracking;
        Timer _viewStateTimer;
        double _lastLng = -1, _lastLat = -1, _lastBearing = -1, _lastTilt = -1;

        public RMapView View { get; private set; }
        IRMapViewSharedHandler Handler => View;

        /// <summary>GeoJSON features per source id, as the style and SetSourceData gave them.</summary>
        public Dictionary<string, List<JObject>> Sources { get; } = new Dictionary<string, List<JObject>>();
        public Dictionary<string, MapLayer> Layers { get; } = new Dictionary<string, MapLayer>();

        public double Lon, Lat, Zoom, Heading, Tilt;
        public double FocusX = 0.5, FocusY = 0.5;
        public double Width => View != null && View.Width > 0 ? View.Width : 360;
        public double Height => View != null && View.Height > 0 ? View.Height : 720;

        /// <summary>Renders each RMapView that joins the app's visual tree, as the platform renderer does.</summary>
        public void Attach(Application app)
        {
            app.DescendantAdded += (s, e) =>
            {
                if (e.Element is RMapView view)
                    Device.BeginInvokeOnMainThread(() => OnElementChanged(view));
            };
            // A main page joins the application without DescendantAdded, so its tree is searched.
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage)) Find(app.MainPage);
            };
            app.RequestedThemeChanged += (s, e) => RefreshThemeLayers();
        }

        void Find(Element element)
        {
            if (element is RMapView view)
                Device.BeginInvokeOnMainThread(() => OnElementChanged(view));
            else if (element != null)
                foreach (var child in ((IElementController)element).LogicalChildren) Find(child);
        }

        void OnElementChanged(RMapView view)
        {
            if (view == View) return;
            try
            {
                View = view;
                Sources.Clear();
                Layers.Clear();
                Handler.AddControls();
                Device.BeginInvokeOnMainThread(OnMapReady);
            }
            catch (Exception exc)
            {
                logger.Error(exc, "Error in MapRenderer OnElementChanged");
            }
        }

        void OnMapReady()
        {
            try
            {
                InitializeServices();
                SetStyle(View.Options.StyleUrl);
                _viewStateTimer = new Timer(s => Execute.OnUIThread(() => Handler.HandleViewStateChange(ViewData())));
                View.IsReady = true;
            }
            catch (Exception exc)
            {
                logger.Error(exc, $"Error in {nameof(OnMapReady)}");
            }
        }

        void InitializeServices()
        {
            var container = IoC.Get<SimpleContainer>();
            var mapService = new MapService<MapRenderer>(View, this);
            var camera = new HostCameraService(mapService);
            _highlight = new HostHighlightService(mapService, camera);
            _tracking = new HostUserLocationTrackingService(mapService, camera, IoC.Get<UserLocationService>(), _highlight);
            container.NewInstance(mapService);
            container.NewInstance<IHighlightService>(_highlight);
            container.NewInstance<ICameraService>(camera);
            container.NewInstance<IUserLocationTrackingService>(_tracking);
            container.NewInstance<ILayersService>(new HostLayersService(mapService));
            container.NewInstance<ISourcesService>(new HostSourcesService(mapService));
        }

        void SetStyle(string url)
        {
            var view = View;
            http.GetStringAsync(url).ContinueWith(t => Device.BeginInvokeOnMainThread(() =>
            {
                if (view != View) return;
                if (t.IsFaulted) logger.Warn($"Map style {url} failed: {t.Exception?.GetBaseException().Message}");
                else OnStyleLoaded(t.Result);
            }));
        }

        void OnStyleLoaded(string json)
        {
            try
            {
                var style = JObject.Parse(json);
                // Only a GeoJSON source whose data is an inline object with a features array gets
                // features here. A source whose data is a URL stays an empty list, as does a
                // vector or raster source, whereas Mapbox would load that data.
                foreach (var source in (JObject)style["sources"] ?? new JObject())
                    Sources[source.Key] = ((source.Value["data"] as JObject)?["features"] as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
                // Of each style layer only its id, source and layout visibility are kept. Its
                // filter, minzoom and maxzoom are dropped, so a layer here counts as drawn for
                // every feature of its source at every zoom, unlike on a Mapbox map.
                foreach (var layer in (style["layers"] as JArray ?? new JArray()).OfType<JObject>())
                    Layers[(string)layer["id"]] = new MapLayer { Source = (string)layer["source"], Visible = (string)layer["layout"]?["visibility"] != "none" };

                Handler.ConnectToDatabase(Path.Combine(Environment.GetEnvironmentVariable("JALLATRO_DATA_DIR") ?? ".", "mbgl-offline.db"));
                _tracking.Initialize();
                _highlight.Initialize();
                Handler.HandleNewStyle(JsonConvert.DeserializeObject<MapboxStyle>(json));
                Handler.HandleInitialViewState();
                SetInitialLayerVisibility();
                if (!View.IsStyleLoaded)
                    View.IsStyleLoaded = true;
            }
            catch (Exception exc)
            {
                logger.Error(exc, $"Error in {nameof(OnStyleLoaded)}");
            }
        }

        void SetInitialLayerVisibility()
        {
            RefreshThemeLayers();
            var groups = View.Groups.ToList();
            if (View.MapStyle.Metadata.PersistLayerSettings)
            {
                foreach (var ls in Handler.DatabaseService.GetLayersSettings())
                {
                    var index = groups.FindIndex(g => g.Id.Equals(ls.Id));
                    if (index != -1)
                    {
                        if (ls.Visible.HasValue) View.MapStyle.Metadata.Groups[index].Visible = ls.Visible.Value;
                    }
                    else if (ls.Visible.HasValue && Layers.TryGetValue(ls.Id, out var l))
                    {
                        l.Visible = ls.Visible.Value;
                    }
                }
            }
            foreach (var group in groups)
                foreach (var layer in View.MapStyle.Layers.Where(l => !string.IsNullOrWhiteSpace(l.Metadata.GroupId) && group.Id.Equals(l.Metadata.GroupId)))
                    if (Layers.TryGetValue(layer.Id, out var l))
                        l.Visible = group.Visible;
        }

        void RefreshThemeLayers()
        {
            var theme = Application.Current.UserAppTheme == OSAppTheme.Dark ? "dark" : "light";
            foreach (var id in Layers.Keys.Where(k => k.EndsWith(theme, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                Layers[id].Visible = true;
                var prefix = id.Substring(0, id.Length - theme.Length - 1);
                foreach (var other in Layers.Where(l => l.Key.StartsWith(prefix) && l.Key != id))
                    other.Value.Visible = false;
            }
        }

        public RMapViewData ViewData() => new RMapViewData { Center = new[] { Lon, Lat }, Zoom = Zoom, Heading = Heading, Tilt = Tilt };

        /// <summary>Moves the camera and reports it as the platform map's camera-move events do.</summary>
        public void MoveCamera(double lon, double lat, double zoom, double heading, double tilt)
        {
            (Lon, Lat, Zoom, Heading, Tilt) = (lon, lat, zoom, heading, tilt);
            if (Math.Abs(Lon - _lastLng) >= 0.00005 || Math.Abs(Lat - _lastLat) >= 0.00005)
            {
                Handler.HandleMove(new RMapLngLat(Lon, Lat));
                (_lastLng, _lastLat) = (Lon, Lat);
            }
            if (Math.Abs(Heading - _lastBearing) >= 0.5) Handler.HandleRotate(Heading);
            _lastBearing = Heading;
            if (Math.Abs(Tilt - _lastTilt) >= 0.5) Handler.HandleTilt(Tilt);
            _lastTilt = Tilt;
            Handler.HandleCameraPositionChange(ViewData());
            _viewStateTimer?.Change(30, -1);
        }

        #region Projection (web mercator, 512 px tiles, screen in device-independent units)

        static (double x, double y) World(double lon, double lat, double zoom)
        {
            var size = 512 * Math.Pow(2, zoom);
            var sin = Math.Sin(lat * Math.PI / 180);
            return ((lon + 180) / 360 * size, (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * size);
        }

        /// <summary>
        /// Tilt takes no part in this projection, so the screen is always a flat top-down view
        /// turned by the heading. Mapbox draws a pitched map in perspective; here SetFocus only
        /// shifts the target's place on screen.
        /// </summary>
        public ScreenPoint ToScreen(double lon, double lat)
        {
            var (cx, cy) = World(Lon, Lat, Zoom);
            var (px, py) = World(lon, lat, Zoom);
            double dx = px - cx, dy = py - cy, r = -Heading * Math.PI / 180;
            return new ScreenPoint(Width * FocusX + dx * Math.Cos(r) - dy * Math.Sin(r), Height * FocusY + dx * Math.Sin(r) + dy * Math.Cos(r));
        }

        public (double lon, double lat) FromScreen(double sx, double sy)
        {
            var (cx, cy) = World(Lon, Lat, Zoom);
            double ox = sx - Width * FocusX, oy = sy - Height * FocusY, r = Heading * Math.PI / 180;
            double x = cx + ox * Math.Cos(r) - oy * Math.Sin(r), y = cy + ox * Math.Sin(r) + oy * Math.Cos(r);
            var size = 512 * Math.Pow(2, Zoom);
            return (x / size * 360 - 180, Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y / size))) * 180 / Math.PI);
        }

        /// <summary>The zoom at which the lon/lat box fills the given screen size.</summary>
        public static double ZoomToFit(double west, double south, double east, double north, double width, double height)
        {
            var (x1, y1) = World(west, north, 0);
            var (x2, y2) = World(east, south, 0);
            return Math.Min(20, Math.Min(Math.Log(width / Math.Max(x2 - x1, 1e-9), 2), Math.Log(height / Math.Max(y2 - y1, 1e-9), 2)));
        }

        /// <summary>Each run of positions in a GeoJSON coordinates array (a point gives a run of one).</summary>
        public static IEnumerable<List<(double lon, double lat)>> Paths(JToken coordinates)
        {
            if (!(coordinates is JArray a) || a.Count == 0) yield break;
            if (a[0].Type != JTokenType.Array)
                yield return new List<(double, double)> { ((double)a[0], (double)a[1]) };
            else if (((JArray)a[0]).Count > 0 && a[0][0].Type != JTokenType.Array)
                yield return a.Select(c => ((double)c[0], (double)c[1])).ToList();
            else
                foreach (var path in a.SelectMany(Paths)) yield return path;
        }

        /// <summary>
        /// Each geometry is measured only to its vertices and edges, so a polygon is hit near its
        /// outline but not deep inside it. A Mapbox rendered-feature query would return a fill
        /// whose area contains the point. A point is hit within the same pixel distance whatever
        /// icon is drawn for it.
        /// </summary>
        double ScreenDistance(JToken geometry, ScreenPoint p)
        {
            var best = double.MaxValue;
            foreach (var path in Paths(geometry?["coordinates"]))
            {
                var pts = path.Select(c => ToScreen(c.lon, c.lat)).ToList();
                best = Math.Min(best, pts[0].Distance(p));
                for (var i = 1; i < pts.Count; i++)
                {
                    var (a, b) = (pts[i - 1], pts[i]);
                    var len = (b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y);
                    var t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * (b.X - a.X) + (p.Y - a.Y) * (b.Y - a.Y)) / len));
                    best = Math.Min(best, new ScreenPoint(a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y)).Distance(p));
                }
            }
            return best;
        }

        /// <summary>Features of the visible layers drawn within the distance of the screen point, top layer first.</summary>
        IEnumerable<JObject> FeaturesAt(ScreenPoint p, IEnumerable<string> layerIds, double distance)
        {
            var ids = layerIds.ToList();
            return Layers.Reverse().Where(l => ids.Contains(l.Key) && l.Value.Visible && l.Value.Source != null && Sources.ContainsKey(l.Value.Source))
                .SelectMany(l => Sources[l.Value.Source]).Where(f => ScreenDistance(f["geometry"], p) <= distance);
        }

        #endregion

        #region Taps

        FeatureCollection<object, RMapTapProperties> FtsAtPoint(double lon, double lat, RMapUserAction.Types actionType)
        {
            var screen = ToScreen(lon, lat);
            var collection = new FeatureCollection<object, RMapTapProperties>
            {
                properties = new RMapTapProperties { ActionType = actionType, MapCoordinate = (lon, lat), ScreenCoordinate = screen, Zoom = Zoom }
            };
            collection.features = FeaturesAt(screen, View.GetIdentifiableLayers() ?? new string[0], HitPx).Select(f =>
            {
                var x = (JObject)f.DeepClone();
                x.Remove("geometry");
                return Feature.DeserializeFromJObject<object>(x);
            }).ToList();
            return collection;
        }

        string Tap(double lon, double lat)
        {
            Handler.HandleUserAction(RMapUserAction.Create(RMapUserAction.Types.Tap));
            var collection = FtsAtPoint(lon, lat, RMapUserAction.Types.Tap);
            if (Handler.CheckControlTap(collection)) return "map control tapped";
            if (Handler.CheckClusterTap(collection)) return "map cluster tapped";
            if (collection.features.Count > 0)
            {
                Handler.EmitTap(collection);
                return Tapped(collection);
            }
            if (_tracking.GetUserLocationVisibility() && FeaturesAt(ToScreen(lon, lat), _tracking.LayerIds, HitPx * 4 / 3).Any()
                && Handler.HasAnyMyLocationListeners())
            {
                Handler.EmitMyLocationTap(View.UserLocation);
                return "my location tapped";
            }
            Handler.EmitTap(collection);
            return Tapped(collection);
        }

        string LongTap(double lon, double lat)
        {
            var collection = FtsAtPoint(lon, lat, RMapUserAction.Types.LongTap);
            Handler.HandleUserAction(RMapUserAction.Create(RMapUserAction.Types.LongTap, hide: true));
            Handler.EmitTap(collection);
            return Tapped(collection);
        }

        static string Tapped(FeatureCollection<object, RMapTapProperties> c) =>
            $"map {c.properties.ActionType} at {c.properties.MapCoordinate.Item1:0.#####} {c.properties.MapCoordinate.Item2:0.#####}: {c.features.Count} feature(s)"
            + string.Concat(c.features.Select(f => " " + ((f.properties as JObject)?["Id"] ?? "?")));

        #endregion

        /// <summary>Runs a typed map command: tap|long &lt;lon&gt; &lt;lat&gt;, or summary.</summary>
        public string Command(string args)
        {
            var a = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 1 && a[0] == "summary")
                return Device.InvokeOnMainThreadAsync(Summary).GetAwaiter().GetResult();
            if (a.Length == 3 && (a[0] == "tap" || a[0] == "long")
                && double.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon)
                && double.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat))
            {
                if (View?.IsStyleLoaded != true) return "map not ready";
                return Device.InvokeOnMainThreadAsync(() => a[0] == "tap" ? Tap(lon, lat) : LongTap(lon, lat)).GetAwaiter().GetResult();
            }
            return "usage: map tap|long <lon> <lat> | map summary";
        }

        public string Summary()
        {
            if (View == null) return "map: none shown";
            var sb = new StringBuilder();
            sb.AppendLine($"map: ready {View.IsReady}, style loaded {View.IsStyleLoaded}");
            sb.AppendLine(FormattableString.Invariant($"camera: {Lon:0.#####} {Lat:0.#####} zoom {Zoom:0.##} heading {Heading:0.#} tilt {Tilt:0.#}"));
            var here = _tracking == null ? null : Sources.GetValueOrDefault(_tracking.SourceId)?.FirstOrDefault();
            var pos = Paths(here?["geometry"]?["coordinates"]).FirstOrDefault()?.First();
            sb.AppendLine($"user location: {(pos == null ? "none" : FormattableString.Invariant($"{pos.Value.lon:0.#####} {pos.Value.lat:0.#####}"))}"
                + $", shown {_tracking?.GetUserLocationVisibility() == true}, tracking {_tracking?.GetUserTrackingMode()}");
            foreach (var s in Sources.Where(s => s.Value.Count > 0))
            {
                var titles = s.Value.Select(f => (string)(f["properties"]?["Title"] ?? f["properties"]?["Id"])).Where(t => t != null).Take(3).ToList();
                sb.AppendLine($"source {s.Key}: {s.Value.Count}{(titles.Count > 0 ? " (" + string.Join(", ", titles) + ")" : "")}");
            }
            sb.AppendLine("groups shown: " + string.Join(", ", View.Groups?.Where(g => g.Visible).Select(g => g.Id) ?? new string[0]));
            var faded = Layers.Where(l => l.Value.Opacity < 1).Select(l => l.Key).ToList();
            if (faded.Count > 0) sb.AppendLine("layers faded: " + string.Join(", ", faded));
            return sb.ToString().TrimEnd();
        }
    }

    public class HostCameraService : MapboxService, ICameraService
    {
        readonly MapRenderer _map;

        public HostCameraService(MapService<MapRenderer> mapService) { _map = mapService.Map; }

        public bool TiltEnabled { get; set; } = true;
        public RMapCameraRelativeCenter RelativeCenter { get; private set; }

        public void Pan(RMapPanPosition pos, RMapPanPositionOptions opts)
        {
            double lon = _map.Lon, lat = _map.Lat;
            if (pos.X.HasValue && pos.Y.HasValue)
            {
                if (opts.Projection != null && opts.Projection != "EPSG:4326")
                {
                    (pos.X, pos.Y) = GisHelper.Convert2Epsg4326(pos.X.Value, pos.Y.Value);
                    opts.Projection = "EPSG:4326";
                }
                if (pos.Y < -90 || pos.Y > 90 || pos.X < -180 || pos.X > 180)
                {
                    logger.Warn("Lat/Lon out of bounds - Y={0} X={1}", pos.Y, pos.X);
                    return;
                }
                (lon, lat) = (pos.X.Value, pos.Y.Value);
            }
            var center = opts.Center ?? RelativeCenter ?? new RMapCameraRelativeCenter();
            Execute.OnUIThread(() =>
            {
                SetFocus(center, opts.Tilt);
                _map.MoveCamera(lon, lat, opts.Zoom ?? _map.Zoom, opts.Heading ?? _map.Heading, opts.Tilt ?? _map.Tilt);
                opts.OnFinishCallback?.Invoke(new RMapCameraChangeFinishCallbackData());
            });
        }

        public void RotateTo(double heading, RMapRotateOptions opts = null)
        {
            opts = opts ?? new RMapRotateOptions();
            Execute.OnUIThread(() =>
            {
                var (lon, lat) = _map.FromScreen(_map.Width / 2, _map.Height / 2);
                SetFocus(RMapCameraRelativeCenter.Center, 0);
                _map.MoveCamera(lon, lat, _map.Zoom, heading, _map.Tilt);
                opts.OnFinishCallback?.Invoke(new RMapCameraChangeFinishCallbackData());
            });
        }

        public void FitTo(RMapFitToPosition pos, RMapFitToPositionOptions opts)
        {
            Execute.OnUIThread(() =>
            {
                try
                {
                    var geometry = pos.Geometry;
                    if (opts.Projection != null && opts.Projection != "EPSG:4326")
                        geometry = GisHelper.Convert2Epsg4326(geometry);
                    var coords = MapRenderer.Paths(JObject.FromObject(geometry)["coordinates"]).SelectMany(p => p).ToList();
                    double west = coords.Min(c => c.lon), east = coords.Max(c => c.lon), south = coords.Min(c => c.lat), north = coords.Max(c => c.lat);
                    var p = opts.Padding;
                    // The target sits in the middle of the padded part of the screen.
                    SetFocus(new RMapCameraRelativeCenter((p[0] + _map.Width - p[2]) / 2 / _map.Width, (p[1] + _map.Height - p[3]) / 2 / _map.Height), 0);
                    var zoom = MapRenderer.ZoomToFit(west, south, east, north, _map.Width - p[0] - p[2], _map.Height - p[1] - p[3]);
                    _map.MoveCamera((west + east) / 2, (south + north) / 2, zoom, opts.Heading ?? _map.Heading, opts.Tilt ?? _map.Tilt);
                    opts.OnFinishCallback?.Invoke(new RMapCameraChangeFinishCallbackData());
                }
                catch (Exception e)
                {
                    logger.Error(e);
                }
            });
        }

        public void SetViewData(RMapViewData data)
        {
            Execute.OnUIThread(() => _map.MoveCamera(data.Center.ElementAt(0), data.Center.ElementAt(1), data.Zoom, data.Heading, data.Tilt));
        }

        public bool IsLocationInView(Point point)
        {
            var p = _map.ToScreen(point.coordinates[0], point.coordinates[1]);
            return p.X >= 0 && p.X <= _map.Width && p.Y >= 0 && p.Y <= _map.Height;
        }

        public void SetRelativeCenter(RMapCameraRelativeCenter center) => RelativeCenter = center;

        /// <summary>Where the camera target sits on screen; the vertical offset grows with tilt as the padding does on the phone.</summary>
        void SetFocus(RMapCameraRelativeCenter center, double? tilt)
        {
            _map.FocusX = center.X;
            _map.FocusY = 0.5 + (center.Y - 0.5) * (1 + (tilt ?? 0) / 60);
        }
    }

    public class HostHighlightService : HighlightService, IHighlightService
    {
        readonly MapRenderer _map;

        public HostHighlightService(MapService<MapRenderer> mapService, ICameraService cameraService) : base(cameraService) { _map = mapService.Map; }

        /// <summary>Adds the highlight sources and layers once the style is loaded.</summary>
        public void Initialize()
        {
            foreach (var id in new[] { MarkersSourceId, LinesSourceId, CirclesSourceId })
            {
                _map.Sources[id] = new List<JObject>();
                _map.Layers[id] = new MapLayer { Source = id };
            }
        }

        void Set(string sourceId, params JObject[] features) => Execute.OnUIThread(() =>
        {
            if (_map.Sources.ContainsKey(sourceId)) _map.Sources[sourceId] = features.ToList();
        });

        internal static JObject ToFeature(object geometry, object properties) =>
            new JObject { ["type"] = "Feature", ["geometry"] = JObject.FromObject(geometry), ["properties"] = JObject.FromObject(properties) };

        public override void DrawMarker(Point point, RMapMarkerHighlightOptions opts)
        {
            Set(MarkersSourceId, ToFeature(point, new Dictionary<string, object> { [Key_MarkerIcon] = opts.Marker, ["Title"] = "marker " + opts.Marker }));
            Pan(point, opts);
        }

        public override void ClearMarkers() => Set(MarkersSourceId);

        public override void DrawLine(LineString lineString, RMapLineHighlightOptions opts) =>
            Set(LinesSourceId, ToFeature(lineString, new Dictionary<string, object> { [Key_LineColor] = opts.Color, [Key_LineOpacity] = opts.Opacity, [Key_LineWidth] = opts.Width, ["Title"] = "line " + opts.Color }));

        public override void DrawLine(MultiLineString multiLineString, RMapLineHighlightOptions opts)
        {
            var colors = opts.Color.Split('|');
            Set(LinesSourceId, multiLineString.coordinates.Select((c, i) => ToFeature(new LineString { coordinates = c },
                new Dictionary<string, object> { [Key_LineColor] = colors[i % colors.Length], [Key_LineOpacity] = opts.Opacity, [Key_LineWidth] = opts.Width, ["Title"] = "line " + colors[i % colors.Length] })).ToArray());
        }

        public override void ClearLines() => Set(LinesSourceId);

        public override void DrawCircle(Point point, RMapCircleHighlightOptions opts) => Set(CirclesSourceId, ToFeature(point, new Dictionary<string, object> { ["Title"] = "circle" }));

        public override void ClearCircles() => Set(CirclesSourceId);
    }

    public class HostUserLocationTrackingService : Lanvatec.AppXam.Map.Services.UserLocationTrackingService, IUserLocationTrackingService
    {
        readonly MapRenderer _map;

        public HostUserLocationTrackingService(MapService<MapRenderer> mapService, ICameraService cameraService, UserLocationService locationService, IHighlightService highlightService)
            : base(mapService, cameraService, locationService, highlightService)
        {
            _map = mapService.Map;
        }

        public string SourceId => GeolocatorSourceId;

        /// <summary>The marker and heading layers that a tap on the user location hits.</summary>
        public IList<string> LayerIds => new[] { LocationOuterCircleLayerId, LocationInnerCircleLayerId, HeadingLayerId };

        /// <summary>Adds the location source and layers once the style is loaded.</summary>
        public void Initialize()
        {
            _map.Sources[GeolocatorSourceId] = new List<JObject>();
            foreach (var id in new[] { AccuracyLayerId, LocationOuterCircleLayerId, LocationInnerCircleLayerId, HeadingLayerId })
                _map.Layers[id] = new MapLayer { Source = GeolocatorSourceId };
            RefreshVisibility();
        }

        protected override void UpdateUserLocation(RMapUserLocation location = null)
        {
            Execute.OnUIThread(() =>
            {
                if (GetUserLocationVisibility() && userLocationOptions != null)
                {
                    if (location == null) location = _locationService.GetLastUserLocation();
                    if (location == null) return;
                    var c = location.Coordinates;
                    _map.Sources[GeolocatorSourceId] = new List<JObject> { HostHighlightService.ToFeature(Point.CreateFromLonLat(c.Longitude.Value, c.Latitude.Value),
                        new Dictionary<string, object> { [Key_HeadingIconRotate] = c.Heading ?? 0, ["Title"] = "user location" }) };
                    _lastPos = location;
                    if (GetUserTrackingMode() != RMapUserTrackingMode.None)
                        PanToCurrentTrackingMode(true);
                }
            });
        }

        protected override void RefreshVisibility()
        {
            foreach (var id in LayerIds.Append(AccuracyLayerId))
                if (_map.Layers.TryGetValue(id, out var layer)) layer.Visible = GetUserLocationVisibility();
        }

        /// <summary>There are no touch gestures here, so there is no move threshold to change.</summary>
        protected override void UpdateGestureThresholds() { }
    }

    public class HostLayersService : MapboxService, ILayersService
    {
        readonly MapRenderer _map;

        public HostLayersService(MapService<MapRenderer> mapService) { _map = mapService.Map; }

        public void SetLayerVisibility(string id, bool visible)
        {
            if (_map.Layers.TryGetValue(id, out var layer)) layer.Visible = visible;
        }

        public void SetGroupsOpacity(IEnumerable<string> ids, float opacity)
        {
            Execute.OnUIThread(() =>
            {
                if (_map.View.MapStyle == null)
                {
                    logger.Warn("MapStyle null");
                    return;
                }
                foreach (var l in _map.View.MapStyle.Layers.Where(l => ids.Contains(l.Metadata.GroupId)))
                    if (_map.Layers.TryGetValue(l.Id, out var layer)) layer.Opacity = opacity;
            });
        }
    }

    public class HostSourcesService : MapboxService, ISourcesService
    {
        readonly MapRenderer _map;

        public HostSourcesService(MapService<MapRenderer> mapService) { _map = mapService.Map; }

        public void SourceExists(string sourceId, Action<bool> result) => Execute.OnUIThread(() => result?.Invoke(_map.Sources.ContainsKey(sourceId)));

        public void SetSourceData(string sourceId, FeatureCollection<object, object> data)
        {
            if (string.IsNullOrWhiteSpace(sourceId)) throw new ArgumentException("sourceId");
            if (data == null) data = new FeatureCollection<object, object>();
            var features = (JObject.Parse(JsonConvert.SerializeObject(data))["features"] as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
            Execute.OnUIThread(() =>
            {
                if (_map.Sources.ContainsKey(sourceId)) _map.Sources[sourceId] = features;
                else LogManager.GetCurrentClassLogger().Error($"Cannot find source with ID '{sourceId}'.");
            });
        }
    }
}
