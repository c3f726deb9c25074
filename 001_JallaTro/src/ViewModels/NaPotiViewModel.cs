/*
 * Drives the on-route navigation screen: it holds the active UserRouteNew and snaps each accepted
 * location fix onto it through RouteSnapping. It polls route status from RoutingService on a
 * one-shot timer and turns the results into the bound distance, remaining time, arrival time,
 * background colour and event list. Dogodki and Delo data messages restart a 200 ms debounce timer
 * that reloads route events and may publish a PlayNaPotiAmebis message for spoken announcements,
 * and audio status messages switch the play icon. A fix that stays off the route can trigger a
 * route recalculation. The cached lastTimeSpan, lastTimeUpdate and lastStatus fields are written
 * by UpdateRouteStatus and read by UpdateUI and GetNaPotiAmebis.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Caliburn.Micro;
using JallaTro.Audio;
using JallaTro.Data.DTO;
using JallaTro.Data.DTO.Routing;
using JallaTro.Data.DTO.ServiceArea;
using Lanvatec.AppXam.Aggregators;
using JallaTro.Data.Types;
using JallaTro.Data.UserRoute;
using JallaTro.Localization;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Routing;
using JallaTro.Routing.Snapping;
using JallaTro.Service;
using JallaTro.Settings;
using JallaTro.Settings.Publishing;
using JallaTro.ViewModels.Other;
using JallaTro.ViewModels.Popup;
using JallaTro.Views;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.Core.Interfaces;
using Lanvatec.AppXam.Permissions;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using NetTopologySuite.LinearReferencing;

namespace JallaTro.ViewModels
{
    /// <summary>
    /// Receives messages from the Caliburn event aggregator passed to the base class; the
    /// IHandleWithTask handlers return tasks that the aggregator can await.
    /// </summary>
    public class NaPotiViewModel : RScreen, IHandleWithTask<Status<NaPotiAmebis>>, IHandle<NewData<Dogodki>>, IHandle<NewData<Delo>>, IHandleWithTask<LocationData>, IHandle<CultureInfoChanged>
    {
        /// <summary>
        /// Static, so it is shared by every instance. Together with isHandleLocationRunning, a fix
        /// that arrives while another is being processed is dropped rather than queued.
        /// </summary>
        private static readonly SemaphoreSlim handleLocSem = new(1);

        private readonly Settings.Settings _settings;
        private readonly SensorService _sensorService;
        private readonly PopupService _popupService;
        private readonly GeoCodingService _geoCodingService;
        private readonly RoutingService _routingService;
        private readonly ResourcesManager _resourcesManager;
        private readonly RouteExtrapolation _routeExtrapolation;
        private readonly MapEventService _mapEventService;

        /// <summary>
        /// Created disarmed. The NewData handlers restart it at 200 ms with no period, so a burst
        /// of Dogodki and Delo updates collapses into one UpdateEvents call on a thread-pool
        /// thread.
        /// </summary>
        private readonly Timer _mapEventsDebounceTimer;
        /// <summary>
        /// Created disarmed. UpdateRouteStatus re-arms it as a one-shot in its finally block, so
        /// status polls never overlap through this timer.
        /// </summary>
        private readonly Timer _routeStatusUpdateTimer;

        private NaPotiView _naPotiView;
        public NaPotiView NaPotiView => _naPotiView;

        /// <summary>
        /// Chooses whether RouteInfo shows the arrival time (true) or the remaining duration
        /// (false). A tap on the time span flips it.
        /// </summary>
        private bool routeInfoShowArrivalTime = true;

        /// <summary>
        /// Re-raised from the orientation-change handler hooked in OnActivate, so the bound
        /// controls hide in landscape.
        /// </summary>
        public bool ControlsVisible => !JallaTroForms.ScreenOrientation.IsLandscape();

        private Color backgroundColor;
        public Color TextColor
        {
            get => Color.Black;
        }
        public Color BackgroundColor
        {
            get => backgroundColor;
            set => Set(ref backgroundColor, value);
        }

        private string distance;
        public string Distance
        {
            get => distance;
            set
            {
                // RouteInfo is computed from Distance, RouteTimeLength and ArrivalTime, so each of
                // these setters re-raises it.
                _ = Set(ref distance, value);
                NotifyOfPropertyChange(() => RouteInfo);
            }
        }

        private string routeTimeLength;
        public string RouteTimeLength
        {
            get => routeTimeLength;
            set
            {
                _ = Set(ref routeTimeLength, value);
                NotifyOfPropertyChange(() => RouteInfo);
            }
        }

        private string arrivalTime;
        public string ArrivalTime
        {
            get => arrivalTime;
            set
            {
                _ = Set(ref arrivalTime, value);
                NotifyOfPropertyChange(() => RouteInfo);
            }
        }

        /// <summary>
        /// Rebuilt on every read. With a closed road on any event it also sets BackgroundColor to
        /// red as a side effect. If Distance or RouteTimeLength is missing, it returns
        /// RouteTimeLength alone through the implicit string conversion, which may be null or
        /// empty. Otherwise it produces, for example, "12.3 km ⋅ " followed by either the
        /// arrival-time span or the duration span, depending on routeInfoShowArrivalTime.
        /// </summary>
        public FormattedString RouteInfo
        {
            get
            {
                if (_settings.MonitorLocation)
                {
                    if (_events != null && _events.Any(x => x.Data.RoadClosed))
                    {
                        BackgroundColor = _resourcesManager.ColorRed;
                        return LocalizationManager.Localize("NaPotiView_RoadClosed");
                    }
                    else if (string.IsNullOrEmpty(Distance) || string.IsNullOrWhiteSpace(RouteTimeLength))
                    {
                        return RouteTimeLength;
                    }
                    else
                    {
                        Span distanceSpan = new()
                        {
                            Text = Distance
                        };
                        Span dotSpan = new()
                        {
                            Text = " ⋅ "
                        };
                        FormattedString fstr = new();
                        fstr.Spans.Add(distanceSpan);
                        fstr.Spans.Add(dotSpan);
                        Span timeLengthSpan = new()
                        {
                            Text = RouteTimeLength
                        };
                        Span arrivalTimeSpan = new()
                        {
                            Text = ArrivalTime
                        };

                        // A new recognizer is created on each read. Its command flips the display
                        // flag and re-raises RouteInfo, so this getter runs again with the other
                        // span.
                        TapGestureRecognizer tapGestureRecognizer = new()
                        {
                            Command = new Command(() =>
                            {
                                routeInfoShowArrivalTime = !routeInfoShowArrivalTime;
                                NotifyOfPropertyChange(() => RouteInfo);
                            })
                        };

                        if (!routeInfoShowArrivalTime)
                        {
                            // The duration span only becomes tappable when an arrival time exists,
                            // so a tap cannot switch the display to an empty arrival span.
                            if (!string.IsNullOrWhiteSpace(ArrivalTime))
                            {
                                timeLengthSpan.GestureRecognizers.Add(tapGestureRecognizer);
                            }
                            fstr.Spans.Add(timeLengthSpan);
                        }
                        else
                        {
                            // The arrival span is always tappable, so the user can always switch
                            // back to the duration.
                            arrivalTimeSpan.GestureRecognizers.Add(tapGestureRecognizer);
                            fstr.Spans.Add(arrivalTimeSpan);
                        }

                        return fstr;
                    }
                }
                else
                {
                    return LocalizationManager.Localize("NaPotiView_LocationTrackingNotEnabled");
                }
            }
        }

        /// <summary>
        /// Each access creates a new FileImageSource, so OnPlayTap compares the File strings rather
        /// than the instances.
        /// </summary>
        private static FileImageSource PlayIconStart => new() { File = "btn_play_black" };
        private static FileImageSource PlayIconStop => new() { File = "btn_stop_black" };

        private FileImageSource playIcon = PlayIconStart;
        public FileImageSource PlayIcon
        {
            get => playIcon;
            set => Set(ref playIcon, value);
        }

        private bool naPotiAudioLoading;
        public bool NaPotiAudioLoading
        {
            get => naPotiAudioLoading;
            set => Set(ref naPotiAudioLoading, value);
        }

        private bool isLoading;
        public bool IsLoading
        {
            get => isLoading;
            set => Set(ref isLoading, value);
        }

        private NaDogodkuViewModel naDogodku;
        public NaDogodkuViewModel NaDogodku
        {
            get => naDogodku;
            set
            {
                // Detaches the handler from the old screen before replacing it, so the old screen
                // stops toggling the overlay. Assigning null on close only detaches.
                if (NaDogodku != null) naDogodku.VisibilityEvent -= NaDogodku_VisibilityEvent;
                if (Set(ref naDogodku, value))
                {
                    // Only a value that is an IScreen gets the visibility handler and is
                    // activated.
                    if (value is IScreen screen)
                    {
                        naDogodku.VisibilityEvent += NaDogodku_VisibilityEvent;
                        screen.Activate();
                    }
                }
            }
        }
        private void NaDogodku_VisibilityEvent(bool visible)
        {
            // Depends on NaPotiView, which OnViewAttached sets.
            NaPotiView.SetNaDogodkuNaPotiOverlayVisibility(visible);
        }

        public int LocationTimerTime => 5000;
        public double DogodkiDistance => 5000; // interval [m]

        private double _userLocationRouteStacionaza;
        public double UserLocationRouteStacionaza
        {
            get => _userLocationRouteStacionaza;
            set => Set(ref _userLocationRouteStacionaza, value);
        }

        public bool PlayEventsOnStart { get; set; }

        private UserEventCollection _events;
        public UserEventCollection Events
        {
            get => _events;
            set
            {
                // The same reference, or a collection with the same Id as the current one, is
                // ignored. Such a value neither recolours events nor updates HasEvents.
                if (value == _events) return;
                if (value != null)
                {
                    if (_events != null && value.Id.Equals(_events.Id))
                    {
                        return;
                    }

                    // Colours each event by its distance. The properties come from either a
                    // Feature<Dogodki> or a Feature<Delo>, and the latter must therefore be
                    // assignable to Dogodki.
                    value.Apply(e =>
                    {
                        Dogodki gd = null;
                        if (e.Data?.ContentEntry?.BindedData is Feature<Dogodki> f1) gd = f1.properties;
                        else if (e.Data?.ContentEntry?.BindedData is Feature<Delo> f2) gd = f2.properties;

                        if (gd != null)
                        {
                            // Inside WarningDist, only the Danger priority recolours the event:
                            // the text and icon take the surface colour and the background takes
                            // the priority colour. Other priorities inside the range keep their
                            // current colours, and events beyond WarningDist get the default
                            // background.
                            if (e.Data.Distance < gd.WarningDist)
                            {
                                ServiceAreaPriorityEnum prio = gd.GetNotificationPriority(e.Data.Distance);

                                if (prio == ServiceAreaPriorityEnum.Danger)
                                {
                                    Color color = _resourcesManager.SurfaceColor;
                                    e.TitleColor = color;
                                    e.DescriptionColor = color;
                                    e.DtIconColor = color;

                                    e.BackgroundColor = prio.ToColor();
                                }
                            }
                            else e.BackgroundColor = Color.Default;
                        }
                    });
                }
                // A null collection gives HasEvents false and clears the field.
                HasEvents = value != null && value.Any();
                _ = Set(ref _events, value);
            }
        }

        /// <summary>
        /// Holds the snap state used throughout the class: the last snap point, the along-route
        /// position, the snap history and the route fraction.
        /// </summary>
        private readonly IRouteSnapping<UserRouteNew> RouteSnapping = new RouteSnappingNew();

        private RouteStatusResponseDTO _routeStatus;
        public RouteStatusResponseDTO RouteStatus
        {
            get => _routeStatus;
            set
            {
                _ = Set(ref _routeStatus, value);
            }
        }
        private bool hasEvents;
        public bool HasEvents
        {
            get => hasEvents;
            set => Set(ref hasEvents, value);
        }

        /// <summary>
        /// Remembers the items kept by FilterZastoji between announcements. Items are only ever
        /// added to it or have their length updated.
        /// </summary>
        public IList<AmebisDataItem> SavedZastoji = new List<AmebisDataItem>();

        /// <summary>
        /// True after a route change, so the next status poll posts the full routing instead of
        /// only requesting status for a segment.
        /// </summary>
        private bool routeStatusNeedsNewPost = true;

        private List<NaPotiTimelineColorData> _timelineColorData = new();
        public List<NaPotiTimelineColorData> TimelineColorData
        {
            get => _timelineColorData;
            set => Set(ref _timelineColorData, value);
        }

        private UserRouteNew route;
        public UserRouteNew Route
        {
            get => route;
            set
            {
                // Runs only when the reference changes. The cached status and time values are
                // cleared so UpdateUI falls back to the route's own RealTTMs until a new status
                // arrives. lastOnRoute restarts the off-route grace period, and the last published
                // fix reseeds locationData.
                if (Set(ref route, value))
                {
                    lastStatus = null;
                    lastTimeSpan = null;
                    lastTimeUpdate = null;
                    lastOnRoute = DateTime.Now;
                    locationData = _sensorService.GetLastPublishedLocationData();

                    //kreiram barvni indeks posameznemu segmentu
                    for (int i = 0; i < value.Routing.features.Count; i++)
                    {
                        RoutingNewFeatureProps props = value.Routing.features[i].properties;
                        // Each feature's colour comes from comparing its real travel time with its
                        // optimal travel time.
                        value.Routing.features[i].properties.Color = RouteStatusResponseDTO.GetNaPotiRouteColor(RouteStatusResponseDTO.GetRouteSegmentColorValue(props.RealTTMs, props.OptimalTTMs), true);
                    }

                    // The snapper and the extrapolation both switch to the new route, and the next
                    // status poll is flagged to re-post it.
                    RouteSnapping.LoadRouteData(value);
                    _routeExtrapolation.InjectRoute(value);
                    routeStatusNeedsNewPost = true;

                    if (route != null && route.Events != null)
                    {
                        Events = route.Events;
                    }
                    UpdateUI();
                }
            }
        }

        private bool recalculatingRoute;
        public bool RecalculatingRoute
        {
            get => recalculatingRoute;
            set
            {
                // Mirrored into IsLoading, so the loading indicator shows for the whole
                // recalculation.
                _ = Set(ref recalculatingRoute, value);
                IsLoading = value;
            }
        }

        /// <summary>
        /// The token source of the in-flight status request. The next poll or OnDeactivate cancels
        /// it.
        /// </summary>
        private CancellationTokenSource updateRouteStatusCts = null;
        /// <summary>
        /// The last ContentEntrys list seen by each NewData handler. It is only used to ignore a
        /// repeated message carrying the same list.
        /// </summary>
        private List<ContentEntry> contentEntriesDogodki = null;
        private List<ContentEntry> contentEntriesDelo = null;
        /// <summary>
        /// Set once, the first time the snapped position comes within 100 of the route length.
        /// </summary>
        private bool approachedEndOfRoute;

        public bool CanRecalculateRoute { get; set; }
        public bool RecalculateOnRoaming { get; set; }

        private static bool isHandleLocationRunning = false;

        /// <summary>
        /// The last accepted fix. Handle(LocationData) uses it to skip small movements, and
        /// GetCurrentSegmentId uses it to compute the route fraction.
        /// </summary>
        private ILocationData locationData = null;

        /// <summary>
        /// Starts at DateTime.MinValue, so the 10-second spacing check passes on the first attempt.
        /// </summary>
        private DateTime lastRecalculatedRoute;
        // When the route was set or a fix last snapped onto it.
        private DateTime lastOnRoute;

        public string RecalculateProfile { get; set; }

        public NaPotiViewModel(
            IEventAggregator eventAggregator,
            Settings.Settings settings,
            SensorService sensorService,
            PopupService popupService,
            GeoCodingService geoCodingService,
            RoutingService routingService,
            ResourcesManager resourcesManager,
            IRouteExtrapolation routeExtrapolation,
            NaDogodkuViewModel naDogodku,
            MapEventService mapEventService) : base(eventAggregator)
        {
            // Stores the injected services. The "as" cast keeps routeExtrapolation only if it is a
            // RouteExtrapolation; any other IRouteExtrapolation yields null.
            _settings = settings;
            _sensorService = sensorService;
            _popupService = popupService;
            _geoCodingService = geoCodingService;
            _routingService = routingService;
            _resourcesManager = resourcesManager;
            _routeExtrapolation = routeExtrapolation as RouteExtrapolation;
            _mapEventService = mapEventService;

            // Both timers are created with Timeout.Infinite due time and period, so neither fires
            // until it is explicitly armed.
            _mapEventsDebounceTimer = new Timer(_ => UpdateEvents(), null, Timeout.Infinite, Timeout.Infinite);

            _routeStatusUpdateTimer = new Timer(_ => UpdateRouteStatus(), null, Timeout.Infinite, Timeout.Infinite);

            CanRecalculateRoute = true;

            // The snap history uses the same value as the recalculation threshold that
            // Handle(LocationData) compares in milliseconds.
            RouteSnapping.SnapHistoryTimeLength = _settings.RouteRecalculationTimeThreshold;
            // Assigned through the setter, so the visibility handler is attached and the screen is
            // activated.
            NaDogodku = naDogodku;
        }

        protected override void OnActivate()
        {
            // Asks for the audio status and for Dogodki and Delo data. The replies arrive later
            // through the Handle overloads.
            _eventAggregator.PublishOnBackgroundThread(new RequestStatus());
            _eventAggregator.PublishOnBackgroundThread(new LoadData<Dogodki>());
            _eventAggregator.PublishOnBackgroundThread(new LoadData<Delo>());

            // Not awaited. The first poll runs immediately, and its finally block arms the timer
            // for the following polls.
            UpdateRouteStatus();

            NotifyOfPropertyChange(() => ControlsVisible);
            // Subscribes a new handler on each activation.
            JallaTroForms.ScreenOrientationChange += (s, e) =>
            {
                NotifyOfPropertyChange(() => ControlsVisible);
            };
            base.OnActivate();
        }

        protected override void OnDeactivate(bool close)
        {
            // Stops both timers and cancels the in-flight request. Because UpdateRouteStatus
            // re-arms its timer only while IsActive is true, polling stops here.
            _mapEventsDebounceTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _routeStatusUpdateTimer.Change(Timeout.Infinite, Timeout.Infinite);

            if (updateRouteStatusCts != null)
            {
                updateRouteStatusCts.Cancel();
                updateRouteStatusCts = null;
            }

            if (close)
            {
                // On close, clearing NaDogodku detaches its visibility handler.
                NaDogodku = null;
            }

            base.OnDeactivate(close);
        }

        protected override void OnViewAttached(object view, object context)
        {
            if (view is NaPotiView naPotiView)
            {
                // Kept so that the overlay visibility calls can reach the view.
                _naPotiView = naPotiView;
            }

            base.OnViewAttached(view, context);
        }

        private void OnApproachEndOfRoute()
        {
        }

        /// <summary>
        /// Tries Feature&lt;Dogodki&gt;, then Feature&lt;Delo&gt;, then Feature&lt;GenericData&gt;,
        /// and returns null when BindedData is none of them.
        /// </summary>
        private GenericData GetDogodki(ContentEntry c)
        {
            GenericData dg = null;
            if (c.BindedData is Feature<Dogodki> f1)
            {
                dg = f1.properties;
            }
            else
            {
                if (c.BindedData is Feature<Delo> f2)
                {
                    dg = f2.properties;
                }
                else
                {
                    if (c.BindedData is Feature<GenericData> f3)
                    {
                        dg = f3.properties;
                    }
                }
            }

            return dg;
        }

        /// <summary>
        /// Examples: 850.4 gives "850 m", 12340 gives "12.3 km" (rounded to two decimals, then
        /// shown with one), and 150000 gives "150 km". Values below 1000, including negative ones,
        /// use metres, and the decimal separator follows the current culture.
        /// </summary>
        private string FormatDistanceString(double dist)
        {
            if (dist < 1000)
            {
                return $"{Math.Round(dist)} m";
            }

            if (dist < 100000)
            {
                return $"{Math.Round(dist / 1000, 2):0.0} km";
            }

            return $"{Math.Round(dist / 1000)} km";
        }

        /// <summary>
        /// firstEventsLoad skips audio on the first UpdateEvents call. firstEventsPlay lets
        /// PlayEventsOnStart suppress only the first announcement that has differences.
        /// </summary>
        private bool firstEventsLoad = true;
        private bool firstEventsPlay = true;

        /// <summary>
        /// Runs on the debounce timer's thread. It reloads the events from MapEventService into the
        /// route, updates them against the last snapped position and republishes them through
        /// Events.
        /// </summary>
        private void UpdateEvents()
        {
            Route?.LoadEvents(_mapEventService?.GetEventContentEntries());
            Route?.UpdateObservableCollection(RouteSnapping?.LastSnapPoint?.RouteStacionazaSnap);

            Events = Route?.Events;

            // The first load is skipped for audio. Later loads speak NewEvents and clear them when
            // auto-play is on and differences exist.
            if (!firstEventsLoad)
            {
                NaPotiAmebis naPotiAmebis = GetNaPotiAmebis();
                if (_settings.AutoPlayNaPoti && (naPotiAmebis.AmebisData.ItemsDiff?.Any() ?? false))
                {
                    // When PlayEventsOnStart is false, the first set of differences is not spoken.
                    // NewEvents is still cleared below, so those differences are never spoken
                    // later.
                    if (!PlayEventsOnStart && firstEventsPlay)
                    {
                        firstEventsPlay = false;
                    }
                    else
                    {
                        _eventAggregator.PublishOnBackgroundThread(new PlayNaPotiAmebis(naPotiAmebis));
                    }

                    Route?.NewEvents?.Clear();
                }
            }
            else
            {
                firstEventsLoad = false;
            }
        }

        /// <summary>
        /// Reuses the last fix to find the current segment and cancels any previous request before
        /// starting a new one. After a route change it posts the routing. Otherwise it requests
        /// status for the segment and falls back to posting when the reply is null or the request
        /// throws anything other than a cancellation. A cancellation during that request leaves
        /// status null.
        /// </summary>
        private async Task UpdateRouteStatus()
        {
            try
            {
                locationData ??= _sensorService.GetLastPublishedLocationData();

                int currentSegmentId = GetCurrentSegmentId();

                RouteStatusResponseDTO status = null;

                if (updateRouteStatusCts != null)
                {
                    updateRouteStatusCts.Cancel();
                }
                updateRouteStatusCts = new();

                if (routeStatusNeedsNewPost)
                {
                    status = await _routingService.PostRouteStatusRequest(Route.Routing, currentSegmentId, updateRouteStatusCts);
                    routeStatusNeedsNewPost = false;
                }
                else
                {
                    try
                    {
                        status = await _routingService.GetRouteStatus(currentSegmentId, updateRouteStatusCts);
                        if (status == null)
                        {
                            status = await _routingService.PostRouteStatusRequest(Route.Routing, currentSegmentId, updateRouteStatusCts);
                        }
                    }
                    catch (OperationCanceledException canex)
                    {
                        logger.Info(canex, $"{nameof(UpdateRouteStatus)} cancelled when fetching RouteStatus info");
                    }
                    catch (Exception ex)
                    {
                        logger.Info(ex, "Exception when fetching RouteStatus info - reposting route");
                        status = await _routingService.PostRouteStatusRequest(Route.Routing, currentSegmentId, updateRouteStatusCts);
                    }
                }

                // The request has finished, so OnDeactivate no longer needs to cancel it.
                updateRouteStatusCts = null;

                // Results that arrive after deactivation are discarded.
                if (IsActive)
                {
                    RouteStatus = status;

                    RouteStatusResponseDTOApplied applied = null;
                    if (status != null)
                    {
                        // Maps the status onto the routing features for the current segment. The
                        // result supplies the timeline colours and the overlay drawn on the map.
                        applied = status.Apply(Route.Routing, currentSegmentId, true);
                        TimelineColorData = applied.TimelineColorData;
                    }

                    // The route is redrawn even without a status, using an empty overlay.
                    MessageMapDataLocal.ShowUserNavigationRoute(_eventAggregator, Route, applied?.FCDOverlay ?? new List<Feature<RoutingFCDProperties>>());
                    // The cached times are refreshed only when no route event reports a closed
                    // road, so during a closure the last known figures are kept.
                    if (!(Route?.Events?.Any(x => x.Data.RoadClosed) ?? false) && status != null)
                    {
                        // RouteStatus was just set to this status, so the timestamp is the
                        // status's own LocalTs rather than the device clock.
                        lastTimeUpdate = getCurrentTime();
                        lastTimeSpan = TimeSpan.FromMilliseconds(status.RealToEndTTMs);
                        lastOptimalTimeSpan = TimeSpan.FromMilliseconds(status.OptimalToEndTTMs);
                        lastStatus = status.TravelTimeStatus;
                    }

                    UpdateUI();

                    status = null;
                }
            }
            catch (OperationCanceledException canex)
            {
                logger.Info(canex, $"{nameof(UpdateRouteStatus)} cancelled");
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            finally
            {
                // Re-arms a single shot while the screen is active, so polling continues after
                // errors. Each pass schedules the next one after RouteStatusUpdateInterval.
                if (IsActive)
                {
                    // The delay is RouteStatusUpdateInterval from the end of the pass, so slow
                    // requests stretch the effective interval.
                    _routeStatusUpdateTimer.Change(_settings.RouteStatusUpdateInterval, Timeout.Infinite);
                }
            }
        }

        private DateTimeOffset getCurrentTime()
        {
            // Falls back to the device time until the first status arrives.
            return RouteStatus != null ? RouteStatus.LocalTs : DateTimeOffset.Now;
        }

        /// <summary>
        /// Recomputes the bound text and colour from the route, the snapper and the cached status.
        /// Errors are logged rather than thrown, because the timer, location and culture paths all
        /// call it.
        /// </summary>
        private void UpdateUI()
        {
            try
            {
                IsLoading = false;
                Events = Route?.Events;

                HasEvents = Events?.Any() ?? false;

                if (lastTimeSpan != null)
                {
                    // Counts the cached remaining time down by the time elapsed since it was
                    // received. For example, 20 minutes received 3 minutes ago shows 17 minutes.
                    // Without a timestamp, the elapsed time is zero.
                    TimeSpan newTimeLength = (TimeSpan)lastTimeSpan - (DateTime.Now - (lastTimeUpdate ?? DateTime.Now));
                    RouteTimeLength = ((TimeSpan)newTimeLength).RToString();
                }
                else if (lastTimeSpan == null && Route?.Routing != null)
                {
                    // Before any status arrives, the route's own RealTTMs is used.
                    RouteTimeLength = TimeSpan.FromMilliseconds(Route.Routing.properties.RealTTMs).RToString();
                }
                // The remaining distance is the route length minus the snapped position along the
                // route, or "..." when there is no routing.
                string dis = Route?.Routing != null ? FormatDistanceString(Route.Routing.properties.Length - RouteSnapping.LastSnapRouteStacionaza) : "...";
                // Empty when any event reports a closed road. Otherwise it is the status timestamp
                // plus the cached remaining time, or, without a status, the current time plus the
                // route's RealTTMs, formatted through the localized pattern. Unlike the duration,
                // this value does not count down between statuses.
                string arrTime = Events == null || !Events.Any(x => x.Data != null && x.Data.RoadClosed) ? string.Format(LocalizationManager.Localize("NaPotiView_ArrivalTime"), (lastTimeUpdate != null && lastTimeSpan != null) ? (DateTimeOffset?)(lastTimeUpdate + lastTimeSpan) : (getCurrentTime() + (Route?.Routing != null ? TimeSpan.FromMilliseconds(Route.Routing.properties.RealTTMs) : TimeSpan.Zero))) : "";

                Distance = dis;
                ArrivalTime = arrTime;

                // The background is only recoloured here when events exist and no road is closed.
                // In the closed-road case, the RouteInfo getter sets it to red.
                if (Events != null)
                {
                    if (!Events.Any(x => x.Data != null && x.Data.RoadClosed))
                    {
                        if (string.IsNullOrWhiteSpace(lastStatus) && RouteStatus != null)
                        {
                            lastStatus = RouteStatus.TravelTimeStatus;
                        }
                        // Less than 5 minutes remaining always shows green, whatever the
                        // travel-time status is.
                        if (lastTimeSpan != null && lastTimeSpan < TimeSpan.FromMinutes(5))
                        {
                            BackgroundColor = _resourcesManager.ColorGreen;
                        }
                        else
                        {
                            // "normal", "warning" and "critical" map to green, orange and red.
                            // "error" and any other value use the default colour.
                            switch (lastStatus)
                            {
                                case "error":
                                    BackgroundColor = Color.Default;
                                    break;
                                case "normal":
                                    BackgroundColor = _resourcesManager.ColorGreen;
                                    break;
                                case "warning":
                                    BackgroundColor = _resourcesManager.ColorOrange;
                                    break;
                                case "critical":
                                    BackgroundColor = _resourcesManager.ColorRed;
                                    break;
                                default:
                                    BackgroundColor = Color.Default;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        private string lastStatus;
        private TimeSpan? lastTimeSpan;
        private TimeSpan? lastOptimalTimeSpan;
        private DateTimeOffset? lastTimeUpdate;

        private NaPotiAmebis GetNaPotiAmebis()
        {
            // _settings.Language is used as a position among the LanguageDictionary keys. Codes
            // starting with "sl" or "en" become "sl_SI" or "en_US", other non-empty codes pass
            // through unchanged, and an empty code falls back to AppResources.Culture.
            string lang = _settings.LanguageDictionary[_settings.LanguageDictionary.Keys.ToList()[_settings.Language]];

            if (lang?.StartsWith("sl", StringComparison.OrdinalIgnoreCase) == true) lang = "sl_SI";
            else if (lang?.StartsWith("en", StringComparison.OrdinalIgnoreCase) == true) lang = "en_US";
            else if (string.IsNullOrWhiteSpace(lang))
            {
                var culture = AppResources.Culture;
                if (culture?.Name?.StartsWith("sl", StringComparison.OrdinalIgnoreCase) == true) lang = "sl_SI";
                else if (culture?.Name?.StartsWith("en", StringComparison.OrdinalIgnoreCase) == true) lang = "en_US";
            }

            // All current events form the sample. The new events are capped at 5 before
            // FilterZastoji removes items already announced.
            List<AmebisDataItem> dogodki = Events?.Select(x => new AmebisDataItem(GetDogodki(x.Data.ContentEntry), x.Data.DistanceKm, x.Data.Distance)).ToList();
            List<AmebisDataItem> newDogodki = (Route?.NewEvents)?.Select(x => new AmebisDataItem(GetDogodki(x.ContentEntry), x.DistanceKm, x.Distance)).Take(5).ToList() ?? new List<AmebisDataItem>();

            IList<AmebisDataItem> filteredZastoji = FilterZastoji(newDogodki);
            newDogodki = filteredZastoji?.ToList();

            // ItemsSample takes the first 5 events, and ItemsHaveMore marks that more than 5
            // exist.
            var adata = new AmebisData()
            {
                Distance = Distance,
                ItemsSample = dogodki?.Take(5).ToList() ?? new List<AmebisDataItem>(),
                ItemsHaveMore = Events?.Count > 5,
                ItemsDiff = newDogodki,
                IsRoadClosed = dogodki?.Any(x => x.IsRoadClosed) ?? false,

                Severity = 0,
                Language = lang,
                Mode = "M4",
                Icon = "res/icons/toM4.png",

                haveRoute = true,
                havePosition = true,
                ActualTime = lastTimeSpan.RToString("", true),
                OptimalTime = lastOptimalTimeSpan.RToString("", true),
            };
            // Severity is 1 to 3 for "normal", "warning" and "critical". It stays 0 for "error",
            // for an empty status or for any other value.
            switch (lastStatus)
            {
                case "normal":
                    adata.Severity = 1;
                    break;
                case "warning":
                    adata.Severity = 2;
                    break;
                case "critical":
                    adata.Severity = 3;
                    break;
            }

            var nap = new NaPotiAmebis(_settings.GovorecTone)
            {
                AmebisData = adata,
                ReturnMp3 = true
            };

            return nap;
        }

        /// <summary>
        /// Items that are not IsZastoj always pass. An IsZastoj item whose Id is saved, with both
        /// lengths known and differing by at most 3000, is dropped. For example, with 10000 saved,
        /// 12000 is dropped, while 14000 passes and updates the saved length to 14000. Every item
        /// that passes with IsZastoj set is also appended to SavedZastoji.
        /// </summary>
        private IList<AmebisDataItem> FilterZastoji(IList<AmebisDataItem> list)
        {
            if (list == null) return null;
            return list.Where(x =>
            {
                if (x.IsZastoj)
                {
                    // Copied to a List because IList<T> has no FindIndex. The index then addresses
                    // SavedZastoji directly.
                    var zaz = SavedZastoji.ToList();

                    int ind = zaz.FindIndex(e => e.Id.Equals(x.Id));
                    if (ind != -1)
                    {
                        long? l1 = SavedZastoji[ind].ZastojLength;
                        long? l2 = x.ZastojLength;
                        if (l1.HasValue && l2.HasValue)
                        {
                            if (Math.Abs(l1.Value - l2.Value) <= 3000)
                            {
                                return false;
                            }
                            SavedZastoji[ind].ZastojLength = l2.Value;
                        }
                    }
                    SavedZastoji.Add(x);
                }
                return true;
            }).ToList();
        }

        /// <summary>
        /// Converts the snapped route fraction into a running index over all SegmentIds. Each
        /// feature covers a fraction range split evenly among its ids. For example, with feature 0
        /// covering 0–0.5 with 2 ids and feature 1 covering 0.5–1 with 4 ids, fraction 0.8 gives
        /// 0.6 within feature 1, which falls in its third quarter, so the result is 2+2=4. Shared
        /// boundaries go to the earlier feature. When no range matches, the result is the total
        /// count of segment ids.
        /// </summary>
        private int GetCurrentSegmentId()
        {
            double fraction = RouteSnapping.GetFraction(locationData);
            int divId = 0;

            if (Route?.Routing != null)
            {
                for (int i = 0; i < Route.Routing.features.Count; i++)
                {
                    RoutingNewFeatureProps properties = Route.Routing.features[i].properties;
                    if (properties.RouteFractionFrom <= fraction && fraction <= properties.RouteFractionTo)
                    {
                        double fractionInRoute = (fraction - properties.RouteFractionFrom) / (properties.RouteFractionTo - properties.RouteFractionFrom);
                        float oneSegmentFraction = 1f / properties.SegmentIds.Length;
                        for (int n = 0; n < properties.SegmentIds.Length; n++)
                        {
                            float from = n * oneSegmentFraction;
                            float to = (n + 1) * oneSegmentFraction;
                            if (from <= fractionInRoute && fractionInRoute <= to)
                            {
                                return divId;
                            }
                            divId++;
                        }
                    }
                    else
                    {
                        divId += properties.SegmentIds.Length;
                    }
                }
            }
            return divId;
        }

        public Task Handle(Status<NaPotiAmebis> message)
        {
            // Marshals to the UI thread because bound properties change. Loading keeps the current
            // icon, and None changes nothing.
            return Execute.OnUIThreadAsync(() =>
            {
                switch (message.PlayerStatus)
                {
                    case AudioStatus.Stopped:
                        PlayIcon = PlayIconStart;
                        NaPotiAudioLoading = false;
                        break;
                    case AudioStatus.Loading:
                        NaPotiAudioLoading = true;
                        break;
                    case AudioStatus.Playing:
                        PlayIcon = PlayIconStop;
                        NaPotiAudioLoading = false;
                        break;
                    case AudioStatus.None:
                        break;
                }
            });
        }

        public void Handle(NewData<Dogodki> message)
        {
            // List<T> does not override Equals, so only a message carrying the very same list
            // instance is skipped.
            if (contentEntriesDogodki?.Equals(message?.ContentEntrys) ?? false)
            {
                return;
            }
            else
            {
                contentEntriesDogodki = message?.ContentEntrys;
            }

            // Restarts the 200 ms debounce. UpdateEvents reads the events from MapEventService
            // rather than from this message.
            _mapEventsDebounceTimer.Change(200, Timeout.Infinite);
        }

        public void Handle(NewData<Delo> message)
        {
            if (contentEntriesDelo?.Equals(message?.ContentEntrys) ?? false)
            {
                return;
            }
            else
            {
                contentEntriesDelo = message?.ContentEntrys;
            }

            _mapEventsDebounceTimer.Change(200, Timeout.Infinite);
        }

        public async Task Handle(LocationData message)
        {
            // A fix that arrives while another is being processed returns here without waiting.
            if (isHandleLocationRunning) return;

            await handleLocSem.WaitAsync();

            isHandleLocationRunning = true;

            try
            {
                if (locationData != null && message != null)
                {
                    (double, double) lastPoint = GisHelper.Convert2Epsg3912(locationData.Longitude, locationData.Latitude);
                    (double, double) newPoint = GisHelper.Convert2Epsg3912(message.Longitude, message.Latitude);
                    // A movement shorter than the reported accuracy is ignored. The return still
                    // passes through the finally block, so the semaphore is released. locationData
                    // is not replaced, so small movements add up against the last accepted point
                    // until they exceed the accuracy.
                    if (GisHelper.Length(lastPoint, newPoint) < message.Accuracy) return;
                }

                locationData = message;

                if (_settings.MonitorLocation)
                {
                    // Any snap result counts as being on the route and refreshes the off-route
                    // grace period.
                    if (RouteSnapping.Snap(message.Longitude, message.Latitude, message.Accuracy)?.Any() == true) lastOnRoute = DateTime.Now;
                    RouteSnapping?.Route?.UpdateObservableCollection(RouteSnapping?.LastSnapPoint?.RouteStacionazaSnap);

                    UserLocationRouteStacionaza = RouteSnapping.LastSnapRouteStacionaza;

                    if (!approachedEndOfRoute)
                    {
                        // Fires once, within 100 of the route length.
                        if (UserLocationRouteStacionaza > (RouteSnapping?.Route?.Routing.properties.Length - 100))
                        {
                            approachedEndOfRoute = true;
                            OnApproachEndOfRoute();
                        }
                    }

                    UpdateUI();
                }

                if (CanRecalculateRoute && RecalculateOnRoaming)
                {
                    // lastRecalculatedRoute is only set after reverse geocoding succeeds, so
                    // attempts that fail earlier can repeat on the next fix.
                    if (DateTime.Now.Subtract(lastRecalculatedRoute).TotalMilliseconds > 10000)
                    {
                        if (!RecalculatingRoute)
                        {
                            if (Route != null)
                            {
                                // Recalculates only when no entry in the snap history lies on the
                                // route and no fix snapped onto it for
                                // RouteRecalculationTimeThreshold since the route was set, so a
                                // brief off-route glitch, or the first fix that only seeds the
                                // snapper, does not trigger a reroute.
                                if (RouteSnapping.SnapHistory.Find(x => x.SnappedToRoute) == null && DateTime.Now.Subtract(lastOnRoute).TotalMilliseconds > _settings.RouteRecalculationTimeThreshold)
                                {
                                    //Recalculate route only when there's connectivity
                                    bool hasConnectivity = true;

                                    try
                                    {
                                        if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                                        {
                                            hasConnectivity = false;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error(ex, "Exception when checking connectivity in Handle");
                                    }

                                    if (hasConnectivity)
                                    {
                                        RecalculatingRoute = true;

                                        // The reversed current position becomes the new start, and
                                        // the route's last waypoint stays the destination, with
                                        // the same profile and detour flag.
                                        var loc = (await _geoCodingService.Reverse(message.Longitude, message.Latitude))?.FirstOrDefault();
                                        if (loc != null)
                                        {
                                            UserRouteNew newroute = await _routingService.GetRouteNew(new List<Feature<GCFeatureProperties>>() { loc, Route.Waypoints.Last() }, "EPSG:3912", RecalculateProfile, Route.IsDetour);

                                            if (newroute != null)
                                            {
                                                // The new route is applied only while navigation is
                                                // active. UpdateEvents reloads its events.
                                                // UpdateRouteStatus is not awaited and, because of
                                                // the setter flag, posts the new routing.
                                                if (IoC.Get<ZemljevidWrapperViewModel>().NavigationActive)
                                                {
                                                    newroute.Title = Route.Title;
                                                    Route = newroute;
                                                    UpdateEvents();
                                                    UpdateRouteStatus();
                                                    Events = Route.Events;
                                                }
                                            }

                                            lastRecalculatedRoute = DateTime.Now;
                                        }

                                        // The history is cleared whether or not a new route was
                                        // applied, so the next check starts from fresh snaps.
                                        RouteSnapping.SnapHistory.Clear();
                                        // The flag is cleared from a continuation after 100 ms,
                                        // and the await keeps the semaphore held until then.
                                        await Task.Delay(100).ContinueWith(t => RecalculatingRoute = false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                // Clearing the flag on error lets a later fix attempt recalculation again.
                if (RecalculatingRoute) RecalculatingRoute = false;
            }
            finally
            {
                // Runs on every exit path, including the early accuracy return, so the next fix is
                // not blocked.
                isHandleLocationRunning = false;
                handleLocSem.Release();
            }
        }
        public void Handle(CultureInfoChanged msg)
        {
            // Re-runs UpdateUI so the localized arrival-time pattern and texts pick up the new
            // culture.
            UpdateUI();
        }

        public ICommand OnGridTapped
        {
            get
            {
                // A new command is created on each read. It only opens the GDPR prompt when a
                // PermissionManager resolves and reports no location permission.
                return new Command(async () =>
                {
                    PermissionManager permissionManager = IoC.Get<PermissionManager>();
                    if (permissionManager != null && !await permissionManager.HasLocationPermission())
                    {
                        _ = await _popupService.ShowPopup<GdprPromptViewModel>();
                    }
                });
            }
        }

        public ICommand OnPlayTap
        {
            get
            {
                // The icon's file decides the action: play builds a fresh NaPotiAmebis from the
                // current state, and stop sends Stop. The icon itself changes later, when
                // Handle(Status<NaPotiAmebis>) receives the player's status.
                return new Command(() =>
                {
                    if (PlayIcon.File.Equals(PlayIconStart.File))
                    {
                        _eventAggregator.PublishOnBackgroundThread(new PlayNaPotiAmebis(GetNaPotiAmebis()));
                    }
                    else if (PlayIcon.File.Equals(PlayIconStop.File))
                    {
                        _eventAggregator.PublishOnBackgroundThread(new Stop<NaPotiAmebis>());
                    }
                });
            }
        }
    }
}
