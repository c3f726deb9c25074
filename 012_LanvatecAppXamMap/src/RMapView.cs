using Caliburn.Micro;
using Newtonsoft.Json;
using NLog;
using Lanvatec.AppXam.CaliburnMicro;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Map.Interfaces;
using Lanvatec.AppXam.Map.Services;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Point = Lanvatec.Owin.Common.GeoJSON.Geometry.Point;

namespace Lanvatec.AppXam.Map
{
    public class RMapView : Grid, IRMapViewSharedHandler
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly Dictionary<string, ScreenTapCommand> screenTapCommands = new Dictionary<string, ScreenTapCommand>();
        private Timer _viewStateToStorageTimer;
        private DataService _databaseService;
        private bool _isDisposed;

        /// <summary>
        /// Predefined 'way.line' source id for LineString way features.
        /// </summary>
        public static string RouteLineStringSource { get { return "way.line"; } }

        /// <summary>
        /// Predefined 'way.points' source id for waypoint features.
        /// </summary>
        public static string RoutePointSource { get { return "way.points"; } }

        /// <summary>
        /// Predefined 'way.events' source id for active route events.
        /// </summary>
        public static string RouteEventSource { get { return "way.events"; } }

        /// <summary>
        /// Predefined 'way.labels' layer id for LineString label.
        /// </summary>
        public static string RouteLabelsLayer { get { return "way.labels"; } }

        /// <summary>
        /// Predefined 'way.labels' source id for LineString labels.
        /// </summary>
        public static string RouteLabelsSource { get { return "way.labels"; } }

        private static readonly BindablePropertyKey IsReadyPropertyKey = BindableProperty.CreateReadOnly(nameof(IsReady), typeof(bool), typeof(RMapView), false);

        /// <summary>
        /// Defines a <see cref="IsReady"/> BindableProperty.
        /// </summary>
        public static readonly BindableProperty IsReadyProperty = IsReadyPropertyKey.BindableProperty;

        /// <summary>
        /// Gets a value indicating if the <see cref="RMapView"/> is ready for processing of commands.
        /// </summary>
        public bool IsReady
        {
            get { return (bool)GetValue(IsReadyProperty); }
            set { SetValue(IsReadyPropertyKey, value); }
        }

        private static readonly BindablePropertyKey IsStyleLoadedPropertyKey = BindableProperty.CreateReadOnly(nameof(IsStyleLoaded), typeof(bool), typeof(RMapView), false);

        /// <summary>
        /// Defines a <see cref="IsStyleLoaded"/> BindableProperty.
        /// </summary>
        public static readonly BindableProperty IsStyleLoadedProperty = IsStyleLoadedPropertyKey.BindableProperty;

        /// <summary>
        /// Gets a value indicating if the <see cref="DTO.Mapbox.MapboxStyle"/> is fully loaded.
        /// </summary>
        public bool IsStyleLoaded
        {
            get { return (bool)GetValue(IsStyleLoadedProperty); }
            set { SetValue(IsStyleLoadedPropertyKey, value); }
        }

        /// <summary>
        /// Gets the current <see cref="DTO.Mapbox.MapboxStyle"/>.
        /// </summary>
        public DTO.Mapbox.MapboxStyle MapStyle { get; private set; }

        /// <summary>
        /// Gets any <see cref="DTO.Mapbox.MapboxLayerGroupMetadata"/> define in the current <see cref="DTO.Mapbox.MapboxStyle"/>.
        /// </summary>
        public IList<DTO.Mapbox.MapboxLayerGroupMetadata> Groups
        {
            get { return MapStyle?.Metadata?.Groups?.ToList(); }
        }

        /// <summary>
        /// Gets any <see cref="DTO.Mapbox.MapboxLayerGroupMetadata"/> that have UI visiblity in the current <see cref="DTO.Mapbox.MapboxStyle"/>.
        /// </summary>
        public IList<DTO.Mapbox.MapboxLayerGroupMetadata> UIGroups
        {
            get { return Groups.Where(x => x.UIVisible).ToList(); }
        }

        /// <summary>
        /// Gets current connected view options.
        /// </summary>
        public DTO.RMapViewOptions Options { get; }

        /// <summary>
        /// Gets current the user location.
        /// </summary>
        public DTO.RMapUserLocation UserLocation { get; private set; }

        /// <summary>
        /// Gets current the user debug location.
        /// </summary>
        public DTO.RMapUserLocation UserDebugLocation { get; private set; }

        /// <summary>
        /// Gets the current map camera position.
        /// </summary>
        public DTO.RMapViewData CameraPosition { get; private set; }

        /// <summary>
        /// Gets the current map controls.
        /// </summary>
        public Views.ControlsView Controls { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating if tilt gestures are enabled on the map.
        /// </summary>
        public bool TiltEnabled
        {
            get { return IoC.Get<ICameraService>().TiltEnabled; }
            set { IoC.Get<ICameraService>().TiltEnabled = value; }
        }

        DataService IRMapViewSharedHandler.DatabaseService
        {
            get { return _databaseService; }
        }

        /// <summary>
        /// Gets a value indicating if the current <see cref="RMapView"/> is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get => _isDisposed;
            private set
            {
                if (_isDisposed != value)
                {
                    _isDisposed = value;
                    OnPropertyChanged("IsDisposed");
                }
            }
        }

        /// <summary>
        /// Gets the current <see cref="DTO.RMapUserTrackingMode"/> mode.
        /// </summary>
        public DTO.RMapUserTrackingMode UserTrackingMode
        {
            get
            {
                var service = IoC.Get<IUserLocationTrackingService>();
                if (service != null)
                    return service.GetUserTrackingMode();
                return DTO.RMapUserTrackingMode.None;
            }
        }

        /// <summary>
        /// Event raised when the current view is ready for display. <see cref="IsReady"/> set to true.
        /// </summary>
        public event EventHandler Ready;

        /// <summary>
        /// Event raised when the requested style is fully loaded. <see cref="IsStyleLoaded"/> set to true.
        /// </summary>
        public event EventHandler StyleLoaded;

        /// <summary>
        /// Event raised when a <see cref="DTO.RMapUserAction"/> is triggered on the map.
        /// </summary>
        public event EventHandler<DTO.RMapUserAction> UserAction;

        /// <summary>
        /// Event raised when the view state changes on the map.
        /// </summary>
        public event EventHandler<DTO.RMapViewData> ViewStateChange;

        /// <summary>
        /// Event raised when a tap/click event occurs on current <see cref="Views.RMapUserLocationView"/>.
        /// </summary>
        public event EventHandler<DTO.RMapUserLocation> MyLocationTap;

        /// <summary>
        /// Event raised when a tap/click event occurs on the map.
        /// </summary>
        public event EventHandler<FeatureCollection<object, DTO.RMapTapProperties>> Tap;

        /// <summary>
        /// Event raised when a map move event occurs. Fired by touch, rotation or flyTo.
        /// </summary>
        public event EventHandler<DTO.RMapLngLat> Move;

        /// <summary>
        /// Event raised when a map rotation event occurs. Fired by touch.
        /// </summary>
        public event EventHandler<double> Rotate;

        /// <summary>
        /// Event raised when a map tilt event occurs.
        /// </summary>
        public event EventHandler<double> Tilt;

        /// <summary>
        /// Event raised when the <see cref="DTO.RMapUserTrackingMode"/> changes on the map.
        /// </summary>
        public event EventHandler<DTO.RMapUserTrackingMode> TrackingModeChange;

        /// <summary>
        /// Event raised when the <see cref="DTO.RMapUserTrackingMode"/> breaks on the map.
        /// </summary>
        public event EventHandler<DTO.RMapUserTrackingMode> TrackingModeBreak;

        void IRMapViewSharedHandler.HandleNewStyle(DTO.Mapbox.MapboxStyle style)
        {
            if (style != MapStyle)
            {
                if (_viewStateToStorageTimer != null)
                {
                    // Stops the old timer before it is replaced, so a save that is still pending
                    // never runs after the style changes.
                    _viewStateToStorageTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }

                MapStyle = style;

                // Reads Metadata without a null check, so every style passed in must carry
                // metadata.
                if (MapStyle.Metadata.PersistView)
                {
                    // This constructor sets no due time, so the timer only fires when
                    // HandleViewStateChange arms it. It then writes the latest CameraPosition, not
                    // the position that armed it.
                    _viewStateToStorageTimer = new Timer(async (object s) =>
                    {
                        // Skips the save until a camera position has been reported at least once.
                        if (CameraPosition != null)
                        {
                            _databaseService.CacheViewData(CameraPosition);
                            await _databaseService.SaveToDatabase();
                        }
                    });
                }
                else
                {
                    // Leaving the field null turns view-state changes into no-ops for storage when
                    // the style does not persist its view.
                    _viewStateToStorageTimer = null;
                }
            }
        }

        void IRMapViewSharedHandler.HandleUserAction(DTO.RMapUserAction action)
        {
            UserAction?.Invoke(this, action);
        }

        void IRMapViewSharedHandler.HandleCameraPositionChange(DTO.RMapViewData position)
        {

            CameraPosition = position;
        }

        void IRMapViewSharedHandler.HandleViewStateChange(DTO.RMapViewData data)
        {
            ViewStateChange?.Invoke(this, data);

            if (_viewStateToStorageTimer != null)
            {
                // Each change pushes the single-shot timer back to one second. A burst of moves
                // therefore leads to one save, one second after the last change. For example,
                // changes at 0 ms, 400 ms and 900 ms give one save at about 1900 ms.
                _viewStateToStorageTimer.Change(1000, Timeout.Infinite);
            }
        }

        bool IRMapViewSharedHandler.CheckControlTap(FeatureCollection<object, DTO.RMapTapProperties> data)
        {
            // If screen-tap command and position contains the tap coordinate, return true
            var tuple = screenTapCommands.ToList().Find(e => e.Value != null && e.Value.Position.Contains(data.properties.ScreenCoordinate));

            // A matching region without a command still lets the tap through as a normal map tap.
            if (tuple.Value != null && tuple.Value.Command != null)
            {
                tuple.Value.Command.Execute(null);
                return true;
            }

            return false;
        }

        bool IRMapViewSharedHandler.CheckClusterTap(FeatureCollection<object, DTO.RMapTapProperties> data)
        {
            // Explode the cluster by panning to its map coordinates at the tapped zoom
            if (data.properties.IsCluster)
            {
                // Pans to the cluster's map coordinate at the zoom carried in the tap properties,
                // animated over 500 ms.
                Pan(new DTO.RMapPanPosition()
                {
                    X = data.properties.MapCoordinate.Item1,
                    Y = data.properties.MapCoordinate.Item2,
                },
                new DTO.RMapPanPositionOptions()
                {
                    Zoom = data.properties.Zoom,
                    AnimateDuration = 500
                });

                return true;
            }

            return false;
        }

        void IRMapViewSharedHandler.EmitTap(FeatureCollection<object, DTO.RMapTapProperties> data)
        {
            Tap?.Invoke(this, data);
        }

        void IRMapViewSharedHandler.EmitMyLocationTap(DTO.RMapUserLocation data)
        {
            MyLocationTap?.Invoke(this, data);
        }

        bool IRMapViewSharedHandler.HasAnyMyLocationListeners()
        {
            // Lets callers find out whether anyone listens for location taps, so they can skip
            // that handling when no one does.
            return MyLocationTap != null && MyLocationTap.GetInvocationList().Count() > 0;
        }

        void IRMapViewSharedHandler.HandleMove(DTO.RMapLngLat lngLat)
        {
            Move?.Invoke(this, lngLat);
        }

        void IRMapViewSharedHandler.HandleRotate(double heading)
        {
            Rotate?.Invoke(this, heading);
        }

        void IRMapViewSharedHandler.HandleTilt(double tilt)
        {
            Tilt?.Invoke(this, tilt);
        }

        void IRMapViewSharedHandler.HandleInitialViewState()
        {
            var camera = IoC.Get<ICameraService>();

            // A known user location takes priority over both the saved view and the style
            // defaults. It also turns on the location indicator.
            if (UserLocation != null)
            {
                // If the user's coordinates are available, send the camera to there immediately
                SetUserLocationVisibility(true);

                // Longitude and Latitude are nullable and read with .Value, so a location with
                // missing coordinates throws here. The view is centred on the user at zoom 12,
                // with no tilt and north up.
                camera.SetViewData(new DTO.RMapViewData()
                {
                    Center = new List<double>() { UserLocation.Coordinates.Longitude.Value, UserLocation.Coordinates.Latitude.Value },
                    Zoom = 12,
                    Tilt = 0,
                    Heading = 0,
                });
            }
            else
            {
                // Otherwise load a view from DB, if saved and persisted, or from map style configs

                double[] center;

                // A saved view is used only when the style persists views and the database holds
                // one. Otherwise the camera falls back to the style's centre, zoom, tilt and
                // heading.
                if (MapStyle.Metadata.PersistView)
                {
                    var viewData = _databaseService.GetViewData();

                    if (viewData != null)
                    {
                        camera.SetViewData(viewData);
                        // The return skips the style defaults below, so a saved view fully
                        // replaces them.
                        return;
                    }
                }

                center = MapStyle.Metadata.Center;

                camera.SetViewData(new DTO.RMapViewData()
                {
                    Center = center,
                    Zoom = MapStyle.Metadata.Zoom,
                    Tilt = MapStyle.Metadata.Tilt,
                    Heading = MapStyle.Metadata.Heading,
                });
            }
        }

        void IRMapViewSharedHandler.HandleSetScreenCommand(string id, ScreenTapCommand command)
        {
            // Setting a command for an id that already exists replaces the earlier command for
            // that id.
            screenTapCommands[id] = command;
        }

        void IRMapViewSharedHandler.ConnectToDatabase(string path)
        {
            // Everything that caches or saves view and layer settings uses this service. It must
            // run before the style or any group change, or those paths dereference null.
            _databaseService = new DataService(path);
        }

        void IRMapViewSharedHandler.AddControls()
        {
            // Controls is created in the constructor, so calling this more than once adds the same
            // view again.
            Children.Add(Controls);
        }

        /// <summary>
        /// Initialised a new instance of <see cref="RMapView"/>.
        /// </summary>
        public RMapView() : this(null)
        {

        }

        /// <summary>
        /// Initialised a new instance of <see cref="RMapView"/>.
        /// </summary>
        /// <param name="options"><see cref="DTO.RMapViewOptions"/>.</param>
        public RMapView(DTO.RMapViewOptions options)
        {
            ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });

            // A copy of the options is taken, so a null argument still gives a usable Options
            // object.
            Options = new DTO.RMapViewOptions(options);
            // The controls get a reference back to this view. They are added to the grid only
            // through AddControls.
            Controls = new Views.ControlsView(this);

            // Configure required custom services
            IoC.Get<SimpleContainer>().NewInstance(new UserLocationService());
        }

        /// <summary>
        /// Raise when a bindable property changes.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // The tracking handlers are attached each time IsReady turns true. If IsReady goes
            // false and then true again, the handlers are attached twice and events arrive twice.
            if (propertyName == nameof(IsReady) && IsReady)
            {
                var tracking = IoC.Get<IUserLocationTrackingService>();

                tracking.TrackingModeChange += OnTrackingModeChange;
                tracking.TrackingModeBreak += OnTrackingModeBreak;

                // Ready fires only after the tracking events are wired, so Ready handlers can
                // already rely on TrackingModeChange.
                Ready?.Invoke(this, null);
            }

            if (propertyName == nameof(IsStyleLoaded) && IsStyleLoaded)
            {
                StyleLoaded?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Gets a list of identifiable layer Ids in the current <see cref="DTO.Mapbox.MapboxStyle"/>.
        /// </summary>
        public string[] GetIdentifiableLayers()
        {
            // Returns null, not an empty array, when no style or layers are loaded. Every layer
            // needs Metadata here.
            return MapStyle?.Layers?.Where(l => l.Metadata.IncludeInIdentify).Select(x => x.Id).ToArray();
        }

        #region Layer Drawing

        /// <summary>
        /// Highlight a <see cref="Geometry"/> on the map.
        /// </summary>
        /// <param name="highlight">A <see cref="Geometry"/> type.</param>
        /// <param name="options"><see cref="DTO.RMapHighlightOptions"/>.</param>
        public void Highlight(IGeometry highlight, DTO.RMapHighlightOptions options = null)
        {
            // A null options argument becomes the default options, so the service always receives
            // an options object. The same applies to the draw methods below.
            if (options == null)
                options = new DTO.RMapHighlightOptions();

            var highlightService = IoC.Get<IHighlightService>();
            // When no highlight service is registered, the call silently does nothing.
            highlightService?.Highlight(highlight, options);
        }

        /// <summary>
        /// Draw a point <see cref="Feature"/> on the map.
        /// </summary>
        /// <param name="point">A geometry <see cref="Point.Coordinates"/> type.</param>
        /// <param name="options"><see cref="DTO.RMapMarkerHighlightOptions"/>.</param>
        public void DrawMarker(Point point, DTO.RMapMarkerHighlightOptions options = null)
        {
            if (options == null)
                options = new DTO.RMapMarkerHighlightOptions();

            var highlightService = IoC.Get<IHighlightService>();
            highlightService?.DrawMarker(point, options);
        }

        /// <summary>
        /// Draw a line <see cref="Feature"/> on the map.
        /// </summary>
        /// <param name="line">A geometry <see cref="LineString.Coordinates"/> type.</param>
        /// <param name="options"><see cref="DTO.RMapLineHighlightOptions"/>.</param>
        public void DrawLine(LineString line, DTO.RMapLineHighlightOptions options = null)
        {
            if (options == null)
                options = new DTO.RMapLineHighlightOptions();

            var highlightService = IoC.Get<IHighlightService>();
            highlightService?.DrawLine(line, options);
        }

        /// <summary>
        /// Draw a line <see cref="Feature"/> on the map.
        /// </summary>
        /// <param name="line">A geometry <see cref="MultiLineString.Coordinates"/> type.</param>
        /// <param name="options"><see cref="DTO.RMapLineHighlightOptions"/>.</param>
        public void DrawLine(MultiLineString line, DTO.RMapLineHighlightOptions options = null)
        {
            if (options == null)
                options = new DTO.RMapLineHighlightOptions();

            var highlightService = IoC.Get<IHighlightService>();
            highlightService?.DrawLine(line, options);
        }

        /// <summary>
        /// Draw a circle <see cref="Feature"/> on the map.
        /// </summary>
        /// <param name="point">A geometry <see cref="Point.Coordinates"/> type.</param>
        /// <param name="options"><see cref="DTO.RMapCircleHighlightOptions"/>.</param>
        public void DrawCircle(Point point, DTO.RMapCircleHighlightOptions options = null)
        {
            if (options == null)
                options = new DTO.RMapCircleHighlightOptions();

            var highlightService = IoC.Get<IHighlightService>();
            highlightService?.DrawCircle(point, options);
        }

        #endregion

        #region Camera

        /// <summary>
        /// Pan the view to a <see cref="Point"/>.
        /// </summary>
        /// <param name="position">The <see cref="DTO.RMapPanPosition"/> to pan to.</param>
        /// <param name="options">The <see cref="DTO.RMapPanPositionOptions"/> options.</param>
        public void Pan(DTO.RMapPanPosition position, DTO.RMapPanPositionOptions options)
        {
            // A null position becomes a default position, but options are passed on as given,
            // including null.
            if (position == null)
                position = new DTO.RMapPanPosition();

            var camera = IoC.Get<ICameraService>();
            camera?.Pan(position, options);
        }

        /// <summary>
        /// Rotate the current view to the specified heading.
        /// </summary>
        /// <param name="heading">The heading to rotate to.</param>
        /// <param name="options">The <see cref="DTO.RMapRotateOptions"/> options.</param>
        public void RotateTo(double heading, DTO.RMapRotateOptions options = null)
        {
            var camera = IoC.Get<ICameraService>();
            camera?.RotateTo(heading, options);
        }

        /// <summary>
        /// Fit the view to the current '<see cref="DTO.RMapFitToPosition.Coordinates"/> | <see cref="DTO.RMapFitToPosition.BoundingBox"/>
        /// </summary>
        /// <param name="position">The <see cref="DTO.RMapFitToPosition"/> to fit the map to.</param>
        /// <param name="options">The <see cref="DTO.RMapFitToPositionOptions"/> options.</param>
        public void Fit(DTO.RMapFitToPosition position, DTO.RMapFitToPositionOptions options)
        {
            var camera = IoC.Get<ICameraService>();
            camera?.FitTo(position, options);
        }

        #endregion

        #region Data

        /// <summary>
        /// Set a <see cref="DTO.Mapbox.MapboxSource"/> data.
        /// </summary>
        /// <param name="sourceId">The <see cref="DTO.Mapbox.MapboxSource.Id"/> to set.</param>
        /// <param name="data">The data to set.</param>
        public void SetSourceData(string sourceId, string data)
        {
            // The JSON is parsed into a feature collection, so the same checks and CRS conversion
            // as in the overload below apply.
            SetSourceData(
                sourceId,
                JsonConvert.DeserializeObject<FeatureCollection<object, object>>(data));
        }

        /// <summary>
        /// Test if a <see cref="DTO.Mapbox.MapboxSource"/> exists.
        /// </summary>
        /// <param name="sourceId">The <see cref="DTO.Mapbox.MapboxSource.Id"/> to test.</param>
        /// <param name="result">The action to apply.</param>
        public void SourceExists(string sourceId, Action<bool> result)
        {
            var sources = IoC.Get<ISourcesService>();
            if (sources != null)
            {
                // The result may arrive through the callback later rather than before this method
                // returns.
                sources.SourceExists(sourceId, result);
            }
            else
            {
                // Without a sources service the callback still runs and reports false, so callers
                // always get an answer when they supply one.
                if (result != null)
                {
                    result.Invoke(false);
                }
            }
        }

        /// <summary>
        /// Set the <see cref="DTO.Mapbox.MapboxSource"/> data.
        /// </summary>
        /// <param name="sourceId">The <see cref="DTO.Mapbox.MapboxSource.Id"/> to set.</param>
        /// <param name="data">The data to set.</param>
        public void SetSourceData(string sourceId, FeatureCollection<object, object> data)
        {
            var sourcesService = IoC.Get<ISourcesService>();
            if (sourcesService != null)
            {
                // Test a source exists first, some implementations throw errors with setSourceData
                sourcesService.SourceExists(sourceId, (bool exists) =>
                {
                    if (exists)
                    {
                        // A null collection becomes an empty one, which clears the source.
                        if (data == null)
                        {
                            data = new FeatureCollection<object, object>();
                        }

                        var target = "EPSG:4326";

                        // Convert any incoming coordinates from another CRS to EPSG:4326/WGS84

                        if (data.crs != null && data.crs.properties != null
                            && !string.IsNullOrWhiteSpace(data.crs.properties.name)
                            && !data.crs.properties.name.Equals(target))
                        {
                            // The geometries of the caller's collection are converted in place.
                            // The collection passed in is changed as well.
                            data.features.Apply(ft =>
                            {
                                ft.geometry = GisHelper.Convert2Epsg4326(ft.geometry);
                            });

                            // Renaming the CRS afterwards stops a second conversion if the same
                            // collection is set again.
                            data.crs.properties.name = target;
                        }

                        sourcesService.SetSourceData(sourceId, data);
                    }
                });
            }
        }

        #endregion

        #region Features

        /// <summary>
        /// The lock is static, so ShowRoutes calls from all map instances run one at a time, not
        /// just calls on the same view.
        /// </summary>
        private readonly static object showRoutesLock = new object();

        /// <summary>
        /// Show feature data.
        /// </summary>
        /// <param name="routes">The routes.</param>
        /// <param name="selected">Index of the route to emphasize into the top.</param>
        public void ShowRoutes(IList<DTO.RMapViewRoute> routes, int selected = 0)
        {
            // The reordering of the caller's list and the rebuild of all route sources happen
            // under the lock, so two callers cannot interleave their source updates.
            lock (showRoutesLock)
            {
                try
                {
                    // The selected route is moved to the end of the caller's list. It is then
                    // added last and drawn above the others. For example, with routes [A,B,C] and
                    // selected = 0, the list becomes [B,C,A]. The caller sees this change.
                    if (routes.Count > 1)
                    {
                        // Remove from data source, re-add it to bump it up in the collection - bubble sort, aka. one iteration move

                        var _tmp_selectedRoute = routes[selected];

                        routes.RemoveAt(selected);
                        routes.Add(_tmp_selectedRoute);
                        selected = routes.Count - 1;
                    }

                    FeatureCollection<object, object> lines = new FeatureCollection<object, object>();
                    FeatureCollection<object, object> points = new FeatureCollection<object, object>();
                    FeatureCollection<DTO.IRMapViewLabelFeatureProperties, object> labels = new FeatureCollection<DTO.IRMapViewLabelFeatureProperties, object>();
                    FeatureCollection<object, object> events = new FeatureCollection<object, object>();

                    for (var i = 0; i < routes.Count; i++)
                    {
                        var route = routes[i];
                        var label = route.Label;

                        if (i == selected)
                        {
                            // The selected route should have its points and events on display, other routes only have lines
                            points = routes[selected].WayPoints;
                            events.features = routes[selected].Events.features.ToList();
                        }

                        // Routes without label properties or geometry simply have no label. The
                        // SortKey is the route's position after reordering, so the moved route
                        // gets the highest key.
                        if (label.properties != null && label.geometry != null)
                        {
                            label.properties.SortKey = i;
                            label.properties.ContentName = RouteLabelsSource;

                            labels.features.Add(label);
                        }

                        // Each route adds its line features and then its FCD features to the one
                        // shared line source.
                        lines.features.AddRange(route.Line.features.ToList());
                        lines.features.AddRange(route.FCD.ToList());
                    }

                    SetSourceData(RouteLineStringSource, lines);
                    SetSourceData(RoutePointSource, points);
                    // Labels use a different feature type, so they go through the JSON overload to
                    // reach the generic collection.
                    SetSourceData(RouteLabelsSource, JsonConvert.SerializeObject(labels));

                    // Groups are dimmed only when there are events to show. ClearRoutes restores
                    // full opacity.
                    if (events != null && events.features.Count > 0)
                    {
                        // Dim all layer opacity

                        var _layerservice = IoC.Get<ILayersService>();
                        // The layer service is used without a null check, so a missing service
                        // throws. The error is logged by the catch below.
                        _layerservice.SetGroupsOpacity(MapStyle?.Metadata?.Groups?.Select(x => x.Id), 0.5f);

                        SetSourceData(RouteEventSource, events);
                    }
                }
                catch (Exception ex)
                {
                    // All errors are logged and swallowed, so a failed update leaves the sources
                    // in whatever state they had reached.
                    logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Clear all feature data.
        /// </summary>
        public void ClearRoutes()
        {
            try
            {
                var empty = new FeatureCollection<object, object>();

                SetSourceData(RouteLineStringSource, empty);
                SetSourceData(RoutePointSource, empty);
                // The same empty collection is used for every source. The label source also gets
                // the generic type here.
                SetSourceData(RouteLabelsSource, empty);

                // Restore layer opacity
                var _layerservice = IoC.Get<ILayersService>();
                // This undoes the 0.5 dimming that ShowRoutes applies when events are shown.
                _layerservice.SetGroupsOpacity(MapStyle?.Metadata?.Groups?.Select(x => x.Id), 1);

                SetSourceData(RouteEventSource, empty);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        #endregion

        #region User Location

        /// <summary>
        /// Configure the exposure and UI visibility of the user location point.
        /// </summary>
        /// <param name="visible">If true, user location and accurancy indicator is shown.</param>
        public void SetUserLocationVisibility(bool visible)
        {
            var trackingService = IoC.Get<IUserLocationTrackingService>();
            if (trackingService != null)
            {
                trackingService.SetUserLocationVisibility(visible);
            }
        }

        /// <summary>
        /// Set <see cref="DTO.RMapUserLocationOptions"/>.
        /// </summary>
        /// <param name="options">The user location options.</param>
        public void SetUserLocationOptions(DTO.RMapUserLocationOptions options = null)
        {
            var trackingService = IoC.Get<IUserLocationTrackingService>();
            if (trackingService != null)
            {
                trackingService.ApplyOptions(options);
            }
        }

        /// <summary>
        /// Process a new <see cref="DTO.RMapUserLocation"/> coordinate location.
        /// </summary>
        /// <param name="location"><see cref="DTO.RMapUserLocation"/></param>
        public void HandleNewUserLocation(DTO.RMapUserLocation location)
        {
            var locationService = IoC.Get<UserLocationService>();

            // The location is stored even when no location service is registered, so
            // HandleInitialViewState and IsUserLocationInView can still use it.
            UserLocation = location;
            locationService?.HandleNewUserLocation(location);
        }

        /// <summary>
        /// Process a new <see cref="DTO.RMapUserLocation"/> coordinate location.
        /// </summary>
        /// <param name="location"><see cref="DTO.RMapUserLocation"/></param>
        public void HandleNewUserDebugLocation(DTO.RMapUserLocation location)
        {
            var locationService = IoC.Get<UserLocationService>();

            UserDebugLocation = location;
            locationService?.HandleNewUserDebugLocation(location);
        }

        /// <summary>
        /// Reset the user debug location.
        /// </summary>
        public void ClearUserDebugLocation()
        {
            var locationService = IoC.Get<UserLocationService>();

            // The debug location is cleared only when the service exists, so the view and the
            // service stay in step.
            if (locationService != null)
            {
                UserDebugLocation = null;
                locationService.ClearUserDebugLocation();
            }
        }

        /// <summary>
        /// Set the <see cref="DTO.RMapUserTrackingMode"/>.
        /// </summary>
        /// <param name="mode"><see cref="DTO.RMapUserTrackingMode"/></param>
        /// <param name="animate">If true, the mode change is animated.</param>
        /// <param name="options"><see cref="DTO.RMapUserTrackingModeOptions"/></param>
        public void SetUserTrackingMode(DTO.RMapUserTrackingMode mode, bool animate = true, DTO.RMapUserTrackingModeOptions options = null)
        {
            var trackingService = IoC.Get<IUserLocationTrackingService>();
            if (trackingService != null)
            {
                trackingService.SetUserTrackingMode(mode, animate, options);
            }
        }

        /// <summary>
        /// Is the user location displayed within the camera's view port.
        /// </summary>
        /// <returns>True if the <see cref="Views.RMapUserLocationView"/> is in view.</returns>
        public bool IsUserLocationInView()
        {
            var trackingService = IoC.Get<IUserLocationTrackingService>();

            // Returns false while the location indicator is hidden, even if the coordinates are on
            // screen.
            if (UserLocation != null && trackingService != null && trackingService.GetUserLocationVisibility())
            {
                return IsLocationInView(Point.CreateFromLonLat(UserLocation.Coordinates.Longitude.Value, UserLocation.Coordinates.Latitude.Value));
            }

            return false;
        }

        /// <summary>
        /// Is a <see cref="Point"/> displayed within the camera's view port.
        /// </summary>
        /// <param name="point">The <see cref="Geometry.Point"/> to test.</param>
        /// <returns>True if within the current camera's view port.</returns>
        /// <seealso cref="ICameraService.IsLocationInView(Point)"/>
        public bool IsLocationInView(Point point)
        {
            var camera = IoC.Get<ICameraService>();
            // With no camera service this reports false, not "unknown".
            return camera != null && camera.IsLocationInView(point);
        }

        #endregion

        #region Camera

        /// <summary>
        /// Set the camera's relative centers offset to the current center, so that location is shown offset from the center.
        /// </summary>
        /// <param name="padding">The desired relative screen offset.</param>
        public void SetCameraRelativeCenter(DTO.RMapCameraRelativeCenter padding)
        {
            var camera = IoC.Get<ICameraService>();
            if (camera != null)
            {
                camera.SetRelativeCenter(padding);
            }
        }

        #endregion

        #region Groups, Layers & Layer Settings & Visibility

        /// <summary>
        /// Set visibility of a named map layer group and its layers.
        /// </summary>
        /// <param name="groupId">The group id to change visibility.</param>
        /// <param name="visible">If true, layer group is shown.</param>
        /// <remarks>
        /// Visibility is cached locally as <see cref="Cache.CacheLayerSettings"/>.
        /// </remarks>
        public void SetGroupVisibility(string groupId, bool visible)
        {
            // Blank ids are rejected before lookup, because the comparison below calls Equals on
            // groupId.
            if (string.IsNullOrWhiteSpace(groupId))
            {
                throw new ArgumentNullException(nameof(groupId));
            }

            // Groups builds a new list from the style on every access. Its index matches
            // Metadata.Groups, so the index can be used to write back into the style.
            var groupIndex = Groups.ToList().FindIndex(g => groupId.Equals(g.Id));
            if (groupIndex == -1)
            {
                // Unknown ids throw before any state changes, so a failed call leaves visibility
                // untouched.
                throw new Exception(string.Format("Cannot find layer group '{0}'.", groupId));
            }

            // The group flag is set before the layers are changed. It changes even when no layer
            // service is registered.
            MapStyle.Metadata.Groups[groupIndex].Visible = visible;

            var layerService = IoC.Get<ILayersService>();
            if (layerService != null)
            {
                // Show/hide layers too

                foreach (var layerId in MapStyle.Layers
                    .Where(l => !string.IsNullOrWhiteSpace(l.Metadata.GroupId) && groupId.Equals(l.Metadata.GroupId))
                    .Select(l => l.Id))
                {
                    layerService.SetLayerVisibility(layerId, visible);

                    if (MapStyle.Metadata.PersistLayerSettings)
                    {
                        // Layer ids and group ids go into the same settings cache. A layer whose
                        // id equals a group id would overwrite the group's entry.
                        _databaseService.CacheLayersSettings(new DTO.Mapbox.MapboxLayerSettings(layerId, visible));
                    }
                }
            }

            if (MapStyle.Metadata.PersistLayerSettings)
            {
                _databaseService.CacheLayersSettings(new DTO.Mapbox.MapboxLayerSettings(groupId, visible));
            }

            // Persist settings async
            if (MapStyle.Metadata.PersistLayerSettings)
            {
                // The save runs in the background and is not awaited. The call returns before the
                // data is stored, and a failed save is not reported to the caller.
                Task.Run(async () =>
                {
                    await _databaseService.SaveToDatabase();
                });
            }
        }

        /// <summary>
        /// Set visibility of multiple named map layer groups and its layers.
        /// </summary>
        /// <param name="groups">The group ids to change visibility.</param>
        /// <param name="visible">If true, corresponding <paramref name="groups"/> is shown.</param>
        /// <remarks>
        /// Visibility is cached locally as <see cref="Cache.CacheLayerSettings"/>. <paramref name="groups"/> and <paramref name="visible"/> arrays lengths must match.
        /// </remarks>
        public void SetGroupVisibility(string[] groups, bool[] visible)
        {
            // Lengths are checked before anything is applied. Later checks run item by item, so
            // groups before a bad entry keep their new state when that entry throws.
            if (groups.Length != visible.Length)
            {
                throw new ArgumentException(string.Format("'{0}' and '{1}' array lengths do not match.", groups, visible));
            }

            // With empty arrays there is nothing to change or save, so the method returns early.
            if (groups.Length == 0 || visible.Length == 0)
            {
                return;
            }

            for (var i = 0; i < groups.Length; i++)
            {
                var group = groups[i];
                var _visible = visible[i];

                if (string.IsNullOrWhiteSpace(group))
                {
                    throw new ArgumentNullException(nameof(group));
                }

                var groupIndex = Groups.ToList().FindIndex(g => group.Equals(g.Id));
                if (groupIndex == -1)
                {
                    throw new Exception(string.Format("Cannot find layer group '{0}'.", group));
                }

                MapStyle.Metadata.Groups[groupIndex].Visible = _visible;

                var layerService = IoC.Get<ILayersService>();
                if (layerService != null)
                {
                    // Show/hide layers too

                    foreach (var layerId in MapStyle.Layers
                        .Where(l => !string.IsNullOrWhiteSpace(l.Metadata.GroupId) && group.Equals(l.Metadata.GroupId))
                        .Select(l => l.Id))
                    {
                        layerService.SetLayerVisibility(layerId, _visible);

                        if (MapStyle.Metadata.PersistLayerSettings)
                        {
                            _databaseService.CacheLayersSettings(new DTO.Mapbox.MapboxLayerSettings(layerId, _visible));
                        }
                    }
                }

                if (MapStyle.Metadata.PersistLayerSettings)
                {
                    _databaseService.CacheLayersSettings(new DTO.Mapbox.MapboxLayerSettings(group, _visible));
                }
            }

            // Persist settings async
            if (MapStyle.Metadata.PersistLayerSettings)
            {
                // A single save runs after all groups are cached, not one save per group.
                Task.Run(async () =>
                {
                    await _databaseService.SaveToDatabase();
                });
            }
        }

        #endregion

        #region Database

        /// <summary>
        /// Post the offline database to the configured url.
        /// </summary>
        /// <param name="url">The target url.</param>
        public async Task PostDatabase(string url)
        {
            // Throws when ConnectToDatabase has not been called, because the database service is
            // still null.
            await _databaseService.PostDatabase(url);
        }

        #endregion

        private void OnTrackingModeChange(object sender, DTO.RMapUserTrackingMode e)
        {
            // Re-raises the tracking service's event with this view as the sender. This handler is
            // attached when IsReady turns true.
            TrackingModeChange?.Invoke(this, e);
        }

        private void OnTrackingModeBreak(object sender, DTO.RMapUserTrackingMode e)
        {
            TrackingModeBreak?.Invoke(this, e);
        }
    }
}
