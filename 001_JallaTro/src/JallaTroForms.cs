/*
 * Hosts the Caliburn.Micro Xamarin.Forms application: it receives its services through the
 * constructor and switches them on and off as the app starts, sleeps and resumes. Display metrics
 * live in a static DisplayInfo that a device-display handler replaces on orientation changes and
 * forwards to the sensor service through a static event. ConfigNLog, static and separate from the
 * lifecycle, sets up console logging plus a buffered JSON web target whose client fields come from
 * configuration variables that OnStart, OnSleep and OnResume stamp with times. OnSleep records
 * when the app paused, so every later LogStartup reports a resume instead of a startup.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

// CALIBURN
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using FormsApplication = Caliburn.Micro.Xamarin.Forms.FormsApplication;

// NLOG
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;
using NLog.Targets;
using NLog.Targets.Wrappers;

// XAMARIN
using Xamarin.Forms;
using Xamarin.Essentials;

// SYRETEC
using JallaTro.ViewModels;
using Lanvatec.AppXam.Core.Classes;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Lanvatec.AppXam.SensorLibrary;
using JallaTro.Account;
using Lanvatec.AppXam.Aggregators;
using JallaTro.Service;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using JallaTro.Resources;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.Data.Types;
using JallaTro.Data;
using JallaTro.Data.Routes;
using JallaTro.Data.Routes.Managers;
using JallaTro.Data.Types;
using JallaTro.Audio;
using NLog.Layouts;

namespace JallaTro
{
    public class JallaTroForms : FormsApplication
    {
        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();
        static object locker = new object();

        private readonly IEventAggregator _eventAggregator;
        private readonly Settings.Settings _settings;
        private readonly DataAggregator _dataAggregator;
        private readonly SensorDataPersisterService _sensorDataPersisterService;
        private readonly MapEventReportService _mapEventReportService;
        private readonly AccountService _accountService;
        private readonly ConnectivityCheckerService _connectivityCheckerService;
        private readonly MapEventService _mapEventService;
        private readonly SensorService _sensorService;
        private readonly ResourcesManager _resourcesManager;
        private DateTime? onSleepTs;

        /// <summary>
        /// Last display info seen; it is set on the UI thread in the constructor and replaced only
        /// when the orientation changes. The static size and orientation properties read it, and
        /// before that callback runs they see its default value.
        /// </summary>
        static DisplayInfo _displayInfo;


        /// <summary>
        /// Starts with an empty handler so Invoke can be called without a null check; the
        /// constructor adds a handler that passes each change on to the sensor service.
        /// </summary>
        public static event EventHandler<ScreenData> ScreenOrientationChange = new EventHandler<ScreenData>((a, b) => { });
        /// <summary>
        /// Converts pixels to device-independent units: a width of 1080 px at density 3 gives 360.
        /// </summary>
        public static double ScreenWidth { get { return _displayInfo.Width / _displayInfo.Density; } }
        public static double ScreenHeight { get { return _displayInfo.Height / _displayInfo.Density; } }
        /// <summary>
        /// Maps the Essentials rotation to the app's mode: 90 is left, 180 down, 270 right and 0
        /// up; any other value is Undefined.
        /// </summary>
        public static ScreenOrientationMode ScreenOrientation
        {
            get
            {
                switch (_displayInfo.Rotation)
                {
                    case DisplayRotation.Rotation90:
                        return ScreenOrientationMode.RotationLeft;
                    case DisplayRotation.Rotation180:
                        return ScreenOrientationMode.RotationDown;
                    case DisplayRotation.Rotation270:
                        return ScreenOrientationMode.RotationRight;
                    case DisplayRotation.Rotation0:
                        return ScreenOrientationMode.RotationUp;
                    default:
                        return ScreenOrientationMode.Undefined;
                }
            }
        }
        private AppTheme _themeOnSleep;

        /// <summary>
        /// Services are stored first, because the orientation handler added next calls the sensor
        /// service, and Initialize runs only after all of them are set.
        /// </summary>
        public JallaTroForms(IEventAggregator eventAggregator,
            DataAggregator dataAggregator,
            Settings.Settings settings,
            SensorDataPersisterService sensorDataPersisterService,
            MapEventReportService mapEventReportService,
            AccountService accountService,
            ConnectivityCheckerService connectivityCheckerService,
            MapEventService mapEventService,
            SensorService sensorService,
            ResourcesManager resourcesManager)
        {
            _eventAggregator = eventAggregator;
            _dataAggregator = dataAggregator;
            _sensorDataPersisterService = sensorDataPersisterService;
            _settings = settings;
            _mapEventReportService = mapEventReportService;
            _accountService = accountService;
            _connectivityCheckerService = connectivityCheckerService;
            _mapEventService = mapEventService;
            _sensorService = sensorService;
            _resourcesManager = resourcesManager;

            ScreenOrientationChange += (s, e) => { _sensorService.NotifyOfScreenOrientationChange(e); };

            // The display info is read and the change handler attached on the UI thread.
            Execute.OnUIThread(() =>
            {
                _displayInfo = DeviceDisplay.MainDisplayInfo;

                DeviceDisplay.MainDisplayInfoChanged += (s, e) =>
                {
                    // Only an orientation change updates the stored info and raises the event; a
                    // size change with the same orientation keeps the old values. Sizes are
                    // truncated to int, so 360.5 units is sent as 360.
                    if (_displayInfo.Orientation != e.DisplayInfo.Orientation)
                    {
                        _displayInfo = e.DisplayInfo;
                        ScreenOrientationChange.Invoke(this, new ScreenData
                        {
                            Width = (int)ScreenWidth,
                            Height = (int)ScreenHeight,
                            Orientation = ScreenOrientation
                        });
                    }
                };
            });

            logger.Trace("JallaTroForms");

            Initialize();
        }


        /// <summary>
        /// Builds and installs the whole NLog configuration, replacing any earlier one. With no
        /// logUrl, the URL comes from a new Settings object, and the Uri constructor throws if that
        /// value is null or malformed.
        /// </summary>
        public static void ConfigNLog(string logUrl = null)
        {
            var config = new LoggingConfiguration();

            var debuggerTarget = new ConsoleTarget
            {
                Name = "debugger",
                DetectConsoleAvailable = true,
                Layout = new SimpleLayout("${level} ${logger}::${message}")
            };

            var webTarget = new WebServiceTarget
            {
                Url = new Uri(logUrl ?? new Settings.Settings().LogUrl),
                Protocol = WebServiceProtocol.JsonPost,
                Encoding = System.Text.Encoding.UTF8,
                IncludeBOM = false
            };
            // The custom renderers are registered before the ClientId layout below is built, since
            // that layout refers to them by name.
            InitLayoutRenderers();
            // Version tracking starts here, before CurrentBuild is read for the Version parameter.
            VersionTracking.Track();

            // ClientId joins the user, run and lifecycle values; each var- renderer falls back to
            // an empty layout while its variable is unset, so Sleep is empty until OnSleep has
            // run.
            webTarget.Parameters.Add(new MethodCallParameter { Name = "ClientId", Type = typeof(string), Layout = new SimpleLayout("Email:${var-email} GivenName:${var-name} NameId:${var-nameid} Anon:${var-anon} RunId:${var-runid} Start:${var-starttime} Sleep:${var-sleeptime} Resume:${var-resumetime}") });

            // Platform, device version, manufacturer and build are read once here and stored as
            // fixed layouts, so every posted message carries the values from configuration time.
            webTarget.Parameters.Add(new MethodCallParameter { Name = "Platform", Type = typeof(string), Layout = new SimpleLayout(DeviceInfo.Platform.ToString()) });
            webTarget.Parameters.Add(new MethodCallParameter { Name = "DeviceVersion", Type = typeof(string), Layout = new SimpleLayout(DeviceInfo.VersionString) });
            webTarget.Parameters.Add(new MethodCallParameter { Name = "Manufacturer", Type = typeof(string), Layout = new SimpleLayout(DeviceInfo.Manufacturer) });
            webTarget.Parameters.Add(new MethodCallParameter { Name = "Version", Type = typeof(string), Layout = new SimpleLayout(VersionTracking.CurrentBuild) });
            webTarget.Parameters.Add(new MethodCallParameter { Name = "Date", Type = typeof(DateTime), Layout = new SimpleLayout("${longdate}") });
            webTarget.Parameters.Add(new MethodCallParameter { Name = "LoggerName", Type = typeof(string), Layout = new SimpleLayout("${logger}") });
            webTarget.Parameters.Add(new MethodCallParameter { Name = "LoggerLevel", Type = typeof(string), Layout = new SimpleLayout("${level}") });
            webTarget.Parameters.Add(new MethodCallParameter { Name = "LogMessage", Type = typeof(string), Layout = new SimpleLayout("${message}") });
            webTarget.Parameters.Add(new MethodCallParameter { Name = "Error", Type = typeof(string), Layout = new SimpleLayout("${exception-msg}") });
            webTarget.Parameters.Add(new MethodCallParameter { Name = "Stack", Type = typeof(string), Layout = new SimpleLayout("${exception-stack}") });


            //Wrap it with buffering target. This sends the logs (in bulks) optimizing the traffic
            var webTargetWrapper = new BufferingTargetWrapper()
            {
                Name = "ws",
                //tell buffering to wait for new sends and then post 100 messages at once or then force at least on send every minute. 
                SlidingTimeout = true,
                BufferSize = 100,
                FlushTimeout = 60000,
                WrappedTarget = webTarget
            };

            config.AddTarget(debuggerTarget);
            config.AddTarget(webTargetWrapper);


            // Console output gets every level, but only from loggers named debug; class loggers
            // such as this class's logger do not reach the console.
            config.AddRuleForAllLevels(debuggerTarget.Name, "debug");
            // Only Warn and Error from any logger go to the buffered web target; Trace, Debug,
            // Info and Fatal are not posted.
            config.AddRuleForOneLevel(LogLevel.Warn, webTargetWrapper.Name, "*");
            config.AddRuleForOneLevel(LogLevel.Error, webTargetWrapper.Name, "*");


            LogManager.Configuration = config;
            // Keeps the start, sleep and resume variables if the configuration is reloaded, so the
            // renderers still find them.
            LogManager.KeepVariablesOnReload = true;
            LogManager.IsLoggingEnabled();

            logger.Factory.Configuration.Variables.Add("Version", new SimpleLayout("AAA"));
            var logGuid = LogFactory.CurrentAppDomain.ConfigurationFile;
        }

        /// <summary>
        /// An async void lifecycle override: exceptions inside the try are logged as warnings and
        /// never reach the caller.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            try
            {
                // The system theme is followed only when the settings hold no theme choice, and
                // UserAppTheme is assigned only when it differs from the current value.
                var currentTheme = AppInfo.RequestedTheme == AppTheme.Dark ? OSAppTheme.Dark : OSAppTheme.Light;
                if (_settings.Theme == OSAppTheme.Unspecified && currentTheme != Xamarin.Forms.Application.Current.UserAppTheme)
                {
                    Application.Current.UserAppTheme = currentTheme;
                }
                SensorService(true);

                var routeListLastRefreshed = IoC.Get<MyRoutesManager>().LastRefreshed;
                // Example: a route list refreshed 10 minutes ago gives 600000 ms, which exceeds a
                // RefreshInterval of 300000 and triggers a background refresh, so the interval is
                // compared in milliseconds.
                var miliseconds = DateTime.UtcNow.Subtract(routeListLastRefreshed).TotalMilliseconds;
                if (miliseconds > _settings.RefreshInterval)
                {
                    _eventAggregator.PublishOnBackgroundThread(new MessageGetRouteList { Refresh = true });
                    logger.Debug("Refreshing routes - miliseconds since last refresh: " + miliseconds);
                }

                _dataAggregator?.RefreshStart();



                // Location persistence restarts only if location monitoring is on, whereas OnSleep
                // disables it unconditionally.
                if (_settings.MonitorLocation)
                {
                    _sensorDataPersisterService?.Enable();
                }

                // Not awaited, so OnResume goes on while the user is fetched; because OnSleep set
                // onSleepTs, the record is sent as a resume.
                _ = LogStartup(IoC.Get<AccountService>()?.GetUser());

                // These restart what OnSleep stopped: the SignalR connection, connectivity checks
                // and map events.
                _mapEventReportService.ConnectSignalR();
                _connectivityCheckerService.Enable();
                _mapEventService.OnResume();
                // A separate try, so a failure to store resumeTime is dropped without the warning
                // the outer catch would log; the RFC1123 string is read by the var-resumetime
                // renderer.
                try
                {
                    NLog.LogManager.Configuration.Variables["resumeTime"] = DateTime.UtcNow.ToString("r");
                }
                catch (Exception x)
                {
                    // ignored
                }

            }
            catch (Exception e)
            {
                logger.Warn(e);
            }
        }

        /// <summary>
        /// The pause time is recorded first, outside any try, so the next LogStartup reports a
        /// resume even if shutting down the services throws.
        /// </summary>
        protected override void OnSleep()
        {
            onSleepTs = DateTime.UtcNow;
            _themeOnSleep = AppInfo.RequestedTheme;
            base.OnSleep();
            try
            {
                // Services stop in the same order OnResume starts them; an exception skips the
                // remaining steps and is logged as a warning.
                SensorService(false);

                _dataAggregator?.RefreshStop();

                _sensorDataPersisterService?.Disable();
                _mapEventReportService.DisconnectSignalR();
                _connectivityCheckerService.Disable();
                _mapEventService.OnSleep();
            }
            catch (Exception e)
            {
                logger.Warn(e);
            }
            try
            {
                // sleepTime feeds the var-sleeptime renderer, and failures to set it are
                // swallowed.
                NLog.LogManager.Configuration.Variables["sleepTime"] = DateTime.UtcNow.ToString("r");
            }
            catch (Exception x)
            {
            }
        }

        /// <summary>
        /// The theme, resources and root view are set on the UI thread, followed by location
        /// persistence, the startup record, sensors, data refresh and connectivity. base.OnStart
        /// runs last, after the outer try, even when a step has failed.
        /// </summary>
        protected override async void OnStart()
        {
            try
            {
                var w = IoC.Get<AudioPlayer>();
                Execute.OnUIThread(() =>
                {
                    // A theme saved in settings wins; otherwise a dark system theme maps to Dark
                    // and anything else to Light.
                    if (_settings.Theme != OSAppTheme.Unspecified)
                    {
                        Xamarin.Forms.Application.Current.UserAppTheme = _settings.Theme;
                    }
                    else
                    {
                        Xamarin.Forms.Application.Current.UserAppTheme = AppInfo.RequestedTheme == AppTheme.Dark ? OSAppTheme.Dark : OSAppTheme.Light;
                    }
                    // Resources are initialized before the shell view is displayed.
                    _resourcesManager.Initialize();
                    try
                    {
                        DisplayRootViewFor<ShellViewModel>();
                    }
                    catch (Exception e)
                    {
                        // Logged with its own marker, then rethrown out of the UI-thread callback.
                        logger.Error(e, $"Error in {nameof(OnStart)} - 1");
                        throw;
                    };

                });

                // We need to get this only once.
                _settings.AppVersion = $"v.{VersionTracking.CurrentVersion}.{VersionTracking.CurrentBuild}";

                // Location persistence starts only when location monitoring is enabled in
                // settings.
                if (_settings.MonitorLocation)
                {
                    _sensorDataPersisterService?.Enable();
                }
                // Awaited here, unlike in OnResume; on a first start onSleepTs is empty, so the
                // record is a startup.
                await LogStartup(IoC.Get<AccountService>()?.GetUser());

                SensorService(true);

                _dataAggregator?.RefreshStart();
                _connectivityCheckerService.Enable();
                try
                {
                    // startTime feeds the var-starttime renderer; a failure is logged as an error
                    // and startup continues.
                    NLog.LogManager.Configuration.Variables["startTime"] = DateTime.UtcNow.ToString("r");
                }
                catch (Exception x)
                {
                    logger.Error(x, $"Error in {nameof(OnStart)} - 2");
                }

            }
            catch (Exception e)
            {
                logger.Error(e, $"Error in {nameof(OnStart)} - 3");

            }
            base.OnStart();
        }

        /// <summary>
        /// Switches location, acceleration and orientation together. A missing service makes it a
        /// no-op, and errors are logged rather than thrown, so lifecycle code can call it without
        /// its own guard.
        /// </summary>
        private void SensorService(bool enable)
        {
            try
            {
                if (_sensorService == null) { return; }

                if (enable)
                {
                    _sensorService.EnableLocation = true;
                    _sensorService.EnableAcceleration = true;
                    _sensorService.EnableOrientation = true;
                }
                else
                {
                    _sensorService.EnableLocation = false;
                    _sensorService.EnableAcceleration = false;
                    _sensorService.EnableOrientation = false;
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }

        }
        /// <summary>
        /// Builds the startup or resume record and publishes it on a background thread for posting.
        /// onSleepTs decides the kind: empty means startup, and once OnSleep sets it, it is not
        /// cleared here, so each later call reports a resume with PausedTS set to the most recent
        /// sleep time.
        /// </summary>
        private async Task LogStartup(Task<User> userTask)
        {
            // A null user is allowed, in which case UserID stays null.
            var user = await userTask;

            List<MetricsData> metricsData = RScreenMetrics.Get();

            DTStartup dataToPublish;
            if (!onSleepTs.HasValue)
            {
                dataToPublish = new DTStartup
                {
                    Action = "startup",
                    ClientTs = DateTime.UtcNow,
                    DeviceUUID = _settings.InstalationId,
                    UserID = user?.NameId,
                    MetricsData = metricsData,
                };
            }
            else
            {
                dataToPublish = new DTStartup
                {
                    Action = "resume",
                    ClientTs = DateTime.UtcNow,
                    PausedTS = onSleepTs.Value,
                    DeviceUUID = _settings.InstalationId,
                    UserID = user?.NameId,
                    MetricsData = metricsData
                };
            }

            _eventAggregator.PublishOnBackgroundThread(new PostData<DTStartup>
            {
                Data = dataToPublish
            });
            // RScreenMetrics is cleared once the record holding its list has been published.
            RScreenMetrics.Clear();


        }

        /// <summary>
        /// Registers the renderers used by the ClientId layout. Each var- renderer reads a
        /// configuration variable by key at render time and returns an empty layout when the key is
        /// absent.
        /// </summary>
        private static void InitLayoutRenderers()
        {
            // Null-conditional access makes these render null for log events without an exception.
            LayoutRenderer.Register("exception-msg", (logEvent) => { return logEvent?.Exception?.Message; });
            LayoutRenderer.Register("exception-stack", (logEvent) => { return logEvent?.Exception?.StackTrace; });
            LayoutRenderer.Register("var-email", (logEvent) => LogManager.Configuration.Variables.ContainsKey("userEmail") ? LogManager.Configuration.Variables["userEmail"] : new SimpleLayout(String.Empty));
            LayoutRenderer.Register("var-name", (logEvent) => LogManager.Configuration.Variables.ContainsKey("userGivenName") ? LogManager.Configuration.Variables["userGivenName"] : new SimpleLayout(String.Empty));
            LayoutRenderer.Register("var-nameid", (logEvent) => LogManager.Configuration.Variables.ContainsKey("userNameId") ? LogManager.Configuration.Variables["userNameId"] : new SimpleLayout(String.Empty));
            LayoutRenderer.Register("var-anon", (logEvent) => LogManager.Configuration.Variables.ContainsKey("userIsAnon") ? LogManager.Configuration.Variables["userIsAnon"] : new SimpleLayout(String.Empty));
            LayoutRenderer.Register("var-runid", (logEvent) => LogManager.Configuration.Variables.ContainsKey("runId") ? LogManager.Configuration.Variables["runId"] : new SimpleLayout(String.Empty));
            LayoutRenderer.Register("var-starttime", (logEvent) => LogManager.Configuration.Variables.ContainsKey("startTime") ? LogManager.Configuration.Variables["startTime"] : new SimpleLayout(String.Empty));
            LayoutRenderer.Register("var-sleeptime", (logEvent) => LogManager.Configuration.Variables.ContainsKey("sleepTime") ? LogManager.Configuration.Variables["sleepTime"] : new SimpleLayout(String.Empty));
            LayoutRenderer.Register("var-resumetime", (logEvent) => LogManager.Configuration.Variables.ContainsKey("resumeTime") ? LogManager.Configuration.Variables["resumeTime"] : new SimpleLayout(String.Empty));

        }

        /// <summary>
        /// Empty: no navigation page is prepared, and the root view is shown through
        /// DisplayRootViewFor in OnStart.
        /// </summary>
        protected override void PrepareViewFirst(NavigationPage navigationPage) { }
    }
}
