/*
 * Drives a screen that lists the user's saved routes, follows one selected route, and shows travel
 * time, remaining distance and nearby or on-route events for it. A refresh publishes requests for
 * the route list and for the Dogodki and Delo data. The route-list handlers rebuild Items and
 * restore the selected item. Setting ActiveItem resets the route state and schedules RefreshRoute,
 * which loads the route, snaps the last location fix onto it and starts _modeTimer. Each timer
 * tick (OnTimer) picks a NaPotiMode; the Mode setter starts a travel-time request and SetModeData
 * writes the bound display properties. NewData messages re-arm _mapEventsTimer, whose SetEvents
 * callback reloads route events and may auto-play an audio summary built by GetNaPotiAmebis.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Audio;
using JallaTro.Data;
using JallaTro.Data.DTO;
using JallaTro.Data.DTO.Routing;
using JallaTro.Data.Publishing;
using JallaTro.Data.Routes;
using JallaTro.Data.Routes.Managers;
using JallaTro.Data.Types;
using JallaTro.Data.UserRoute;
using JallaTro.EventAggregatorMessage;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.EventAggregatorMessage.Overlay;
using JallaTro.Localization;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Routing.Snapping;
using JallaTro.Service;
using JallaTro.Settings;
using JallaTro.Settings.Publishing;
using JallaTro.ViewModels.Item;
using JallaTro.ViewModels.Other;
using JallaTro.ViewModels.Other.ZemljevidWrapperComponents;
using JallaTro.ViewModels.Popup;
using JallaTro.Views.Other.SwipeItems;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.HttpClient;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.AppXam.Data;
using Lanvatec.AppXam.Permissions;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace JallaTro.ViewModels
{
    public partial class MyRoutesViewModel : RScreenList<ItemViewModel>,
        Caliburn.Micro.IHandle<LocationData>,
        Caliburn.Micro.IHandle<NewData<Delo>>,
        Caliburn.Micro.IHandle<NewData<Dogodki>>,
        Caliburn.Micro.IHandle<CultureInfoChanged>,
        IHandleWithTask<RoutesResponseData>,
        IHandleWithTask<MessageDataRouteList>,
        IHandleWithTask<MessageDataRoute>,
        IHandleWithTask<Status<NaPotiAmebis>>
    {
        /// <summary>
        /// Services handed in by the constructor. The fields are readonly, so these references are
        /// fixed for the life of the view model and are shared by every command and handler below.
        /// </summary>
        private readonly Database _database;
        private readonly Settings.Settings _settings;
        private readonly GeoCodingService _geoCodingService;
        private readonly SensorService _sensorService;
        private readonly PopupService _popupService;
        private readonly ResourcesManager _resourcesManager;
        private readonly MyRoutesManager _myRoutesManager;
        private readonly RoutingService _routingService;

        /// <summary>
        /// Upper bound on how long the refresh indicator can stay on. When IsRefreshing turns true,
        /// the one-shot _isRefreshingTimer is armed with this span; when it fires,
        /// OnIsRefreshingTimer clears all three pending flags even if some replies never arrived.
        /// </summary>
        private TimeSpan IsRefreshingTimeout => TimeSpan.FromSeconds(30);

        /// <summary>
        /// Items already announced by audio, looked up by Id in FilterZastoji. A repeated item is
        /// announced again only when its ZastojLength has moved by more than 3000. The ActiveItem
        /// setter clears this list on every assignment.
        /// </summary>
        public IList<AmebisDataItem> SavedZastoji = new List<AmebisDataItem>();

        /// <summary>
        /// Period in milliseconds of _modeTimer once RefreshRoute starts it. With the default of
        /// 5000, OnTimer re-evaluates the mode and the travel times every 5 seconds.
        /// </summary>
        public int LocationTimerTime = 5000;
        /// <summary>
        /// Radius used by EventsM2 to keep nearby events and shown in M2 as "{0:N0} km". With the
        /// default, 5000 / 1000 formats as "5 km".
        /// </summary>
        public double DogodkiDistance = 5000;

        /// <summary>
        /// Holds the loaded route geometry and the last snapped position. RefreshRoute and
        /// Handle(LocationData) feed it. Its LastSnapPoint decides between M3 and M4, and its
        /// request builder supplies the travel-time requests.
        /// </summary>
        private readonly RouteSnappingLegacy RouteSnapping = new RouteSnappingLegacy();

        private readonly ZemljevidViewModel _zemljevid;
        private readonly MapEventService _mapEventService;

        /// <summary>
        /// All three timers are created disabled in the constructor. _isRefreshingTimer is a
        /// one-shot timeout. _modeTimer becomes periodic in RefreshRoute. _mapEventsTimer is
        /// re-armed 100 ms after each NewData message, so a burst of messages runs SetEvents once.
        /// </summary>
        private readonly Timer _isRefreshingTimer;
        private readonly Timer _modeTimer;
        private readonly Timer _mapEventsTimer;

        /// <summary>
        /// A new source is created for each start attempt and passed to both the activity popup and
        /// GetRouteNew, so a cancel from the popup can abort the routing call.
        /// </summary>
        private CancellationTokenSource startRouteCts;
        private CancellationTokenSource openRouteEditorCts;
        private bool enableTrackingButtonVisible;
        private bool isRefreshing;
        private bool _showNoRoutesNotice;
        private UserRouteLegacy route;
        private UserEventCollection events;
        /// <summary>
        /// Latest location fix. OnTimer clears it once it is stale. While it is null, OnTimer
        /// chooses M3, EventsM2 is cleared, and M2 shows the location-unavailable texts.
        /// </summary>
        private LocationData lastLocationDataMessage;
        /// <summary>
        /// Set back to true on each new route selection. SetEvents skips audio auto-play once while
        /// it is true and then clears it, so the first event load for a route is not announced.
        /// </summary>
        private bool firstEventsLoad = true;
        /// <summary>
        /// Together with firstActivateUser, this makes OnActivate reset the selection and refresh
        /// on the first activation and whenever the signed-in user changes.
        /// </summary>
        private bool firstActivate = true;

        /// <summary>
        /// Kept current by the ScreenOrientationChange handler registered in the constructor.
        /// </summary>
        public bool IsLandscape
        {
            get => _isLandscape;
            set => Set(ref _isLandscape, value);
        }

        private bool _isLandscape;

        /// <summary>
        /// Each read of this property returns a new Command. All three pending flags are set before
        /// the requests are published, so the indicator stays on until each reply handler clears
        /// its own flag or the timeout fires.
        /// </summary>
        public ICommand RefreshCommand => new Command(() =>
                {
                    ShowNoRoutesNotice = false;
                    UpdateIsRefreshing(routes: true, dogodki: true, delo: true);
                    _eventAggregator.PublishOnBackgroundThread(new MessageGetRouteList { Refresh = true });
                    RefreshDogodkiDelo();
                });

        /// <summary>
        /// When a PermissionManager can be resolved and reports no location permission, the GDPR
        /// prompt is shown; with permission granted nothing happens.
        /// </summary>
        public ICommand OnGridTapped => new Command(async () =>
        {
            var popManager = IoC.Get<PermissionManager>();
            if (popManager != null && !await popManager.HasLocationPermission(true))
            {
                await _popupService.ShowPopup<GdprPromptViewModel>();
            }
        });

        /// <summary>
        /// PlayIcon doubles as the player state. Handle(Status&lt;NaPotiAmebis&gt;) swaps it
        /// between the start and stop icons. Taps are ignored while audio is loading. Because
        /// PlayIconStart and PlayIconStop build a new instance on every read, the check compares
        /// File names rather than references.
        /// </summary>
        public ICommand OnPlayTap => new Command(() =>
            {
                if (!NaPotiAudioLoading)
                {
                    if (PlayIcon.File.Equals(PlayIconStart.File))
                    {
                        _eventAggregator.PublishOnBackgroundThread(new PlayNaPotiAmebis(GetNaPotiAmebis()));
                    }
                    else if (PlayIcon.File.Equals(PlayIconStop.File))
                    {
                        _eventAggregator.PublishOnBackgroundThread(new Stop<NaPotiAmebis>());
                    }
                }
            }
        );


        /// <summary>
        /// Opens the detail view model type declared by the event's ContentEntry and passes the
        /// entry's item as the parameter.
        /// </summary>
        public ICommand OnEventTap => new Command<UserEvent>(async e =>
        {
            await NavigateToViewModelAsync(e.ContentEntry.DetailViewModelType, e.ContentEntry.GetItem());
        });

        /// <summary>
        /// Sends the map wrapper back to its root without awaiting it, then asks the map to
        /// highlight the tapped event. The attached back command re-opens this screen and then the
        /// events list, built from Route.Events as it is when back is pressed.
        /// </summary>
        private void OnDogodekTap(UserEvent e)
        {

            var wrapper = IoC.Get<ZemljevidWrapperViewModel>();
            wrapper.GoBackToRootAsync();

            IoC.Get<IEventAggregator>().PublishOnBackgroundThread(new MessageMapParameter(new MessageMapHighlightDetail
            {

                Item = e.ContentEntry.GetItem(),
                BackCommand = new Command(() =>
                {
                    wrapper.NavigateToViewModelAsync<MyRoutesViewModel>();
                    wrapper.NavigateToViewModelAsync<DogodkiNaPotiViewModel>(Route.Events);
                })
            }));
        }

        /// <summary>
        /// Does nothing without a Route. Otherwise it refreshes the route's event items and binds
        /// each item's CmdAction to OnDogodekTap, so a tap in the list goes to the map highlight
        /// instead of a detail page. Then it opens the list.
        /// </summary>
        public ICommand DogodkiNaPotiTap => new Command(async () =>
        {
            if (Route != null)
            {
                Route.RefreshEventItems();

                Route.Events.Apply(e =>
                {
                    e.CmdAction = new Command(() =>
                    {
                        OnDogodekTap(e.Data);
                    });
                });

                await NavigateToViewModelAsync<DogodkiNaPotiViewModel>(Route.Events);
            }
        });

        /// <summary>
        /// Stops any playing summary before opening the route editor on the current route in detour
        /// mode.
        /// </summary>
        public ICommand ShowDetour => new Command(async () =>
        {
            _eventAggregator.PublishOnBackgroundThread(new Stop<NaPotiAmebis>());

            await OpenRouteEditor(Route, true);
        });

       
        /// <summary>
        /// The returned action only works when a Route exists and location monitoring is on. It
        /// stops audio, fetches a routed copy of the route and hands it to the map wrapper as the
        /// navigation item. The travel-time status prefers the M4 value and falls back to M3.
        /// completion runs after every path, including unmet preconditions and errors.
        /// </summary>
        private Action GetStartRouteAction(Action completion = null)
        {
            return async () =>
            {
                if (Route != null && _settings.MonitorLocation)
                {
                    try
                    {
                        startRouteCts = new CancellationTokenSource();
                        await _popupService.ShowActivityIndicatorPopup(startRouteCts);
                        _eventAggregator.PublishOnBackgroundThread(new Stop<NaPotiAmebis>());
                        UserRouteNew route = await _routingService.GetRouteNew(Route, startRouteCts);
                        var wrapperVm = IoC.Get<ZemljevidWrapperViewModel>();
                        wrapperVm.NavigationItem = MessageOverlayContentChange.GetNavigationItem(route,
                            new RouteStatusResponseDTO
                            {
                                TravelTimeStatus = lastMode4Status ?? lastMode3Status
                            }, true, false);
                        wrapperVm.SetSearchText("");
                        await GoBackToRootAsync();
                        await wrapperVm.SetDashboardVisibility(false, true);
                        _popupService.HideActivityIndicatorPopup();
                    }
                    catch (OperationCanceledException e)
                    {
                        logger.Info(e, $"{nameof(StartRoute)} cancelled");
                    }
                    catch (Exception e)
                    {
                        logger.Error(e, $"Error in {nameof(StartRoute)}");
                        _popupService.HideActivityIndicatorPopup();
                    }
                }


                completion?.Invoke();
            };
        }

        /// <summary>
        /// A new Command wraps a start action with no completion callback on each read.
        /// </summary>
        public ICommand StartRoute => new Command(GetStartRouteAction());

        /// <summary>
        /// The finally block hides the activity indicator whether or not the editor opened.
        /// </summary>
        public ICommand AddNewRoute => new Command(async () =>
        {
            try
            {
                await _popupService.ShowActivityIndicatorPopup();
                await OpenRouteEditor();
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in AddNewRoute.");
            }
            finally
            {
                _popupService.HideActivityIndicatorPopup();
            }
        });

        /// <summary>
        /// Placeholder item bound when the event list is empty.
        /// </summary>
        public ItemViewModel NoEventsContext => ItemViewModel.NoEvents(NamedSize.Default, "");

        public override ItemViewModel ActiveItem
        {
            get => activeItem;
            set
            {
                // The previous item is captured before Set so that the Id comparison below can
                // tell a real change of route from a re-selection of the same route.
                var old = ActiveItem;

                // Runs on every assignment, even when the value is unchanged, so announced items
                // are forgotten whenever the selection is touched.
                SavedZastoji.Clear();

                if (Set(ref activeItem, value))
                {
                    RefreshSelectedItem();

                    // The full reset runs only when the Id changes or either side is null.
                    // Re-assigning an item with the same Id only recolours the list.
                    if (value == null || old == null || value.Id != old.Id)
                    {
                        UpdateDisplayName();
                        Route = null;
                        SetDistanceFs("...");
                        Detail = "? min";
                        BackgroundColor = Color.Default;
                        Execute.OnUIThreadAsync(() => (GetView() as Views.MyRoutesView)?.ScrollToTop());

                        if (value != null)
                        {
                            // Persisted under "selectedRoute", which both route-list handlers read
                            // back to restore the selection after the list is rebuilt.
                            _database.SaveValue("selectedRoute", value.Id);

                            firstEventsLoad = true;

                            // A value of 0 is the enum default, so an unset icon falls back to
                            // IconRoute.
                            if (TrackingIcon == 0)
                            {
                                TrackingIcon = DtLabelNames.IconRoute;
                            }

                            // Blank text is replaced by a single space.
                            if (string.IsNullOrWhiteSpace(Detail))
                            {
                                Detail = " ";
                            }

                            if (string.IsNullOrWhiteSpace(Distance))
                            {
                                Distance = " ";
                            }

                            // RefreshRoute runs after a 100 ms delay on a pool thread. Unwrap
                            // makes routeSnappingTask complete only when RefreshRoute itself
                            // finishes; SetModeM3, SetModeM4 and Handle(LocationData) wait for
                            // that before they use RouteSnapping.
                            routeSnappingTask = Task.Delay(100).ContinueWith(async t =>
                            {
                                await RefreshRoute();
                            }).Unwrap();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// StartRouteButtonVisible is computed from this value, so it is notified here as well.
        /// </summary>
        public bool EnableTrackingButtonVisible
        {
            get => enableTrackingButtonVisible;
            set
            {
                Set(ref enableTrackingButtonVisible, value);
                NotifyOfPropertyChange(() => StartRouteButtonVisible);
            }
        }

        /// <summary>
        /// Recomputed on read. EnableTrackingButtonVisible and Route raise its change notification.
        /// </summary>
        public bool StartRouteButtonVisible => _settings.MonitorLocation && !EnableTrackingButtonVisible && Route != null;
        /// <summary>
        /// True when any of the route's events is RoadClosed; false when Route or its Events is
        /// null.
        /// </summary>
        public bool DetourButtonVisible => Route?.Events?.Any(x => x.Data.RoadClosed) ?? false;

        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                // The timer is armed only on a change to true. Further true assignments leave the
                // running timeout as it is, so the 30 s counts from the first request of a refresh
                // cycle.
                if (Set(ref isRefreshing, value) && isRefreshing)
                {
                    _isRefreshingTimer.Change(IsRefreshingTimeout, Timeout.InfiniteTimeSpan);
                }
            }
        }
        public bool ShowNoRoutesNotice
        {
            get => _showNoRoutesNotice;
            set => Set(ref _showNoRoutesNotice, value);
        }

        public MyRoutesViewModel(
            IEventAggregator eventAggregator,
            Database database,
            Settings.Settings settings,
            GeoCodingService geoCodingService,
            SensorService sensorService,
            PopupService popupService,
            ResourcesManager resourcesManager,
            MyRoutesManager myRoutesManager,
            RoutingService routingService,
            ZemljevidViewModel zemljevid,
            MapEventService mapEventService
        ) : base(eventAggregator, LocalizationManager.Localize("NaPotiView"))
        {
            _database = database;
            _settings = settings;
            _geoCodingService = geoCodingService;
            _sensorService = sensorService;
            _popupService = popupService;
            _resourcesManager = resourcesManager;
            _myRoutesManager = myRoutesManager;
            _routingService = routingService;
            _zemljevid = zemljevid;
            _mapEventService = mapEventService;
            // The snapping history length comes from settings once, at construction; later setting
            // changes do not reach it.
            RouteSnapping.SnapHistoryTimeLength = _settings.RouteRecalculationTimeThreshold;
            // Timers start disabled (due time Infinite). RefreshRoute, the NewData handlers and
            // IsRefreshing arm them.
            _modeTimer = new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);
            _mapEventsTimer = new Timer(SetEvents, null, Timeout.Infinite, Timeout.Infinite);

            _isRefreshingTimer = new Timer(OnIsRefreshingTimer, null, Timeout.Infinite, Timeout.Infinite);

            PropertyChanged += MyRoutesViewModel_PropertyChanged;

            IsLandscape = JallaTroForms.ScreenOrientation.IsLandscape();
            // Landscape state is read once for the initial value and then re-read on each
            // orientation change event.
            JallaTroForms.ScreenOrientationChange += (s, e) =>
            {
                IsLandscape = JallaTroForms.ScreenOrientation.IsLandscape();
            };

            // Item colours and swipe-item colours come from _resourcesManager, so both are rebuilt
            // when the theme changes.
            _resourcesManager.ThemeChanged += (s, e) =>
            {
                RefreshSelectedItem();
                RefreshSwipeItems();
            };
        }

        /// <summary>
        /// A different route invalidates the cached travel-time results of both modes. This keeps a
        /// previous route's time or status from being shown. The button visibilities are notified
        /// even when the value did not change.
        /// </summary>
        public UserRouteLegacy Route
        {
            get => route;
            set
            {
                if (Set(ref route, value))
                {
                    lastMode3Status = null;
                    lastMode3TimeSpan = null;
                    lastMode3TimeUpdate = null;

                    lastMode4Status = null;
                    lastMode4TimeSpan = null;
                    lastMode4TimeUpdate = null;
                }

                NotifyOfPropertyChange(() => StartRouteButtonVisible);
                NotifyOfPropertyChange(() => DetourButtonVisible);
            }
        }

        public UserEventCollection Events
        {
            get => events;
            set
            {
                // Returns early when the current collection equals the new one, so an unchanged
                // collection raises no notifications. A null current value always falls through to
                // Set.
                if (events?.Equals(value) == true)
                {
                    return;
                }

                Set(ref events, value);


                NotifyOfPropertyChange(() => DetourButtonVisible);
            }
        }

        /// <summary>
        /// Completes when the RefreshRoute scheduled by the ActiveItem setter has finished. It is
        /// null until the first route selection.
        /// </summary>
        private Task routeSnappingTask;

        List<ContentEntry> eventsM1contentEntriesDogodki;
        List<ContentEntry> eventsM1contentEntriesDelo;
        UserEventCollection eventsM1 = new UserEventCollection();
        /// <summary>
        /// Builds the event list for M1 from the last Dogodki and Delo messages, without using
        /// location. The early return compares the stored entry lists with the last message objects
        /// through Equals and hands back the cached eventsM1 when both hold. If either message has
        /// not arrived, dereferencing it throws, the catch logs it, and the previous eventsM1 is
        /// returned.
        /// </summary>
        private UserEventCollection EventsM1
        {
            get
            {
                try
                {
                    if (eventsM1contentEntriesDogodki?.Equals(lastDogodkiMessage) == true
                        && eventsM1contentEntriesDelo?.Equals(lastDeloMessage) == true)
                    {
                        return eventsM1;
                    }

                    eventsM1contentEntriesDogodki = lastDogodkiMessage.ContentEntrys;
                    eventsM1contentEntriesDelo = lastDeloMessage.ContentEntrys;

                    var csourceValues = (eventsM1contentEntriesDogodki ?? new List<ContentEntry>())
                        .Concat(eventsM1contentEntriesDelo ?? new List<ContentEntry>()).ToList();


                    // GetDogodki resolves each entry's properties. Validity dates, PredvidenKonec
                    // and Cesta are read only when those properties are Dogodki. Distance is NaN
                    // because M1 does not measure against a position.
                    var evs1 = csourceValues.Select(x =>
                    {
                        var ev = new UserEvent
                        {
                            ContentEntry = x,
                            ValidFrom = (GetDogodki(x) as Dogodki)?.VeljavnostOd,
                            ValidTo = (GetDogodki(x) as Dogodki)?.VeljavnostDo,
                            PredvidenKonec = (GetDogodki(x) as Dogodki)?.PredvidenKonec,
                            Distance = double.NaN,
                            Icon = x.ImagePath,
                            RoadClosed = GetDogodki(x).IsRoadClosed == true,
                            Title = (GetDogodki(x) as Dogodki)?.Cesta ?? GetDogodki(x)?.Title
                        };

                        return ev;
                    }).Where(x =>
                    {
                        // Keeps events that started after midnight at the start of yesterday and
                        // have a ValidTo that is not yet past. For a check at 14:00 on day D, an
                        // event valid from day D-1 08:00 to day D 18:00 is kept, and one that
                        // ended at day D 13:00 is dropped. A null ValidFrom compares false, so
                        // such entries are dropped.
                        return x.ValidFrom > DateTime.Now.Date.AddDays(-1) && x.ValidTo != null && x.ValidTo >= DateTime.Now;
                    }).OrderByDescending(x => x.ValidFrom).ToList();


                    // Passed by ref because UpdateObservableCollection may replace the collection
                    // instance rather than edit it.
                    UpdateObservableCollection(ref eventsM1, evs1);
                }
                catch (Exception e)
                {
                    logger.Error(e);
                }


                return eventsM1;
            }
        }

        private LocationData eventsM2locationData;
        List<ContentEntry> eventsM2contentEntriesDogodki;
        List<ContentEntry> eventsM2contentEntriesDelo;
        UserEventCollection eventsM2 = new UserEventCollection();
        /// <summary>
        /// Builds the event list for M2: entries within DogodkiDistance of the last fix, nearest
        /// first. The cache check also includes the fix, so a new location message forces a
        /// rebuild.
        /// </summary>
        private UserEventCollection EventsM2
        {
            get
            {
                try
                {
                    if (eventsM2locationData?.Equals(lastLocationDataMessage) == true
                        && eventsM2contentEntriesDogodki?.Equals(lastDogodkiMessage) == true
                        && eventsM2contentEntriesDelo?.Equals(lastDeloMessage) == true)
                    {
                        return eventsM2;
                    }

                    // Without a fix there is no distance to measure, so the list is emptied rather
                    // than rebuilt.
                    if (lastLocationDataMessage != null)
                    {
                        eventsM2locationData = lastLocationDataMessage;
                        eventsM2contentEntriesDogodki = lastDogodkiMessage.ContentEntrys;
                        eventsM2contentEntriesDelo = lastDeloMessage.ContentEntrys;

                        // The fix is converted with GisHelper.Convert2Epsg3912 so that
                        // GisHelper.Length can measure it against the entries' X and Y values.
                        var pozLocation = GisHelper.Convert2Epsg3912(lastLocationDataMessage.Longitude,
                            lastLocationDataMessage.Latitude);

                        var csourceValues = (eventsM2contentEntriesDogodki ?? new List<ContentEntry>())
                            .Concat(eventsM2contentEntriesDelo ?? new List<ContentEntry>()).ToList();


                        var evs2 = csourceValues.Select(x =>
                        {
                            var ev = new UserEvent
                            {
                                ContentEntry = x,
                                ValidFrom = (GetDogodki(x) as Dogodki)?.VeljavnostOd,
                                ValidTo = (GetDogodki(x) as Dogodki)?.VeljavnostDo,
                                PredvidenKonec = (GetDogodki(x) as Dogodki)?.PredvidenKonec,
                                Distance = Math.Round(GisHelper.Length(
                                    (x.X.Value, x.Y.Value), pozLocation) / 1000, 1) * 1000,
                                Icon = x.ImagePath,
                                RoadClosed = GetDogodki(x).IsRoadClosed == true,
                                Title = (GetDogodki(x) as Dogodki)?.Cesta ?? GetDogodki(x)?.Title
                            };

                            return ev;
                        }).OrderBy(x => x.Distance).ToList();

                        // Applied after sorting. With the default radius, an event rounded to 5000
                        // is kept and one at 5100 is dropped.
                        evs2 = evs2.Where(x => x.Distance <= DogodkiDistance).ToList();

                        UpdateObservableCollection(ref eventsM2, evs2);
                    }
                    else
                    {
                        eventsM2.Clear();
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e);
                }


                return eventsM2;
            }
        }

        /// <summary>
        /// Merges newEvents into the bound collection, keyed by ContentEntry Id plus
        /// RouteStacionazaStart. If any key was added or removed, the collection is rebuilt and
        /// sorted by distance, then newest ValidFrom. Every item then takes the new data through
        /// SetFrom. Finally, items with Distance of at least 0 are checked against their sorted
        /// order. Duplicate keys make ToDictionary throw; the catch logs it and leaves the
        /// collection as it was.
        /// </summary>
        private void UpdateObservableCollection(
            ref UserEventCollection observableEvents,
            List<UserEvent> newEvents)
        {
            try
            {
                var ev = observableEvents.ToDictionary(x => $"{x.Data.ContentEntry.Id}.{x.Data.RouteStacionazaStart}");
                var evNew = newEvents.ToDictionary(x => $"{x.ContentEntry.Id}.{x.RouteStacionazaStart}");
                var toDelete = ev.Where(x => !evNew.ContainsKey(x.Key)).Any();
                var toAdd = evNew.Where(x => !ev.ContainsKey(x.Key)).Any();
                var exists = ev.Where(x => evNew.ContainsKey(x.Key)).Any();

                if (toDelete || toAdd)
                {
                    // The replacement instance goes back to the caller through the ref parameter,
                    // so the caller's field refers to it after the call returns.
                    observableEvents = new UserEventCollection(newEvents.Select(x => new UserEvent(x).ToItem()).OrderBy(x => x.Data.Distance).ThenByDescending(x => x.Data.ValidFrom));
                }

                foreach (var t in observableEvents)
                {
                    // Updates items in place. If the key set is unchanged, no new collection is
                    // made and bound rows keep their identity.
                    t.Data.SetFrom(evNew[$"{t.Data.ContentEntry.Id}.{t.Data.RouteStacionazaStart}"]);
                }

                // NaN compares false with 0, so EventsM1 items, whose Distance is NaN, never enter
                // cp. For that list the order check loop does not run and no reordering happens.
                var cp = observableEvents.Where(x => x.Data.Distance >= 0).OrderBy(x => x.Data.Distance).ThenByDescending(x => x.Data.ValidFrom).ToList();

                var outOfOerder = false;

                for (var i = 0; i < cp.Count; i++)
                {
                    if (observableEvents.IndexOf(cp[i]) != i)
                    {
                        outOfOerder = true;
                        break;
                    }
                }

                // When any position differs, the collection is replaced by cp, which holds only
                // the items whose distance is at least 0, in sorted order.
                if (outOfOerder)
                {
                    observableEvents = new UserEventCollection(cp);
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }



        /// <summary>
        /// Unwraps the properties of a Feature whose type is Dogodki, Delo or GenericData. The
        /// checks run in that order and a later match overwrites an earlier one. Returns null when
        /// BindedData is none of these types.
        /// </summary>
        private GenericData GetDogodki(ContentEntry c)
        {
            GenericData dogodki = null;
            if (c.BindedData is Feature<Dogodki> data1)
            {
                dogodki = data1.properties;
            }

            if (c.BindedData is Feature<Delo> data2)
            {
                dogodki = data2.properties;
            }

            if (c.BindedData is Feature<GenericData> data3)
            {
                dogodki = data3.properties;
            }

            return dogodki;
        }

        /// <summary>
        /// route is either a UserRouteLegacy (from RoutesResponseData) or an Id string (from
        /// MessageDataRouteList and RefreshSwipeItems). Each action resolves it at tap time, not at
        /// build time.
        /// </summary>
        private IList<DTSwipeItemView> GetSwipeItems(object route)
        {
            return new List<DTSwipeItemView>
            {
                DTSwipeItemView.Delete(new Command(async () =>
                {
                    if (!await IoC.Get<ShellViewModel>().DisplayAlert($"{LocalizationManager.Localize("Delete")}?", LocalizationManager.Localize("DeleteDescription"), LocalizationManager.Localize("Yes"), LocalizationManager.Localize("Cancel")))
                    {
                        return;
                    }
                    try
                    {
                        await _popupService.ShowActivityIndicatorPopup();

                        // Reduces either parameter form to the route Id.
                        var id = (route as UserRouteLegacy)?.Id ?? route as string;
                        var item = Items.FirstOrDefault(x => x.Id == id);

                        // When the deleted route is selected, the selection moves to the next
                        // item, to the previous one when the last item is deleted, or to null when
                        // the list holds one item or none. With three items, deleting index 0
                        // selects index 1, and deleting index 2 selects index 1.
                        if (ActiveItem != null && ActiveItem.Id.Equals(id))
                        {
                            var index = Items.IndexOf(item);

                            if (Items.Count <= 1)
                            {
                                ActiveItem = null;
                            }
                            else if (index < Items.Count - 1)
                            {
                                ActiveItem = Items[index + 1];
                            }
                            else
                            {
                                ActiveItem = Items[index - 1];
                            }
                        }

                        if (item != null)
                        {
                            Items.Remove(item);
                            NotifyOfPropertyChange(() => Items);

                            ShowNoRoutesNotice = !Items.Any();
                        }

                        // The local list is updated before the manager delete, so the row
                        // disappears without waiting for the delete to finish.
                        await _myRoutesManager.Delete(id);

                        _popupService.HideActivityIndicatorPopup();
                    }
                    catch (Exception e)
                    {
                        logger.Error(e);
                        _popupService.HideActivityIndicatorPopup();
                    }
                })),
                new DTSwipeItemView
                {
                    Text = LocalizationManager.Localize("Edit").ToLower(),
                    TextColor = Color.White,
                    Icon = DtLabelNames.IconEdit,
                    Color =  _resourcesManager.ColorGreen,
                    Command = new Command(async () =>
                    {
                        try
                        {
                            await _popupService.ShowActivityIndicatorPopup();
                            // showBusy is false because this command already shows the activity
                            // indicator around the load.
                            await OpenRouteEditor(await GetRouteFromParameter(route, false));
                        }
                        catch (Exception e)
                        {
                            logger.Error(e, $"Error in Route Edit Swipe Item");
                        }
                        finally
                        {
                            _popupService.HideActivityIndicatorPopup();
                        }
                    })
                },
                new DTSwipeItemView
                {
                    Text = LocalizationManager.Localize("Notifications").ToLower(),
                    TextColor = Color.White,
                    Icon = DtLabelNames.IconBell3,
                    Color =  _resourcesManager.ColorBlue,
                    Command = new Command(async () =>
                    {
                        // Closing the notifications popup runs a full refresh of routes and
                        // events.
                        var popup = await _popupService.ShowPopup<RouteNotificationsViewModel>(null, await GetRouteFromParameter(route));

                        popup.OnClose += (s, e) => RefreshCommand?.Execute(null);
                    })
                },
            };
        }

        /// <summary>
        /// Opens the map's route builder for an existing route, or for a new empty one when
        /// parameter is null. With showingDetour, the current Route is marked as a detour while the
        /// builder is open, and the back command restores the earlier flag. The builder's confirm
        /// button hands its response, together with the route, the wrapper and the back command, to
        /// OnRouteBuilderResponse.
        /// </summary>
        private async Task OpenRouteEditor(UserRouteLegacy parameter = null, bool showingDetour = false)
        {
            try
            {
                var isNew = false;

                if (parameter == null)
                {
                    parameter = new UserRouteLegacy();
                    isNew = true;
                }

                var wrapper = IoC.Get<ZemljevidWrapperViewModel>();


                // Waypoints are only the features whose properties have both Odsek and Stacionaza
                // set. Their properties are cast to GCFeatureProperties; a feature of another type
                // throws, and the catch below logs it.
                var waypoints = parameter.Data.features.Where(x => x.properties is { Odsek: { }, Stacionaza: { } }).Select(x => new Feature<GCFeatureProperties>
                {
                    properties = (GCFeatureProperties)x.properties,
                    geometry = x.geometry
                }).ToList();


                // Captured before IsDetour is forced to true, so NavBack can restore the route's
                // earlier state.
                var wasDetour = Route != null && Route.IsDetour;

                async void NavBack()
                {
                    if (showingDetour)
                    {
                        Route.IsDetour = wasDetour;
                    }

                    await NavigateToViewModelAsync<MyRoutesViewModel>();
                    wrapper.HideRouteBuilderPreview();
                }

                var navBack = new Command(NavBack);

                if (showingDetour)
                {
                    Route.IsDetour = true;
                }


                // In detour mode the button has no image and reads the localized start text.
                // Otherwise it shows a plus icon matching the app theme and reads "Save".
                var button = new Button
                {
                    ImageSource = showingDetour ? null : new FileImageSource
                    {
                        File = Xamarin.Forms.Application.Current.UserAppTheme == OSAppTheme.Dark ? "btnicon_plus_black" : "btnicon_plus_white"
                    },
                    Text = showingDetour ? LocalizationManager.Localize("MyRoutesView_Start") : LocalizationManager.Localize("Save"),
                    Command = new Command<RouteBuilderResponse>(e => OnRouteBuilderResponse(e, parameter, wrapper, navBack))
                };

                wrapper.RouteBuilder = RouteBuilderMapOverlayViewModel.Instance(new RouteBuilderOptions
                {
                    Title = parameter.Title,
                    TitleVisible = true,
                    Profile = parameter.Profile,
                    IsDetour = parameter.IsDetour,
                    IsNew = isNew,
                    Back = navBack,
                    Waypoints = waypoints,
                    Button = button
                });

                // The map is switched into route builder mode before the dashboard is hidden and
                // this screen returns to the root.
                _zemljevid.MapMode = MapMode.RouteBuilder;

                await wrapper.SetDashboardVisibility(false, false);
                await GoBackToRootAsync();
            }
            catch (Exception e)
            {
                logger.Error(e, $"Error in {nameof(OpenRouteEditor)}");
            }
        }

        /// <summary>
        /// Event-handler form of RefreshCommand, with the ActivationEventArgs signature.
        /// </summary>
        private void RefreshOnActivateHandler(object sender, ActivationEventArgs e)
        {
            RefreshCommand.Execute(null);
        }




        /// <summary>
        /// Resolves a route from an object or an Id string. A string equal to the current Route's
        /// Id returns that instance without loading. Other Ids are loaded through _myRoutesManager,
        /// with the busy popup only when showBusy is true. Any other parameter type yields null.
        /// </summary>
        private async Task<UserRouteLegacy> GetRouteFromParameter(object param, bool showBusy = true)
        {
            UserRouteLegacy rt = null;

            if (param is UserRouteLegacy routeParam)
            {
                rt = routeParam;
            }
            else if (param is string strParam)
            {
                if (Route != null && Route.Id.Equals(strParam))
                {
                    rt = Route;
                }
                else
                {
                    if (showBusy) await _popupService.ShowActivityIndicatorPopup();
                    rt = await _myRoutesManager.Get(strParam);
                    if (showBusy) _popupService.HideActivityIndicatorPopup();
                }
            }

            return rt;
        }


        private string sideText = "";
        private string title = "";

        private string description = string.Empty;
        private Color descriptionColor = Color.DarkGray;
        private LineBreakMode descriptionLineBreakMode = LineBreakMode.TailTruncation;

        private bool naPotiAudioLoading;
        private FormattedString distanceFs;
        /// <summary>
        /// Starts in the play state, which OnPlayTap reads as "not playing".
        /// </summary>
        private FileImageSource playIcon = PlayIconStart;
        private string detail = "";
        private string distance = "";
        private string arrival = "";
        private string tracking = "";
        private string notice = string.Empty;
        private string modeEmptyDescription = "";
        private string icon = "";
        private string iconFallback = "";
        private DtLabelNames trackingIcon = DtLabelNames.IconRoute;

        public Color BackgroundColor
        {
            get => backgroundColor;
            set => Set(ref backgroundColor, value);
        }

        public string SideText
        {
            get => sideText;
            set => Set(ref sideText, value);
        }

        public string RouteName
        {
            get => _routeName;
            set => Set(ref _routeName, value);
        }

        public string Title
        {
            get => title;
            set => Set(ref title, value);
        }

        public string Description
        {
            get => description;
            set => Set(ref description, value);
        }

        public Color DescriptionColor
        {
            get => descriptionColor;
            set => Set(ref descriptionColor, value);
        }



        public FontAttributes DescriptionFontAttributes
        {
            get => descriptionFontAttributes;
            set => Set(ref descriptionFontAttributes, value);
        }

        public virtual LineBreakMode DescriptionLineBreakMode
        {
            get => descriptionLineBreakMode;
            set => Set(ref descriptionLineBreakMode, value);
        }

        /// <summary>
        /// A new FileImageSource is built on every read, so instances are never equal by reference;
        /// OnPlayTap compares File names instead.
        /// </summary>
        private static FileImageSource PlayIconStart => new FileImageSource
        {
            File = "btn_play_black"
        };

        private static FileImageSource PlayIconStop => new FileImageSource
        {
            File = "btn_stop_black"
        };

        public FileImageSource PlayIcon
        {
            get => playIcon;
            set => Set(ref playIcon, value);
        }

        public bool NaPotiAudioLoading
        {
            get => naPotiAudioLoading;
            set => Set(ref naPotiAudioLoading, value);
        }

        public string Detail
        {
            get => detail;
            set => Set(ref detail, value);
        }

        public string Distance
        {
            get => distance;
            set => Set(ref distance, value);
        }

        public FormattedString DistanceFs
        {
            get => distanceFs;
            set => Set(ref distanceFs, value);
        }

        public string Arrival
        {
            get => arrival;
            set => Set(ref arrival, value);
        }

        public string Tracking
        {
            get => tracking;
            set => Set(ref tracking, value);
        }

        public string Notice
        {
            get => notice;
            set => Set(ref notice, value);
        }

        public string ModeEmptyDescription
        {
            get => modeEmptyDescription;
            set => Set(ref modeEmptyDescription, value);
        }

        public string Icon
        {
            get => icon;
            set => Set(ref icon, value);
        }

        public string IconFallback
        {
            get => iconFallback;
            set => Set(ref iconFallback, value);
        }

        public DtLabelNames TrackingIcon
        {
            get => trackingIcon;
            set => Set(ref trackingIcon, value);
        }

        private FontAttributes descriptionFontAttributes;

        /// <summary>
        /// The switch and SetModeData run on every assignment, not only on changes, so each timer
        /// tick re-checks travel times. SetModeM3 and SetModeM4 are started without awaiting them:
        /// SetModeData below draws the cached values at once, and the mode method calls SetModeData
        /// again when its request finishes.
        /// </summary>
        private NaPotiMode Mode
        {
            get => mode;
            set
            {
                Set(ref mode, value);

                switch (mode)
                {
                    case NaPotiMode.M3:
                        SetModeM3();
                        break;
                    case NaPotiMode.M4:
                        SetModeM4();
                        break;
                }

                SetModeData();
            }
        }

        private NaPotiMode mode;
        private Color backgroundColor;
        private string _routeName;
        /// <summary>
        /// Cached travel-time results per mode: when they were fetched, the real and optimal
        /// durations, and the status string that selects the background colour and the audio
        /// Severity.
        /// </summary>
        private DateTimeOffset? lastMode3TimeUpdate;
        private TimeSpan? lastMode3TimeSpan;
        private TimeSpan? lastMode3OptimalTimeSpan;
        private string lastMode3Status;
        private DateTimeOffset? lastMode4TimeUpdate;
        private TimeSpan? lastMode4TimeSpan;
        private TimeSpan? lastMode4OptimalTimeSpan;
        private string lastMode4Status;
        /// <summary>
        /// Arguments of the last SetDistanceFs call, used to skip rebuilding an identical
        /// FormattedString.
        /// </summary>
        private string lastDistanceFs;
        private string lastTimeFs;
        /// <summary>
        /// Culture seen at the last activation; a change makes OnActivate refresh the display name.
        /// </summary>
        private CultureInfo lastCi;
        private string firstActivateUser;

        /// <summary>
        /// Refreshes the M3 travel time for the whole route. It returns early until RefreshRoute
        /// has finished and while another page is on top of the navigation stack. A new request is
        /// made only when no event closes the road and the cached value is more than 1 minute old.
        /// </summary>
        private async Task SetModeM3()
        {
            try
            {
                if (routeSnappingTask == null || !routeSnappingTask.IsCompleted)
                {
                    return;
                }

                var currentPage = IoC.Get<NavigationPage>().Navigation?.NavigationStack.Last().BindingContext.GetType();

                if (currentPage != typeof(MyRoutesViewModel))
                {
                    return;
                }

                if (Route?.Events?.Any(x => x.Data.RoadClosed) != true && (!lastMode3TimeUpdate.HasValue || DateTimeOffset.UtcNow - lastMode3TimeUpdate.Value > TimeSpan.FromMinutes(1)))
                {
                    var rs = RouteSnapping.GetTravelTimesCustomRequest();

                    var client = IoC.Get<RHttpClient>();

                    // A request with one point or none has nothing to route, so a zero duration
                    // with status "normal" is cached without a network call.
                    if (rs != null && rs.Points?.Count <= 1)
                    {
                        lastMode3TimeUpdate = DateTimeOffset.UtcNow;
                        lastMode3TimeSpan = TimeSpan.FromSeconds(0);
                        lastMode3OptimalTimeSpan = TimeSpan.FromSeconds(0);
                        lastMode3Status = "normal";

                        SetModeData();
                    }
                    else
                    {
                        try
                        {
                            // A null request also falls through here with a null result, which
                            // leaves the cache untouched. A failed call is logged as a warning and
                            // the previous values stay in place.
                            var result = rs == null || !(rs.Points?.Count > 1) ? null : await client.PostJsonObjectAsync<TravelTimesLegacyRequest, TravelTimesLegacyResponse>(_settings.TravelTimesCustomUrl, rs, true);

                            if (result != null)
                            {
                                lastMode3TimeUpdate = DateTimeOffset.UtcNow;
                                lastMode3TimeSpan = TimeSpan.FromSeconds((double)result.RealTime);
                                lastMode3OptimalTimeSpan = TimeSpan.FromSeconds((double)result.OptimalTime);
                                lastMode3Status = result.Status;
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Warn(e);
                        }

                        SetModeData();
                    }
                }

                // A result older than 2 minutes is dropped, so the display shows "? min". If
                // requests keep failing, a time fetched 90 s ago is still shown, but at 130 s it
                // is cleared. Because no request is made while the road is closed, the cache also
                // expires in that state.
                if (lastMode3TimeSpan == null || lastMode3TimeUpdate == null || DateTimeOffset.UtcNow - lastMode3TimeUpdate > TimeSpan.FromMinutes(2))
                {
                    lastMode3TimeSpan = null;
                    lastMode3Status = "";
                    SetModeData();
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        /// <summary>
        /// Same flow as SetModeM3, but the request is built from RouteSnapping.LastSnapPoint, so
        /// the duration is measured from the current snapped position to the end of the route.
        /// </summary>
        private async Task SetModeM4()
        {
            try
            {
                if (routeSnappingTask == null || !routeSnappingTask.IsCompleted)
                {
                    return;
                }

                var currentPage = IoC.Get<NavigationPage>().Navigation?.NavigationStack.Last().BindingContext.GetType();

                if (currentPage != typeof(MyRoutesViewModel))
                {
                    return;
                }

                if (Route?.Events?.Any(x => x.Data.RoadClosed) != true && (!lastMode4TimeUpdate.HasValue || DateTimeOffset.UtcNow - lastMode4TimeUpdate.Value > TimeSpan.FromMinutes(1)))
                {
                    var lastSnapPoint = RouteSnapping.LastSnapPoint;
                    var rs = RouteSnapping.GetTravelTimesCustomRequest(lastSnapPoint);

                    var client = IoC.Get<RHttpClient>();

                    if (rs != null && rs.Points?.Count <= 1)
                    {
                        lastMode4TimeUpdate = DateTimeOffset.UtcNow;
                        lastMode4TimeSpan = TimeSpan.FromSeconds(0);
                        lastMode4OptimalTimeSpan = TimeSpan.FromSeconds(0);
                        lastMode4Status = "normal";
                        SetModeData();
                    }
                    else
                    {
                        try
                        {
                            var result = rs == null || !(rs.Points?.Count > 1) ? null : await client.PostJsonObjectAsync<TravelTimesLegacyRequest, TravelTimesLegacyResponse>(_settings.TravelTimesCustomUrl, rs, true);

                            if (result != null)
                            {
                                lastMode4TimeUpdate = DateTimeOffset.UtcNow;
                                lastMode4TimeSpan = TimeSpan.FromSeconds((double)result.RealTime);
                                lastMode4OptimalTimeSpan = TimeSpan.FromSeconds((double)result.OptimalTime);
                                lastMode4Status = result.Status;
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Warn(e);
                        }
                        SetModeData();
                    }
                }

                if (lastMode4TimeSpan == null || lastMode4TimeUpdate == null || DateTimeOffset.UtcNow - lastMode4TimeUpdate > TimeSpan.FromMinutes(2))
                {
                    lastMode4Status = "";
                    lastMode4TimeSpan = null;
                    SetModeData();
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        /// <summary>
        /// Writes the bound display properties for the current Mode from the cached values; nothing
        /// is written while Route is null. M1 and M2 show the EventsM1 and EventsM2 lists with a
        /// default background. M3 and M4 show the route's own events, the travel time and a status
        /// colour.
        /// </summary>
        private void SetModeData()
        {
            try
            {
                if (Route != null)
                {
                    switch (Mode)
                    {
                        case NaPotiMode.M1:
                            Title = LocalizationManager.Localize("NaPotiView_HeaderImportantEvents");
                            Detail = string.Empty;
                            Distance = "";
                            SetDistanceFs();
                            Arrival = "";
                            Tracking = "";
                            Events = EventsM1;
                            BackgroundColor = Color.Default;
                            EnableTrackingButtonVisible = false;
                            break;
                        case NaPotiMode.M2:
                            Title = LocalizationManager.Localize("NaPotiView_HeaderNearbyEvents");
                            // Without a fix, M2 shows localized prompts in place of the search
                            // radius.
                            if (lastLocationDataMessage == null)
                            {
                                Detail = LocalizationManager.Localize("NaPotiView_LocationNotAvailable");
                                Distance = LocalizationManager.Localize("NaPotiView_TurnOnLocation");
                                SetDistanceFs(Distance);
                            }
                            else
                            {
                                Detail = "";
                                Distance = string.Format("{0:N0} km", DogodkiDistance / 1000.00);
                                SetDistanceFs(Distance);
                            }
                            Arrival = "";
                            Tracking = "";
                            Events = EventsM2;
                            BackgroundColor = Color.Default;
                            EnableTrackingButtonVisible = false;
                            break;
                        case NaPotiMode.M3:
                            TrackingIcon = DtLabelNames.IconRoute;
                            Title = Route?.Title;
                            Events = Route?.Events;
                            SideText = Route?.Events?.Any(x => x.Data.RoadClosed) == true ? "!" : "";

                            if (Route?.Events?.Any(x => x.Data.RoadClosed) == true)
                            {
                                Detail = LocalizationManager.Localize("NaPotiView_RoadClosed");
                            }
                            else
                            {
                                Detail = Helper.RToString(lastMode3TimeSpan, "? min", true);
                            }

                            // Full route length in kilometres, with one decimal: 12345 m becomes
                            // "12.3 km", using the culture's decimal separator. Shows "..." until
                            // routing data exists.
                            Distance = Route?.Routing != null ? string.Format("{0:N1} km", Route.Routing.RouteLength / 1000.00) : "...";
                            SetDistanceFs(Distance);
                            Arrival = "";
                            Tracking = $"{LocalizationManager.Localize("NaPotiView_NotTracking")} - {Route?.Title}";
                            // In M3 the enable-tracking button appears only when location
                            // monitoring is off.
                            EnableTrackingButtonVisible = !_settings.MonitorLocation;

                            // Colour priority: a closed road gives red; otherwise a time under 5
                            // minutes gives green regardless of status; otherwise the status
                            // string decides. A 4-minute time with status "critical" is therefore
                            // green.
                            if (Route?.Events?.Any(x => x.Data.RoadClosed) == true)
                            {
                                BackgroundColor = _resourcesManager.ColorRed;
                            }
                            else if (lastMode3TimeSpan.HasValue && lastMode3TimeSpan.Value < TimeSpan.FromMinutes(5))
                            {
                                BackgroundColor = _resourcesManager.ColorGreen;
                            }
                            else
                            {
                                switch (lastMode3Status)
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
                            break;
                        case NaPotiMode.M4:
                            TrackingIcon = DtLabelNames.IconNavigation;
                            Title = Route?.Title;
                            Events = Route?.Events;
                            EnableTrackingButtonVisible = false;
                            SideText = Route?.Events?.Any(x => x.Data.RoadClosed) == true ? "!" : "";

                            if (Route?.Events?.Any(x => x.Data.RoadClosed) == true)
                            {
                                Detail = LocalizationManager.Localize("NaPotiView_RoadClosed");
                            }
                            else
                            {
                                Detail = Helper.RToString(lastMode4TimeSpan, "? min", true);
                            }

                            // Remaining distance is the route length minus the snapped station. A
                            // 20000 m route snapped at 5000 shows "15.0 km".
                            var remainingDistance = Route?.Routing != null ? string.Format("{0:N1} km", (Route.Routing.RouteLength - RouteSnapping.LastSnapRouteStacionaza) / 1000.00) : "...";
                            // The arrival time is the current clock plus the cached M4 duration,
                            // formatted with a localized pattern. It is left out when the road is
                            // closed or no duration is cached.
                            var arrivalTime = Route?.Events?.Any(x => x.Data.RoadClosed) == true ? "" : lastMode4TimeSpan.HasValue ? string.Format(LocalizationManager.Localize("NaPotiView_ArrivalTime"), DateTimeOffset.Now + lastMode4TimeSpan.Value) : "";

                            if (string.IsNullOrWhiteSpace(arrivalTime))
                            {
                                Distance = remainingDistance;
                                SetDistanceFs(remainingDistance);
                            }
                            else
                            {
                                Distance = $"{remainingDistance} ({arrivalTime})";
                                SetDistanceFs(remainingDistance, arrivalTime);
                            }
                            Arrival = "";
                            Tracking = $"{LocalizationManager.Localize("NaPotiView_Tracking")} - {Route?.Title}";

                            if (Route?.Events?.Any(x => x.Data.RoadClosed) == true)
                            {
                                BackgroundColor = _resourcesManager.ColorRed;
                            }
                            else if (lastMode4TimeSpan.HasValue && lastMode4TimeSpan.Value < TimeSpan.FromMinutes(5))
                            {
                                BackgroundColor = _resourcesManager.ColorGreen;
                            }
                            else
                            {
                                switch (lastMode4Status)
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
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        /// <summary>
        /// Shows the GDPR prompt. When it closes, the button follows the location-monitoring
        /// setting again and the route is reloaded and snapped under the possibly changed setting.
        /// </summary>
        public ICommand EnableTrackingButtonTap => new Command(async () =>
        {
            var popManager = await _popupService.ShowPopup<GdprPromptViewModel>();

            popManager.OnClose += async (s, e) =>
            {
                EnableTrackingButtonVisible = !_settings.MonitorLocation;
                await RefreshRoute();
            };

        });

        /// <summary>
        /// Builds the two-part distance label. The method returns at once when the arguments match
        /// the previous call. Blank parts get no span, and the time span is prefixed with two
        /// spaces.
        /// </summary>
        private void SetDistanceFs(string distance = "", string time = "")
        {
            if (lastDistanceFs == distance && lastTimeFs == time)
            {
                return;
            }

            lastDistanceFs = distance;
            lastTimeFs = time;

            var fs = new FormattedString();

            if (!string.IsNullOrWhiteSpace(distance))
            {
                fs.Spans.Add(new Span
                {
                    Text = distance
                });
            }

            if (!string.IsNullOrWhiteSpace(time))
            {
                fs.Spans.Add(new Span
                {
                    Text = "  " + time
                });
            }

            DistanceFs = fs;
        }

        /// <summary>
        /// Runs from _modeTimer on a timer thread, from Handle(LocationData) on the UI thread, and
        /// from SetEvents. A fix counts as stale after 10 minutes in M2 and after 10 seconds in
        /// every other mode. M4 is chosen only with a fresh fix, a snap point and monitoring on;
        /// otherwise M3 is chosen.
        /// </summary>
        private void OnTimer(object e)
        {
            if (Mode == NaPotiMode.M2)
            {
                if (locationDataUpdate != null && DateTimeOffset.UtcNow - locationDataUpdate.Value > TimeSpan.FromMinutes(10))
                {
                    lastLocationDataMessage = null;
                }
            }
            else if (locationDataUpdate != null && DateTimeOffset.UtcNow - locationDataUpdate.Value > TimeSpan.FromSeconds(10))
            {
                lastLocationDataMessage = null;
            }


            if (lastLocationDataMessage == null || RouteSnapping?.LastSnapPoint == null || !_settings.MonitorLocation)
            {
                Mode = NaPotiMode.M3;
            }
            else
            {
                Mode = NaPotiMode.M4;
            }
        }

        /// <summary>
        /// Builds the request for the spoken route summary from the values currently on screen. The
        /// language comes from the LanguageDictionary entry whose key sits at index
        /// _settings.Language: values starting with "sl" or "en" map to "sl_SI" or "en_US", and
        /// other non-blank values pass through unchanged. Blank values fall back to
        /// AppResources.Culture and stay blank when that culture is neither.
        /// </summary>
        private NaPotiAmebis GetNaPotiAmebis()
        {
            var ld = _settings.LanguageDictionary[_settings.LanguageDictionary.Keys.ToList()[_settings.Language]];

            string lang = ld;

            if (ld?.StartsWith("sl", StringComparison.InvariantCultureIgnoreCase) == true)
            {
                lang = "sl_SI";
            }
            else if (ld?.StartsWith("en", StringComparison.InvariantCultureIgnoreCase) == true)
            {
                lang = "en_US";
            }
            else if (string.IsNullOrWhiteSpace(ld))
            {
                switch (AppResources.Culture)
                {
                    case { Name: { } } x when x.Name.StartsWith("sl", StringComparison.InvariantCultureIgnoreCase):
                        lang = "sl_SI";
                        break;
                    case { Name: { } } xx when xx.Name.StartsWith("en", StringComparison.InvariantCultureIgnoreCase):
                        lang = "en_US";
                        break;
                }
            }

            var data = new AmebisData();
            data.Distance = this.Distance;
            data.Title = this.Title;

            // Each displayed event becomes an AmebisDataItem; only the first five go into the
            // sample, and ItemsHaveMore flags a longer list.
            var ItemsDiff = this.Events?.Select(x => new AmebisDataItem(GetDogodki(x.Data.ContentEntry), x.Data.DistanceKm, x.Data.Distance, false));

            data.ItemsSample = ItemsDiff?.Take(5).ToList() ?? new List<AmebisDataItem>();
            data.ItemsHaveMore = this.Events?.Count > 5;

            // New route events are capped at five before FilterZastoji, so the filter sees at most
            // five items.
            data.ItemsDiff = this.Route?.NewEvents?.Select(x => new AmebisDataItem(GetDogodki(x.ContentEntry), x.DistanceKm, x.Distance, false)).Take(5).ToList() ?? new List<AmebisDataItem>();

            data.ItemsDiff = FilterZastoji(data.ItemsDiff)?.ToList();

            // Road closure is judged from all displayed events, not only the five in the sample.
            data.IsRoadClosed = ItemsDiff?.Any(x => x.IsRoadClosed) ?? false;

            // Severity stays 0 except in M3 and M4 with status "normal" (1), "warning" (2) or
            // "critical" (3).
            data.Severity = 0;
            data.Language = lang;
            data.ModeEmptyDescription = ModeEmptyDescription;
            switch (Mode)
            {
                case NaPotiMode.M1:
                    data.Mode = "M1";
                    data.Icon = "res/icons/toM1.png";
                    break;
                case NaPotiMode.M2:
                    data.Mode = "M2";
                    data.Icon = "res/icons/toM2.png";
                    data.havePosition = true;
                    break;
                case NaPotiMode.M3:
                    data.Mode = "M3";
                    data.Icon = "res/icons/toM3.png";
                    data.haveRoute = true;

                    data.ActualTime = Helper.RToString(lastMode3TimeSpan, "", true);
                    data.OptimalTime = Helper.RToString(lastMode3OptimalTimeSpan, "", true);

                    switch (lastMode3Status)
                    {
                        case "normal":
                            data.Severity = 1;
                            break;
                        case "warning":
                            data.Severity = 2;
                            break;
                        case "critical":
                            data.Severity = 3;
                            break;
                    }

                    break;
                case NaPotiMode.M4:
                    data.Mode = "M4";
                    data.Icon = "res/icons/toM4.png";
                    data.haveRoute = true;
                    data.havePosition = true;

                    data.ActualTime = Helper.RToString(lastMode4TimeSpan, "", true);
                    data.OptimalTime = Helper.RToString(lastMode4OptimalTimeSpan, "", true);

                    switch (lastMode4Status)
                    {
                        case "normal":
                            data.Severity = 1;
                            break;
                        case "warning":
                            data.Severity = 2;
                            break;
                        case "critical":
                            data.Severity = 3;
                            break;
                    }

                    break;
            }

            return new NaPotiAmebis(_settings.GovorecTone)
            {
                AmebisData = data,
                ReturnMp3 = true
            };
        }

        /// <summary>
        /// Drops Zastoj items whose ZastojLength has barely changed since they were last announced,
        /// and records every Zastoj item it keeps in SavedZastoji. Items that are not Zastoj always
        /// pass. A null list returns null. Because the Where runs inside ToList, SavedZastoji
        /// changes as a side effect of each call.
        /// </summary>
        private IList<AmebisDataItem> FilterZastoji(IList<AmebisDataItem> list)
        {
            if (list == null)
            {
                return null;
            }

            var filtered = list.Where(x =>
            {
                if (x.IsZastoj)
                {
                    // IList has no FindIndex, so a List copy is searched; the index found is valid
                    // for SavedZastoji because the copy keeps its order.
                    var fi = SavedZastoji.ToList().FindIndex(e => e.Id.Equals(x.Id));

                    if (fi != -1)
                    {
                        var prev = SavedZastoji[fi].ZastojLength;
                        var now = x.ZastojLength;

                        if (prev != null && now != null)
                        {
                            // Compares old and new lengths. With a saved value of 10000, a new
                            // 12000 (difference 2000) is dropped; a new 14000 (difference 4000)
                            // updates the saved value to 14000 and is kept. When either length is
                            // null, the item is kept.
                            if (Math.Abs((long)prev - (long)now) > 3000)
                            {
                                SavedZastoji[fi].ZastojLength = now;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }

                    // A kept item is appended even when an entry with the same Id already exists,
                    // and later look-ups find the first matching entry.
                    SavedZastoji.Add(x);
                }

                return true;
            }).ToList();

            return filtered;
        }


        /// <summary>
        /// Loads the selected route by ActiveItem's Id when Route is not set yet, attaches the
        /// map's current event entries, and loads it into RouteSnapping. When monitoring is on, it
        /// snaps the last fix and updates the route's event collection from the snap station.
        /// Finally it starts _modeTimer at once, repeating every LocationTimerTime ms.
        /// </summary>
        private async Task RefreshRoute()
        {
            if (Route == null)
            {
                Route = await _myRoutesManager.Get(ActiveItem.Id);
            }

            Route?.LoadEvents(_mapEventService?.GetEventContentEntries());


            RouteSnapping.LoadRouteData(Route);

            if (lastLocationDataMessage != null && _settings.MonitorLocation)
            {
                RouteSnapping.Snap(lastLocationDataMessage.Longitude, lastLocationDataMessage.Latitude, lastLocationDataMessage.Accuracy);
            }

            RouteSnapping?.Route?.UpdateObservableCollection(RouteSnapping?.LastSnapPoint?.RouteStacionazaSnap);

            _modeTimer.Change(TimeSpan.FromMilliseconds(0), TimeSpan.FromMilliseconds(LocationTimerTime));
        }

        /// <summary>
        /// Callback of _mapEventsTimer, on a timer thread. It reloads the route's events,
        /// re-evaluates the mode, and, only while this screen is on top, handles auto-play. The
        /// first call after a route selection just clears firstEventsLoad. Later calls play the
        /// summary with a short beep when auto-play is on and filtered new events remain, then
        /// clear NewEvents so the same events are not announced again.
        /// </summary>
        private void SetEvents(object e)
        {
            Route?.LoadEvents(_mapEventService?.GetEventContentEntries());
            Route?.UpdateObservableCollection(RouteSnapping?.LastSnapPoint?.RouteStacionazaSnap);
            OnTimer(null);
            //audio

            var currentPage = IoC.Get<NavigationPage>().Navigation?.NavigationStack.Last()?.BindingContext?.GetType();

            if (currentPage != typeof(MyRoutesViewModel))
            {
                return;
            }

            if (!firstEventsLoad)
            {
                // Built even when auto-play is off, so FilterZastoji still records the items it
                // keeps.
                var gna = GetNaPotiAmebis();
                if (_settings.AutoPlayNaPoti && gna.AmebisData.ItemsDiff.Any())
                {
                    _eventAggregator.PublishOnBackgroundThread(new PlayNaPotiAmebis(gna) { PlayShortBeep = true });
                    Route?.NewEvents?.Clear();
                }
            }
            else
            {
                firstEventsLoad = false;
            }
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Publishes a status request and activates the map button on every activation. The route
        /// selection is reset and a full refresh runs only on the first activation or when the
        /// user's NameId differs from the one seen last time.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();

            UpdateDisplayName();

            _eventAggregator.PublishOnBackgroundThread(new RequestStatus());
            _eventAggregator.PublishOnBackgroundThread(new MessageActivateMapButton());

            string cu = IoC.Get<UserData>()?.User?.NameId;

            if (firstActivate || firstActivateUser != cu)
            {
                firstActivateUser = cu;
                ActiveItem = null;
                RefreshCommand.Execute(null);
                firstActivate = false;
            }

            if (lastCi != AppResources.Culture)
            {
                UpdateDisplayName();
            }

            lastCi = AppResources.Culture;

            _eventAggregator.PublishOnBackgroundThread(new MessageSideMenuFocusChange(this.GetType()));
        }

        /// <summary>
        /// RouteName follows ActiveItem's Title and is empty when nothing is selected.
        /// </summary>
        protected override void UpdateDisplayName()
        {
            base.UpdateDisplayName();

            DisplayName = LocalizationManager.Localize("NaPotiView");
            RouteName = ActiveItem != null ? ActiveItem.Title : string.Empty;
        }

        public async void SearchBarFocused(object source)
        {
        }

        /// <summary>
        /// Stores the fix and its arrival time, which OnTimer uses for staleness. Snapping waits
        /// until the scheduled RefreshRoute has completed and monitoring is on. OnTimer then runs
        /// on the UI thread so the mode can switch right away. Exceptions are logged inside because
        /// this handler is async void.
        /// </summary>
        public async void Handle(LocationData message)
        {
            try
            {
                lastLocationDataMessage = message;

                locationDataUpdate = DateTimeOffset.UtcNow;

                if (routeSnappingTask != null && routeSnappingTask.IsCompleted && _settings.MonitorLocation)
                {
                    RouteSnapping.Snap(message.Longitude, message.Latitude, message.Accuracy);
                    RouteSnapping?.Route?.UpdateObservableCollection(RouteSnapping?.LastSnapPoint?.RouteStacionazaSnap);
                }

                await Execute.OnUIThreadAsync(() => OnTimer(null));
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        /// <summary>
        /// Maps player state onto the play button. Loading only sets the flag, so the icon keeps
        /// its last state until playback starts or stops.
        /// </summary>
        public Task Handle(Status<NaPotiAmebis> message)
        {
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
                }
            });
        }

        private NewData<Delo> lastDeloMessage;
        private DateTimeOffset? locationDataUpdate;

        /// <summary>
        /// Stores the message for EventsM1 and EventsM2 and re-arms the one-shot _mapEventsTimer at
        /// 100 ms. A Delo message and a Dogodki message that arrive close together therefore lead
        /// to one SetEvents run. The delo flag is cleared whatever happens.
        /// </summary>
        public void Handle(NewData<Delo> message)
        {
            try
            {
                lastDeloMessage = message;
                _mapEventsTimer.Change(100, Timeout.Infinite);
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            finally
            {
                UpdateIsRefreshing(delo: false);
            }
        }

        private NewData<Dogodki> lastDogodkiMessage;

        public void Handle(NewData<Dogodki> message)
        {
            try
            {
                lastDogodkiMessage = message;
                _mapEventsTimer.Change(100, Timeout.Infinite);
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            finally
            {
                UpdateIsRefreshing(dogodki: false);
            }
        }

        /// <summary>
        /// Swipe item texts are localized when built, so they are rebuilt after a culture change.
        /// </summary>
        public void Handle(CultureInfoChanged msg)
        {
            RefreshSwipeItems();
        }

        /// <summary>
        /// Requests fresh Dogodki and Delo data and marks both as pending; the NewData handlers
        /// clear the flags.
        /// </summary>
        private void RefreshDogodkiDelo()
        {
            _eventAggregator.PublishOnBackgroundThread(new LoadData<Dogodki> { Refresh = true });
            _eventAggregator.PublishOnBackgroundThread(new LoadData<Delo> { Refresh = true });
            UpdateIsRefreshing(dogodki: true, delo: true);
        }


        /// <summary>
        /// Rebuilds the list from full route objects. Each entry's tap sets ActiveItem and then
        /// Route: the ActiveItem setter resets Route to null on a change, so the route object is
        /// restored right after. Empty routes show the notice.
        /// </summary>
        public async Task Handle(RoutesResponseData message)
        {
            try
            {
                if (message?.Routes == null)
                {
                    return;
                }

                var padding = new Thickness(0, Device.RuntimePlatform == Device.iOS ? 12 : 0);

                var entries = message.Routes.Select(x =>
                {
                    var entry = new ItemViewModel
                    {
                        Title = x.Title,
                        TitleSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                        SwipeItems = GetSwipeItems(x),
                        Icon = x.Icon,
                        Id = x.Id,
                        ShowRightArrow = false,
                        Padding = padding
                    };

                    entry.CmdAction = new Command(() =>
                    {
                        ActiveItem = entry;
                        Route = x;
                    });

                    entry.CanReorder = true;

                    return entry;
                }).ToList();


                ShowNoRoutesNotice = !entries.Any();



                // Items are compared by Id. Duplicate Ids make ToDictionary throw, which the outer
                // catch logs.
                ObservableCollection<ItemViewModel> col = new ObservableCollection<ItemViewModel>(Items);

                var ev = col.ToDictionary(x => x.Id);
                var evNew = entries.ToDictionary(x => x.Id);

                var toDelete = ev.Where(x => !evNew.ContainsKey(x.Key)).Any();
                var toAdd = evNew.Where(x => !ev.ContainsKey(x.Key)).Any();
                var exists = ev.Where(x => evNew.ContainsKey(x.Key)).Any();

                var selected = await _database.GetValueOrDefault("selectedRoute", string.Empty);

                // The list is replaced only when an Id was added or removed. With the same Ids the
                // old items stay and the new entries are discarded, so changed titles do not reach
                // the list through this handler.
                if (toDelete || toAdd)
                {
                    col = new ObservableCollection<ItemViewModel>(entries);

                    await Execute.OnUIThreadAsync(() =>
                    {
                        try
                        {
                            SetItems(col);

                            // Restores the persisted selection when nothing is selected, and falls
                            // back to the first item when that Id is absent.
                            if (!string.IsNullOrWhiteSpace(selected) && ActiveItem == null)
                            {
                                ActiveItem = Items.Where(x => x.Id == selected).FirstOrDefault();
                            }

                            if (ActiveItem == null)
                            {
                                ActiveItem = Items.FirstOrDefault();
                            }

                            NotifyOfPropertyChange(() => ActiveItem);
                        }
                        catch (Exception e)
                        {
                            logger.Error(e);
                        }
                    });
                }
                else
                {
                    try
                    {
                        if (ActiveItem == null)
                        {
                            if (!string.IsNullOrWhiteSpace(selected) && ActiveItem == null)
                            {
                                ActiveItem = Items.Where(x => x.Id == selected).FirstOrDefault();
                            }

                            if (ActiveItem == null)
                            {
                                ActiveItem = Items.FirstOrDefault();
                            }

                            NotifyOfPropertyChange(() => ActiveItem);
                        }
                    }
                    catch (Exception e)
                    {
                        logger.Error(e);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            finally
            {
                UpdateIsRefreshing(routes: false);
            }
        }

        /// <summary>
        /// Same flow as the RoutesResponseData handler, but the routes arrive as an awaited task
        /// and are keyed by EntityId. A tap sets only ActiveItem, and the scheduled RefreshRoute
        /// loads the route. Swipe items get the Id string, so they load the route when used.
        /// </summary>
        public async Task Handle(MessageDataRouteList message)
        {
            try
            {
                if (message?.Routes == null)
                {
                    return;
                }

                var response = await message.Routes;

                if (response == null)
                {
                    return;
                }

                var padding = new Thickness(0, Device.RuntimePlatform == Device.iOS ? 12 : 0);

                var entries = response.Routes.Select(x =>
                {
                    var entry = new ItemViewModel
                    {
                        Title = x.Title,
                        TitleSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                        SwipeItems = GetSwipeItems(x.EntityId),
                        Id = x.EntityId,
                        ShowRightArrow = false,
                        Padding = padding
                    };

                    entry.CmdAction = new Command(() =>
                    {
                        ActiveItem = entry;
                    });

                    entry.CanReorder = true;

                    return entry;
                }).ToList();


                ShowNoRoutesNotice = !entries.Any();



                ObservableCollection<ItemViewModel> col = new ObservableCollection<ItemViewModel>(Items);

                var ev = col.ToDictionary(x => x.Id);
                var evNew = entries.ToDictionary(x => x.Id);

                var toDelete = ev.Where(x => !evNew.ContainsKey(x.Key)).Any();
                var toAdd = evNew.Where(x => !ev.ContainsKey(x.Key)).Any();
                var toUpdate = ev.Where(x => evNew.ContainsKey(x.Key)).Any();


                var selected = await _database.GetValueOrDefault("selectedRoute", string.Empty);

                // With toUpdate included, the else branch runs only when both the old and the new
                // lists are empty. Any non-empty reply replaces Items with fresh entries.
                if (toDelete || toAdd || toUpdate)
                {
                    col = new ObservableCollection<ItemViewModel>(entries);

                    await Execute.OnUIThreadAsync(() =>
                    {
                        try
                        {
                            SetItems(col);

                            if (!string.IsNullOrWhiteSpace(selected) && ActiveItem == null)
                            {
                                ActiveItem = Items.Where(x => x.Id == selected).FirstOrDefault();
                            }

                            if (ActiveItem == null)
                            {
                                ActiveItem = Items.FirstOrDefault();
                            }

                            NotifyOfPropertyChange(() => ActiveItem);
                        }
                        catch (Exception e)
                        {
                            logger.Error(e);
                        }
                    });
                }
                else
                {
                    try
                    {
                        if (ActiveItem == null)
                        {
                            if (!string.IsNullOrWhiteSpace(selected) && ActiveItem == null)
                            {
                                ActiveItem = Items.Where(x => x.Id == selected).FirstOrDefault();
                            }

                            if (ActiveItem == null)
                            {
                                ActiveItem = Items.FirstOrDefault();
                            }

                            NotifyOfPropertyChange(() => ActiveItem);
                        }
                    }
                    catch (Exception e)
                    {
                        logger.Error(e);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            finally
            {
                UpdateIsRefreshing(routes: false);
            }
        }

        /// <summary>
        /// Awaits the route task carried by the message; any exception it ends with is caught and
        /// logged.
        /// </summary>
        public async Task Handle(MessageDataRoute message)
        {
            try
            {
                var response = await message.Route;
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        /// <summary>
        /// Each item gets the collection as its Parent. Subscribing to CollectionChanged makes drag
        /// reordering publish the new order. Selection colours are then applied to the new items.
        /// </summary>
        private void SetItems(ObservableCollection<ItemViewModel> col)
        {
            Items = col;
            foreach (var item in col) item.Parent = col;
            col.CollectionChanged += ContentEntries_CollectionChanged;

            RefreshSelectedItem();
        }

        /// <summary>
        /// The selected item gets a 20 % alpha fill of ColorSYRETECBlue, with that colour at full
        /// strength for its title and border. All other items use the surface colour with
        /// TextColor1 titles. With no selection, every item uses the plain style.
        /// </summary>
        private void RefreshSelectedItem()
        {
            foreach (var item in Items)
            {
                if (ActiveItem == null || ActiveItem.Id != item.Id)
                {
                    var surface = _resourcesManager.SurfaceColor;

                    item.BackgroundColor = surface;
                    item.TitleColor = _resourcesManager.TextColor1;
                    item.BorderColor = surface;
                }
                else
                {

                    var dark = _resourcesManager.ColorSYRETECBlue;

                    item.BackgroundColor = Color.FromRgba(dark.R, dark.G, dark.B, 0.2);
                    item.TitleColor = dark;
                    item.BorderColor = dark;
                }
            }
        }

        /// <summary>
        /// Rebuilt from Id strings, so each swipe action resolves its route at tap time.
        /// </summary>
        private void RefreshSwipeItems()
        {
            foreach (var item in Items)
            {
                item.SwipeItems = GetSwipeItems(item.Id);
            }
        }

        /// <summary>
        /// A null argument leaves that flag unchanged, and IsRefreshing is the OR of all three.
        /// After RefreshCommand sets all three, the routes reply clears only its own flag, and the
        /// indicator stays on until the Dogodki and Delo replies arrive or the timeout fires.
        /// </summary>
        private void UpdateIsRefreshing(bool? routes = null, bool? dogodki = null, bool? delo = null)
        {
            try
            {
                if (routes != null)
                {
                    updatingRoutes = routes.Value;
                }

                if (dogodki != null)
                {
                    updatingDogodki = dogodki.Value;
                }

                if (delo != null)
                {
                    updatingDelo = delo.Value;
                }

                IsRefreshing = updatingRoutes || updatingDogodki || updatingDelo;
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in UpdateIsRefreshing");
            }
        }

        private bool updatingRoutes;
        private bool updatingDogodki;
        private bool updatingDelo;


        private async Task ProcessSearchResultSelected(IGeoCodingItem item)
        {
        }

        /// <summary>
        /// Inserts stack[1] through stack[Count - 2] before the current page, skipping the first
        /// and last entries. Inserting each in turn before the same current page keeps their order:
        /// for four pages, stack[1] and then stack[2] end up directly under the current page.
        /// </summary>
        void InsertStack(IReadOnlyList<Page> stack)
        {
            var nav = IoC.Get<NavigationPage>();
            for (var i = 1; i < stack.Count - 1; i++)
            {
                nav?.Navigation?.InsertPageBefore(stack[i], nav?.CurrentPage);
            }
        }

        /// <summary>
        /// Only Move actions, as produced by drag reordering, publish the ordered list of route
        /// Ids; adds and removes are ignored.
        /// </summary>
        private void ContentEntries_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
            {
                _eventAggregator.PublishOnBackgroundThread(new MessageReorder { RouteIds = Items.Select(x => x.Id).ToList() });
            }
        }

        /// <summary>
        /// Fires once, IsRefreshingTimeout after refreshing began, and clears every pending flag on
        /// the UI thread, which turns the indicator off.
        /// </summary>
        private void OnIsRefreshingTimer(object e)
        {
            Execute.OnUIThread(() =>
            {
                UpdateIsRefreshing(routes: false, dogodki: false, delo: false);
            });
        }

        private void MyRoutesViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
