/*
 * Drives a map screen from event-aggregator messages and map-view events, working on the RMapView
 * that it resolves from IoC on every access. Location fixes come through Handle(LocationData),
 * which moves the user dot and may switch the camera to heading-follow when the user starts
 * driving. Content feeds arrive as NewData and are written into map sources. Detail selections
 * arrive as MessageMapParameter or NewDataDetail and go into DetailedEntries, where
 * _selectedDetailedEntryId selects which entry is highlighted and panned to. Map events subscribed
 * in OnViewAttached keep mapViewState current, and the compass, zoom and location-picker code
 * reads it. OnMapReady registers the data types and starts refreshing, and OnMapStyleLoaded
 * republishes data and applies style colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Newtonsoft.Json.Linq;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.Core.Interfaces;
using Lanvatec.AppXam.Data;
using Lanvatec.AppXam.Map;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.Permissions;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using JallaTro.Abstract;
using JallaTro.Data.DTO;
using JallaTro.Data.Types;
using JallaTro.EventAggregatorMessage;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.EventAggregatorMessage.Overlay;
using JallaTro.Extensions;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Service;
using JallaTro.Settings;
using JallaTro.ViewModels.Item;
using JallaTro.ViewModels.Other;
using JallaTro.ViewModels.Popup;
using JallaTro.Views;
using Xamarin.Forms;
using Xamarin.Essentials;
using FileImageSource = Xamarin.Forms.FileImageSource;
using Point = Lanvatec.Owin.Common.GeoJSON.Geometry.Point;
using Audio = JallaTro.Audio;

namespace JallaTro.ViewModels
{
    /// <summary>
    /// Screen for the main map, with one handler per message type. A handler runs only when this
    /// instance is subscribed to the aggregator passed to the base constructor. Its state spans the
    /// current map mode, the selected detail entry, the tracking mode to restore when the detail
    /// overlay closes, and timing used to hold off automatic driving mode.
    /// </summary>
    public class ZemljevidViewModel : RScreen, IHandle<LocationData>, IHandleWithTask<NewDataDetail>, IHandle<MessageMapParameter>,
        IHandle<MessageMapSetTrackingMode>, IHandle<MessageMapOverviewRoute>, IHandle<NewData>
    {
        private readonly Settings.Settings _settings;
        private readonly GeoCodingService _geoCodingService;
        private readonly SensorService _sensorService;
        private readonly PopupService _popupService;
        private readonly ResourcesManager _resourcesManager;
        private ZemljevidView _zemljevidView;
        private MapMode mapMode;
        private ImageSource centroidImage;
        private MapLocationInfoData locationInfoData;
        /// <summary>
        /// Index into DetailedEntries of the highlighted entry. Several handlers treat -1 as
        /// "nothing selected" and capture the tracking mode only then; the field starts at 0 and
        /// becomes -1 only through SetSelectedDetailedEntryId.
        /// </summary>
        private int _selectedDetailedEntryId;
        /// <summary>
        /// Tracking mode in effect when details were first opened from the unselected state,
        /// restored by Enter3DTrackingModeEventHandler when the info overlay closes, unless it is
        /// None.
        /// </summary>
        private RMapUserTrackingMode modeOnDetailedEntriesDisplay;
        private IList<IItem<ContentEntry>> detailedEntries;
        private bool compassButtonVisible;
        private bool _naPotiControlVisible;
        private double compassButtonRotation;
        /// <summary>
        /// Backs WillEnter3DTracking, which only affects which tracking-button icon is shown while
        /// the mode is None in a 2D view.
        /// </summary>
        private bool willEnter3DTracking;
        /// <summary>
        /// Previous location message; Handle compares its speed with the new one so driving mode is
        /// entered only when the speed crosses the threshold.
        /// </summary>
        private LocationData lastLocationData;
        private ICommand _highlightCloseCommand;
        /// <summary>
        /// UTC time of the last gesture that broke the fixed camera, or of the last feature
        /// highlight. Until EnterDrivingModeOverThresholdAfterUserAction has passed since then,
        /// speed-based driving mode is not entered.
        /// </summary>
        private DateTime? lastBreaksFixedCameraUserAction;
        /// <summary>
        /// Camera state whose centre was last scheduled for reverse geocoding in location-picker
        /// mode, so tiny camera movements do not restart the query.
        /// </summary>
        private RMapViewData lastQueriedMapViewState;
        /// <summary>
        /// One-shot timer, created disabled, that triggers reverse geocoding of the camera centre
        /// in location-picker mode. Its callback runs on a thread-pool thread.
        /// </summary>
        private readonly System.Threading.Timer mapViewStateTimer;
        /// <summary>
        /// Latest camera state from the ViewStateChange event; null until the first event, and
        /// every reader checks for that.
        /// </summary>
        private RMapViewData mapViewState;

        /// <summary>
        /// Builds a new options object on each read from the style URL currently in settings.
        /// </summary>
        public RMapViewOptions MapViewOptions => new RMapViewOptions(_settings.MapStyleUrl);

        /// <summary>
        /// Resolved from the container on every access, so all members work on whatever RMapView
        /// instance IoC holds at that moment.
        /// </summary>
        private RMapView MapView => IoC.Get<RMapView>();

        public MapMode MapMode
        {
            get { return mapMode; }
            set
            {
                // Set returns true only when the value actually changes, so none of the side
                // effects below run when the same mode is assigned again.
                if (Set(ref mapMode, value))
                {
                    if (value != MapMode.Normal)
                    {
                        // Outside Normal mode, tapping the user dot must not open the my-location
                        // page, the camera centre goes back to the middle of the view, and
                        // tracking stops so the camera stays where the mode puts it.
                        MapView.MyLocationTap -= OnMyLocationTap;
                        MapView?.SetCameraRelativeCenter(new RMapCameraRelativeCenter(0.5, 0.5));
                        SetUserTrackingMode(RMapUserTrackingMode.None);
                    }
                    else
                    {
                        // Removing before adding keeps exactly one subscription, because
                        // OnViewAttached has already added this handler and Normal can be entered
                        // repeatedly.
                        MapView.MyLocationTap -= OnMyLocationTap;
                        MapView.MyLocationTap += OnMyLocationTap;
                    }
                    MapView.TiltEnabled = value == MapMode.Normal;
                    // Only the location picker shows the red marker in the middle of the map as
                    // the picked point; other modes get an empty image source.
                    CentroidImage = value == MapMode.LocationPicker ? MarkerImage : new FileImageSource();
                    // Entering the location picker arms the timer for a first reverse-geocode
                    // query 1000 ms later; any other mode stops it, so a pending query is dropped
                    // when the picker is left.
                    mapViewStateTimer.Change(value == MapMode.LocationPicker ? MapViewStateTimerInterval : Timeout.Infinite, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// A new Command is built on each read. With no tracking it animates the map back to north
        /// over 250 ms; in Follow it re-enters Follow with bearing 0; in FollowWithHeading it does
        /// nothing.
        /// </summary>
        public ICommand OnCompassTap => new Command(() =>
        {
            try
            {
                if (MapView?.UserTrackingMode == RMapUserTrackingMode.None)
                {
                    MapView?.RotateTo(0, new RMapRotateOptions() { AnimateDuration = 250 });
                }
                else if (MapView?.UserTrackingMode == RMapUserTrackingMode.Follow)
                {
                    MapView?.SetUserTrackingMode(RMapUserTrackingMode.Follow, true, new RMapUserTrackingModeOptions()
                    {
                        Bearing = 0
                    });
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        });

        /// <summary>
        /// Publishes an audio stop request on a background thread and hides the stop control at
        /// once, without waiting for playback to end.
        /// </summary>
        public ICommand OnAudioStopTap => new Command(() =>
        {
            _eventAggregator.PublishOnBackgroundThread(new Audio.Stop());
            _zemljevidView.HideStopControl();
        });

        public ICommand OnTrackingModeButtonTap => new Command(async () =>
        {
            try
            {
                // Runs only once AskForPermissions approves it; when no user location is known yet
                // it shows a not-connected alert instead of changing the camera.
                Action action = () =>
                {
                    if (MapView?.UserLocation != null)
                    {
                        // A tilted (3D) camera goes straight to heading-follow. In 2D it uses
                        // plain Follow, and adds a zoom only when the user dot is off-screen, so
                        // the jump lands at the current zoom or at 12 when no camera state has
                        // been reported yet.
                        if (Is3DView)
                        {
                            SetUserTrackingMode(RMapUserTrackingMode.FollowWithHeading);
                        }
                        else
                        {
                            RMapUserTrackingMode mode = RMapUserTrackingMode.Follow;
                            RMapUserTrackingModeOptions opts = null;
                            if (!MapView.IsUserLocationInView())
                            {
                                opts = new RMapUserTrackingModeOptions() { Zoom = mapViewState?.Zoom ?? 12 };
                            }
                            SetUserTrackingMode(mode, opts);
                        }
                    }
                    else
                    {
                        Caliburn.Micro.IoC.Get<ShellViewModel>().DisplayAlert(LocalizationManager.Localize("Warning"),
                            LocalizationManager.Localize("Info_NotConnected_Location"), LocalizationManager.Localize("OK"));
                    }
                };
                // The action may run later, from a popup or permission callback, or not at all;
                // exceptions thrown after that point are not caught by this try block.
                await AskForPermissions(action);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        });

        /// <summary>
        /// With location monitoring off, it shows the GDPR prompt and, when that closes with
        /// location permission granted, feeds in the last known fix and then runs onApprove. With
        /// monitoring on it cycles the tracking mode: None runs onApprove, Follow becomes
        /// FollowWithHeading, and FollowWithHeading becomes Follow. So onApprove runs in this
        /// branch only while tracking is None. Without permission the request is made first, and
        /// the cycle runs only if it is granted.
        /// </summary>
        private async Task AskForPermissions(Action onApprove)
        {
            PermissionManager permissionManager = IoC.Get<PermissionManager>();
            if (!_settings.MonitorLocation)
            {
                var gdpr = await _popupService.ShowPopup<GdprPromptViewModel>();
                // The handler is attached after the popup has been shown and runs on every OnClose
                // the popup raises.
                gdpr.OnClose += async (s, e) =>
                {

                    if (await permissionManager.HasLocationPermission(true))
                    {
                        await ProcessLastKnownLocation();
                        onApprove();
                    }
                };
            }
            else
            {
                // The last known fix is pushed through Handle first, so the map has a user
                // location before the mode decision below reads the tracking mode.
                Action next = async () =>
                {
                    await ProcessLastKnownLocation();
                    if (MapView?.UserTrackingMode == RMapUserTrackingMode.None)
                    {
                        onApprove();
                    }
                    else if (MapView?.UserTrackingMode == RMapUserTrackingMode.Follow)
                    {
                        SetUserTrackingMode(RMapUserTrackingMode.FollowWithHeading);
                    }
                    else if (MapView?.UserTrackingMode == RMapUserTrackingMode.FollowWithHeading)
                    {
                        SetUserTrackingMode(RMapUserTrackingMode.Follow);
                    }

                };
                if (await permissionManager.HasLocationPermission(false))
                {
                    next();
                }
                else
                {
                    await permissionManager.LocationPermissionCheck(res =>
                    {
                        if (res)
                        {
                            next();
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Size of the centre marker image; starts at 50.
        /// </summary>
        public double CentroidImageSize
        {
            get { return centroidImageSize; }
            set { Set(ref centroidImageSize, value); }
        }

        /// <summary>
        /// A new image source is created on each read, pointing at the red marker file.
        /// </summary>
        FileImageSource MarkerImage => new FileImageSource() { File = "marker_red.png" };

        public ImageSource CentroidImage
        {
            get { return centroidImage; }
            set { Set(ref centroidImage, value); }
        }

        /// <summary>
        /// Assigning a non-null value resolves the info view model, passes the data and shows it in
        /// the wrapper's info overlay. Assigning null publishes a content change for the MapInfo
        /// overlay with no content. Nothing happens when the same reference is assigned again.
        /// </summary>
        public MapLocationInfoData LocationInfoData
        {
            get { return locationInfoData; }
            set
            {
                if (Set(ref locationInfoData, value))
                {
                    if (value != null)
                    {
                        var vm = IoC.Get<MapLocationInfoViewModel>();
                        vm.Parameter = value;
                        IoC.Get<ZemljevidWrapperViewModel>().ShowMapInfoOverlay(vm);
                    }
                    else
                    {
                        _eventAggregator.PublishOnBackgroundThread(new MessageOverlayContentChange(OverlayType.MapInfo, null));
                    }
                }
            }
        }

        /// <summary>
        /// A non-empty list is copied into an ObservableCollection for a detail view model, whose
        /// entry-change event moves the highlight and camera to the chosen entry. An empty list or
        /// null clears the selection to -1 and drops any pending tracking-mode restore.
        /// </summary>
        public IList<IItem<ContentEntry>> DetailedEntries
        {
            get { return detailedEntries; }
            set
            {
                if (Set(ref detailedEntries, value))
                {
                    var shellVm = IoC.Get<ShellViewModel>();
                    var vm = IoC.Get<ZemljevidWrapperViewModel>();
                    if (value != null && value.Count > 0)
                    {
                        var model = IoC.Get<MapDetailViewModel>();
                        model.Parameter = new System.Collections.ObjectModel.ObservableCollection<IItem<ContentEntry>>(value.ToList());
                        model.DetailedEntryChanged += (s, id) => SetSelectedDetailedEntryId(id);

                        // During navigation, when details open from the unselected state and a
                        // tracking mode was active, that mode is set to come back when the overlay
                        // closes. Remove-then-add keeps it to one subscription.
                        if (vm.NavigationActive)
                        {
                            if (_selectedDetailedEntryId == -1)
                            {
                                if (modeOnDetailedEntriesDisplay != RMapUserTrackingMode.None)
                                {
                                    vm.MapInfoOverlayClosed -= Enter3DTrackingModeEventHandler;
                                    vm.MapInfoOverlayClosed += Enter3DTrackingModeEventHandler;
                                }
                            }
                        }

                        vm.ShowMapInfoOverlay(model);
                    }
                    else
                    {
                        SetSelectedDetailedEntryId(-1);
                        vm.MapInfoOverlayClosed -= Enter3DTrackingModeEventHandler;
                    }

                }
            }
        }

        public bool CompassButtonVisible
        {
            get { return compassButtonVisible; }
            set { Set(ref compassButtonVisible, value); }
        }

        public bool NaPotiControlVisible
        {
            get { return _naPotiControlVisible; }
            set { Set(ref _naPotiControlVisible, value); }
        }

        public double CompassButtonRotation
        {
            get { return compassButtonRotation; }
            set { Set(ref compassButtonRotation, value); }
        }

        /// <summary>
        /// Picks the icon for the action the next tap will take. Traced cases: None in 3D, or None
        /// in 2D with WillEnter3DTracking false, gives the GPS icon. FollowWithHeading gives the 2D
        /// icon. Follow, None in 2D with WillEnter3DTracking true, or no map view (mode null) gives
        /// the 3D icon.
        /// </summary>
        public FileImageSource TrackingModeButtonImage
        {
            get
            {
                var mode = MapView?.UserTrackingMode;
                var src = new FileImageSource();

                if (mode == RMapUserTrackingMode.None
                    && (Is3DView || !WillEnter3DTracking))
                {
                    src.File = "mid_GPS_B";
                }
                else if (mode == RMapUserTrackingMode.FollowWithHeading)
                {
                    src.File = "mid_2D_alt2_B";
                }
                else
                {
                    src.File = "mid_3D_alt2_B";
                }

                return src;
            }
        }

        public FileImageSource TrackingModeButtonImageDark
        {
            get
            {
                var light = TrackingModeButtonImage;
                // Replaces every "_B" with "_W", so "mid_2D_alt2_B" becomes "mid_2D_alt2_W".
                return new FileImageSource() { File = light.File.Replace("_B", "_W") };
            }
        }

        public bool WillEnter3DTracking
        {
            get { return willEnter3DTracking; }
            set
            {
                // The icon is refreshed even when the value did not change, because the result
                // also depends on the current tracking mode and tilt.
                Set(ref willEnter3DTracking, value);
                RefreshTrackingModeButtonImage();
            }
        }

        /// <summary>
        /// Tilt above 30 degrees counts as 3D; when the map view or its camera position is null,
        /// the lifted comparison is false, so it reads as 2D.
        /// </summary>
        private bool Is3DView => MapView?.CameraPosition?.Tilt > 30;

        double centroidImageSize = 50;

        /// <summary>
        /// firstLocation allows one automatic heading-follow on the first fix, but only while
        /// panToFirstLocation is still true. A user gesture clears panToFirstLocation, and so does
        /// processing a last known location. OnActivate and the map-parameter handlers clear
        /// firstLocation.
        /// </summary>
        bool firstLocation = true;
        /// <summary>
        /// Makes the initial Follow at zoom 11 happen on the first style load only; in drive mode
        /// the flag stays set.
        /// </summary>
        bool firstLoad = true;
        bool panToFirstLocation = true;

        public ZemljevidViewModel(IEventAggregator eventAggregator, Settings.Settings settings, LocationRecordService locationRecordService,
            GeoCodingService geoCodingService, SensorService sensorService, PopupService popupService, ResourcesManager resourcesManager)
            : base(eventAggregator)
        {
            _settings = settings;
            _geoCodingService = geoCodingService;
            _sensorService = sensorService;
            _popupService = popupService;
            _resourcesManager = resourcesManager;

            // Created with an infinite due time and period, so it fires only after a Change call
            // and then only once per arming.
            mapViewStateTimer = new System.Threading.Timer(OnMapViewStateTimer, null, Timeout.Infinite, Timeout.Infinite);

            // When the orientation changes, the selected entry is panned to again without
            // animation, because the relative camera centre used by PanToDetailedEntry differs
            // between portrait and landscape.
            JallaTroForms.ScreenOrientationChange += (s, e) =>
            {
                if (_selectedDetailedEntryId != -1)
                {
                    SetSelectedDetailedEntryId(_selectedDetailedEntryId, false);
                }
            };
        }

        protected override async void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);
            // Map event handlers are attached only when the attached view is a ZemljevidView;
            // other views are ignored and _zemljevidView stays as it was.
            if (view is ZemljevidView zemljevidView)
            {
                _zemljevidView = zemljevidView;

                MapView.Ready += OnMapReady;
                MapView.StyleLoaded += OnMapStyleLoaded;
                MapView.UserAction += OnUserAction;
                MapView.ViewStateChange += OnViewStateChange;
                MapView.MyLocationTap += OnMyLocationTap;
                MapView.Tap += OnTap;
                MapView.Rotate += OnRotate;
                MapView.TrackingModeChange += OnTrackingModeChange;
                MapView.TrackingModeBreak += OnTrackingModeBreak;
            }
        }

        protected override void OnActivate()
        {
            // Tracking stops and the first-fix auto-follow is cancelled whenever the screen
            // activates, so the camera does not jump to the user on return.
            SetUserTrackingMode(RMapUserTrackingMode.None);
            firstLocation = false;

            _settings.PropertyChanged += OnSettingsPropertyChanged;
            base.OnActivate();
        }

        protected override void OnDeactivate(bool close)
        {
            // Settings changes stop being observed, and any pending location-picker query is
            // cancelled while the screen is inactive.
            _settings.PropertyChanged -= OnSettingsPropertyChanged;
            mapViewStateTimer.Change(Timeout.Infinite, Timeout.Infinite);
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Static, so the busy flag and lock are shared by every instance. A fix that arrives while
        /// another is being processed is dropped rather than queued, because the flag is read
        /// before the lock is taken.
        /// </summary>
        static bool isHandleLocationRunning = false;
        static readonly object handleLocationLock = new object();
        public void Handle(LocationData message)
        {
            if (isHandleLocationRunning)
            {
                return;
            }

            lock (handleLocationLock)
            {
                try
                {
                    isHandleLocationRunning = true;
                    if (_settings.MonitorLocation)
                    {
                        // Negative bearings are moved into 0 to 360 degrees, for example -90
                        // becomes 270, while 45 stays 45.
                        double heading = message.Bearing < 0 ? message.Bearing + 360d : message.Bearing;
                        var userLocation = new RMapUserLocation();
                        userLocation.Coordinates.Longitude = message.Longitude;
                        userLocation.Coordinates.Latitude = message.Latitude;
                        userLocation.Coordinates.Heading = heading;
                        userLocation.Coordinates.Accuracy = message.Accuracy;
                        userLocation.Coordinates.Altitude = message.Altitude;
                        userLocation.Coordinates.Speed = message.Speed;
                        // The timestamp is when the message was handled, not when the fix was
                        // taken.
                        userLocation.Time = DateTime.UtcNow;
                        MapView?.HandleNewUserLocation(userLocation);

                        // On the UI thread, a pending 3D entry is cancelled once the user dot has
                        // left the view, so the button no longer offers 3D.
                        Execute.OnUIThread(() =>
                        {
                            if (WillEnter3DTracking)
                            {
                                if (MapView?.IsUserLocationInView() == false)
                                {
                                    WillEnter3DTracking = false;
                                }
                            }
                        });

                        if (firstLocation)
                        {
                            if (panToFirstLocation)
                            {
                                SetUserTrackingMode(RMapUserTrackingMode.FollowWithHeading);
                            }
                            firstLocation = false;
                        }

                        // Speed-based switching is considered only when heading-follow is not
                        // already on, the map is in Normal mode, and either no camera-breaking
                        // gesture has happened yet or enough time has passed since the last one.
                        if (MapView?.UserTrackingMode != RMapUserTrackingMode.FollowWithHeading
                            && MapMode == MapMode.Normal
                            && (!lastBreaksFixedCameraUserAction.HasValue || DateTime.UtcNow.Subtract(lastBreaksFixedCameraUserAction.Value)
                            >= _settings.EnterDrivingModeOverThresholdAfterUserAction))
                        {
                            if (_settings.DriveMode)
                            {
                                // Both speeds are multiplied by 3.6, turning metres per second
                                // into kilometres per hour, before they are compared with the
                                // threshold.
                                double speed = message.Speed * 3.6;

                                // switch to driving mode only if crossed threshold after boundary

                                if ((lastLocationData != null
                                    && (lastLocationData.Speed * 3.6) < _settings.EnterDrivingModeOverThresholdSpeed
                                    && speed >= _settings.EnterDrivingModeOverThresholdSpeed
                                    || (lastLocationData == null && speed > _settings.EnterDrivingModeOverThresholdSpeed )))
                                {
                                    // Example with a threshold of 30: a previous 8 m/s (28.8) and
                                    // a current 9 m/s (32.4) switch the mode; a following fix at
                                    // 32.4 does not, because the previous value is no longer below
                                    // 30. With no previous fix, the speed must be strictly above
                                    // the threshold.
                                    SetUserTrackingMode(RMapUserTrackingMode.FollowWithHeading);
                                }
                            }
                        }

                    }

                    // Stored even when location monitoring is off, so the next crossing check
                    // always compares with the last message received.
                    lastLocationData = message;
                }
                catch (Exception ex)
                {
                    logger.Error(ex, $"Error in {nameof(Handle)}");
                }
                finally
                {
                    // Cleared in finally so that an exception cannot leave every later fix being
                    // dropped.
                    isHandleLocationRunning = false;
                }
            }
        }

        /// <summary>
        /// Orders the entries by map layer order, then on the UI thread shows them and selects the
        /// first. Exceptions are logged and rethrown, so the awaiting caller sees the failure.
        /// </summary>
        public async Task Handle(NewDataDetail message)
        {
            try
            {
                var entries = message?.ContentEntrys?.GetItems()?.ToList();
                var ordered = SortEntriesByLayers(entries)?.ToList();

                await Execute.OnUIThreadAsync(() =>
                {
                    DetailedEntries = ordered;
                    SetSelectedDetailedEntryId(0);
                });
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw;
            }
        }

        public void Handle(MessageMapParameter message)
        {
            // Dispatches on the runtime type of the parameter; a parameter of any other type is
            // ignored.
            var parameter = message.Parameter;
            if (parameter is MessagePanMap panMessage)
            {
                // A pan request returns the map to Normal mode and cancels tracking and the
                // first-fix follow, so nothing moves the camera away from the requested position.
                MapMode = MapMode.Normal;

                SetUserTrackingMode(RMapUserTrackingMode.None);
                firstLocation = false;
                MapView?.Pan(panMessage.Position, panMessage.Options);
            }
            else if (parameter is IGeoCodingItem gcItem)
            {
                // Not awaited: the highlight runs up to its first await here and finishes later.
                HighlightGCItem(gcItem);
            }
            else if (parameter is MessageMapHighlightDetail highligtedDetail)
            {
                // FeatureHighlight mode is used only when a back command is supplied; otherwise
                // the current mode is kept.
                if (highligtedDetail.BackCommand != null)
                {
                    MapMode = MapMode.FeatureHighlight;
                }

                // The tracking mode is captured only when nothing is selected yet, so a second
                // highlight while details are open keeps the mode from before the first one.
                if (_selectedDetailedEntryId == -1)
                {
                    if (MapView != null)
                    {
                        modeOnDetailedEntriesDisplay = MapView.UserTrackingMode;
                    }
                }


                SetUserTrackingMode(RMapUserTrackingMode.None);
                firstLocation = false;
                DetailedEntries = new List<IItem<ContentEntry>> { highligtedDetail.Item };

                var vm = IoC.Get<ZemljevidWrapperViewModel>();

                if (vm.NavigationActive)
                {
                    // During navigation, the navigation overlay is moved to anchor 1 while the
                    // highlight is shown.
                    vm.NavigationOverlayToAnchor(1);
                }

                // Counts the highlight as a user action, so speed-based driving mode cannot pull
                // the camera away from the feature right away.
                lastBreaksFixedCameraUserAction = DateTime.UtcNow;

                vm.Back = highligtedDetail.BackCommand;
                _highlightCloseCommand = highligtedDetail.CloseCommand;
                // Remove-then-add keeps a single subscription, so the caller's close command runs
                // once when the overlay closes.
                vm.MapInfoOverlayClosed -= HighlightHideCloseCommand;
                vm.MapInfoOverlayClosed += HighlightHideCloseCommand;
                // Selects the single entry without animation and zooms in if the map is at or
                // below the focus zoom.
                SetSelectedDetailedEntryId(0, false, true);
            }
            else if (parameter is List<IItem<ContentEntry>> list)
            {
                // A plain list of entries is shown in Normal mode with the same capture,
                // stop-tracking and select-first steps as a highlight, but with no back or close
                // command.
                MapMode = MapMode.Normal;

                if (_selectedDetailedEntryId == -1)
                {
                    if (MapView != null)
                    {
                        modeOnDetailedEntriesDisplay = MapView.UserTrackingMode;
                    }
                }

                SetUserTrackingMode(RMapUserTrackingMode.None);
                firstLocation = false;
                DetailedEntries = list;
                SetSelectedDetailedEntryId(0, false, true);
            }
        }

        /// <summary>
        /// One-shot handler: it unsubscribes itself, runs the stored close command if there is one,
        /// and clears it so a later close does not run it again.
        /// </summary>
        private void HighlightHideCloseCommand(object sender, EventArgs e)
        {
            var vm = IoC.Get<ZemljevidWrapperViewModel>();
            vm.MapInfoOverlayClosed -= HighlightHideCloseCommand;

            if (_highlightCloseCommand != null)
            {
                _highlightCloseCommand.Execute(null);
                _highlightCloseCommand = null;
            }
        }

        public void Handle(MessageMapSetTrackingMode message)
        {
            SetUserTrackingMode(message.Mode);
        }

        public void Handle(MessageMapOverviewRoute message)
        {
        }

        /// <summary>
        /// Writes a feed into the map source named by its content name, falling back to a name
        /// derived from the message type. Names starting with "dogodki" or "delo" whose data has
        /// the typed feature-collection form are split across several sources. Names such as
        /// "dogodki_hu" also start with "dogodki", but they carry GenericData collections, so the
        /// cast gives null and the data is written whole. Nothing happens without a map view or a
        /// usable name.
        /// </summary>
        public void Handle(NewData msg)
        {
            if (MapView != null)
            {
                string name = msg.ContentName;
                if (string.IsNullOrWhiteSpace(name) && msg.Type != null)
                {
                    name = Lanvatec.AppXam.Aggregators.PublishTypes.Helper.GetAggregatorContentName(msg.Type);
                }

                if (!string.IsNullOrWhiteSpace(name))
                {
                    if (name.StartsWith("dogodki"))
                    {
                        string zaprtaSource = "zaprta";
                        string redSource = "dogodki_red";
                        var sourceData = msg.Data as FeatureCollection<Dogodki, FeatureCollectionProperties>;

                        if (sourceData != null)
                        {
                            // Each part copies the CRS and properties of the source collection, so
                            // only the feature lists differ between the parts.
                            var zaprtaData = new FeatureCollection<Dogodki, FeatureCollectionProperties>() { crs = sourceData.crs, properties = sourceData.properties };
                            var dogodkiData = new FeatureCollection<Dogodki, FeatureCollectionProperties>() { crs = sourceData.crs, properties = sourceData.properties };
                            var redData = new FeatureCollection<Dogodki, FeatureCollectionProperties>() { crs = sourceData.crs, properties = sourceData.properties };

                            string[] zaprtaIcons = new[] { "res/icons/dogodki/zaprta.png", "zaprta.png", "res/icons/hakevents/closed-bus.png", "closed-bus.png", "res/icons/hakevents/closed-truck-trailor.png", "closed-truck-trailor.png", "res/icons/hakevents/closed.png", "closed.png" };

                            foreach (var feature in sourceData.features)
                            {
                                // Closure icons are checked first, so a closure feature goes to
                                // the closure source even when its priority is 0 or below. Other
                                // features with priority 0 or below go to the red list, and the
                                // rest stay in the main source.
                                if (zaprtaIcons.Contains(feature.properties.Icon))
                                {
                                    zaprtaData.features.Add(feature);
                                }
                                else if (feature.properties.PrioritetaVal <= 0)
                                {
                                    redData.features.Add(feature);
                                }
                                else
                                {
                                    dogodkiData.features.Add(feature);
                                }
                            }

                            // Whether the style defines the red source is reported through a
                            // callback, so the source updates are moved onto the UI thread there.
                            // When the red source is missing, its features join the main source.
                            // The closure source is written in either case.
                            MapView.SourceExists(redSource, exists =>
                            {
                                Execute.BeginOnUIThread(() =>
                                {
                                    if (exists)
                                    {
                                        MapView.SetSourceData(redSource, Newtonsoft.Json.JsonConvert.SerializeObject(redData));
                                    }
                                    else // add to normal dogdaki source so that they can redraw when dogdaki icons are changed 
                                    {
                                        dogodkiData.features.AddRange(redData.features);
                                    }
                                    MapView.SetSourceData(name, Newtonsoft.Json.JsonConvert.SerializeObject(dogodkiData));
                                    MapView.SetSourceData(zaprtaSource, Newtonsoft.Json.JsonConvert.SerializeObject(zaprtaData));
                                });
                            });
                        }
                        else
                        {
                            MapView.SetSourceData(name, Newtonsoft.Json.JsonConvert.SerializeObject(msg.Data));
                        }
                    }
                    else if (name.StartsWith("delo"))
                    {
                        string redSource = "delo_red";
                        var sourceData = msg.Data as FeatureCollection<Delo, FeatureCollectionProperties>;

                        // The same split as above without a closure source: priority 0 or below
                        // goes to "delo_red" when that source exists, and into the main source
                        // otherwise.
                        if (sourceData != null)
                        {
                            var deloData = new FeatureCollection<Delo, FeatureCollectionProperties>() { crs = sourceData.crs, properties = sourceData.properties };
                            var redData = new FeatureCollection<Delo, FeatureCollectionProperties>() { crs = sourceData.crs, properties = sourceData.properties };

                            foreach (var feature in sourceData.features)
                            {
                                if (feature.properties.PrioritetaVal <= 0)
                                {
                                    redData.features.Add(feature);
                                }
                                else
                                {
                                    deloData.features.Add(feature);
                                }
                            }

                            MapView.SourceExists(redSource, exists =>
                            {
                                Execute.BeginOnUIThread(() =>
                                {
                                    if (exists)
                                    {
                                        MapView.SetSourceData(redSource, Newtonsoft.Json.JsonConvert.SerializeObject(redData));
                                    }
                                    else
                                    {
                                        deloData.features.AddRange(redData.features);
                                    }
                                    MapView.SetSourceData(name, Newtonsoft.Json.JsonConvert.SerializeObject(deloData));
                                });
                            });
                        }
                        else
                        {
                            MapView.SetSourceData(name, Newtonsoft.Json.JsonConvert.SerializeObject(msg.Data));
                        }
                    }
                    else
                    {
                        MapView.SetSourceData(name, Newtonsoft.Json.JsonConvert.SerializeObject(msg.Data));
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread. It stops the timer so overlapping callbacks do not start more
        /// queries, then reverse-geocodes the first and last values of the camera centre. The first
        /// result becomes an info overlay whose Select button returns the map to Normal mode. No
        /// results, or no camera state, means no overlay.
        /// </summary>
        private async void OnMapViewStateTimer(object s)
        {
            if (mapViewState != null)
            {
                mapViewStateTimer.Change(Timeout.Infinite, Timeout.Infinite);
                var resp = await _geoCodingService.Reverse(mapViewState.Center.First(), mapViewState.Center.Last());
                if (resp != null && resp.Count > 0)
                {
                    var item = resp.FirstOrDefault()?.ToItem();
                    if (item != null)
                    {
                        var buttonsData = new List<MapLocationInfoButtonData>
                        {
                            new MapLocationInfoButtonData()
                            {
                                Icon = "btnicon_fa_marker_white.png",
                                Text = LocalizationManager.Localize("Select"),
                                BorderRadius = 30,
                                TapCommand = new Command(() =>
                                {
                                    MapMode = MapMode.Normal;
                                })
                            }
                        };

                        ShowLocationInfoOverlay(item, buttonsData);
                    }
                }
            }
        }

        /// <summary>
        /// Always animates the change; both icon bindings are notified, because the chosen icon
        /// depends on the new mode.
        /// </summary>
        public void SetUserTrackingMode(RMapUserTrackingMode mode, RMapUserTrackingModeOptions opts = null)
        {
            MapView?.SetUserTrackingMode(mode, true, opts);
            NotifyOfPropertyChange(() => TrackingModeButtonImage);
            NotifyOfPropertyChange(() => TrackingModeButtonImageDark);
        }

        public async Task BeforeMapInfoOverlayClose()
        {
            // Closing the info overlay returns the map to Normal mode, except in the route
            // builder, which must stay active.
            if (MapMode != MapMode.RouteBuilder)
            {
                MapMode = MapMode.Normal;
            }
        }

        /// <summary>
        /// Pushes the last known fix through the same Handle path as live fixes, after turning off
        /// the first-fix pan so that this fix does not trigger it. If another fix is being handled
        /// at that moment, this one is dropped. Heading-follow is entered afterwards only when
        /// asked for and a fix existed.
        /// </summary>
        public async Task ProcessLastKnownLocation(bool enterDrivingMode = false)
        {
            var lastKnownLocation = await _sensorService.GetLastKnownLocation();
            if (lastKnownLocation != null)
            {
                panToFirstLocation = false;
                Handle(lastKnownLocation);

                if (enterDrivingMode)
                {
                    SetUserTrackingMode(RMapUserTrackingMode.FollowWithHeading);
                }
            }
        }

        public void Highlight(IGeometry highlight = null, RMapHighlightOptions options = null)
        {
            MapView?.Highlight(highlight, options);
        }

        /// <summary>
        /// A new marker option built from the red resource colour for every highlight.
        /// </summary>
        RMapMarkerHighlightOptions GetMarkerHighlightOptions()
        {
            return new RMapMarkerHighlightOptions()
            {
                Marker = _resourcesManager.ColorRed.ToMapMarker()
            };
        }

        /// <summary>
        /// Assigning LocationInfoData here is what shows the overlay, through its setter.
        /// </summary>
        void ShowLocationInfoOverlay(IGeoCodingItem res, List<MapLocationInfoButtonData> buttonsData)
        {
            var vm = new MapLocationInfoData
            {
                Title = LocalizationManager.Localize("ZemljevidView_SelectedLocation"),
                Description = res.Data.properties.GetDescription(),
                TitleDescriptionSeparator = false,
                ButtonsData = buttonsData
            };
            LocationInfoData = vm;
        }

        /// <summary>
        /// Shows an info overlay for a geocoding result and centres the camera on it. With
        /// monitoring on and any location known, the button asks for directions. Otherwise the text
        /// asks the user to turn on location, and the button runs the permission flow before
        /// selecting the result.
        /// </summary>
        async Task HighlightGCItem(IGeoCodingItem item, double? lng = null, double? lat = null)
        {
            if (item != null)
            {
                // The last published fix is preferred; the last known one is awaited only when
                // nothing has been published.
                var loc = _sensorService.GetLastPublishedLocationData();
                if (loc == null)
                {
                    loc = await _sensorService.GetLastKnownLocation();
                }

                var vm = new MapLocationInfoData
                {
                    Title = !string.IsNullOrWhiteSpace(item.Data.properties.Title)
                    ? item.Data.properties.Title : LocalizationManager.Localize("ZemljevidView_SelectedLocation")
                };

                bool hasGps = _settings.MonitorLocation && loc != null;

                if (hasGps)
                {
                    vm.Description = item.Data.properties.GetDescription();
                    vm.TitleDescriptionSeparator = false;
                    vm.ButtonsData = new List<MapLocationInfoButtonData>
                    {
                        new MapLocationInfoButtonData()
                        {
                            // The directions icon is black in the dark app theme and white
                            // otherwise.
                            Icon = "btnicon_fa_directions_" + (Application.Current.UserAppTheme == OSAppTheme.Dark ? "black" : "white") + ".png",
                            Text = LocalizationManager.Localize("ZemljevidView_Directions"),
                            BorderRadius = 30,
                            TapCommand = new Command(() =>
                            {
                                IoC.Get<ZemljevidWrapperViewModel>().SearchResultSelected(item);
                            })
                        }
                    };
                }
                else
                {
                    vm.Description = LocalizationManager.Localize("ZemljevidView_TurnOnLocationForNavigation");
                    vm.TitleDescriptionSeparator = true;
                    vm.ButtonsData = new List<MapLocationInfoButtonData>
                    {
                        new MapLocationInfoButtonData()
                        {
                            Text = LocalizationManager.Localize("NaPotiView_TurnOnLocation"),
                            BorderRadius = 30,
                            TapCommand = new Command(async () =>
                            {
                                await AskForPermissions(() =>
                                {
                                    IoC.Get<ZemljevidWrapperViewModel>().SearchResultSelected(item);
                                });
                            })
                        }
                    };
                }

                LocationInfoData = vm;

                // The camera is flattened and turned north. In landscape the point sits at a
                // quarter of the width, in portrait in the middle.
                var opts = new RMapPanPositionOptions()
                {
                    Tilt = 0,
                    Heading = 0,
                    Center = new RMapCameraRelativeCenter()
                    {
                        X = ScreenExtensions.IsLandscape(JallaTroForms.ScreenOrientation) ? 0.25 : 0.5,
                        Y = 0.5
                    }
                };

                // Zoom is raised only when the map is at or below the focus zoom. With a minimum
                // of 14, zoom 10 becomes 14, zoom 14 is set to 14, and zoom 16 is left alone. With
                // no camera state the zoom is not changed.
                if (mapViewState != null
                && mapViewState.Zoom <= _settings.MapLocationFocusMinZoom)
                {
                    opts.Zoom = _settings.MapLocationFocusMinZoom;
                }

                // Only Point geometries are highlighted and panned to. Their coordinates are
                // converted from EPSG:3912 to EPSG:4326 without checking a projection field, and
                // other geometry types leave the camera unchanged.
                if (item.Data.geometry is Point point)
                {
                    var y = point.coordinates[1];
                    var x = point.coordinates[0];

                    var posTmp = GisHelper.ConvertEpsg3912ToEpsg4326((x, y));
                    y = posTmp.Item2;
                    x = posTmp.Item1;

                    var pos = new RMapPanPosition()
                    {
                        X = x,
                        Y = y
                    };

                    var point2 = Point.CreateFromLonLat(x, y);

                    Execute.OnUIThread(() =>
                    {
                        // Animation is used only when the target is already on screen; a far
                        // target is jumped to.
                        opts.Animate = MapView.IsLocationInView(point2);
                        MapView?.Highlight(point2, GetMarkerHighlightOptions());
                        MapView?.Pan(pos, opts);
                    });
                }
            }
        }

        /// <summary>
        /// Planar distance in raw coordinate units, used only to order tapped features. Points use
        /// their own coordinates and LineStrings their first vertex. For example (3,4) to (0,0)
        /// gives 5. Other geometries and errors give 0, which sorts them first.
        /// </summary>
        double Distance(IGeometry geometry, Point point)
        {
            try
            {
                if (geometry is Point myPoint)
                {
                    var firstPoint = myPoint.coordinates.ToArray();
                    var secondPoint = point.coordinates.ToArray();

                    return Math.Sqrt(Math.Pow(firstPoint[0] - secondPoint[0], 2) + Math.Pow(firstPoint[1] - secondPoint[1], 2));
                }
                else if (geometry is LineString multiPoint)
                {
                    var firstPoint = multiPoint.coordinates.First().ToArray();
                    var secondPoint = point.coordinates.ToArray();

                    return Math.Sqrt(Math.Pow(firstPoint[0] - secondPoint[0], 2) + Math.Pow(firstPoint[1] - secondPoint[1], 2));
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }

            return 0;
        }

        void SetSelectedDetailedEntryId(int id, bool animate = true, bool zoom = false)
        {
            // The id is stored even when out of range, so -1 clears the selection without any map
            // calls.
            _selectedDetailedEntryId = id;
            if (DetailedEntries != null && id >= 0 && id < DetailedEntries.Count)
            {
                HighlightDetailedEntry(id);
                PanToDetailedEntry(id, animate, zoom);
            }
        }

        /// <summary>
        /// Pans so that entry i lands at a relative screen position: (0.25, 0.6) in landscape,
        /// (0.5, 0.35) in portrait. The route builder changes the vertical position. Coordinates
        /// are converted only when the projection is exactly "EPSG:3912".
        /// </summary>
        void PanToDetailedEntry(int i, bool animate = true, bool zoom = false)
        {
            try
            {
                if (DetailedEntries != null)
                {
                    var item = DetailedEntries[i];
                    if (item.Data.X.HasValue && item.Data.Y.HasValue)
                    {
                        bool isLandscape = ScreenExtensions.IsLandscape(JallaTroForms.ScreenOrientation);
                        var x1 = isLandscape ? 0.25 : 0.5;
                        var y1 = isLandscape ? 0.6 : 0.35;

                        double x = item.Data.X.Value;
                        double y = item.Data.Y.Value;

                        if ("EPSG:3912".Equals(item.Data.Projection))
                        {
                            var res = GisHelper.ConvertEpsg3912ToEpsg4326((x, y));
                            x = res.Item1;
                            y = res.Item2;
                        }

                        // In the route builder, the target is centred vertically in the band left
                        // free by the top and bottom route builder panels plus the safe-area
                        // insets. This happens only when the info overlay exists.
                        if (MapMode == MapMode.RouteBuilder)
                        {
                            var vm = IoC.Get<ZemljevidWrapperViewModel>();

                            double topOffset = vm.View.RouteBuilderTopHeight;
                            double bottomOffset = vm.View.RouteBuilderBottomHeight;
                            var safeArea = IoC.Get<IPlatformUIElementHelper>().GetSafeArea();
                            topOffset += safeArea.Top;
                            bottomOffset += safeArea.Bottom;

                            var tmp = vm.View.MapInfoOverlay;
                            if (tmp != null)
                            {
                                var success = false;
                                if (isLandscape)
                                {
                                    // Landscape example: ScreenHeight 800, overlay margin 20 and
                                    // top offset 100 give an overlay width of 320, an available
                                    // height of 460, a centre of 100 + 360 / 2 = 280, and y1 =
                                    // 0.35.
                                    var infoOverlayWidth = 0.4 * JallaTroForms.ScreenHeight;
                                    var availableHeight = JallaTroForms.ScreenHeight - infoOverlayWidth - tmp.Margin.VerticalThickness;
                                    if (availableHeight > topOffset)
                                    {
                                        var center = topOffset + (availableHeight - topOffset) / 2;
                                        y1 = center / JallaTroForms.ScreenHeight;
                                        success = true;
                                    }
                                }

                                // Fallback example: top 100 and bottom 150 on an 800 height leave
                                // 550, so y1 = (100 + 275) / 800 = 0.46875. When the panels fill
                                // the screen, y1 stays at its default.
                                if (!success)
                                {
                                    var mapHeight = JallaTroForms.ScreenHeight - bottomOffset - topOffset;
                                    if (mapHeight > 0)
                                    {
                                        y1 = (topOffset + (mapHeight / 2)) / JallaTroForms.ScreenHeight;
                                    }
                                }
                            }
                        }

                        Execute.OnUIThread(() =>
                        {
                            var opts = new RMapPanPositionOptions()
                            {
                                Center = new RMapCameraRelativeCenter(x1, y1),
                                Tilt = 0,
                                Animate = animate || MapView.IsLocationInView(Point.CreateFromLonLat(x, y)),
                                AnimateDuration = 500
                            };

                            // The focus zoom is applied only when the caller asks for zoom and the
                            // map is at or below it, as in HighlightGCItem.
                            if (zoom && mapViewState != null
                            && mapViewState.Zoom <= _settings.MapLocationFocusMinZoom)
                            {
                                opts.Zoom = _settings.MapLocationFocusMinZoom;
                            }

                            MapView?.Pan(new RMapPanPosition() { X = x, Y = y }, opts);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Highlights entry i with the raw X and Y. Unlike the pan, it does not convert them; it
        /// passes any non-blank projection along in the marker options.
        /// </summary>
        void HighlightDetailedEntry(int i)
        {
            try
            {
                if (DetailedEntries != null)
                {
                    var item = DetailedEntries[i];
                    if (item.Data.X.HasValue && item.Data.Y.HasValue)
                    {
                        var opts = GetMarkerHighlightOptions();
                        if (!string.IsNullOrWhiteSpace(item.Data.Projection))
                        {
                            opts.Projection = item.Data.Projection;
                        }
                        MapView?.Highlight(Point.CreateFromLonLat(item.Data.X.Value, item.Data.Y.Value), opts);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Orders entries by the position of their content name among the map's UI groups, using
        /// the part of each group id after the last dot. For ids [x.kamere, x.dogodki, x.delo],
        /// kamere sorts first, and both delo and an unknown name get 2. OrderBy is stable, so ties
        /// keep their input order. An id without a dot is used whole.
        /// </summary>
        private IOrderedEnumerable<IItem<ContentEntry>> SortEntriesByLayers(IList<IItem<ContentEntry>> entries)
        {
            var layerContentNames = MapView.UIGroups.Select(l =>
            {
                var dotIndex = l.Id.LastIndexOf('.');
                return l.Id.Substring(dotIndex + 1, l.Id.Length - dotIndex - 1);
            }).ToList();

            return entries.OrderBy(x =>
            {
                var index = layerContentNames.IndexOf(x.Data.ContentName);
                if (index == -1) return layerContentNames.Count - 1;
                return index;
            });
        }

        /// <summary>
        /// Clears the bound flag and hides the view's compass control directly.
        /// </summary>
        void HideCompassButton()
        {
            CompassButtonVisible = false;
            _zemljevidView.HideCompassControl();
        }

        /// <summary>
        /// Uses the given rotation or the last camera heading. The button shows only when there is
        /// no tracking and the map is not facing north, and the icon is turned against the map:
        /// heading 90 gives rotation -90.
        /// </summary>
        void RefreshCompassButton(double? rotation = null)
        {
            if (!rotation.HasValue && mapViewState != null)
            {
                rotation = mapViewState.Heading;
            }

            if (rotation.HasValue)
            {
                bool isFacingNorth = IsFacingNorth(rotation);

                CompassButtonVisible = MapView?.UserTrackingMode == RMapUserTrackingMode.None && !isFacingNorth;
                CompassButtonRotation = isFacingNorth ? 0 : -rotation.Value;
            }
        }

        void RefreshTrackingModeButtonImage()
        {
            NotifyOfPropertyChange(() => TrackingModeButtonImage);
            NotifyOfPropertyChange(() => TrackingModeButtonImageDark);
        }

        /// <summary>
        /// Within 4 degrees of north, boundaries excluded: 3.9 and 357 are north, 4 and 356 are
        /// not. With no rotation and no camera state, it is not north.
        /// </summary>
        bool IsFacingNorth(double? rotation = null)
        {
            if (!rotation.HasValue && mapViewState != null)
            {
                rotation = mapViewState.Heading;
            }

            if (rotation.HasValue)
            {
                if (rotation < 4 || rotation > 356)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Restores the tracking mode captured when details opened, unless it was None, then
        /// unsubscribes so the restore happens only once.
        /// </summary>
        void Enter3DTrackingModeEventHandler(object sender, EventArgs ea)
        {
            var vm = IoC.Get<ZemljevidWrapperViewModel>();

            if (modeOnDetailedEntriesDisplay != RMapUserTrackingMode.None)
            {
                SetUserTrackingMode(modeOnDetailedEntriesDisplay);
            }
            vm.MapInfoOverlayClosed -= Enter3DTrackingModeEventHandler;
        }

        void OnSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the MonitorLocation setting is handled: it shows or hides the user dot, and on
            // enabling it feeds in the last known fix without awaiting it.
            if (e.PropertyName.Equals(nameof(_settings.MonitorLocation)))
            {
                MapView?.SetUserLocationVisibility(_settings.MonitorLocation);
                if (_settings.MonitorLocation)
                {
                    ProcessLastKnownLocation(false);
                }
            }
        }

        /// <summary>
        /// Once the map is ready, registers every content type with the aggregator in parallel,
        /// then starts refreshing after 1 ms. A failed registration skips the refresh start and is
        /// only logged.
        /// </summary>
        async void OnMapReady(object sender, EventArgs ea)
        {
            try
            {
                DataAggregator agg = IoC.Get<DataAggregator>();
                await Task.WhenAll(new[]
                {
                    agg.RegisterType<Porocilo>(),
                    agg.RegisterType<PotovalniCasi>(contentEntryGeneratorFunc: PotovalniCasi.GetContentEntry),
                    agg.RegisterType<Dogodki>(useFcm: true, contentEntryGeneratorFunc: Dogodki.GetContentEntry),
                    agg.RegisterType<Delo>(useFcm: true, contentEntryGeneratorFunc: Delo.GetContentEntry),
                    agg.RegisterType<GenericData>(contentName: "dogodki_a", useFcm: true, appendLang: false,
                        fullReload: false, contentEntryGeneratorFunc: GenericData.GetGenericContentEntry,
                        type: typeof(FeatureCollection<GenericData, FeatureCollectionProperties>)),
                    agg.RegisterType<GenericData>(contentName: "delo_a", useFcm: true, appendLang: false,
                        fullReload: true, contentEntryGeneratorFunc: GenericData.GetGenericContentEntry,
                        type: typeof(FeatureCollection<GenericData, FeatureCollectionProperties>)),
                    agg.RegisterType<GenericData>(contentName: "dogodki_hu", useFcm: true, appendLang: false,
                        fullReload: false, contentEntryGeneratorFunc: GenericData.GetGenericContentEntry,
                        type: typeof(FeatureCollection<GenericData, FeatureCollectionProperties>)),
                    agg.RegisterType<GenericData>(contentName: "delo_hu", useFcm: true, appendLang: false,
                        fullReload: true, contentEntryGeneratorFunc: GenericData.GetGenericContentEntry,
                        type: typeof(FeatureCollection<GenericData, FeatureCollectionProperties>)),
                    agg.RegisterType<GenericData>(contentName: "dogodki_hr", useFcm: true, appendLang: false,
                        fullReload: false, contentEntryGeneratorFunc: GenericData.GetGenericContentEntry,
                        type: typeof(FeatureCollection<GenericData, FeatureCollectionProperties>)),
                    agg.RegisterType<GenericData>(contentName: "delo_hr", useFcm: true, appendLang: false,
                        fullReload: true, contentEntryGeneratorFunc: GenericData.GetGenericContentEntry,
                        type: typeof(FeatureCollection<GenericData, FeatureCollectionProperties>)),
                    agg.RegisterType<Kamere>(useFcm: true, contentEntryGeneratorFunc: Kamere.GetContentEntry),
                    agg.RegisterType<GenericData>(contentName: "kamere_a", useFcm: true, appendLang: false,
                        fullReload: true, contentEntryGeneratorFunc: GenericData.GetGenericContentEntry,
                        type: typeof(FeatureCollection<GenericData, FeatureCollectionProperties>)),
                    agg.RegisterType<GenericData>(contentName: "kamere_hr", useFcm: true, appendLang: false,
                        fullReload: true, contentEntryGeneratorFunc: GenericData.GetGenericContentEntry,
                        type: typeof(FeatureCollection<GenericData, FeatureCollectionProperties>)),
                    agg.RegisterType<GenericData>(contentName: "kamere_hu", useFcm: true, appendLang: false,
                        fullReload: true, contentEntryGeneratorFunc: GenericData.GetGenericContentEntry,
                        type: typeof(FeatureCollection<GenericData, FeatureCollectionProperties>)),
                    agg.RegisterType<Burja>(useFcm: true, contentEntryGeneratorFunc: Burja.GetContentEntry),
                    agg.RegisterType<MejniPrehodi>(contentEntryGeneratorFunc: MejniPrehodi.GetContentEntry),
                    agg.RegisterType<Pocivalisca>(useFcm: true, contentEntryGeneratorFunc: Pocivalisca.GetContentEntry),
                    agg.RegisterType<Koledar>(contentEntryGeneratorFunc: PotovalniCasi.GetContentEntry),
                    agg.RegisterType<GenericData>(contentName: "darsgo", useFcm: true, appendLang: false,
                        fullReload: true, contentEntryGeneratorFunc: GenericData.GetGenericContentEntry,
                        type: typeof(FeatureCollection<GenericData, FeatureCollectionProperties>))
                });

                agg.RefreshStart(TimeSpan.FromMilliseconds(1));
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error in OnMapReady");
            }
        }

        void OnMapStyleLoaded(object sender, EventArgs e)
        {
            if (_settings.MonitorLocation)
            {
                MapView?.SetUserLocationVisibility(true);
            }

            // The first style load outside drive mode follows the user north-up at zoom 11; later
            // loads keep the camera as it is.
            if (firstLoad && !_settings.DriveMode)
            {
                SetUserTrackingMode(RMapUserTrackingMode.Follow, new RMapUserTrackingModeOptions()
                {
                    Zoom = 11,
                    Bearing = 0
                });
                firstLoad = false;
            }

            // Feeds published before the style had loaded found no source: what the aggregator holds is published again.
            foreach (var type in IoC.Get<DataAggregator>().GetRegisteredTypes().Where(x => x.Data != null).Select(x => x.Type).Distinct())
                _eventAggregator.PublishOnBackgroundThread(Activator.CreateInstance(typeof(LoadData<>).MakeGenericType(type)));

            // Route FCD colours come from the style metadata, or from the library defaults when
            // the metadata lists none. A missing style or metadata leaves the setting unchanged
            // and logs a warning.
            var errorPrefix = "Failed setting FCD color values - ";
            var style = MapView.MapStyle;
            if (style != null)
            {
                var metadata = style.Metadata;
                if (metadata != null)
                {
                    _settings.RouteFcdColors = new JArray(metadata.RouteFcdColors
                        ?? Lanvatec.AppXam.Map.DTO.Mapbox.MapboxStyleMetadata.DefaultRouteFcdColors);
                }
                else
                {
                    logger.Warn($"{errorPrefix}metadata null");
                }
            }
            else
            {
                logger.Warn($"{errorPrefix}style null");
            }
        }

        /// <summary>
        /// Only gestures that break the fixed camera count. They delay speed-based driving mode,
        /// cancel the first-fix pan and, in 2D, drop the pending 3D entry.
        /// </summary>
        void OnUserAction(object sender, RMapUserAction action)
        {
            if (action != null && action.BreaksFixedCamera)
            {
                lastBreaksFixedCameraUserAction = DateTime.UtcNow;
                panToFirstLocation = false;

                if (!Is3DView && WillEnter3DTracking)
                {
                    WillEnter3DTracking = false;
                }
            }
        }

        private int MapViewStateTimerInterval => 1000;

        /// <summary>
        /// Every non-null state becomes the current camera state. In the location picker, a centre
        /// move larger than 0.000005 in either coordinate starts a new query. Timer.Change resets
        /// the due time, so steady panning queries once, 1 s after the last qualifying move.
        /// Without internet access an error is shown instead.
        /// </summary>
        void OnViewStateChange(object sender, RMapViewData state)
        {
            if (state != null)
            {
                mapViewState = state;
                if (MapMode == MapMode.LocationPicker)
                {
                    double strictness = 0.000005;
                    if (lastQueriedMapViewState == null
                        || Math.Abs(state.Center.First() - lastQueriedMapViewState.Center.First()) > strictness
                        || Math.Abs(state.Center.Last() - lastQueriedMapViewState.Center.Last()) > strictness)
                    {
                        lastQueriedMapViewState = state;
                        bool waitTimer = true;
                        try
                        {
                            var connectivity = Connectivity.NetworkAccess;
                            if (connectivity != NetworkAccess.Internet)
                            {
                                waitTimer = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex, "Exception when checking connectivity in OnViewStateChange");
                        }

                        if (waitTimer)
                        {
                            _eventAggregator.PublishOnBackgroundThread(new MessageOverlayContentLoadingChange(OverlayType.MapInfo, true));
                            mapViewStateTimer.Change(MapViewStateTimerInterval, Timeout.Infinite);
                        }
                        else
                        {
                            LocationInfoData = new MapLocationInfoData
                            {
                                Title = LocalizationManager.Localize("Error"),
                                Description = LocalizationManager.Localize("Info_NotConnected_WiFi"),
                                TitleDescriptionSeparator = true
                            };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the my-location page only when no navigation item is active.
        /// </summary>
        async void OnMyLocationTap(object sender, RMapUserLocation data)
        {
            if (IoC.Get<ZemljevidWrapperViewModel>().NavigationItem == null)
            {
                await NavigateToViewModelAsync<MyLocationViewModel>();
            }
        }

        /// <summary>
        /// A plain tap identifies features and closes the report-event overlay, and during
        /// navigation moves the navigation overlay to anchor 1. A long tap reverse-geocodes, but
        /// only in Normal mode without navigation.
        /// </summary>
        void OnTap(object sender, FeatureCollection<object, RMapTapProperties> data)
        {
            if (data != null)
            {
                var vm = IoC.Get<ZemljevidWrapperViewModel>();

                if (data.properties.ActionType == RMapUserAction.Types.Tap)
                {
                    ProcessTap(data);

                    if (vm.ReportEventOverlayOpen)
                    {
                        vm.SetReportEventVisibility(false);
                    }

                    if (vm.NavigationActive)
                    {
                        vm.NavigationOverlayToAnchor(1);
                    }
                }
                else if (data.properties.ActionType == RMapUserAction.Types.LongTap)
                {
                    if (MapMode == MapMode.Normal && vm.NavigationItem == null)
                    {
                        ProcessLongTap(data);
                    }
                }
            }
        }

        void OnRotate(object sender, double heading)
        {
            RefreshCompassButton(heading);
        }

        void OnTrackingModeChange(object sender, RMapUserTrackingMode mode)
        {
            // The icon follows every mode change. The compass is shown only when tracking is off,
            // because tracking modes control the bearing themselves.
            RefreshTrackingModeButtonImage();

            if (mode == RMapUserTrackingMode.None)
            {
                RefreshCompassButton();
            }
            else
            {
                HideCompassButton();
            }
        }

        void OnTrackingModeBreak(object sender, RMapUserTrackingMode fromMode)
        {
        }

        /// <summary>
        /// Reacts to a tap according to the map mode. In route overview it may hide the route
        /// preview. In the picker it pans to the tapped point. In Normal mode or the route builder
        /// it identifies features, giving route labels priority over all other features.
        /// </summary>
        void ProcessTap(FeatureCollection<object, RMapTapProperties> data)
        {
            try
            {
                var vm = IoC.Get<ZemljevidWrapperViewModel>();

                if (MapMode == MapMode.RouteOverview)
                {
                    if (vm.DisposeCurrentRouteOnUnfocus)
                    {
                        vm.HideRoutePreview();
                    }
                }
                else if (MapMode == MapMode.LocationPicker)
                {
                    if (data != null)
                    {
                        if (MapView == null)
                        {
                            return;
                        }

                        var pos = new RMapPanPosition()
                        {
                            X = data.properties.MapCoordinate.Item1,
                            Y = data.properties.MapCoordinate.Item2
                        };

                        var opts = new RMapPanPositionOptions()
                        {
                            AnimateDuration = 500
                        };

                        MapView.Pan(pos, opts);
                    }
                }
                else if (MapMode == MapMode.Normal
                          || MapMode == MapMode.RouteBuilder)
                {
                    if (data != null)
                    {
                        // A tapped route label with a route builder id selects that route and ends
                        // the tap, so the info overlay is hidden and no feature lookup follows.
                        if (vm.RouteBuilder != null)
                        {
                            // user tapped on path label and can select route
                            var routeLabelFeature = data.features.FirstOrDefault(x =>
                            {
                                var properties = x.properties as JObject;
                                return properties != null && properties.TryGetValue("ContentName", out var contentNameToken)
                                && ((string)contentNameToken).Equals(RMapView.RouteLabelsSource);
                            });

                            if (routeLabelFeature != null)
                            {
                                var properties = routeLabelFeature.properties as JObject;
                                if (properties != null && properties.TryGetValue("RouteBuilderId", out var rbIdToken))
                                {
                                    vm.HideMapInfoOverlay();
                                    vm.RouteBuilder.OnSelectRouteFromMap((string)rbIdToken);
                                    return;
                                }

                            }
                        }

                        IGeometry identifyPoint = new Point(data.properties.MapCoordinate.Item1, data.properties.MapCoordinate.Item2);

                        // Features are ordered nearest-first by planar distance from the tap and
                        // capped at MapFeaturesIdentifyMaxCount when that is positive; 0 or below
                        // means no cap.
                        var order = data.features.OrderBy(x =>
                        {
                            return Distance(x.geometry, (Point)identifyPoint);
                        });

                        var filtered = order.ToList();
                        if (_settings.MapFeaturesIdentifyMaxCount > 0)
                        {
                            filtered = filtered.Take(_settings.MapFeaturesIdentifyMaxCount).ToList();
                        }

                        var loadParams = new List<LoadDataDetail>();
                        if (_selectedDetailedEntryId == -1)
                        {
                            if (MapView != null)
                            {
                                modeOnDetailedEntriesDisplay = MapView.UserTrackingMode;
                            }
                        }

                        foreach (var f in filtered)
                        {
                            if (f?.properties is JObject props)
                            {
                                // Each feature's properties are read as GenericData; only features
                                // with both a content name and an id become detail load requests,
                                // which are published together as one list.
                                var tmp = props.ToObject<GenericData>();

                                if (!string.IsNullOrWhiteSpace(tmp?.ContentName)
                                    && !string.IsNullOrWhiteSpace(tmp?.Id))
                                {
                                    loadParams.Add(new LoadDataDetail()
                                    {
                                        ContentName = tmp?.ContentName,
                                        ContentId = tmp?.Id,
                                        FocusOnSelect = false
                                    });
                                }
                            }
                        }

                        if (loadParams.Count > 0)
                        {
                            _eventAggregator.PublishOnBackgroundThread(loadParams);
                        }
                        else
                        {
                            // When nothing identifiable was tapped, the overlay is hidden, and in
                            // the route builder the last feature carrying a route builder id
                            // selects its route.
                            vm.HideMapInfoOverlay();

                            if (vm.RouteBuilder != null)
                            {
                                var lastRbItem = data.features.Where(x =>
                                {
                                    var properties = x.properties as JObject;
                                    return properties != null && properties.TryGetValue("RouteBuilderId", out var rbIdToken);
                                }).ToList().LastOrDefault();
                                if (lastRbItem != null)
                                {
                                    var properties = lastRbItem.properties as JObject;
                                    if (properties != null && properties.TryGetValue("RouteBuilderId", out var rbIdToken))
                                    {
                                        vm.RouteBuilder.OnSelectRouteFromMap((string)rbIdToken);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Warn(ex);
                Handle((NewDataDetail)null);
            }
        }

        /// <summary>
        /// Runs on a pool thread: it reverse-geocodes the long-tapped point and highlights the
        /// first result, hiding the route preview first when the wrapper asks for that.
        /// </summary>
        void ProcessLongTap(FeatureCollection<object, RMapTapProperties> data)
        {
            Task.Run(async () =>
            {
                var resp = await _geoCodingService.Reverse(data.properties.MapCoordinate.Item1, data.properties.MapCoordinate.Item2);
                if (resp != null && resp.Count > 0)
                {
                    var item = resp.FirstOrDefault()?.ToItem();

                    var vm = IoC.Get<ZemljevidWrapperViewModel>();

                    if (vm.DisposeCurrentRouteOnUnfocus)
                    {
                        vm.HideRoutePreview();
                    }

                    await HighlightGCItem(item, data.properties.MapCoordinate.Item1, data.properties.MapCoordinate.Item2);
                }
            });
        }

    }
}
