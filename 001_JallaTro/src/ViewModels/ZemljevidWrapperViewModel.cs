/*
 * Coordinates the main map screen, which hosts the background map, the dashboard, the search bar
 * with debounced search, and several overlays: navigation, event reporting, on-event, map info and
 * route builder. It reacts to event-aggregator messages carrying location updates, lists of map
 * events, overlay content and loading changes, and culture changes. Most visual work is passed on
 * to the attached ZemljevidWrapperView, so members that touch _wrapperView depend on
 * OnViewAttached having run. Map events flow from Handle, which filters and sorts them into
 * queuedEvents, to ProcessMapEventsQueue, which shows or refreshes one notification. Three
 * dictionaries and sets remember what was already shown or closed. Route builder updates are
 * snapshotted and redrawn after a 200 ms debounce timer fires.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Account;
using JallaTro.Audio;
using JallaTro.Controls;
using JallaTro.Data.DTO;
using JallaTro.Data.DTO.MapEvents;
using JallaTro.Data.DTO.Routing;
using JallaTro.Data.DTO.ServiceArea;
using JallaTro.Data.UserRoute;
using JallaTro.EventAggregatorMessage;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.EventAggregatorMessage.Overlay;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Routing;
using JallaTro.Service;
using JallaTro.ViewModels.Content;
using JallaTro.ViewModels.Dashboard;
using JallaTro.ViewModels.Item;
using JallaTro.ViewModels.Other;
using JallaTro.ViewModels.Other.ZemljevidWrapperComponents;
using JallaTro.ViewModels.Popup;
using JallaTro.Views;
using Essentials = Xamarin.Essentials;
using Forms = Xamarin.Forms;
using Lanvatec.AppXam.Map;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Controls.Data;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.Core.Interfaces;
using Lanvatec.AppXam.Data;
using Lanvatec.AppXam.HttpClient;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.Permissions;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using NetTopologySuite.Geometries;
using Newtonsoft.Json;
namespace JallaTro.ViewModels
{
	/// <summary>
	/// Screen whose list items are the saved-location shortcuts built by GetItems, and which
	/// subscribes to the message types named in its IHandle interfaces.
	/// </summary>
	public class ZemljevidWrapperViewModel : RScreenList<SavedLocationInfo>, IHandle<LocationData>, IHandle, IHandle<List<MapEventMessage>>, IHandle<MessageOverlayContentChange>, IHandle<MessageOverlayContentLoadingChange>, IHandle<Settings.Publishing.CultureInfoChanged>
	{
		/// <summary>
		/// Starts with an empty delegate, so HideMapInfoOverlay can raise it without a null check.
		/// </summary>
		public event EventHandler MapInfoOverlayClosed = delegate
		{
		};

		private readonly ShellViewModel _shellVm;

		private readonly Settings.Settings _settings;

		private readonly Database _database;

		private readonly GeoCodingService _geoCodingService;

		private readonly PopupService _popupService;

		private readonly SensorService _sensorService;

		private readonly RoutingService _routingService;

		private readonly INotificationManager _notificationManager;

		private readonly AccountService _accountService;

		private readonly ResourcesManager _resourcesManager;

		/// <summary>
		/// The constructor casts the injected IRouteExtrapolation with "as", so this holds the
		/// instance only when it is a RouteExtrapolation and is null otherwise.
		/// </summary>
		private readonly RouteExtrapolation _routeExtrapolation;

		private readonly IPlatformUIElementHelper _platformUIElementHelper;

		/// <summary>
		/// Assigned in OnViewAttached and null before that; every view-forwarding member below
		/// reads it.
		/// </summary>
		private ZemljevidWrapperView _wrapperView;

		private ZemljevidViewModel mapBackground;

		private RouteBuilderMapOverlayViewModel routeBuilder;

		private RouteBuilderBottomData _routeBuilderBottomData;

		private DashboardViewModel dashboard;

		private string _dashboardContext;

		private MapEventReportViewModel reportEventItem;

		private bool reportEventItemLoading;

		private NaPotiViewModel navigationItem;

		private bool navigationItemLoading;

		private bool navigationActive;

		private bool searchEnabled = true;

		/// <summary>
		/// Created disabled in OnActivate, with a fresh timer on each activation. The SearchText
		/// setter arms it as a one-shot, and when it fires it runs a search only if the results
		/// panel is visible.
		/// </summary>
		private Timer searchDebounceTimer;

		/// <summary>
		/// Text the debounce timer was last armed for, so setting the same text again does not
		/// restart the timer.
		/// </summary>
		private string searchDebounceString;

		private string searchText;

		private string reportEventContext;

		private MaterialLabelNames drawerButtonIcon;

		private NaDogodkuViewModel naDogodku;

		private ICommand _back;

		/// <summary>
		/// Single deferred action that OnActivate runs once and then clears. Each new assignment
		/// overwrites the previous one, so only the latest deferred NavigationItem value survives.
		/// </summary>
		private Action actionOnActivate;

		/// <summary>
		/// Latest position, taken from Handle(LocationData) or filled lazily from the sensor
		/// service when a command needs it.
		/// </summary>
		private ILocationData currLoc;

		/// <summary>
		/// Maps an event id to the priority its notification was last shown at. Handle lets a
		/// non-OnEvent event through again only when its priority is strictly higher than this
		/// value.
		/// </summary>
		private IDictionary<string, ServiceAreaPriorityEnum> shownEventsForPriority = new Dictionary<string, ServiceAreaPriorityEnum>();

		/// <summary>
		/// Maps an event id to the time the user closed its OnEvent notification by hand. It is
		/// written by HideEventNotification and read by the filter in Handle.
		/// </summary>
		private Dictionary<string, DateTimeOffset> userClosedOnEvent = new Dictionary<string, DateTimeOffset>();

		private bool firstActivate = true;

		/// <summary>
		/// Created disabled in the constructor and armed for a single 200 ms shot by
		/// UpdateRouteBuilderRoutes. Its callback runs on a thread-pool thread.
		/// </summary>
		private Timer updateRouteBuilderRoutesTimer;

		/// <summary>
		/// This field and the next three hold the last snapshot given to UpdateRouteBuilderRoutes,
		/// which ShowRouteBuilderRoutes draws.
		/// </summary>
		private IList<UserRouteNew> _routeBuilderRoutes;

		private IDictionary<string, IList<Feature<RoutingFCDProperties>>> _routeBuilderFcd;

		private IDictionary<string, Feature<IRMapViewLabelFeatureProperties>> _routeBuilderLabels;

		private string _selectedRoute;

		private Action onRoutePreviewHideAction;

		/// <summary>
		/// Sinhronizira dogodke za MapEventDataNotification.
		/// </summary>
		private static readonly object processMapEventsQueueLock = new object();

		/// <summary>
		/// Replaced with a new filtered and sorted list on each Handle call, inside the lock. Its
		/// first element is the candidate that ProcessMapEventsQueue shows.
		/// </summary>
		private IList<MapEventMessage> queuedEvents = new List<MapEventMessage>();

		/// <summary>
		/// Event ids are added here only after an OnEvent notification was shown. The filter then
		/// drops non-OnEvent messages that carry one of these ids.
		/// </summary>
		private HashSet<string> shownNotificationsOnEvent = new HashSet<string>();

		public ZemljevidWrapperView View => _wrapperView;

		/// <summary>
		/// The setter activates the new map view model only when the value changed and is not null.
		/// It does not deactivate the previous one.
		/// </summary>
		public ZemljevidViewModel MapBackground
		{
			get
			{
				return mapBackground;
			}
			set
			{
				if (Set(ref mapBackground, value, "MapBackground") && value != null)
				{
					value.Activate();
				}
			}
		}

		/// <summary>
		/// The setter closes whatever builder was current before storing the new value, so
		/// assigning null both closes and clears it.
		/// </summary>
		public RouteBuilderMapOverlayViewModel RouteBuilder
		{
			get
			{
				return routeBuilder;
			}
			set
			{
				((IDeactivate)routeBuilder)?.Deactivate(close: true);
				Set(ref routeBuilder, value, "RouteBuilder");
			}
		}

		public RouteBuilderBottomData RouteBuilderBottomData
		{
			get
			{
				return _routeBuilderBottomData;
			}
			set
			{
				Set(ref _routeBuilderBottomData, value, "RouteBuilderBottomData");
			}
		}

		/// <summary>
		/// Like MapBackground, activates the new dashboard only on a real, non-null change.
		/// </summary>
		public DashboardViewModel Dashboard
		{
			get
			{
				return dashboard;
			}
			set
			{
				if (Set(ref dashboard, value) && value != null)
				{
					value.Activate();
				}
			}
		}

		public string DashboardContext
		{
			get
			{
				return _dashboardContext;
			}
			set
			{
				Set(ref _dashboardContext, value, "DashboardContext");
			}
		}

		/// <summary>
		/// Runs on the UI thread and always closes the current item first. A null value only
		/// deactivates it; the field keeps its old reference.
		/// </summary>
		public MapEventReportViewModel ReportEventItem
		{
			get
			{
				return reportEventItem;
			}
			set
			{
				Execute.OnUIThread(delegate
				{
					((IDeactivate)reportEventItem)?.Deactivate(close: true);
					if (value != null)
					{
						Set(ref reportEventItem, value, "ReportEventItem");
						value.Activate();
					}
				});
			}
		}

		public bool ReportEventItemLoading
		{
			get
			{
				return reportEventItemLoading;
			}
			set
			{
				Set(ref reportEventItemLoading, value, "ReportEventItemLoading");
			}
		}

		public bool ReportEventOverlayOpen { get; private set; }

		/// <summary>
		/// While the screen is active, the change is applied on the UI thread through
		/// ProcessNavigationItem, and it is ignored while the current item is recalculating its
		/// route. While inactive, the assignment is deferred into actionOnActivate and replayed by
		/// OnActivate.
		/// </summary>
		public NaPotiViewModel NavigationItem
		{
			get
			{
				return navigationItem;
			}
			set
			{
				if (base.IsActive)
				{
					Execute.OnUIThread(delegate
					{
						if (navigationItem == null || !navigationItem.RecalculatingRoute)
						{
							ProcessNavigationItem(value);
						}
					});
				}
				else
				{
					actionOnActivate = delegate
					{
						NavigationItem = value;
					};
				}
			}
		}

		public bool NavigationItemLoading
		{
			get
			{
				return navigationItemLoading;
			}
			set
			{
				Set(ref navigationItemLoading, value, "NavigationItemLoading");
			}
		}

		/// <summary>
		/// Set by ProcessNavigationItem to whether a navigation item is present, and read by the
		/// map-event filter and queue.
		/// </summary>
		public bool NavigationActive => navigationActive;

		public VerticalSlideViewState NavigationOverlayState => _wrapperView.NavigationOverlayState;

		public int NavigationOverlayCurrentAnchor => _wrapperView.NavigationOverlayCurrentAnchor;

		public bool DisposeCurrentRouteOnUnfocus { get; private set; }

		public bool SearchEnabled
		{
			get
			{
				return searchEnabled;
			}
			set
			{
				Set(ref searchEnabled, value, "SearchEnabled");
			}
		}

		/// <summary>
		/// Debounce delay in milliseconds.
		/// </summary>
		private uint SearchDebounceInterval => 1000u;

		/// <summary>
		/// Arms the one-shot debounce timer only when the text really changed, search is enabled,
		/// and the text differs from the last armed string. Each keystroke restarts the delay. For
		/// example, typing "a" and then "ab" 300 ms apart runs a single search for "ab" 1000 ms
		/// after the second keystroke. If the results panel is already open, it is refreshed
		/// through OnSearchBarFocused.
		/// </summary>
		public string SearchText
		{
			get
			{
				return searchText;
			}
			set
			{
				try
				{
					if (Set(ref searchText, value, "SearchText") && searchEnabled && value != searchDebounceString)
					{
						// A period of -1 makes the timer fire once rather than repeat.
						searchDebounceTimer.Change(SearchDebounceInterval, -1L);
						searchDebounceString = value;
						if (GetSearchResultsVisibility())
						{
							OnSearchBarFocused();
						}
					}
				}
				catch (Exception exception)
				{
					logger.Error(exception, "Error in set SearchText");
				}
			}
		}

		public Forms.Color WindowViewBlue => _resourcesManager.ColorSYRETECBlue;

		public Forms.Color WindowViewSurface => _resourcesManager.BackgroundColor;

		public Forms.Color DrawerButtonColor => _resourcesManager.TextColor2;

		public Forms.Color CloseColor => _resourcesManager.ColorRed;

		/// <summary>
		/// Uses the blue accent unless the user theme is Dark, where the primary text colour is
		/// used instead.
		/// </summary>
		public Forms.Color EventNotificationTitleColor
		{
			get
			{
				if (Forms.Application.Current.UserAppTheme != Forms.OSAppTheme.Dark)
				{
					return _resourcesManager.ColorSYRETECBlue;
				}
				return _resourcesManager.TextColor1;
			}
		}

		/// <summary>
		/// Builds a new image source on every read, choosing the file by the current user theme.
		/// </summary>
		public Forms.FileImageSource ReportEventIcon => new Forms.FileImageSource
		{
			File = ((Forms.Application.Current.UserAppTheme == Forms.OSAppTheme.Dark) ? "mid_sporocanje_D" : "mid_sporocanje_L")
		};

		/// <summary>
		/// Updated from the view's AvailableVerticalSpaceChanged event in OnViewAttached.
		/// </summary>
		public double InterfaceAvailableHeightFromBottom { get; private set; }

		public string ReportEventContext
		{
			get
			{
				return reportEventContext;
			}
			set
			{
				Set(ref reportEventContext, value, "ReportEventContext");
			}
		}

		public string ReportEventTitle => LocalizationManager.Localize("MapEventReportView");

		public string SearchPlaceholder => LocalizationManager.Localize("Search");

		public double ReportEventOverlayMinSize => _settings.ReportEventOverlayMinSize;

		public MaterialLabelNames MenuIcon => MaterialLabelNames.activity_horizontal;

		public MaterialLabelNames BackIcon => MaterialLabelNames.chevron_left;

		public MaterialLabelNames DrawerButtonIcon
		{
			get
			{
				return drawerButtonIcon;
			}
			set
			{
				Set(ref drawerButtonIcon, value, "DrawerButtonIcon");
			}
		}

		/// <summary>
		/// Moves the VisibilityEvent subscription from the old view model to the new one. The new
		/// one is subscribed and activated only when the value changed and is not null.
		/// </summary>
		public NaDogodkuViewModel NaDogodku
		{
			get
			{
				return naDogodku;
			}
			set
			{
				if (NaDogodku != null)
				{
					naDogodku.VisibilityEvent -= NaDogodku_VisibilityEvent;
				}
				if (Set(ref naDogodku, value) && value != null)
				{
					naDogodku.VisibilityEvent += NaDogodku_VisibilityEvent;
					value.Activate();
				}
			}
		}

		/// <summary>
		/// Records whether navigation is running at the moment the event arrives, so the view can
		/// place the overlay accordingly on the UI thread.
		/// </summary>
		private void NaDogodku_VisibilityEvent(bool visible)
		{
			bool isNavigating = false;
			if (navigationItem != null)
			{
				isNavigating = true;
			}
			Execute.OnUIThread(delegate
			{
				_wrapperView.SetNaDogodkuOverlayVisibility(visible, isNavigating);
			});
		}

		public bool NaDogodkuOverlayOpen { get; private set; }

		public ICommand Back
		{
			get
			{
				return _back;
			}
			set
			{
				Set(ref _back, value, "Back");
			}
		}

		/// <summary>
		/// Each read creates a new command. A run prepends a timestamped line to the
		/// ACCESSIBILITY_DEBUG preference, then navigates to the tapped shortcut's view model and
		/// logs any failure.
		/// </summary>
		public ICommand ShortcutTapCommand => new Forms.Command<ContentViewModel>(async delegate(ContentViewModel e)
		{
			Essentials.Preferences.Set("ACCESSIBILITY_DEBUG", DateTime.Now.ToLongTimeString() + ": shortcut command initiated \n" + Essentials.Preferences.Get("ACCESSIBILITY_DEBUG", ""));
			try
			{
				await NavigateToViewModelAsync(e.ViewModel);
			}
			catch (Exception exception)
			{
				logger.Error(exception, "Failed to navigate to shortcut.");
			}
		});

		/// <summary>
		/// Only prepends a timestamped line to the ACCESSIBILITY_DEBUG preference.
		/// </summary>
		public ICommand ShortcutTapCommand1 => new Forms.Command(async delegate()
		{
			Essentials.Preferences.Set("ACCESSIBILITY_DEBUG", DateTime.Now.ToLongTimeString() + ": shortcut command 1 initiated \n" + Essentials.Preferences.Get("ACCESSIBILITY_DEBUG", ""));
		});

		/// <summary>
		/// The drawer icon doubles as state: the menu icon opens the dashboard, and the back icon
		/// closes the search results. SetSearchResultsVisibility is what swaps the icon.
		/// </summary>
		public ICommand DrawerButtonTapCommand => new Forms.Command(async delegate()
		{
			if (DrawerButtonIcon == MenuIcon)
			{
				await SetDashboardVisibility(visible: true);
			}
			else if (DrawerButtonIcon == BackIcon)
			{
				SetSearchResultsVisibility(visible: false);
			}
		});

		/// <summary>
		/// Falls back to the last known location when no position has arrived yet. The report
		/// overlay opens only with a location and with MonitorLocation enabled; otherwise a red
		/// "could not locate" notification is shown.
		/// </summary>
		public ICommand ReportEventButtonTapCommand => new Forms.Command(async delegate()
		{
			if (currLoc == null)
			{
				currLoc = await _sensorService.GetLastKnownLocation();
			}
			if (currLoc != null && _settings.MonitorLocation)
			{
				SetReportEventVisibility(visible: true);
			}
			else
			{
				_notificationManager.ShowNotification(LocalizationManager.Localize("MapEventReportView"), LocalizationManager.Localize("CouldNotLocate"), _resourcesManager.ColorRed.ToHex());
			}
		});

		/// <summary>
		/// Goes through the NavigationItem setter, so while the screen is active this ends
		/// navigation through ProcessNavigationItem(null).
		/// </summary>
		public ICommand NavigationCloseCommand => new Forms.Command(delegate()
		{
			NavigationItem = null;
		});

		public ICommand ReportEventCloseCommand => new Forms.Command(delegate()
		{
			SetReportEventVisibility(visible: false);
		});

		/// <summary>
		/// With results visible, clearing through SearchText arms the debounced search for the
		/// empty text. Otherwise SetSearchText clears the text without triggering a search.
		/// </summary>
		public ICommand SearchClearCommand => new Forms.Command(delegate()
		{
			if (GetSearchResultsVisibility())
			{
				SearchText = string.Empty;
			}
			else
			{
				SetSearchText(string.Empty);
			}
		});

		/// <summary>
		/// Subscribes to orientation changes and watches MapBackground for MapMode changes so
		/// RefreshMapMode follows them. The map and dashboard setters activate the injected view
		/// models. The route-builder timer is created with due time and period both -1, so it stays
		/// idle until UpdateRouteBuilderRoutes arms it.
		/// </summary>
		public ZemljevidWrapperViewModel(IEventAggregator eventAggregator, ShellViewModel shellVm, Settings.Settings settings, Database database, GeoCodingService geoCodingService, PopupService popupService, SensorService sensorService, RoutingService routingService, ZemljevidViewModel zemljevidVm, INotificationManager notificationManager, AccountService accountService, ResourcesManager resourcesManager, IRouteExtrapolation routeExtrapolation, IPlatformUIElementHelper platformUIElementHelper, DashboardViewModel dashboard, NaDogodkuViewModel naDogodku)
			: base(eventAggregator)
		{
			_shellVm = shellVm;
			_settings = settings;
			_database = database;
			_geoCodingService = geoCodingService;
			_popupService = popupService;
			_sensorService = sensorService;
			_routingService = routingService;
			_notificationManager = notificationManager;
			_accountService = accountService;
			_resourcesManager = resourcesManager;
			_routeExtrapolation = routeExtrapolation as RouteExtrapolation;
			_platformUIElementHelper = platformUIElementHelper;
			JallaTroForms.ScreenOrientationChange += OnScreenOrientationChanged;
			MapBackground = zemljevidVm;
			MapBackground.PropertyChanged += delegate(object s, System.ComponentModel.PropertyChangedEventArgs e)
			{
				if (e.PropertyName.Equals("MapMode"))
				{
					RefreshMapMode();
				}
			};
			Dashboard = dashboard;
			DrawerButtonIcon = MenuIcon;
			RefreshOrientation(JallaTroForms.ScreenOrientation);
			updateRouteBuilderRoutesTimer = new Timer(delegate
			{
				ShowRouteBuilderRoutes();
			}, null, -1, -1);
			NaDogodku = naDogodku;
		}

		/// <summary>
		/// Always returns three entries: Home, Work and the my-routes entry. Home and Work get an
		/// empty title when their setting is null, and the my-routes entry carries no Data.
		/// Descriptions are localized, which is why the culture handler rebuilds this list.
		/// </summary>
		protected override IEnumerable<SavedLocationInfo> GetItems()
		{
			Settings.Settings settings = IoC.Get<Settings.Settings>();
			List<SavedLocationInfo> list = new List<SavedLocationInfo>();
			list.Add(new SavedLocationInfo(new SearchResultItem
			{
				Title = ((settings.HomeLocationNew != null) ? settings.HomeLocationNew.properties.Title : string.Empty),
				Description = LocalizationManager.Localize("SearchResultsView_Home").ToLower(),
				DtIcon = DtLabelNames.home,
				Data = settings.HomeLocationNew
			}, SavedLocationListItemType.Home));
			SavedLocationInfo savedLocationInfo = new SavedLocationInfo(new SearchResultItem
			{
				Title = ((settings.WorkLocationNew != null) ? settings.WorkLocationNew.properties.Title : string.Empty),
				Description = LocalizationManager.Localize("SearchResultsView_Work").ToLower(),
				DtIcon = DtLabelNames.work,
				Data = settings.WorkLocationNew
			}, SavedLocationListItemType.Work);
			list.Add(savedLocationInfo);
			list.Add(new SavedLocationInfo(new SearchResultItem
			{
				Description = LocalizationManager.Localize("NaPotiView_MyRoutes").ToLower(),
				DtIcon = DtLabelNames.route
			}, SavedLocationListItemType.NaPoti));
			return list;
		}

		/// <summary>
		/// Keeps the view and pushes the search header down to the space the overlays leave free.
		/// For example, a screen height of 800 with 300 available gives a top padding of 500. The
		/// dashboard then takes its initial visibility from DashboardHome, without animation and
		/// without awaiting.
		/// </summary>
		protected override void OnViewAttached(object view, object context)
		{
			if (view is ZemljevidWrapperView zemljevidWrapperView)
			{
				_wrapperView = zemljevidWrapperView;
				_wrapperView.AvailableVerticalSpaceChanged += delegate(object s, double e)
				{
					InterfaceAvailableHeightFromBottom = e;
					_wrapperView.SearchBackgroundItem.HeaderPadding = new Forms.Thickness(0.0, JallaTroForms.ScreenHeight - InterfaceAvailableHeightFromBottom, 0.0, 0.0);
				};
				SetDashboardVisibility(_settings.DashboardHome, animate: false);
			}
			base.OnViewAttached(view, context);
		}

		/// <summary>
		/// Runs as async void, so the timer creation and base.OnActivate happen only after the
		/// awaited work below finishes. The survey reset runs once, guarded by SurveyPromptReset.
		/// Any deferred action is replayed, and the last known location is fed to Handle. Each
		/// activation also installs a new report-event item, which closes the previous one.
		/// </summary>
		protected override async void OnActivate()
		{
			try
			{
				if (!_settings.SurveyPromptReset)
				{
					_settings.SurveyPrompted = false;
					_settings.SurveyLastPrompted = DateTime.MinValue;
					_settings.SurveyPromptReset = true;
					_settings.Save();
				}
				_settings.PropertyChanged += OnSettingsPropertyChanged;
				if (actionOnActivate != null)
				{
					actionOnActivate();
					actionOnActivate = null;
				}
				LocationData lastKnownLocation = await _sensorService.GetLastKnownLocation();
				if (lastKnownLocation != null)
				{
					Handle(lastKnownLocation);
				}
				RefreshMapMode();
				ReportEventItem = IoC.Get<MapEventReportViewModel>();
				_eventAggregator.PublishOnBackgroundThread(new MessageSideMenuFocusChange(GetType()));
				// If the version is in neither preferences nor the database, the current app
				// version is written to preferences; an existing stored value is left untouched.
				string appVersionKey = "AppVersion";
				string storedAppVersion = Essentials.Preferences.Get(appVersionKey, string.Empty);
				if (string.IsNullOrEmpty(storedAppVersion))
				{
					storedAppVersion = await _database.GetValueOrDefault(appVersionKey);
				}
				if (string.IsNullOrEmpty(storedAppVersion))
				{
					Essentials.Preferences.Set(appVersionKey, _settings.AppVersion ?? string.Empty);
				}
				// Until both policies are accepted, a popup is shown that cannot be dismissed by
				// background tap or back button. When it closes, the kontra-voznja prompt follows,
				// and location permission is requested so the map can centre on the last known
				// position if it is granted.
				if (!_settings.PrivacyPolicyAccepted || !_settings.TermsOfServiceAccepted)
				{
					PopupViewModel popupViewModel = await _popupService.ShowPopup<PPTOSPromptViewModel>();
					popupViewModel.OnClose += async delegate
					{
						ShowKontraVoznjaPrompt();
						if (await IoC.Get<PermissionManager>().HasLocationPermission(request: true))
						{
							MapBackground.ProcessLastKnownLocation();
						}
					};
					popupViewModel.ClosesOnBackgroundTap = false;
					popupViewModel.ClosesOnBackButton = false;
				}
				else
				{
					ShowKontraVoznjaPrompt();
				}
			}
			catch (Exception exception)
			{
				logger.Error(exception, "Error in OnActivate");
			}
			finally
			{
				firstActivate = false;
			}
			searchDebounceTimer = new Timer(async delegate
			{
				if (GetSearchResultsVisibility())
				{
					await _wrapperView.SearchBackgroundItem.Search(SearchText);
				}
			}, null, -1, -1);
			base.OnActivate();
		}

		/// <summary>
		/// Ends a route flagged for disposal, stops listening to settings, returns the map to
		/// normal mode and hides the info overlay without awaiting it. Only a real close releases
		/// the on-event view model and its handler.
		/// </summary>
		protected override void OnDeactivate(bool close)
		{
			base.OnDeactivate(close);
			if (DisposeCurrentRouteOnUnfocus)
			{
				ProcessNavigationItem(null);
			}
			_settings.PropertyChanged -= OnSettingsPropertyChanged;
			MapBackground.MapMode = MapMode.Normal;
			HideMapInfoOverlay();
			if (close)
			{
				NaDogodku = null;
			}
		}

		private void OnSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
		}

		private void OnScreenOrientationChanged(object sender, ScreenData e)
		{
			RefreshOrientation(e.Orientation);
		}

		/// <summary>
		/// Always closes the previous item before storing the new one. A non-null item is
		/// activated, switches the map to follow tracking, has its route injected into
		/// extrapolation, and hides the search bar and shortcuts. A null item stops NaPotiAmebis,
		/// clears extrapolation and restores the search bar and shortcuts. Route layers are hidden
		/// unless clearMapRouteLayers is false.
		/// </summary>
		private void ProcessNavigationItem(NaPotiViewModel item, bool clearMapRouteLayers = true)
		{
			navigationActive = item != null;
			((IDeactivate)navigationItem)?.Deactivate(close: true);
			Set(ref navigationItem, item, "ProcessNavigationItem");
			_wrapperView.SetNavigationContent(item);
			if (item != null)
			{
				item.Activate();
				DisposeCurrentRouteOnUnfocus = false;
				_eventAggregator.PublishOnBackgroundThread(new MessageMapSetTrackingMode(RMapUserTrackingMode.Follow));
				_routeExtrapolation.InjectRoute(item.Route);
				MapBackground.NaPotiControlVisible = true;
				_wrapperView.SetSearchBarVisibility(visible: false);
				_wrapperView.SetShortcutsVisibility(visible: false);
				return;
			}
			_eventAggregator.PublishOnBackgroundThread(new Stop<NaPotiAmebis>());
			_routeExtrapolation.ClearRoute();
			_routeExtrapolation.InjectRoute(null);
			MapBackground.NaPotiControlVisible = false;
			_wrapperView.SetSearchBarVisibility(visible: true);
			_wrapperView.SetShortcutsVisibility(visible: true);
			if (clearMapRouteLayers)
			{
				MessageMapDataLocal.HideRoutes(_eventAggregator);
			}
		}

		/// <summary>
		/// Opens the results panel, which also switches the drawer button to the back icon, and
		/// calls Highlight on the map.
		/// </summary>
		public void OnSearchBarFocused()
		{
			if (DisposeCurrentRouteOnUnfocus)
			{
				HideRoutePreview();
			}
			SetSearchResultsVisibility(visible: true);
			MapBackground.Highlight();
		}

		/// <summary>
		/// The command acts only while a route builder is open. It closes the builder, returns the
		/// map to normal mode, and starts navigation with the route's own profile, or with Fastest
		/// when the response has no route. The completion runs in either case.
		/// </summary>
		public Forms.Command<RouteBuilderResponse> StartNavigationFromRouteBuilderCommand(Action completion = null)
		{
			return new Forms.Command<RouteBuilderResponse>(delegate(RouteBuilderResponse route)
			{
				Execute.OnUIThread(delegate
				{
					if (RouteBuilder != null)
					{
						RouteBuilder = null;
						MapBackground.MapMode = MapMode.Normal;
						NavigationItem = MessageOverlayContentChange.GetNavigationItem(route.Route, route.Status, recalculateIfRoaming: true, playEventsOnStart: true, (route.Route == null) ? RouteProfile.Fastest : route.Route.Profile);
					}
					completion?.Invoke();
				});
			});
		}

		/// <summary>
		/// Forwards a map pick to SearchResultSelected and ignores the page stack.
		/// </summary>
		public Action<IGeoCodingItem, IReadOnlyList<Forms.Page>> PickedFromMapAction
		{
			get
			{
				return delegate(IGeoCodingItem item, IReadOnlyList<Forms.Page> stack)
				{
					this.SearchResultSelected?.Invoke(item);
				};
			}
		}

		/// <summary>
		/// Each read returns a new async handler. It stops NaPotiAmebis, closes the results and
		/// clears the search text without triggering a search. For the location it tries the last
		/// published value, then the last known one. With a location and monitoring on, it opens a
		/// route builder from the user to the picked item. Without one, it publishes the item for
		/// the map to show. Failures show an alert and close the info overlay.
		/// </summary>
		public Action<IGeoCodingItem> SearchResultSelected
		{
			get
			{
				return async delegate(IGeoCodingItem item)
				{
					try
					{
						_eventAggregator.PublishOnBackgroundThread(new Stop<NaPotiAmebis>());
						SetSearchResultsVisibility(visible: false);
						if (currLoc == null)
						{
							currLoc = _sensorService.GetLastPublishedLocationData();
						}
						if (currLoc == null)
						{
							currLoc = await _sensorService.GetLastKnownLocation();
						}
						SearchEnabled = false;
						SearchText = "";
						SearchEnabled = true;
						if (currLoc != null && _settings.MonitorLocation)
						{
							if (item != null)
							{
								Forms.Button button = new Forms.Button
								{
									Text = LocalizationManager.Localize("MyRoutesView_Start"),
									ImageSource = new Forms.FileImageSource
									{
										File = ((Forms.Application.Current.RequestedTheme == Forms.OSAppTheme.Dark) ? "btnicon_car_black" : "btnicon_car_white")
									}
								};
								button.Command = StartNavigationFromRouteBuilderCommand();
								(double Longitude, double Latitude) tuple = GisHelper.ConvertEpsg4326ToEpsg3912(currLoc.Longitude, currLoc.Latitude);
								var (x, y) = tuple;
								Lanvatec.Owin.Common.GeoJSON.Geometry.Point geometry = Lanvatec.Owin.Common.GeoJSON.Geometry.Point.CreateFromLonLat(x, y);
								RouteBuilderMapOverlayViewModel overlay = RouteBuilderMapOverlayViewModel.Instance(new RouteBuilderOptions
								{
									Back = new Forms.Command(delegate()
									{
										HideRouteBuilderPreview();
									}),
									IsNew = true,
									CloseOnRouteRefreshTimeout = true,
									Waypoints = new List<Feature<GCFeatureProperties>>
									{
										new Feature<GCFeatureProperties>
										{
											geometry = geometry,
											properties = new GCFeatureProperties
											{
												Title = LocalizationManager.Localize("MyLocationView"),
												Odsek = "mock",
												Stacionaza = 5555.0
											}
										},
										item.Data
									},
									Button = button
								});
								// The info overlay is closed before the builder takes over and the
								// map switches to route-builder mode.
								HideMapInfoOverlay();
								RouteBuilder = overlay;
								MapBackground.MapMode = MapMode.RouteBuilder;
							}
						}
						else if (item != null)
						{
							_eventAggregator.PublishOnBackgroundThread(new MessageMapParameter(item));
						}
					}
					catch (Exception exception)
					{
						logger.Error(exception, "Error in SearchResultSelected");
						await IoC.Get<ShellViewModel>().DisplayAlert(LocalizationManager.Localize("Warning"), LocalizationManager.Localize("GeoCodingView_CouldNotCalculateRoute"), LocalizationManager.Localize("OK"));
						HideMapInfoOverlay();
					}
				};
			}
		}

		/// <summary>
		/// Only stores the position; commands read it later.
		/// </summary>
		public void Handle(LocationData msg)
		{
			currLoc = msg;
		}

		public void Handle(List<MapEventMessage> events)
		{
			Handle(events, forceRefresh: false);
		}

		public void Handle(IList<MapEventMessage> events, bool forceRefresh = false)
		{
			// The lock is static, so every instance shares it, and the queue rebuild and
			// processing below are serialized together.
			lock (processMapEventsQueueLock)
			{
				// For non-OnEvent messages, OverrideAll always passes, and ids already shown as
				// OnEvent notifications are dropped. Anything else passes only if it was never
				// shown or arrives with a strictly higher priority; for example, an event shown at
				// its current priority is filtered out. Survivors are sorted by priority
				// descending, then distance ascending, and then content named "dogodkie" ahead of
				// the rest.
				queuedEvents = events.Where(delegate(MapEventMessage x)
				{
					// An OnEvent the user closed by hand stays hidden until one minute has passed
					// since it was closed.
					if (x.EventData.OnEvent)
					{
						if (userClosedOnEvent.TryGetValue(x.EventData.EventId, out var closedAt))
						{
							if (DateTimeOffset.Now - closedAt > TimeSpan.FromMinutes(1.0))
							{
								return true;
							}
							return false;
						}
						return true;
					}
					if (x.EventData.Priority == ServiceAreaPriorityEnum.OverrideAll)
					{
						return true;
					}
					if (shownNotificationsOnEvent.Contains(x.EventData.EventId))
					{
						return false;
					}
					return !shownEventsForPriority.ContainsKey(x.EventData.EventId) || shownEventsForPriority[x.EventData.EventId] < x.EventData.Priority;
				}).OrderByDescending((MapEventMessage x) => x.EventData.Priority).ThenBy((MapEventMessage x) => x.EventData.Distance).ThenBy((MapEventMessage x) => x.EventData.ContentName.Equals("dogodkie") ? 1 : 2)
					.ToList();
				// While navigating, only OnEvent messages, the kontra-voznja type, and events
				// whose id matches an event of the active route are kept. The id is read from the
				// bound data's properties as Dogodki, Delo or GenericData.
				if (navigationActive && NavigationItem.Events != null)
				{
					queuedEvents = queuedEvents.Where((MapEventMessage x) => x.EventData.OnEvent || x.EventData.Type.Equals(_settings.KontraVoznjaKey) || NavigationItem.Events.ToList().Find(delegate(ItemDescriptionViewModel<UserEvent> e)
					{
						string id2 = ((!(e.Data.ContentEntry.BindedData is Feature<Data.Types.Dogodki> feature)) ? ((!(e.Data.ContentEntry.BindedData is Feature<Data.Types.Delo> feature2)) ? (e.Data.ContentEntry.BindedData as Feature<Data.Types.GenericData>)?.properties : feature2.properties) : feature.properties).Id;
						return id2.Equals(x.EventData.EventId);
					}) != null).ToList();
				}
				ProcessMapEventsQueue(forceRefresh);
			}
		}

		/// <summary>
		/// The report overlay opens exactly when the content is a MapEventReportViewModel. Overlay
		/// types not listed here are ignored.
		/// </summary>
		public void Handle(MessageOverlayContentChange msg)
		{
			RScreen content = msg.Content;
			switch (msg.Overlay)
			{
			case OverlayType.Navigation:
				NavigationItem = (content as NaPotiViewModel);
				break;
			case OverlayType.ReportEvent:
				SetReportEventVisibility(content is MapEventReportViewModel);
				break;
			case OverlayType.MapInfo:
				ShowMapInfoOverlay(content as IMapInfoOverlayContent);
				break;
			}
		}

		public void Handle(MessageOverlayContentLoadingChange msg)
		{
			switch (msg.Overlay)
			{
			case OverlayType.Navigation:
				NavigationItemLoading = msg.IsLoading;
				break;
			case OverlayType.ReportEvent:
				ReportEventItemLoading = msg.IsLoading;
				break;
			}
		}

		/// <summary>
		/// Re-raises the localized strings and rebuilds the shortcuts and saved-location items in
		/// the new language.
		/// </summary>
		public void Handle(Settings.Publishing.CultureInfoChanged msg)
		{
			NotifyOfPropertyChange(() => ReportEventTitle);
			NotifyOfPropertyChange(() => SearchPlaceholder);
			_wrapperView.RefreshShortcuts();
			base.Items = new ObservableCollection<SavedLocationInfo>(GetItems());
		}

		public async Task ShowEventNotification(MapEventViewModel content)
		{
			await _wrapperView.ShowEventNotification(content);
		}

		/// <summary>
		/// Skrije MapEventDataNotification.
		/// Če je manual == true, se shrani čas, ko je uporabnik zaprl OnEvent.
		/// Tak OnEvent se znova prikaže šele, ko od tega časa mine 1min.
		/// </summary>
		public async Task HideEventNotification(bool manual = false, bool onEventOnly = false, bool forceClose = false)
		{
			// The close time is recorded before the queue is re-filtered below, so the OnEvent
			// just closed is dropped by the one-minute rule in Handle.
			if (manual)
			{
				MapEventData currentMapEventData = _wrapperView.GetCurrentMapEventData();
				if (currentMapEventData != null && currentMapEventData.OnEvent && !string.IsNullOrWhiteSpace(currentMapEventData.EventId))
				{
					userClosedOnEvent[currentMapEventData.EventId] = DateTimeOffset.Now;
				}
			}
			// Passes false to the view when forceClose is set, and true otherwise.
			if (onEventOnly)
			{
				if (forceClose)
				{
					await _wrapperView.HideEventNotificationForOnEvent(false);
				}
				else
				{
					await _wrapperView.HideEventNotificationForOnEvent(true);
				}
			}
			else
			{
				// Re-filtering the current queue drops an event already shown at its priority,
				// because of the strict check in Handle. The next candidate is then shown as a
				// forced refresh, or, if nothing remains, ProcessMapEventsQueue hides the OnEvent
				// notification.
				Handle(queuedEvents, forceRefresh: true);
			}
		}

		public bool IsEventNotificationShown()
		{
			return _wrapperView.IsEventNotificationShown();
		}

		public ServiceAreaPriorityEnum GetEventNotificationPriority()
		{
			return _wrapperView.GetEventNotificationPriority();
		}

		public void ShowMapInfoOverlay(IMapInfoOverlayContent content)
		{
			_wrapperView.ShowMapInfoOverlay(content);
		}

		/// <summary>
		/// Lets the map finish its pre-close work, calls Highlight, empties the detailed entries,
		/// hides the overlay and raises MapInfoOverlayClosed. Several callers do not await it.
		/// </summary>
		public async Task HideMapInfoOverlay()
		{
			await MapBackground.BeforeMapInfoOverlayClose();
			MapBackground.Highlight();
			MapBackground.DetailedEntries = new List<IItem<ContentEntry>>();
			_wrapperView.HideMapInfoOverlay();
			this.MapInfoOverlayClosed(this, null);
		}

		public bool IsMapInfoOverlayVisible()
		{
			return _wrapperView.IsMapInfoOverlayVisible();
		}

		public bool GetSearchResultsVisibility()
		{
			return _wrapperView.GetSearchResultsVisibility();
		}

		/// <summary>
		/// The drawer icon changes at once on the calling thread, while the panel change is
		/// marshalled to the UI thread. Hiding the panel also hides the keyboard.
		/// </summary>
		public void SetSearchResultsVisibility(bool visible)
		{
			if (visible)
			{
				DrawerButtonIcon = BackIcon;
				Execute.OnUIThread(async delegate
				{
					await _wrapperView.SetSearchResultsVisibility(visible: true);
				});
			}
			else
			{
				DrawerButtonIcon = MenuIcon;
				Execute.OnUIThread(async delegate
				{
					IoC.Get<IPlatformUIElementHelper>().HideKeyboard();
					await _wrapperView.SetSearchResultsVisibility(visible: false);
				});
			}
		}

		public bool GetDashboardVisibility()
		{
			return _wrapperView.GetDashboardVisibility();
		}

		/// <summary>
		/// Opening the dashboard first closes a visible info overlay, without awaiting it.
		/// </summary>
		public async Task SetDashboardVisibility(bool visible, bool animate = true)
		{
			if (visible && IsMapInfoOverlayVisible())
			{
				HideMapInfoOverlay();
			}
			await _wrapperView.SetDashboardVisibility(visible, animate);
		}

		public void ShowRoutePreview(UserRouteLegacy route, Action onHide = null)
		{
		}

		/// <summary>
		/// Clearing RouteBuilder closes the builder, and the map returns to normal mode.
		/// </summary>
		public void HideRouteBuilderPreview()
		{
			RouteBuilder = null;
			MapBackground.MapMode = MapMode.Normal;
		}

		/// <summary>
		/// Stores the bottom data, which ShowRouteBuilderRoutes requires, draws the routes with
		/// empty FCD data and no labels, and fits the camera without animation.
		/// </summary>
		public void ShowRouteBuilderPreview(IList<UserRouteNew> routes, RouteBuilderBottomData data, string selected = null)
		{
			RouteBuilderBottomData = data;
			MessageMapDataLocal.ShowUserRouteSelection(_eventAggregator, routes, new Dictionary<string, IList<Feature<RoutingFCDProperties>>>(), null, selected);
			FitCameraToRoutes(routes);
		}

		public void FitCameraToRoutes(UserRouteNew route)
		{
			FitCameraToRoutes(new List<UserRouteNew>
			{
				route
			}, animate: true);
		}

		/// <summary>
		/// The step counter only records how far the method got before an exception, for the log
		/// message.
		/// </summary>
		public void FitCameraToRoutes(IList<UserRouteNew> routes, bool animate = false)
		{
			int step = 0;
			try
			{
				// Routes without routing data are dropped before padding and bounds are computed.
				routes = routes.Where((UserRouteNew x) => x.Routing != null).ToList();
				step = 1;
				int fitMargin = 30;
				step = 2;
				Forms.Thickness thickness = _platformUIElementHelper?.GetSafeArea() ?? default(Forms.Thickness);
				step = 3;
				// The padding array holds left, top, right and bottom, each with a 30-unit margin.
				// In landscape the left side reserves half the screen width; for example, a width
				// of 800 gives 430. In portrait, the top and bottom reserve the route builder's
				// panel heights.
				RMapFitToPositionOptions options = new RMapFitToPositionOptions
				{
					Tilt = 0.0,
					Heading = 0.0,
					Animate = animate,
					Padding = (ScreenExtensions.IsLandscape(JallaTroForms.ScreenOrientation) ? new int[4]
					{
						(int)(JallaTroForms.ScreenWidth / 2.0) + fitMargin,
						(int)thickness.Top + fitMargin,
						(int)thickness.Right + fitMargin,
						(int)thickness.Bottom + fitMargin
					} : new int[4]
					{
						fitMargin + (int)thickness.Left,
						(_wrapperView?.RouteBuilderTopHeight ?? 0) + fitMargin,
						fitMargin + (int)thickness.Right,
						(_wrapperView?.RouteBuilderBottomHeight ?? 0) + fitMargin
					})
				};
				step = 4;
				// All line-string coordinates of all routes, with element 0 as x and element 1 as
				// y, are combined into one multi-line string whose envelope gives the area to fit.
				NetTopologySuite.Geometries.MultiLineString routesBbox = new NetTopologySuite.Geometries.MultiLineString((from r in routes
					select new NetTopologySuite.Geometries.LineString((from x in r.Routing.features
						where x.geometry is Lanvatec.Owin.Common.GeoJSON.Geometry.LineString
						select x).SelectMany(delegate(Feature<RoutingNewFeatureProps> ft)
					{
						return from c in (ft.geometry as Lanvatec.Owin.Common.GeoJSON.Geometry.LineString).coordinates
						select new NetTopologySuite.Geometries.Coordinate(c.ElementAt(0), c.ElementAt(1));
					}).ToArray())).ToArray());
				step = 5;
				Lanvatec.Owin.Common.GeoJSON.Geometry.IGeometry geometry = null;
				// The envelope is normally a polygon, but a line string when the extent is flat in
				// one axis, and a point for a single position or an empty input. An empty point
				// leaves the camera where it is.
				if (routesBbox.Envelope is NetTopologySuite.Geometries.Polygon polygon)
				{
					geometry = new Lanvatec.Owin.Common.GeoJSON.Geometry.Polygon(new List<List<List<double>>>
					{
						(from x in polygon.Coordinates
							select new List<double>
							{
								x.X,
								x.Y
							}).ToList()
					});
				}
				else if (routesBbox.Envelope is NetTopologySuite.Geometries.LineString lineString)
				{
					geometry = new Lanvatec.Owin.Common.GeoJSON.Geometry.LineString
					{
						coordinates = (from x in lineString.Coordinates
							select new List<double>
							{
								x.X,
								x.Y
							}).ToList()
					};
				}
				else if (routesBbox.Envelope is NetTopologySuite.Geometries.Point point)
				{
					if (point.IsEmpty)
					{
						return;
					}
					geometry = new Lanvatec.Owin.Common.GeoJSON.Geometry.Point
					{
						coordinates = new double[2]
						{
							point.X,
							point.Y
						}
					};
				}
				step = 6;
				RMapView mapView = IoC.Get<RMapView>();
				step = 7;
				mapView.Fit(new RMapFitToPosition
				{
					Geometry = geometry
				}, options);
				step = 8;
			}
			catch (Exception ex)
			{
				string arg = $"FitCameraToRoutes progress:{step}";
				logger.Error(ex, arg);
			}
		}

		/// <summary>
		/// Copies the inputs so later changes by the caller do not affect the snapshot, and the
		/// latest call wins. With debounce on, bursts of calls collapse into one redraw 200 ms
		/// after the last call.
		/// </summary>
		public void UpdateRouteBuilderRoutes(IList<UserRouteNew> routes, IDictionary<string, IList<Feature<RoutingFCDProperties>>> fcd, IDictionary<string, Feature<IRMapViewLabelFeatureProperties>> labels, string selectedRoute, bool debounce = true)
		{
			_routeBuilderRoutes = routes.ToList();
			_routeBuilderFcd = fcd.ToDictionary((KeyValuePair<string, IList<Feature<RoutingFCDProperties>>> x) => x.Key, (KeyValuePair<string, IList<Feature<RoutingFCDProperties>>> x) => x.Value);
			_routeBuilderLabels = new Dictionary<string, Feature<IRMapViewLabelFeatureProperties>>(labels);
			_selectedRoute = selectedRoute;
			if (debounce)
			{
				updateRouteBuilderRoutesTimer.Change(200, -1);
			}
			else
			{
				ShowRouteBuilderRoutes();
			}
		}

		/// <summary>
		/// Draws only when bottom data, routes and labels all exist. Nothing is drawn before
		/// ShowRouteBuilderPreview stores bottom data, or after RefreshMapMode clears it.
		/// </summary>
		private void ShowRouteBuilderRoutes()
		{
			if (RouteBuilderBottomData != null && _routeBuilderRoutes != null && _routeBuilderLabels != null)
			{
				MessageMapDataLocal.ShowUserRouteSelection(_eventAggregator, _routeBuilderRoutes, _routeBuilderFcd, _routeBuilderLabels, _selectedRoute);
			}
		}

		/// <summary>
		/// Passes new data to the view only while a preview is shown; the stored property is not
		/// replaced.
		/// </summary>
		public void UpdateRouteBuilderBottomData(RouteBuilderBottomData data)
		{
			if (RouteBuilderBottomData != null)
			{
				_wrapperView.UpdateRouteBuilderBottomData(data);
			}
		}

		public void HideRoutePreview()
		{
		}

		/// <summary>
		/// With search disabled, the SearchText setter only stores and notifies, so no debounced
		/// search is armed.
		/// </summary>
		public void SetSearchText(string text)
		{
			SearchEnabled = false;
			SearchText = text;
			SearchEnabled = true;
		}

		/// <summary>
		/// This method and the next two marshal the overlay movement to the UI thread and do not
		/// wait for it to finish.
		/// </summary>
		public void NavigationOverlayOpen()
		{
			Execute.OnUIThread(async delegate
			{
				await _wrapperView.NavigationOverlayOpen();
			});
		}

		public void NavigationOverlayClose()
		{
			Execute.OnUIThread(async delegate
			{
				await _wrapperView.NavigationOverlayClose();
			});
		}

		public void NavigationOverlayToAnchor(int anchor = 1)
		{
			Execute.OnUIThread(async delegate
			{
				await _wrapperView.NavigationOverlayToAnchor(anchor);
			});
		}

		/// <summary>
		/// Opening the report overlay clears any previous selection, and the open flag follows the
		/// requested state.
		/// </summary>
		public void SetReportEventVisibility(bool visible)
		{
			Execute.OnUIThread(delegate
			{
				if (visible && ReportEventItem != null)
				{
					ReportEventItem.SelectedItem = null;
				}
				_wrapperView.SetReportEventOverlayVisibility(visible);
				ReportEventOverlayOpen = visible;
			});
		}

		/// <summary>
		/// Passes whether navigation is running so the view can place the overlay accordingly.
		/// </summary>
		public void SetNaDogodkuVisibility(bool visible)
		{
			Execute.OnUIThread(delegate
			{
				_wrapperView.SetNaDogodkuOverlayVisibility(visible, navigationItem != null);
				NaDogodkuOverlayOpen = visible;
			});
		}

		/// <summary>
		/// Shows a one-time alert. The flag is saved only after the user dismisses it, so the alert
		/// appears again if the app ends before then.
		/// </summary>
		private void ShowKontraVoznjaPrompt()
		{
			if (!_settings.KontraVoznjaPrompted)
			{
				Execute.OnUIThread(async delegate
				{
					await _shellVm.DisplayAlert(LocalizationManager.Localize("New"), LocalizationManager.Localize("KontraVoznjaAlert_Text"), LocalizationManager.Localize("OK"));
					_settings.KontraVoznjaPrompted = true;
					_settings.Save();
				});
			}
		}

		/// <summary>
		/// In normal mode the map controls, shortcuts and search bar are shown, and the back
		/// command, route builder and bottom data are cleared. Every other mode hides those
		/// controls. FeatureHighlight also closes the dashboard without animation.
		/// </summary>
		private void RefreshMapMode()
		{
			MapMode mapMode = MapBackground.MapMode;
			RMapView rMapView = IoC.Get<RMapView>();
			if (mapMode == MapMode.Normal)
			{
				rMapView.Controls.Show();
			}
			else
			{
				rMapView.Controls.Hide();
			}
			bool isNormalMode = mapMode == MapMode.Normal;
			if (isNormalMode)
			{
				Back = null;
				RouteBuilder = null;
				RouteBuilderBottomData = null;
			}
			_wrapperView.SetShortcutsVisibility(isNormalMode);
			_wrapperView.SetSearchBarVisibility(isNormalMode);
			switch (mapMode)
			{
			case MapMode.FeatureHighlight:
				SetDashboardVisibility(visible: false, animate: false);
				break;
			}
		}

		/// <summary>
		/// Only the first queued event, which has the highest priority, is considered. It is shown
		/// when nothing is on screen. If a notification is already shown, it is replaced only when
		/// forced, when the new priority is higher, or when the new priority is OverrideAll.
		/// Priorities and OnEvent ids are recorded only when the view actually showed or refreshed
		/// the notification.
		/// </summary>
		private void ProcessMapEventsQueue(bool forceRefresh = false)
		{
			if (queuedEvents.Any())
			{
				MapEventData eventData = queuedEvents.First().EventData;
				if (navigationActive)
				{
					// Marks the event data itself as shown during navigation before it reaches the
					// view.
					eventData.NavigationActive = true;
				}
				if (!IsEventNotificationShown())
				{
					shownEventsForPriority[eventData.EventId] = eventData.Priority;
					ShowEventNotification(MapEventDataToNotificationItem(eventData));
					if (eventData.OnEvent)
					{
						shownNotificationsOnEvent.Add(eventData.EventId);
					}
				}
				else if (IsEventNotificationShown())
				{
					bool refresh = forceRefresh || GetEventNotificationPriority() < eventData.Priority || eventData.Priority == ServiceAreaPriorityEnum.OverrideAll;
					if (RefreshMapEventDataNotificationForOnEvent(eventData, refresh))
					{
						shownEventsForPriority[eventData.EventId] = eventData.Priority;
						if (eventData.OnEvent)
						{
							shownNotificationsOnEvent.Add(eventData.EventId);
						}
					}
				}
			}
			else
			{
				// An empty queue hides the OnEvent notification, and forceRefresh is passed on as
				// the forceClose flag.
				HideEventNotification(manual: false, onEventOnly: true, forceRefresh);
			}
		}

		/// <summary>
		/// Landscape orientations map to "Landscape" and portrait ones to "Portrait", while any
		/// other value gives an empty string. The same string drives both the report-event and
		/// dashboard contexts.
		/// </summary>
		private void RefreshOrientation(ScreenOrientationMode orientation)
		{
			string reportEventContext = string.Empty;
			if (orientation == ScreenOrientationMode.LandscapeLeft || orientation == ScreenOrientationMode.LandscapeRight)
			{
				reportEventContext = "Landscape";
			}
			else if (orientation == ScreenOrientationMode.PortraitDown || orientation == ScreenOrientationMode.PortraitUp)
			{
				reportEventContext = "Portrait";
			}
			ReportEventContext = reportEventContext;
			DashboardContext = reportEventContext;
		}

		private bool RefreshMapEventDataNotificationForOnEvent(MapEventData data, bool forceRefresh)
		{
			return _wrapperView.RefreshMapEventDataNotificationForOnEvent(data, forceRefresh);
		}

		/// <summary>
		/// Resolves a notification view model from the container and hands it the event data as its
		/// parameter.
		/// </summary>
		private MapEventViewModel MapEventDataToNotificationItem(MapEventData data)
		{
			MapEventViewModel item = IoC.Get<MapEventViewModel>();
			item.Parameter = data;
			return item;
		}
	}
}
