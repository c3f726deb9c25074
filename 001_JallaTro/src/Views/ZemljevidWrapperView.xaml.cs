/*
 * Hosts the floating overlays of the map page and keeps the map's control margins and camera
 * center in step with them. When the bound view model raises property changes for Back,
 * RouteBuilder, RouteBuilderBottomData, Items and NavigationItemLoading, the handler creates,
 * replaces or removes child views in ViewContainer or SearchStack. Public Set, Show and Hide
 * methods let callers drive the report-event, event-notification, map-info, search, navigation and
 * dashboard overlays. Size allocation and the orientation-change handler recompute widths, margins
 * and safe-area offsets for portrait and landscape, and UpdateMapMargins then passes the space
 * left over to the map. Showing and hiding the event notification is serialized by a one-slot
 * semaphore.
 */
using Caliburn.Micro;
using JallaTro.Audio;
using JallaTro.Data.DTO.MapEvents;
using JallaTro.Data.DTO.ServiceArea;
using JallaTro.EventAggregatorMessage;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Settings;
using JallaTro.ViewModels;
using JallaTro.ViewModels.Other;
using JallaTro.ViewModels.Other.ZemljevidWrapperComponents;
using JallaTro.Views.Other;
using JallaTro.Views.Other.ZemljevidWrapperComponents;
using Plugin.DeviceInfo;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Controls.Data;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.Map;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZemljevidWrapperView : ContentPage, IHandle<MessageReportEventActionTaken>, IHandle<PlayNaPotiAmebis>
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Resolved from the Caliburn IoC container in the constructor and never replaced
        /// afterwards.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        private readonly Settings.Settings _settings;
        private readonly IPlatformUIElementHelper _uiHelper;

        /// <summary>
        /// Constructed with only a callback, so it stays disarmed until Change arms it. When it
        /// fires, it moves the navigation overlay back to anchor 1. SetNavigationContent disarms it
        /// with Change(-1, -1), and so does a drag on the navigation overlay.
        /// </summary>
        private System.Threading.Timer eventsHideTimer;

        /// <summary>
        /// Set in OnBindingContextChanged. UpdateMapMargins and UpdateNavigationUI dereference it,
        /// so a ZemljevidWrapperViewModel must be bound before either of them runs.
        /// </summary>
        private ZemljevidWrapperViewModel _wrapperVm;
        /// <summary>
        /// These child overlays are created on demand and are null while not shown. Every member
        /// that touches them checks for null first.
        /// </summary>
        private BackActionButtonView _backContainer;
        private RouteBuilderBottomView _routeBuilderBottom;
        private RouteBuilderMapOverlayView _routeBuilderView;
        private NavigationOverlayView _navigation;

        private SavedLocationsView _savedLocations;
        private MapInfoOverlayView _mapInfoOverlay;
        private EventNotificationView _eventNotification;

        /// <summary>
        /// Recreated from IoC each time a ZemljevidWrapperViewModel is bound, and used as the
        /// binding context of SearchBackground.
        /// </summary>
        private GeoCodingViewModel _searchBackgroundItem;
        public GeoCodingViewModel SearchBackgroundItem => _searchBackgroundItem;

        /// <summary>
        /// Fraction of the screen width that landscape layout gives to the search column,
        /// shortcuts, NaDogodku overlay and map-info overlay. For example, a width of 800 with a
        /// left offset of 15 yields 800 * 0.5 - 15 = 385.
        /// </summary>
        private double SearchRightMarginLandscapePercentage => 0.5;
        public VerticalSlideViewState NavigationOverlayState
        {
            get
            {
                // Reports Closed while no navigation overlay exists, so callers never see a null
                // overlay.
                if (_navigation == null) return VerticalSlideViewState.Closed;
                return _navigation.State;
            }
        }

        public int NavigationOverlayCurrentAnchor
        {
            get
            {
                // -1 means not anchored. This also covers a missing overlay, since the state then
                // reads as Closed.
                if (NavigationOverlayState != VerticalSlideViewState.Anchored) return -1;

                return _navigation.CurrentAnchor;
            }
        }

        public int RouteBuilderTopHeight
        {
            get
            {
                if (_routeBuilderView == null) return 0;

                // The Xamarin height is a double and is truncated to int here. The property
                // returns 0 while no route builder view exists.
                return (int)_routeBuilderView.Height;
            }
        }

        public int RouteBuilderBottomHeight
        {
            get
            {
                if (_routeBuilderBottom == null) return 0;

                return (int)_routeBuilderBottom.Height;
            }
        }

        public MapInfoOverlayView MapInfoOverlay { get => _mapInfoOverlay; }
        
        private bool visibilityChanged = false;
        /// <summary>
        /// Holds the content last passed to SetNavigationContent. Its PropertyChanged is subscribed
        /// only when it has a Route, and it is unsubscribed when the next content arrives.
        /// </summary>
        private NaPotiViewModel navigationContent;

        /// <summary>
        /// Starts as an empty lambda so the event can be raised in OnSizeAllocated without a null
        /// check, even when nothing is subscribed.
        /// </summary>
        public event EventHandler<double> AvailableVerticalSpaceChanged = (a, b) => { };
        /// <summary>
        /// Stays -1 until the first size allocation. It is set to the page height minus the search
        /// bar area and is read by SetSearchResultsVisibility.
        /// </summary>
        private double availableVerticalSpace = -1;
        /// <summary>
        /// Spacing of 15 used around the search container, the shortcuts and the saved locations,
        /// and as the landscape left offset when there is no safe-area inset.
        /// </summary>
        private double margin = 15;

        /// <summary>
        /// Has a single slot. RefreshEventNotification takes it, and so does HideEventNotification,
        /// which ShowEventNotification also goes through, so creating, refreshing and removing the
        /// notification view never interleave.
        /// </summary>
        public SemaphoreSlim eventNotificationShowHideLock = new SemaphoreSlim(1);
        /// <summary>
        /// Holds the "EventId_Priority" key of the last spoken event so the same event is not
        /// announced twice. For example, event 42 at the same priority gives the same key and stays
        /// silent, while a change in priority gives a new key and is spoken again.
        /// </summary>
        public string LastGovorecEvent = null;

        private bool _dashboardVisibility = false;

        public ZemljevidWrapperView()
        {
            InitializeComponent();

            _eventAggregator = IoC.Get<IEventAggregator>();
            _settings = IoC.Get<Settings.Settings>();
            _uiHelper = IoC.Get<IPlatformUIElementHelper>();

            // Subscribing registers this page for both Handle methods below.
            _eventAggregator.Subscribe(this);

            // The callback discards the task returned by NavigationOverlayToAnchor, and a
            // System.Threading.Timer runs it on a thread-pool thread.
            eventsHideTimer = new System.Threading.Timer((s) =>
            {
                NavigationOverlayToAnchor();
            });

            // Applies the initial report-event sizing. After this, only orientation changes
            // recompute it.
            RefreshReportEventOverlaySizing();
            JallaTroForms.ScreenOrientationChange += (s, e) =>
            {
                // The old heights are captured before any refresh so each overlay can later
                // rescale its position from the previous maximum size to the new one.
                double prevReportEventOverlayMaxSize = ReportEventOverlay.HeightRequest;
                // Stays -1 when no navigation overlay exists.
                double prevNavigationOverlayMaxSize = -1;
                if (_navigation != null)
                {
                    prevNavigationOverlayMaxSize = _navigation.HeightRequest;
                }

                RefreshEventNotificationOverlaySizing();
                RefreshReportEventOverlaySizing();
                RefreshRouteBuilderBottomPosition();
                RefreshShortcutsPosition();
                RefreshMapInfoOverlayPosition();
                HandleNavigationMaxSize();

                // A hidden dashboard was translated by the old page width, so hiding it again
                // without animation moves it by the new width.
                if (!GetDashboardVisibility()) { SetDashboardVisibility(false, false); }

                if (_eventNotification != null && _eventNotification.State == VerticalSlideViewState.Open)
                {
                    // Reopening applies the margin and offset that
                    // RefreshEventNotificationOverlaySizing just computed for the new orientation.
                    _eventNotification.Reopen();
                }


                ReportEventOverlay.OnScreenOrientationChange(prevReportEventOverlayMaxSize);
                if (_navigation != null)
                {
                    _navigation.OnScreenOrientationChange(prevNavigationOverlayMaxSize);
                }

                // Runs last because it reads orientation and heights that the refreshes above have
                // just changed.
                UpdateMapMargins();
            };

            // Shortcut height feeds the bottom map margin, so a resize must update the map.
            ShortcutsGrid.SizeChanged += (s, height) =>
            {
                UpdateMapMargins();
            };

            RefreshShortcuts();
            RefreshShortcutsPosition();

            // On a theme change, the shortcuts and view-model items are rebuilt, and color and
            // icon property changes are raised so bindings re-read themed values.
            // _searchBackgroundItem is only assigned once a view model has been bound.
            IoC.Get<ResourcesManager>().ThemeChanged += (s, e) =>
            {
                _searchBackgroundItem.RefreshItems();
                RefreshShortcuts();
                if (BindingContext is ZemljevidWrapperViewModel vm)
                {
                    vm.RefreshItems();
                    vm.NotifyOfPropertyChange(() => vm.WindowViewBlue);
                    vm.NotifyOfPropertyChange(() => vm.WindowViewSurface);
                    vm.NotifyOfPropertyChange(() => vm.DrawerButtonColor);
                    vm.NotifyOfPropertyChange(() => vm.CloseColor);
                    vm.NotifyOfPropertyChange(() => vm.EventNotificationTitleColor);
                    vm.NotifyOfPropertyChange(() => vm.ReportEventIcon);
                }
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is ZemljevidWrapperViewModel vm)
            {
                // Removing before adding keeps exactly one handler when the same view model is
                // bound again.
                vm.PropertyChanged -= OnVmPropertyChanged;
                vm.PropertyChanged += OnVmPropertyChanged;

                _wrapperVm = vm;
                RefreshSavedLocations(vm);

                // Each binding gets a fresh search view model. Its callbacks route selected
                // results and map picks back to the bound view model, and its list opens on recent
                // searches.
                _searchBackgroundItem = IoC.Get<GeoCodingViewModel>();
                _searchBackgroundItem.Parameter = new GeoCodingViewModelData(vm.SearchResultSelected, vm.PickedFromMapAction, SearchResultsDisplayOptions.DisplayRecentSearches);
                SearchBackground.BindingContext = _searchBackgroundItem;

                // Activation is only attempted when the resolved view model implements IActivate.
                if (_searchBackgroundItem is IActivate activable)
                {
                    activable.Activate();
                }
            }
        }

        /// <summary>
        /// Offsets the search stack, back button and route builder bottom by the safe area. It then
        /// lays out the search, shortcuts and overlays as full width in portrait or as a left
        /// column in landscape, and finally publishes the vertical space left below the search bar.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            // Safe area.
            Thickness safeArea = _uiHelper.GetSafeArea();
            SearchStack.TranslationY = safeArea.Top;

            if (_backContainer != null)
            {
                _backContainer.TranslationY = safeArea.Top;
                _backContainer.TranslationX = safeArea.Left;
            }

            if (_routeBuilderBottom != null)
            {
                // Keeps the existing left, top and right padding and replaces only the bottom
                // padding with the safe-area inset.
                _routeBuilderBottom.Padding = new Thickness(_routeBuilderBottom.Padding.Left, _routeBuilderBottom.Padding.Top, _routeBuilderBottom.Padding.Right, safeArea.Bottom);
            }

            // Orientation.
            if (height > width)
            {
                // In portrait, the search container is inset by 15 on the top and sides. A
                // 400-wide page gives a search width of 400 - 30 = 370.
                SearchContainer.Margin = new Thickness(margin, margin, margin, 0);
                double searchWidth = width - SearchContainer.Margin.HorizontalThickness;
                SearchContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
                SearchContainer.WidthRequest = searchWidth;

                ShortcutsGridContainer.Margin = new Thickness(0);
                ShortcutsGridContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
                // The shortcuts span the page width less the search right margin and padding, with
                // square top corners in portrait.
                ShortcutsGridContainer.WidthRequest = width - SearchContainer.Margin.Right - SearchContainer.Padding.Left;
                ShortcutsGridContainer.TopLeftCornerRadius = 0;
                ShortcutsGridContainer.TopRightCornerRadius = 0;


                // Vertical stacking places the saved locations under the search box in portrait.
                SearchStack.Orientation = StackOrientation.Vertical;

                NaDogodkuOverlay.Margin = new Thickness(0);
                NaDogodkuOverlay.HorizontalOptions = LayoutOptions.FillAndExpand;
                NaDogodkuOverlay.WidthRequest = width - SearchContainer.Margin.Right - SearchContainer.Padding.Left;

                if (_navigation != null)
                {
                    _navigation.Margin = new Thickness(0);
                }

                if (_savedLocations != null)
                {
                    _savedLocations.Margin = new Thickness(0);
                }

                if (_routeBuilderView != null)
                {
                    _routeBuilderView.Margin = new Thickness(0);
                }

                if (_routeBuilderBottom != null)
                {
                    _routeBuilderBottom.Margin = new Thickness(0);
                }
            }
            else
            {
                // Uses the safe-area left inset when the device has one, such as a notch on that
                // side, and otherwise falls back to 15.
                double leftOffset = safeArea.Left > 0 ? safeArea.Left : margin;
                SearchContainer.Margin = new Thickness(leftOffset, margin, 0, margin);
                SearchContainer.HorizontalOptions = LayoutOptions.Start;
                SearchContainer.WidthRequest = width * SearchRightMarginLandscapePercentage - leftOffset;

                ShortcutsGridContainer.Margin = new Thickness(leftOffset, 0, 0, 0);
                ShortcutsGridContainer.HorizontalOptions = LayoutOptions.StartAndExpand;
                ShortcutsGridContainer.WidthRequest = width * SearchRightMarginLandscapePercentage - leftOffset;
                // In landscape the shortcuts form a floating left panel, so its top corners are
                // rounded.
                ShortcutsGridContainer.TopLeftCornerRadius = 5;
                ShortcutsGridContainer.TopRightCornerRadius = 5;

                NaDogodkuOverlay.Margin = new Thickness(leftOffset, 0, 0, 0);
                NaDogodkuOverlay.HorizontalOptions = LayoutOptions.StartAndExpand;
                NaDogodkuOverlay.WidthRequest = width * SearchRightMarginLandscapePercentage - leftOffset;

                // Horizontal stacking puts the saved locations beside the search box in landscape.
                SearchStack.Orientation = StackOrientation.Horizontal;

                if (_navigation != null)
                {
                    // In landscape, the navigation overlay occupies the right half of the page.
                    _navigation.Margin = new Thickness(width / 2, 0, 0, 0);
                }

                if (_savedLocations != null)
                {
                    _savedLocations.Margin = new Thickness(margin, 0, 0, 0);
                }

                // The route builder views are held to the left half by a right margin of half the
                // width.
                Thickness landscapeMargin = new Thickness(safeArea.Left, 0, width / 2, 0);
                if (_routeBuilderView != null)
                {
                    _routeBuilderView.Margin = landscapeMargin;
                }

                if (_routeBuilderBottom != null)
                {
                    _routeBuilderBottom.Margin = landscapeMargin;
                }
            }

            // The translation is included because the stack is pushed down by the safe top. The
            // extra 15 applies only without saved locations. For example, a stack height of 60, a
            // translation of 24 and no saved locations give 99, so a height of 800 leaves 701.
            double searchBarHeight = SearchStack.Height + SearchStack.TranslationY + (_savedLocations != null ? 0 : margin);
            availableVerticalSpace = height - searchBarHeight;
            // Raised on every allocation, even when the value has not changed.
            AvailableVerticalSpaceChanged(this, availableVerticalSpace);

            base.OnSizeAllocated(width, height);
        }

        public void Handle(MessageReportEventActionTaken msg)
        {
            // Only messages that ask for it restart the report-event auto-hide countdown.
            if (msg.ResetReportEventHideTimer)
            {
                ReportEventOverlayContent.StartHideTimer();
            }
        }

        public void Handle(PlayNaPotiAmebis msg)
        {
            
        }

        /// <summary>
        /// This is async void, so callers cannot await the animation. MinSize drops to 0 when
        /// hiding so the overlay can close fully. The hide timer is started only after Open
        /// completes and stopped after Close.
        /// </summary>
        public async void SetReportEventOverlayVisibility(bool visibility)
        {
            ReportEventOverlay.MinSize = visibility ? _settings.ReportEventOverlayMinSize : 0;

            SetUIElementVisibility(ReportEventBackground, visibility);
            if (visibility)
            {
                await ReportEventOverlay.Open();
                ReportEventOverlayContent.StartHideTimer();
            }
            else
            {
                await ReportEventOverlay.Close();
                ReportEventOverlayContent.StopHideTimer();
            }
        }

        /// <summary>
        /// The overlay grows to 60 only when it is visible and no navigation is running. Hiding it,
        /// or navigating, collapses it to 0 over 250 ms. Map margins are updated after the
        /// animation because the bottom margin includes NaDogodkuOverlay.Height.
        /// </summary>
        public async void SetNaDogodkuOverlayVisibility(bool visibility, bool isNavigating)
        {
            if (visibility && !isNavigating)
            {
                await NaDogodkuOverlay.HeightTo(60, 250);
            }
            else if (!visibility)
            {
                await NaDogodkuOverlay.HeightTo(0, 250);
            }
            else if (isNavigating)
            {
                await NaDogodkuOverlay.HeightTo(0, 250);
            }

            UpdateMapMargins();
        }

        /// <summary>
        /// Swaps the navigation view model. The old listener is detached and the auto-hide timer is
        /// disarmed. Non-null content rebuilds the overlay and anchors it, while null shrinks the
        /// overlay and closes it. UpdateNavigationUI reads _wrapperVm.NavigationItem rather than
        /// its argument, so the view model must already hold the new item.
        /// </summary>
        public async void SetNavigationContent(NaPotiViewModel content)
        {
            try
            {
                if (navigationContent != null)
                {
                    navigationContent.PropertyChanged -= NavigationContentPropertyChanged;
                }


                // Resetting the flag makes the first HasEvents change of the new content count as
                // its first one again.
                firstNavigationEventsChanged = false;

                navigationContent = content;
                // Due time and period of -1 disarm the timer (Timeout.Infinite).
                eventsHideTimer.Change(-1, -1);

                if (content != null)
                {
                    UpdateNavigationUI(content);
                    await NavigationOverlayToAnchor();

                    // IsLoading is copied once here because the listener only sees later changes.
                    if (content != null && content.Route != null)
                    {
                        navigationContent.PropertyChanged += NavigationContentPropertyChanged;
                        _wrapperVm.NavigationItemLoading = navigationContent.IsLoading;
                    }
                }
                else if (_navigation != null)
                {
                    // MinSize is cleared so Close can slide the overlay out completely. The UI
                    // update runs in the close callback, after the animation.
                    _navigation.MinSize = 0;
                    await _navigation.Close(() => { UpdateNavigationUI(content); });
                }
            }
            catch (Exception e)
            {
                logger.Error(e, $"Error in {nameof(SetNavigationContent)}");
            }
        }

        /// <summary>
        /// An existing overlay is reused by swapping its item and repositioning it. Otherwise a new
        /// overlay is built, positioned, added at opacity 0 on the UI thread and then faded in, or
        /// shown at once when animate is false.
        /// </summary>
        public async Task ShowMapInfoOverlay(IMapInfoOverlayContent content, bool animate = true)
        {
            if (_mapInfoOverlay != null)
            {
                _mapInfoOverlay.SetItem(content);
                RefreshMapInfoOverlayPosition();
            }
            else
            {
                _mapInfoOverlay = new MapInfoOverlayView(content);
                RefreshMapInfoOverlayPosition();
                await Execute.OnUIThreadAsync(async () =>
                {
                    _mapInfoOverlay.Opacity = 0;
                    ViewContainer.Children.Add(_mapInfoOverlay);
                    if (animate)
                    {
                        await _mapInfoOverlay.FadeTo(1);
                    }
                    else
                    {
                        _mapInfoOverlay.Opacity = 1;
                    }
                });
            }
        }

        /// <summary>
        /// Deactivates the overlay (close=true) first. Then, on the UI thread, it fades the overlay
        /// out and removes it only if it is still a child of ViewContainer.
        /// </summary>
        public async Task HideMapInfoOverlay(bool animate = true)
        {
            (_mapInfoOverlay as IDeactivate)?.Deactivate(true);
            await Execute.OnUIThreadAsync(async () =>
            {
                if (_mapInfoOverlay != null && ViewContainer.Children.Contains(_mapInfoOverlay))
                {
                    if (animate)
                    {
                        await _mapInfoOverlay.FadeTo(0);
                    }

                    // This is checked again because another caller may clear the field while the
                    // fade is awaited.
                    if (_mapInfoOverlay != null)
                    {
                        ViewContainer.Children.Remove(_mapInfoOverlay);
                        _mapInfoOverlay = null;
                    }
                }
            });
        }

        public bool IsMapInfoOverlayVisible()
        {
            return _mapInfoOverlay != null && ViewContainer.Children.Contains(_mapInfoOverlay);
        }

        /// <summary>
        /// In landscape, the overlay is right-aligned in half the screen width and, when
        /// size-limited, fills the height below the search bar. In portrait, it is full width and
        /// limited to 40% of the height. A HeightRequest of -1 lets it size to its content.
        /// </summary>
        private void RefreshMapInfoOverlayPosition()
        {
            if (_mapInfoOverlay != null)
            {
                Execute.OnUIThread(() =>
                {
                    double width = JallaTroForms.ScreenWidth;
                    double height = JallaTroForms.ScreenHeight;
                    Thickness safeArea = _uiHelper.GetSafeArea();
                    if (JallaTroForms.ScreenOrientation.IsLandscape())
                    {
                        _mapInfoOverlay.HorizontalOptions = LayoutOptions.EndAndExpand;
                        _mapInfoOverlay.Margin = new Thickness(8, 8, safeArea.Right + 8, safeArea.Bottom + 8);
                        // For example, a screen width of 800 with no right inset gives 800 * 0.5 -
                        // (8 + 8) = 384.
                        _mapInfoOverlay.WidthRequest = width * SearchRightMarginLandscapePercentage - _mapInfoOverlay.Margin.HorizontalThickness;
                        _mapInfoOverlay.HeightRequest = _mapInfoOverlay.Item.HasSizeLimit ? height - SearchStack.Height - SearchStack.TranslationY - _mapInfoOverlay.Margin.VerticalThickness : -1;
                    }
                    else
                    {
                        _mapInfoOverlay.HorizontalOptions = LayoutOptions.FillAndExpand;
                        _mapInfoOverlay.Margin = new Thickness(8, 8, 8, safeArea.Bottom + 8);
                        _mapInfoOverlay.WidthRequest = width - _mapInfoOverlay.Margin.HorizontalThickness;
                        // For a 400x800 portrait screen with no bottom inset, this gives a width
                        // of 384 and a limited height of 320.
                        double maxSize = height * 0.4;
                        if (!_mapInfoOverlay.Item.HasSizeLimit)
                        {
                            _mapInfoOverlay.HeightRequest = -1;
                        }
                        else
                        {
                            _mapInfoOverlay.HeightRequest = maxSize;
                        }
                    }
                });
            }
        }

        public MapEventData GetCurrentMapEventData()
        {
            // Returns null when no notification or item is present.
            return _eventNotification?.Item?.Parameter;
        }

        /// <summary>
        /// Function returns Event ID if event was on notification until now.
        /// </summary>
        /// <param name="onEventOnly"></param>
        /// <returns></returns>
        public async Task<string> HideEventNotificationForOnEvent(bool onEventOnly = false)
        {
            string eventId = null;

            // With onEventOnly true, the notification is hidden only when it is an on-event one.
            // With false, it is always hidden. In both cases, the ID is returned only for an
            // on-event notification.
            if (_eventNotification?.Item?.Parameter?.OnEvent == true)
            {
                eventId = _eventNotification.Item.Parameter?.EventId;
                if (onEventOnly)
                {
                    await HideEventNotification();
                }
            }

            if (!onEventOnly)
            {
                await HideEventNotification();
            }

            return eventId;
        }

        /// <summary>
        /// Returns false unless forceRefresh is set or both the shown data and the new data are
        /// on-event. Otherwise it swaps in the new data, refreshes the title and, for a new event,
        /// replays speech and restarts the timer.
        /// </summary>
        public bool RefreshMapEventDataNotificationForOnEvent(MapEventData data, bool forceRefresh)
        {

            var item = _eventNotification?.Item;

            if ((!forceRefresh)
                && !(item?.Parameter?.OnEvent == true && data.OnEvent))
            {
                return false;
            }

            // The event counts as new when either its ID or its OnEvent flag differs. For example,
            // the same ID that moves from not on-event to on-event counts as new.
            bool newEvent = item.Parameter.EventId != data.EventId || item.Parameter.OnEvent != data.OnEvent;

            // The UI work is not awaited, so true is returned before the swap has run.
            Execute.OnUIThreadAsync(async () =>
            {
                item.Parameter = data;
                _eventNotification.RefreshTitle();

                if (newEvent)
                {
                    await RefreshEventNotification();
                }


            });

            return true;
        }

        /// <summary>
        /// Speaks nothing for on-event data. For an event that is not on-event and whose type
        /// equals KontraVoznjaKey, the sound URL is published every time. For other events that are
        /// not on-event, speech is published only when GovorecPlayDogodki is on and the key differs
        /// from the last one.
        /// </summary>
        private void PlayEventGovorec(MapEventViewModel content)
        {
            if (!content.Parameter.OnEvent && content.Parameter.Type.Equals(_settings.KontraVoznjaKey))
            {
                _eventAggregator.PublishOnBackgroundThread(new PlayUrl(content.Parameter.SoundUrl));
            }
            else if (!content.Parameter.OnEvent
                && _settings.GovorecPlayDogodki)
            {
                // For example, EventId "42" with priority High gives the key "42_High".
                var govorecEvent = $"{content.Parameter.EventId}_{content.Parameter.Priority}";

                if (LastGovorecEvent != govorecEvent)
                {
                    if (_navigation != null)
                    {
                        // While a navigation overlay exists, the text uses the "InDistance"
                        // phrase, otherwise "InArea". Both are followed by the first span of the
                        // formatted distance.
                        _eventAggregator.PublishOnBackgroundThread(new PlayGovorecSpeech($"{content.Parameter.Title} {LocalizationManager.Localize("InDistance")} {content.DistanceFormattedText.Spans.First().Text}", _settings.GovorecTone));
                    }
                    else
                    {
                        _eventAggregator.PublishOnBackgroundThread(new PlayGovorecSpeech($"{content.Parameter.Title} {LocalizationManager.Localize("InArea")} {content.DistanceFormattedText.Spans.First().Text}", _settings.GovorecTone));
                    }
                }

                LastGovorecEvent = govorecEvent;
            }
        }

        /// <summary>
        /// Takes the notification lock and then replays the speech for the current item. It starts
        /// the hide timer for events that are not on-event and resets it for on-event ones.
        /// Exceptions are logged, and the lock is always released.
        /// </summary>
        public async Task RefreshEventNotification()
        {
            await eventNotificationShowHideLock.WaitAsync();

            try
            {
                var item = _eventNotification.Item;

                PlayEventGovorec(item);

                if (!item.Parameter.OnEvent)
                {
                    _eventNotification.StartHideTimer();
                }
                else
                {
                    _eventNotification.ResetHideTimer();
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            finally
            {
                eventNotificationShowHideLock.Release();
            }
        }

        /// <summary>
        /// The new view is created inside HideEventNotification's finished callback. That callback
        /// runs on the UI thread while the lock is still held, so the old notification is gone
        /// before the new one is added and a concurrent hide or refresh waits for it.
        /// </summary>
        public async Task ShowEventNotification(MapEventViewModel content)
        {
            try
            {
                await HideEventNotification(async () =>
                {
                    try
                    {
                        _eventNotification = new EventNotificationView(content);
                        _eventNotification.StateChanged += OnEventNotificationOverlayStateChanged;

                        // Sizing is applied before the view is added and opened, so it opens with
                        // the margins and sizes of the current orientation.
                        RefreshEventNotificationOverlaySizing();
                        try
                        {
                            PlayEventGovorec(content);
                            ViewContainer.Children.Add(_eventNotification);

                            await _eventNotification.Open();
                            if (!content.Parameter.OnEvent)
                            {
                                _eventNotification.StartHideTimer();
                            }
                            else
                            {
                                _eventNotification.ResetHideTimer();
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Error(e, $"Error in {nameof(ShowEventNotification)} - 3");
                        }
                    }
                    catch (Exception e)
                    {
                        logger.Error(e, $"Error in {nameof(ShowEventNotification)} - 2");
                    }
                });
            }
            catch (Exception e)
            {
                logger.Error(e, $"Error in {nameof(ShowEventNotification)} - 1");
            }
        }

        /// <summary>
        /// The lock taken here is released in the finally block of whichever UI-thread callback
        /// runs. It is therefore held across the close animation and the finished callback. With no
        /// notification present, finished still runs under the lock.
        /// </summary>
        public async Task HideEventNotification(Func<Task> finished = null)
        {
            await eventNotificationShowHideLock.WaitAsync();

            try
            {
                if (_eventNotification != null)
                {
                    (_mapInfoOverlay as IDeactivate)?.Deactivate(true);
                    await Execute.OnUIThreadAsync(async () =>
                    {
                        try
                        {
                            // This is checked again on the UI thread in case the notification was
                            // cleared before this callback ran.
                            if (_eventNotification != null)
                            {
                                // A Stop message is published on the aggregator before closing, so
                                // the notification's audio is halted while it goes away.
                                _eventAggregator.PublishOnBackgroundThread(new Stop());
                                // Unsubscribing before Close keeps
                                // OnEventNotificationOverlayStateChanged from also removing the
                                // view when the Closed state arrives.
                                _eventNotification.StateChanged -= OnEventNotificationOverlayStateChanged;
                                _eventNotification.StopHideTimer();

                                await _eventNotification.Close();

                                ViewContainer.Children.Remove(_eventNotification);
                                _eventNotification = null;

                                if (finished != null)
                                {
                                    await finished();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Error(e, $"Error in {nameof(HideEventNotification)}");
                        }
                        finally
                        {
                            eventNotificationShowHideLock.Release();
                        }
                    });
                }
                else
                {
                    // Without a notification, finished still runs on the UI thread under the lock,
                    // so ShowEventNotification can proceed.
                    await Execute.OnUIThreadAsync(async () =>
                    {
                        try
                        {
                            if (finished != null)
                            {
                                await finished();
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Error(e);
                        }
                        finally
                        {
                            eventNotificationShowHideLock.Release();
                        }
                    });
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
                eventNotificationShowHideLock.Release();
            }
        }

        public bool IsEventNotificationShown()
        {
            // The notification must both exist and still be in ViewContainer to count as shown.
            return _eventNotification != null && ViewContainer.Children.Contains(_eventNotification);
        }

        public ServiceAreaPriorityEnum GetEventNotificationPriority()
        {
            if (_eventNotification == null || _eventNotification.Item == null || _eventNotification.Item.Parameter == null)
            {
                // Info is reported when there is no notification or no data.
                return ServiceAreaPriorityEnum.Info;
            }

            return _eventNotification.Item.Parameter.Priority;
        }

        /// <summary>
        /// Uses a 20 margin, with the safe top added at the top. In landscape it shifts right by
        /// half the screen and adds the safe right inset. With a width of 800 and no insets, the
        /// margin is (420, 20, 20, 20). The offset is negative because MaxSize includes the top
        /// margin.
        /// </summary>
        private void RefreshEventNotificationOverlaySizing()
        {
            if (_eventNotification != null)
            {
                int eventNotificationMargin = 20;
                Thickness safeArea = _uiHelper.GetSafeArea();
                Thickness notificationMargin = new Thickness(
                    eventNotificationMargin,
                    eventNotificationMargin + safeArea.Top,
                    eventNotificationMargin,
                    eventNotificationMargin);
                if (JallaTroForms.ScreenOrientation.IsLandscape())
                {
                    notificationMargin.Left += JallaTroForms.ScreenWidth / 2;
                    notificationMargin.Right += safeArea.Right;
                }

                _eventNotification.Margin = notificationMargin;

                double maxSize = _settings.EventNotificationOverlayMaxSize + _eventNotification.Margin.Top;
                _eventNotification.MaxSize = maxSize;
                _eventNotification.HeightRequest = _settings.EventNotificationOverlayMaxSize;
                _eventNotification.Offset = -maxSize;
            }
        }

        public bool GetSearchResultsVisibility()
        {
            // InputTransparent serves as the visibility flag because SetSearchResultsVisibility
            // toggles it together with the fade.
            return !SearchBackground.InputTransparent;
        }

        /// <summary>
        /// The header padding equals the screen height minus the available space, which is the
        /// height of the search bar area (800 - 701 = 99 in the earlier example). Input is enabled
        /// only after the fade-in, but disabled before the fade-out, so taps stop reaching the
        /// results at once. The map-info overlay is hidden without awaiting.
        /// </summary>
        public async Task SetSearchResultsVisibility(bool visible)
        {
            if (visible)
            {
                _searchBackgroundItem.HeaderPadding = new Thickness(0, JallaTroForms.ScreenHeight - availableVerticalSpace, 0, 0);
                HideMapInfoOverlay();
                await SearchBackground.FadeTo(1);
                SearchBackground.InputTransparent = false;
            }
            else
            {
                SearchBackground.InputTransparent = true;
                await SearchBackground.FadeTo(0);
            }
        }

        /// <summary>
        /// Fire-and-forget on the UI thread. IsVisible is set before the fade-in and cleared only
        /// after the fade-out, so both fades can be seen.
        /// </summary>
        private void SetUIElementVisibility(View view, bool visible, bool animated = true)
        {
            Execute.OnUIThread(async () =>
            {
                if (visible)
                {
                    view.IsVisible = true;
                    if (animated)
                    {
                        await view.FadeTo(1);
                    }
                    else
                    {
                        view.Opacity = 1;
                    }
                }
                else
                {
                    if (animated)
                    {
                        await view.FadeTo(0);
                    }
                    else
                    {
                        view.Opacity = 0;
                    }

                    view.IsVisible = false;
                }
            });
        }

        public async Task NavigationOverlayClose()
        {
            if (_navigation != null)
            {
                await _navigation.Close();
            }
        }

        public async Task NavigationOverlayOpen()
        {
            if (_navigation != null)
            {
                await _navigation.Open();
            }
        }

        /// <summary>
        /// Anchor 1 is the default, the same one the auto-hide timer and the toggle command use.
        /// </summary>
        public async Task NavigationOverlayToAnchor(int anchor = 1)
        {
            if (_navigation != null)
            {
                await _navigation.OpenToAnchor(anchor);
            }
        }

        public void SetSearchBarVisibility(bool visible, bool animated = true)
        {
            SetUIElementVisibility(SearchStack, visible, animated);
        }

        public void SetShortcutsVisibility(bool visible, bool animated = true)
        {
            SetUIElementVisibility(ShortcutsGridContainer, visible, animated);
        }

        /// <summary>
        /// Slides the dashboard horizontally. Hiding moves it right by the page width and then
        /// hides it, and the duration is 0 ms when animate is false. The flag is set only after the
        /// animation, so GetDashboardVisibility reports the old value while it runs.
        /// </summary>
        public async Task SetDashboardVisibility(bool visible, bool animate = true)
        {
            await Caliburn.Micro.Execute.OnUIThreadAsync(async () =>
            {
                if (visible)
                {
                    Dashboard.Opacity = 1;
                    Dashboard.IsVisible = true;
                    await Dashboard.TranslateTo(0, 0, (uint)(animate ? 150 : 0));
                }
                else
                {
                    await Dashboard.TranslateTo(this.Width, 0, (uint)(animate ? 150 : 0));
                    Dashboard.IsVisible = false;
                    Dashboard.Opacity = 1;
                }
                _dashboardVisibility = visible;
            });
        }

        public bool GetDashboardVisibility()
        {
            return _dashboardVisibility;
        }

        /// <summary>
        /// The maximum size is the orientation's setting plus the safe bottom, capped at the screen
        /// height. The positive Offset equals that size. The left corner copies the right radius
        /// only in landscape. The right margin leaves exactly the configured width. For example, a
        /// screen width of 800, a width setting of 350 and a safe left of 30 give a right margin of
        /// 420.
        /// </summary>
        private void RefreshReportEventOverlaySizing()
        {
            bool isLandscape = JallaTroForms.ScreenOrientation.IsLandscape();

            Thickness safeArea = _uiHelper.GetSafeArea();
            double maxSize = (isLandscape ? _settings.ReportEventOverlayLandscapeMaxSize : _settings.ReportEventOverlayPortraitMaxSize) + safeArea.Bottom;
            if (maxSize > JallaTroForms.ScreenHeight)
            {
                maxSize = JallaTroForms.ScreenHeight;
            }

            ReportEventOverlay.MaxSize = maxSize;
            ReportEventOverlay.HeightRequest = maxSize;
            ReportEventOverlay.Offset = maxSize;

            ReportEventOverlay.TopLeftCornerRadius = isLandscape ? ReportEventOverlay.TopRightCornerRadius : 0;

            var width = isLandscape ? _settings.ReportEventOverlayLandscapeWidth : _settings.ReportEventOverlayPortraitWidth;

            var right = JallaTroForms.ScreenWidth - width - safeArea.Left;

            ReportEventOverlay.Margin = new Thickness(safeArea.Left, 0, right, 0);
        }

        /// <summary>
        /// Reset by SetNavigationContent. The first HasEvents change for new content only sets this
        /// flag and returns.
        /// </summary>
        bool firstNavigationEventsChanged = false;
        private void NavigationContentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("HasEvents"))
            {
                if (!firstNavigationEventsChanged)
                {
                    firstNavigationEventsChanged = true;
                    return;
                }
            }
            else if (e.PropertyName.Equals("IsLoading"))
            {
                // IsLoading is mirrored into the view model, whose NavigationItemLoading change
                // OnVmPropertyChanged forwards to the navigation overlay.
                if (BindingContext is ZemljevidWrapperViewModel vm)
                {
                    vm.NavigationItemLoading = navigationContent.IsLoading;
                }
            }
        }

        /// <summary>
        /// When no height is passed, the visible height of the navigation overlay is taken as
        /// Offset minus TranslationY. For example, an Offset of 800 and a TranslationY of 500 give
        /// 300. This height drives the map margins, the camera center, the overlay's corner radius
        /// and header padding, and the opacity of the map controls.
        /// </summary>
        public void UpdateMapMargins(double? menuHeight = null)
        {
            if (menuHeight == null)
            {
                menuHeight = _navigation != null ? -_navigation.TranslationY + _navigation.Offset : 0;
            }

            RMapView mapView = IoC.Get<RMapView>();
            Thickness safeArea = _uiHelper.GetSafeArea();

            double bottomMargin, leftMargin, rightMargin;
            if (JallaTroForms.ScreenOrientation.IsLandscape())
            {
                // In landscape the navigation overlay sits in the right half, so while navigating
                // the bottom margin is 0 and the right margin takes half the screen.
                bottomMargin = _wrapperVm.NavigationActive ? 0 : ShortcutsGridContainer.Height + NaDogodkuOverlay.Height;
                mapView.Controls.SetBottomMargin(bottomMargin, 0);

                rightMargin = _wrapperVm.NavigationActive ? JallaTroForms.ScreenWidth * SearchRightMarginLandscapePercentage : safeArea.Right;
                mapView.Controls.SetRightMargin(rightMargin, rightMargin);
            }
            else
            {
                // In portrait while navigating, the overlay height alone sets the bottom margin.
                // Otherwise the larger of it and the shortcuts plus NaDogodku height is used.
                bottomMargin = _wrapperVm.NavigationActive ? menuHeight.Value : Math.Max(menuHeight.Value, ShortcutsGridContainer.Height + NaDogodkuOverlay.Height);
                mapView.Controls.SetBottomMargin(bottomMargin, bottomMargin);

                rightMargin = 0;
                mapView.Controls.SetRightMargin(rightMargin, rightMargin);
            }

            leftMargin = safeArea.Left;
            mapView.Controls.SetLeftMargin(leftMargin, leftMargin);

            RMapCameraRelativeCenter center = RMapCameraRelativeCenter.NavigationDefault;

            // For example, in landscape while navigating with a width of 800 and no left inset,
            // the right margin is 400, so centerX is 0.5 and x is 0.25, the middle of the left
            // half. In portrait, a bottom margin of 300 on an 800 height gives centerY 0.375 and y
            // 0.475. A centerY of 0.05 or less keeps the default Y.
            double centerX = (rightMargin - leftMargin) / JallaTroForms.ScreenWidth;
            double centerY = bottomMargin / JallaTroForms.ScreenHeight;
            centerY = centerY > 0.5 ? 0.5 : centerY;
            double x = (1 - centerX) / 2;
            double y = centerY > 0.05 ? 1 - centerY - 0.15 : center.Y;

            // The camera center is moved only while the map tracks the user.
            if (mapView.UserTrackingMode != Lanvatec.AppXam.Map.DTO.RMapUserTrackingMode.None)
            {
                mapView.SetCameraRelativeCenter(new RMapCameraRelativeCenter(x, y));
            }

            if (_navigation != null)
            {
                double topOffset = safeArea.Top;
                double rightOffset = safeArea.Right;

                double containerHeight = JallaTroForms.ScreenHeight - topOffset;

                double paddingMaximum = 5;
                // The corner radius shrinks from 5 to 0 as the overlay grows from 90% to 100% of
                // the container. For example, a container of 776 with a menu height of 737.2 gives
                // 5 * (1 - 0.5) = 2.5.
                double containerMaximumPoint = containerHeight * 0.90;
                if (menuHeight > containerMaximumPoint)
                {
                    double radius = paddingMaximum * (1 - ((menuHeight.Value - containerMaximumPoint) / (containerHeight - containerMaximumPoint)));
                    _navigation.TopLeftCornerRadius = radius;
                    _navigation.TopRightCornerRadius = radius;
                }
                else
                {
                    _navigation.TopLeftCornerRadius = paddingMaximum;
                    _navigation.TopRightCornerRadius = paddingMaximum;
                }

                // Past 99% of the container, the top padding grows toward the safe top. For
                // example, with a top of 24, a screen of 800 and a container of 776, the point is
                // 768.24, and a menu height of 800 gives 24.
                double paddingMaximumPoint = containerHeight * 0.99;
                double value = topOffset * ((menuHeight.Value - paddingMaximumPoint) / (JallaTroForms.ScreenHeight - paddingMaximumPoint));
                if (menuHeight > paddingMaximumPoint)
                {
                    _navigation.HeaderPadding = new Thickness(0, value, rightOffset, 0);
                }
                else
                {
                    _navigation.HeaderPadding = new Thickness(0, 0, rightOffset, 0);
                }

                if (!JallaTroForms.ScreenOrientation.IsLandscape())
                {
                    // In portrait, the map controls fade from full opacity at 75% of the space
                    // below the search bar to 0 at 90% of the container, clamped at 0.
                    double minimumPoint = (JallaTroForms.ScreenHeight - SearchStack.Height - SearchStack.TranslationY) * 0.75;
                    if (menuHeight > minimumPoint)
                    {
                        double opacity = 1 - Math.Min(1, ((menuHeight.Value - minimumPoint) / (containerMaximumPoint - minimumPoint)));
                        mapView.Controls.SetOpacity(opacity);
                    }
                    else
                    {
                        mapView.Controls.SetOpacity(1);
                    }
                }
                else
                {
                    mapView.Controls.SetOpacity(1);
                }
            }
        }

        private void ShowRouteEvents()
        {
            Execute.OnUIThread(async () =>
            {
                if (_navigation != null)
                {
                    HandleNavigationMaxSize();
                    await _navigation.Open(() => { eventsHideTimer.Change(_settings.NavigationNotificationDuration, 0); });
                }
            });
        }

        /// <summary>
        /// Sets the maximum size, height and offset to the screen height, so a fully opened
        /// navigation overlay covers the screen. Nothing happens without both content and an
        /// overlay.
        /// </summary>
        private void HandleNavigationMaxSize()
        {
            if (navigationContent != null && _navigation != null)
            {
                double maxSize = JallaTroForms.ScreenHeight;

                _navigation.MaxSize = maxSize;
                _navigation.HeightRequest = maxSize;
                _navigation.Offset = maxSize;
            }
        }

        /// <summary>
        /// Rebuilds the shortcut buttons on the UI thread. Each shortcut gets its own star column,
        /// so all of them share the width equally. Every button is created from the
        /// ShortcutTemplate resource, and the background is taken from the current theme.
        /// </summary>
        public void RefreshShortcuts()
        {
            Execute.OnUIThread(() =>
            {
                var shortcuts = Init.ShortcutsViewModelList().ToList();
                ShortcutsGrid.Children.Clear();
                ShortcutsGrid.ColumnDefinitions.Clear();
                for (int i = 0; i < shortcuts.Count; i++)
                {
                    View item = (Resources["ShortcutTemplate"] as DataTemplate).CreateContent() as View;

                    item.BindingContext = shortcuts[i];

                    ShortcutsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    Grid.SetColumn(item, i);
                    ShortcutsGrid.Children.Add(item);
                }

                ShortcutsGridContainer.BackgroundColor = IoC.Get<ResourcesManager>().ShortcutsColor;
            });
        }

        /// <summary>
        /// Dispatches on the changed property name. The overlays for Back, RouteBuilder and
        /// RouteBuilderBottomData are added or removed to follow whether the value is null, the
        /// saved locations are rebuilt on Items, and the loading flag is forwarded to the
        /// navigation overlay.
        /// </summary>
        private void OnVmPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindingContext is ZemljevidWrapperViewModel vm)
            {
                // Back.
                if (e.PropertyName.Equals("Back"))
                {
                    // A back button is added only when none exists and removed only when one
                    // exists.
                    if (vm.Back == null && _backContainer != null)
                    {
                        ViewContainer.Children.Remove(_backContainer);
                        _backContainer = null;
                        return;
                    }
                    else if (vm.Back != null && _backContainer == null)
                    {
                        _backContainer = new BackActionButtonView(vm.Back);
                        ViewContainer.Children.Add(_backContainer);
                        return;
                    }
                }
                else if (e.PropertyName.Equals("RouteBuilder"))
                {
                    // Route builder.
                    if (vm.RouteBuilder == null && _routeBuilderView != null)
                    {
                        ViewContainer.Children.Remove(_routeBuilderView);
                        _routeBuilderView = null;
                        return;
                    }
                    else if (vm.RouteBuilder != null)
                    {
                        // Any non-null RouteBuilder replaces the existing view with a new view
                        // bound through the Caliburn ViewModelBinder.
                        if (_routeBuilderView != null && ViewContainer.Children.Contains(_routeBuilderView))
                        {
                            ViewContainer.Children.Remove(_routeBuilderView);
                        }

                        var item = new RouteBuilderMapOverlayView()
                        {
                            VerticalOptions = LayoutOptions.Start,
                        };

                        Caliburn.Micro.Xamarin.Forms.ViewModelBinder.Bind(vm.RouteBuilder, item, null);

                        _routeBuilderView = item;

                        if (_routeBuilderBottom != null && ViewContainer.Children.Contains(_routeBuilderBottom))
                        {
                            // Inserted directly after the bottom view, the top view is drawn above
                            // it.
                            ViewContainer.Children.Insert(ViewContainer.Children.IndexOf(_routeBuilderBottom) + 1, _routeBuilderView);
                        }
                        else
                        {
                            ViewContainer.Children.Add(_routeBuilderView);
                        }

                        // The route builder view model is activated only when it implements
                        // IActivate.
                        if (vm.RouteBuilder is IActivate activable)
                        {
                            activable.Activate();
                        }
                    }
                }
                else if (e.PropertyName.Equals("RouteBuilderBottomData"))
                {
                    // Route builder.
                    if (vm.RouteBuilderBottomData == null && _routeBuilderBottom != null)
                    {
                        ViewContainer.Children.Remove(_routeBuilderBottom);
                        _routeBuilderBottom = null;
                        return;
                    }
                    else
                    {
                        if (_routeBuilderBottom != null && ViewContainer.Children.Contains(_routeBuilderBottom))
                        {
                            ViewContainer.Children.Remove(_routeBuilderBottom);
                        }

                        // The bottom view is recreated and given its safe-area padding before it
                        // is inserted. The insertion is posted to the UI thread.
                        _routeBuilderBottom = new RouteBuilderBottomView(vm.RouteBuilderBottomData);
                        RefreshRouteBuilderBottomPosition();

                        Execute.OnUIThread(() =>
                        {
                            if (_routeBuilderView != null && ViewContainer.Children.Contains(_routeBuilderView))
                            {
                                // Inserted at the route builder view's index, the bottom view
                                // lands beneath it in drawing order.
                                ViewContainer.Children.Insert(ViewContainer.Children.IndexOf(_routeBuilderView), _routeBuilderBottom);
                            }
                            else
                            {
                                ViewContainer.Children.Add(_routeBuilderBottom);
                            }
                        });
                    }
                }
                else if (e.PropertyName.Equals("Items"))
                {
                    // Saved locations.
                    RefreshSavedLocations(vm);
                }
                else if (e.PropertyName.Equals("NavigationItemLoading") && _navigation != null)
                {
                    _navigation.Loading = vm.NavigationItemLoading;
                }
            }
        }

        /// <summary>
        /// Each read returns a new delegate. It updates the existing bottom view in place and does
        /// nothing when none exists.
        /// </summary>
        public Action<RouteBuilderBottomData> UpdateRouteBuilderBottomData => (data) =>
        {
            if (_routeBuilderBottom != null)
            {
                _routeBuilderBottom.Set(data);
            }
        };

        /// <summary>
        /// The old saved-locations view is always removed first, and a new one is added only for a
        /// non-empty list, built from a copy of Items. Whether it exists changes the
        /// searchBarHeight margin in OnSizeAllocated.
        /// </summary>
        private void RefreshSavedLocations(ZemljevidWrapperViewModel vm)
        {
            if (_savedLocations != null)
            {
                SearchStack.Children.Remove(_savedLocations);
                _savedLocations = null;
            }

            if (vm.Items != null && vm.Items.Count > 0)
            {
                _savedLocations = new SavedLocationsView(vm.Items.ToList());
                SearchStack.Children.Add(_savedLocations);
            }
        }

        /// <summary>
        /// The overlay is removed for good when the view model has no NavigationItem. Otherwise it
        /// is rebuilt from the view model, sized to the screen, wired to the map margins and the
        /// timer, and reinserted.
        /// </summary>
        private void UpdateNavigationUI(NaPotiViewModel content)
        {
            // Navigation.
            if (_wrapperVm.NavigationItem == null && _navigation != null)
            {
                ViewContainer.Children.Remove(_navigation);
                _navigation = null;
                return;
            }
            else if (_navigation != null && ViewContainer.Children.Contains(_navigation))
            {
                ViewContainer.Children.Remove(_navigation);
            }

            // The toggle command sends a fully open overlay back to anchor 1 and opens it from any
            // other state.
            _navigation = new NavigationOverlayView(_wrapperVm.NavigationItem, _wrapperVm.NavigationCloseCommand, new Command(() =>
            {
                if (_navigation != null)
                {
                    if (_navigation.State == VerticalSlideViewState.Open)
                    {
                        NavigationOverlayToAnchor();
                    }
                    else
                    {
                        NavigationOverlayOpen();
                    }
                }
            }))
            {
                MinSize = _settings.NavigationOverlayMinSize,
                Loading = _wrapperVm.NavigationItemLoading,
            };

            HandleNavigationMaxSize();
            // Every layout update passes the overlay's current height to UpdateMapMargins.
            _navigation.LayoutUpdated += (s, height) =>
            {
                UpdateMapMargins(height);
            };

            // A drag disarms the auto-hide timer, so it cannot snap the overlay back after the
            // user moves it.
            _navigation.LayoutDragged += (s, height) =>
            {
                eventsHideTimer.Change(-1, -1);
            };

            // Inserted at child index 2 of ViewContainer, which fixes its place in the drawing
            // order relative to the other overlays.
            ViewContainer.Children.Insert(2, _navigation);
        }

        private void RefreshRouteBuilderBottomPosition()
        {
            if (_routeBuilderBottom != null)
            {
                Thickness safeArea = _uiHelper.GetSafeArea();
                // Unlike OnSizeAllocated, this also resets the left, top and right padding to 0.
                _routeBuilderBottom.Padding = new Thickness(0, 0, 0, safeArea.Bottom);
            }
        }

        private void RefreshShortcutsPosition()
        {
            Thickness safeArea = _uiHelper.GetSafeArea();
            int shortcutVerticalPadding = 60;
            // The height is 60 plus the safe bottom, for example 94 with an inset of 34. The grid
            // margin keeps the buttons above the inset.
            ShortcutsGridContainer.HeightRequest = shortcutVerticalPadding + safeArea.Bottom;
            ShortcutsGrid.Margin = new Thickness(0, 0, 0, safeArea.Bottom);
        }

        private void OnEventNotificationOverlayStateChanged(object sender, VerticalSlideViewState e)
        {
            // Handles closes that HideEventNotification did not start, since it unsubscribes
            // before closing. The timer is stopped and the view is removed and cleared.
            if (e == VerticalSlideViewState.Closed
                && _eventNotification != null
                && ViewContainer.Children.Contains(_eventNotification))
            {
                _eventNotification.StopHideTimer();

                ViewContainer.Children.Remove(_eventNotification);
                _eventNotification = null;
            }
        }
    }
}
