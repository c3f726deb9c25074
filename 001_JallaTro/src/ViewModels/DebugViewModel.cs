/*
 * A debug screen. It shows live location, snapped-location, acceleration and orientation readings
 * received as messages, and toggles sensor and route-extrapolation flags. It also starts and stops
 * location recording, plays or draws demo tracks taken from embedded JSON resources, and fires
 * test popups, a sample map event and a test error log. Each reading follows the same path: its
 * Handle method stores the latest message in a field, and change notification for the matching
 * label is raised only while that reading's toggle is on. Each label getter returns an empty
 * string when its toggle is off or no message has arrived yet.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Account;
using JallaTro.Demo;
using JallaTro.Localization;
using JallaTro.Service;
using JallaTro.ViewModels.Popup;
using NLog;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Core.Interfaces;
using Lanvatec.AppXam.Map;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using Xamarin.Forms;
using Xamarin.Essentials;
using JallaTro.EventAggregatorMessage;
using JallaTro.ViewModels.Other;
using JallaTro.Data.DTO.MapEvents;
using JallaTro.Data.DTO.ServiceArea;
using Color = Xamarin.Forms.Color;
using System.Runtime.CompilerServices;

namespace JallaTro.ViewModels
{
    /// <summary>
    /// Receives four message types through Caliburn.Micro's IHandleWithTask. Each Handle method
    /// runs its Handle...Change method on a task started by Task.Factory.StartNew instead of on the
    /// publishing thread.
    /// </summary>
    public class DebugViewModel : RScreen,
        IHandleWithTask<SnappedLocationData>,
        IHandleWithTask<LocationData>,
        IHandleWithTask<AccelerationData>,
        IHandleWithTask<OrientationData>
    {
        /// <summary>
        /// Filled in OnActivate with every member of DtLabelNames, so the collection stays empty
        /// until the screen is first activated.
        /// </summary>
        public ObservableCollection<DtLabelNames> DtIcons
        {
            get => _dtIcons; set => Set(ref _dtIcons, value);
        }
        ObservableCollection<DtLabelNames> _dtIcons = new ObservableCollection<DtLabelNames>();
        /// <summary>
        /// The account service is used only to copy the FCM token once here and is not kept. The
        /// recording state and the token are therefore snapshots taken at construction.
        /// </summary>
        public DebugViewModel(IEventAggregator eventAggregator,
            PopupService popupService,
            LocationRecordService locationRecordService,
            SensorService sensorService,
            IRouteExtrapolation routeExtrapolation,
            DemoLocation demoLocation,
            AccountService accountService) : base(eventAggregator, "Debug DT+")
        {
            _popupService = popupService;
            _locationRecordService = locationRecordService;
            _sensorService = sensorService;
            _routeExtrapolation = routeExtrapolation;

            _demoLocation = demoLocation;

            // These two values are read from the service only here and again after recording
            // stops. A change the service makes elsewhere does not show until one of those points.
            DebugLocRecord = _locationRecordService.Recording;
            RetrySendLocButtonVisible = _locationRecordService.HasCachedLocations;

            // Preferences.Get returns the given default when the key is absent, so both debug
            // strings are empty for a fresh install rather than null.
            KontraVoznjaDebug = Preferences.Get("KONTRA_VOZNJA_DEBUG", "");
            fcmToken = accountService.FCMToken;
            ACDebug = Preferences.Get("ACCESSIBILITY_DEBUG", "");
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Enum.GetValues yields every declared member ordered by underlying value. A new
            // collection replaces the old one on each activation, and the setter raises the
            // change.
            DtIcons = new ObservableCollection<DtLabelNames>(((DtLabelNames[])Enum.GetValues(typeof(DtLabelNames))).Cast<DtLabelNames>());

            // Publishes a focus-change message that carries this screen's runtime type, on a
            // background thread rather than the caller's thread.
            _eventAggregator.PublishOnBackgroundThread(new MessageSideMenuFocusChange(this.GetType()));
        }

        readonly PopupService _popupService;
        private readonly LocationRecordService _locationRecordService;
        private readonly SensorService _sensorService;
        readonly IRouteExtrapolation _routeExtrapolation;

        readonly DemoLocation _demoLocation;

        string kontraVoznjaDebug;
        string acdebug;
        string fcmToken;

        /// <summary>
        /// Each toggle flag is paired with the latest message of its kind. The handlers write the
        /// message field, and the label getters read both the flag and the message.
        /// </summary>
        bool debugSnappedLokacija;
        SnappedLocationData sl;
        bool debugLokacija;
        LocationData l;
        bool debugAcc;
        AccelerationData a;
        bool debugOri;
        OrientationData o;
        bool debugLocRecord;
        bool retrySendLocButtonVisible;

        float _demoLocationProgress;

        /// <summary>
        /// The handler's work runs on a task-pool thread, so NotifyOfPropertyChange inside the
        /// Handle...Change methods is called from that thread.
        /// </summary>
        public async Task Handle(SnappedLocationData message) => await Task.Factory.StartNew(() => HandleSnappedLocationChanged(message));
        public async Task Handle(LocationData message) => await Task.Factory.StartNew(() => HandleLocationChange(message));
        public async Task Handle(AccelerationData message) => await Task.Factory.StartNew(() => HandleAccelerationChange(message));
        public async Task Handle(OrientationData message) => await Task.Factory.StartNew(() => HandleOrientationChange(message));

        public string KontraVoznjaDebug { get => kontraVoznjaDebug; set => Set(ref kontraVoznjaDebug, value); }
        public string ACDebug { get => acdebug; set => Set(ref acdebug, value); }
        /// <summary>
        /// The setter discards any value, so the token stays as read in the constructor and the
        /// property only serves binding.
        /// </summary>
        public string FCMToken { get => fcmToken; set { } }

        /// <summary>
        /// The label notification is raised together with the flag, so the label fills or clears at
        /// once instead of waiting for the next message.
        /// </summary>
        public bool DebugSnappedLokacija
        {
            get => debugSnappedLokacija;
            set
            {
                if (debugSnappedLokacija != value)
                {
                    debugSnappedLokacija = value;
                    NotifyOfPropertyChange(() => DebugSnappedLabel_Loc);
                    NotifyOfPropertyChange(() => DebugSnappedLokacija);
                }
            }
        }

        public void HandleSnappedLocationChanged(SnappedLocationData message)
        {

            // The message is stored even while the toggle is off, so switching it on shows the
            // last reading immediately.
            sl = message;

            // Notification here needs a raw LocationData to have arrived as well as the toggle
            // being on. Until the first raw location comes in, snapped updates do not refresh the
            // label.
            if (l != null && DebugSnappedLokacija)
            {
                NotifyOfPropertyChange(() => DebugSnappedLabel_Loc);
            }
        }

        public string DebugSnappedLabel_Loc
        {
            get
            {
                if (sl != null && DebugSnappedLokacija)
                {
                    // One value per line, in the same order as the nine captions in
                    // DebugSnappedLabel_LocLab. The first line is True or False for whether a
                    // snapped point exists. With no snapped point the null-conditional parts
                    // produce empty lines. Time uses a 12-hour hh format, and Station is rounded
                    // to a whole number, e.g. 1234.6 shows as 1235.
                    return $"{sl.Snapped != null}\r\n{sl.Type}\r\n{sl.Snapped?.Time.ToLocalTime():hh:mm:ss}\r\n{sl.Snapped?.Longitude:0.0000}\r\n{sl.Snapped?.Latitude:0.0000}\r\n{sl.Snapped?.Bearing:0.0000}\r\n{sl.Snapped?.Road}\r\n{sl.Snapped?.Station:0}\r\n{sl.Snapped?.Direction}\r\n";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Caption column shown beside DebugSnappedLabel_Loc. The line order must match that value
        /// string.
        /// </summary>
        public string DebugSnappedLabel_LocLab => "Snap:\nType:\nTime:\nLon:\nLat:\nBear:\nRoad:\nStac:\nDir:";

        public bool DebugLokacija
        {
            get => debugLokacija;
            set
            {
                if (debugLokacija != value)
                {
                    debugLokacija = value;
                    NotifyOfPropertyChange(() => DebugLabel_Loc);
                    NotifyOfPropertyChange(() => DebugLokacija);
                }
            }
        }

        public void HandleLocationChange(LocationData e)
        {

            l = e;

            if (l != null && DebugLokacija)
            {
                NotifyOfPropertyChange(() => DebugLabel_Loc);
            }
        }

        public string DebugLabel_Loc
        {
            get
            {
                if (l != null && DebugLokacija)
                {
                    // Seven lines matching the seven captions in DebugLabel_LocLab. Speed times
                    // 3.6 converts metres per second to km/h, e.g. 13.9 gives 50.04, formatted
                    // with N1 as "50.0 km/h".
                    return $"{l.Longitude:N6}\n{l.Latitude:N6}\n{l.Speed * 3.6:N1} km/h\n{l.Bearing:N1}\n{l.Accuracy:N1}\n{l.Time.ToLocalTime():T}\n{l.Source}";
                }
                return String.Empty;
            }
        }
        /// <summary>
        /// Caption column for DebugLabel_Loc. Keep its order in step with the value string.
        /// </summary>
        public string DebugLabel_LocLab => "Lon:\nLat:\nSpeed:\nBear:\nAcc:\nUpd:\nSource:";

        public bool DebugAcc
        {
            get => debugAcc;
            set
            {
                if (debugAcc != value)
                {
                    debugAcc = value;
                    // The sensor service's acceleration stream is switched with the toggle, so
                    // readings only flow while the panel shows them.
                    _sensorService.EnableAcceleration = value;
                    NotifyOfPropertyChange(() => DebugLabel_Acc);
                    NotifyOfPropertyChange(() => DebugAcc);
                }
            }
        }

        public void HandleAccelerationChange(AccelerationData e)
        {

            a = e;

            // Tests the incoming message, which at this point is the same reference as the stored
            // field.
            if (e != null && DebugAcc)
            {
                NotifyOfPropertyChange(() => DebugLabel_Acc);
            }
        }

        public string DebugLabel_Acc
        {
            get
            {
                if (a != null && DebugAcc)
                {
                    // N4 gives four decimals with group separators. Environment.NewLine separates
                    // the axes, unlike the location labels.
                    return $"X: {a.X:N4}{Environment.NewLine}Y: {a.Y:N4}{Environment.NewLine}Z: {a.Z:N4}";
                }
                return string.Empty;
            }
        }

        public bool DebugOri
        {
            get => debugOri;
            set
            {
                if (debugOri != value)
                {
                    debugOri = value;
                    // The orientation stream is turned on and off together with its panel, as with
                    // acceleration.
                    _sensorService.EnableOrientation = value;
                    NotifyOfPropertyChange(() => DebugLabel_Ori);
                    NotifyOfPropertyChange(() => DebugOri);
                }
            }
        }

        public void HandleOrientationChange(OrientationData e)
        {

            o = e;

            if (e != null && DebugOri)
            {
                NotifyOfPropertyChange(() => DebugLabel_Ori);
            }
        }

        public string DebugLabel_Ori
        {
            get
            {
                if (o != null && DebugOri)
                {
                    return $"X: {o.X:N4}{Environment.NewLine}Y: {o.Y:N4}{Environment.NewLine}Z: {o.Z:N4}";
                }
                return string.Empty;
            }
        }

        public bool DebugLocRecord
        {
            get => debugLocRecord;
            set
            {
                // Set raises the change for DebugLocRecord only when the value differs. The button
                // text and colour notifications are raised on every assignment.
                Set(ref debugLocRecord, value);
                NotifyOfPropertyChange(() => DebugLabel_RecordLocation);
                NotifyOfPropertyChange(() => Debug_RecordLocationButtonColor);
            }
        }

        public string DebugLabel_RecordLocation
        {
            get
            {
                return DebugLocRecord ? "Stop recording location" : "Start recording location";
            }
        }

        Color RecordLocButtonDefaultColor => Color.LightGray;
        Color RecordLocButtonActiveColor => Color.IndianRed;

        public Color Debug_RecordLocationButtonColor
        {
            // IndianRed while recording, LightGray otherwise. The label text switches between
            // start and stop in the same way.
            get => DebugLocRecord ? RecordLocButtonActiveColor : RecordLocButtonDefaultColor;
        }

        public bool RetrySendLocButtonVisible
        {
            get => retrySendLocButtonVisible;
            set => Set(ref retrySendLocButtonVisible, value);
        }

        /// <summary>
        /// The getter reads the route extrapolation's Enabled flag, while the setter goes through
        /// SensorService.EnableExtrapolation. The label therefore reports the route extrapolation's
        /// state as read after the sensor service has applied the value. No change is raised for
        /// this property itself, only for its label.
        /// </summary>
        public bool DebugEnableExtrapolation
        {
            get => _routeExtrapolation.Enabled;
            set
            {
                _sensorService.EnableExtrapolation = value;
                NotifyOfPropertyChange(() => DebugLabel_EnableExtrapolation);
            }
        }
        public string DebugLabel_EnableExtrapolation
        {
            get
            {
                return DebugEnableExtrapolation ? "Extrapolation Enabled" : "Extrapolation Disabled";
            }
        }


        public bool DebugEnableCalculateBearing
        {
            get => _routeExtrapolation.CalculateBearingForUnsnappedLocations;
            set
            {
                // Unlike extrapolation, this flag is written directly on the route extrapolation,
                // so getter and setter use the same source.
                _routeExtrapolation.CalculateBearingForUnsnappedLocations = value;
                NotifyOfPropertyChange(() => DebugLabel_EnableCalculateBearing);
            }
        }
        public string DebugLabel_EnableCalculateBearing
        {
            get
            {
                return DebugEnableCalculateBearing ? "Bearing Correction for unsnapped data Enabled" : "Bearing Correction for unsnapped data Disabled";
            }
        }

        public bool DebugEnableDebugLocation
        {
            get => _routeExtrapolation.ShowDebugMostProbableRoute;
            set
            {
                // One toggle drives both the most-probable-route debug display and the location
                // record service's debug location, so the two stay in step. The getter reads only
                // the route extrapolation's flag.
                _routeExtrapolation.ShowDebugMostProbableRoute = value;
                _locationRecordService.ShowDebugLocation = value;

                NotifyOfPropertyChange(() => DebugLabel_EnableDebugLocation);
            }
        }
        public string DebugLabel_EnableDebugLocation
        {
            get
            {
                return DebugEnableDebugLocation ? "Debug Location Enabled" : "Debug Location Disabled";
            }
        }

        /// <summary>
        /// Used as the starting progress when a demo track is started.
        /// </summary>
        public float DemoLocationProgress { get => _demoLocationProgress; set => Set(ref _demoLocationProgress, value); }

        /// <summary>
        /// Each read of a command property builds a new Command instance.
        /// </summary>
        public ICommand ToggleExtrapolationTapCommand =>
            new Command(() =>
            {
                DebugEnableExtrapolation = !DebugEnableExtrapolation;
            });
        public ICommand RecordLocationTapCommand =>
            new Command(async () =>
            {
                // The flag flips before the awaited stop, so the button text and colour change
                // right away.
                DebugLocRecord = !this.DebugLocRecord;

                if (DebugLocRecord)
                {
                    _locationRecordService.StartRecording();
                }
                else
                {
                    // The retry button's visibility is refreshed only after stopping, from the
                    // service's cached-location state at that moment.
                    await _locationRecordService.StopRecording();
                    RetrySendLocButtonVisible = _locationRecordService.HasCachedLocations;
                }
            });

        public ICommand RetrySendRecordedLocationsTapCommand =>
            new Command(async () =>
            {
                // Without cached locations the tap does nothing.
                if (_locationRecordService.HasCachedLocations)
                {
                    await _locationRecordService.PublishCachedRecordedLocation();
                }
            });

        public ICommand DemoLocationTapCommand =>
            new Command(async () =>
            {
                // The Command runs an async lambda, so an exception escaping it would not reach
                // the caller. It is caught here and logged instead.
                try
                {
                    // The dialog returns null on Cancel. The whitespace check also covers an empty
                    // or missing choice.
                    var demoLocationName = await OpenDemoTrackDialog();
                    if (!string.IsNullOrWhiteSpace(demoLocationName))
                    {
                        _demoLocation.Start(demoLocationName, DemoLocationProgress);
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e, $"Error in {nameof(DemoLocationTapCommand)}");
                }
            });

        public ICommand TrackDisplayTapCommand =>
            new Command(async () =>
            {
                // The same dialog as the demo playback, but the chosen track is only drawn on the
                // map, not played.
                string s = await OpenDemoTrackDialog();

                if (!string.IsNullOrWhiteSpace(s))
                {
                    // The map view is resolved from the IoC container. Its named GeoJSON source
                    // data is replaced only when the track yields a feature collection.
                    var mapView = IoC.Get<RMapView>();
                    var demoFeatureCollection = _demoLocation.GetTrackFeatureCollection(s);
                    if (demoFeatureCollection != null)
                        mapView.SetSourceData("rm2-geolocation-source", demoFeatureCollection);
                }
            });

        public ICommand SurveyPromptTapCommand =>
            new Command(async () =>
            {
                await _popupService.ShowPopup<SurveyPromptViewModel>(null);
            });

        public ICommand GDPRPromptTapCommand =>
            new Command(async () =>
            {
                await _popupService.ShowPopup<GdprPromptViewModel>(null);
            });

        public ICommand PPToSPromptTapCommand =>
            new Command(async () =>
            {
                await _popupService.ShowPopup<PPTOSPromptViewModel>(null);
            });

        public ICommand MapEventTapCommand =>
            new Command(async () =>
            {
                // Returns to the root page first, then builds a fixed sample event and hands it to
                // the map wrapper for display.
                await GoBackToRootAsync(true);

                MapEventViewModel mapEventViewModel = IoC.Get<MapEventViewModel>();
                mapEventViewModel.Parameter = new MapEventData()
                {
                    Title = "Zastoj",
                    Type = "zastoj",
                    Delay = "+15 min",
                    LocationString = $"Slovenska cesta",
                    Distance = 300,
                    IsRoadClosed = true,
                    Priority = ServiceAreaPriorityEnum.Warning,
                    UiIcon = "big_delo_W.png",

                };

                var vm = IoC.Get<ZemljevidWrapperViewModel>();
                // The event notification is shown before the dashboard visibility call.
                vm.ShowEventNotification(mapEventViewModel);
                vm.SetDashboardVisibility(false, true);
            });

        public ICommand LogErrorTapCommand =>
            new Command(() =>
            {
                try
                {
                    // The exception is thrown and caught, so the logged error carries a real stack
                    // trace and an inner exception.
                    throw new Exception("TEST", new Exception("INNER TEST"));
                }
                catch (Exception e)
                {
                    logger.Error(e, "Test error");

                    // Flushes NLog's buffered targets, so the test entry is written immediately.
                    LogManager.Flush();
                }
            });

        public ICommand PostMBDBTapCommand =>
            new Command(async () =>
            {
                var zemljevidViewModel = IoC.Get<ZemljevidViewModel>();
            });

        /// <summary>
        /// Lists embedded resources in this assembly whose names contain "Resources.DemoLocation"
        /// and end in ".json", shows them as an action sheet titled "Track", and returns the chosen
        /// track name. It returns null when Cancel is chosen.
        /// </summary>
        private async Task<string> OpenDemoTrackDialog()
        {
            var shell = IoC.Get<ShellViewModel>();
            string[] demoLocationNames = Assembly.GetAssembly(typeof(DebugViewModel))
                .GetManifestResourceNames()
                .Where(x => x.Contains("Resources.DemoLocation") && x.EndsWith(".json"))
                .Select(x =>
                {
                    // Strips the five characters of ".json". The next line keeps only the text
                    // after the last dot, e.g. "App.Resources.DemoLocation.Track1.json" becomes
                    // "App.Resources.DemoLocation.Track1" and then "Track1".
                    x = x.Substring(0, x.Length - 5);
                    return x.Substring(x.LastIndexOf('.') + 1);
                }
                ).ToArray();

            var result = await shell.DisplayActionSheet("Track", "Cancel", "", demoLocationNames);
            // Only the exact "Cancel" result is mapped to null. Any other result is passed through
            // unchanged for the callers to check.
            return "Cancel".Equals(result) ? null : result;
        }
    }
}
