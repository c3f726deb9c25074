/*
 * Drives the overlay where the user edits an ordered list of waypoint entries and sees the
 * resulting route previewed on the shared map wrapper. Instance builds it from
 * RouteBuilderOptions. Typing into the focused entry runs a geocoding search whose results call
 * Select, and selecting, swapping or removing entries, or activating the overlay, recomputes the
 * route. Searches and route calculations each keep their latest CancellationTokenSource, so a new
 * request cancels the previous one's token. The computed route is kept in route, its title follows
 * Title, and the options' button gets it as a command parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Data.DTO;
using JallaTro.Data.DTO.Routing;
using JallaTro.Data.UserRoute;
using JallaTro.Localization.Manager;
using JallaTro.Service;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Other.ZemljevidWrapperComponents
{
    /// <summary>
    /// Route builder overlay: edits the waypoints (search, add, swap, remove), computes the route
    /// through them and previews it on the map.
    /// </summary>
    public class RouteBuilderMapOverlayViewModel : RScreen
    {
        private readonly GeoCodingService _geoCodingService;
        private readonly RoutingService _routingService;
        private readonly SensorService _sensorService;
        private readonly MapEventService _mapEventService;
        /// <summary>
        /// Replaced by Instance. This empty instance is used only when the view model is created
        /// without it.
        /// </summary>
        private RouteBuilderOptions options = new RouteBuilderOptions();
        /// <summary>
        /// The entry whose text changes start searches. It is set by the entry's Focused command
        /// and cleared on Select or when a start or end is cleared.
        /// </summary>
        private RouteBuilderEntry focused;
        private CancellationTokenSource searchCts;
        private CancellationTokenSource routeCts;
        /// <summary>
        /// The last computed route. It is null while any entry has no place or after routing
        /// returned nothing.
        /// </summary>
        private UserRouteNew route;

        public RouteBuilderMapOverlayViewModel(IEventAggregator eventAggregator, GeoCodingService geoCodingService, RoutingService routingService, SensorService sensorService, MapEventService mapEventService) : base(eventAggregator)
        {
            _geoCodingService = geoCodingService;
            _routingService = routingService;
            _sensorService = sensorService;
            _mapEventService = mapEventService;
        }

        /// <summary>A new overlay for the options; at least a start and an end entry are shown.</summary>
        public static RouteBuilderMapOverlayViewModel Instance(RouteBuilderOptions options)
        {
            var vm = IoC.Get<RouteBuilderMapOverlayViewModel>();
            vm.options = options;
            vm.Title = options.Title;
            vm.TitleVisible = options.TitleVisible;
            vm.CanEdit = options.CanEdit;
            vm.Back = options.Back;
            // Missing waypoints are padded with empty entries, e.g. one waypoint gives the list
            // [it, null], so an empty end entry is shown.
            var waypoints = options.Waypoints?.ToList() ?? new List<Feature<GCFeatureProperties>>();
            while (waypoints.Count < 2)
                waypoints.Add(null);
            // Entries are created after CanEdit is assigned above, because each entry copies
            // CanEdit when it is created.
            foreach (var waypoint in waypoints)
                vm.Items.Add(vm.CreateEntry(waypoint));
            return vm;
        }

        private string title;
        public string Title
        {
            get => title;
            set
            {
                // Set returns true only when the title changed. The new title is copied onto the
                // current route. Each newly calculated route also takes Title in CalculateRoute.
                if (Set(ref title, value) && route != null)
                    route.Title = value;
            }
        }

        private bool titleVisible;
        public bool TitleVisible { get => titleVisible; set => Set(ref titleVisible, value); }

        private bool canEdit = true;
        public bool CanEdit { get => canEdit; set => Set(ref canEdit, value); }

        public ICommand Back { get; private set; }

        public ObservableCollection<RouteBuilderEntry> Items { get; } = new ObservableCollection<RouteBuilderEntry>();

        public ObservableCollection<IGeoCodingItem> SearchResults { get; } = new ObservableCollection<IGeoCodingItem>();

        public ICommand AddViaPoint => new Command(() =>
        {
            // Inserted before the last entry so the end stays last, e.g. with only a start and an
            // end it goes to index 1. No route is calculated, since the new entry has no place
            // yet.
            Items.Insert(Math.Max(0, Items.Count - 1), CreateEntry(null));
            RefreshView();
        });

        /// <summary>Swaps the given entry with the one after it.</summary>
        public ICommand SwapLocations => new Command<RouteBuilderEntry>(entry =>
        {
            var i = Items.IndexOf(entry);
            // An entry that isn't in the list gives -1, and the last entry has nothing after it,
            // so both are ignored.
            if (i < 0 || i >= Items.Count - 1)
                return;
            Items.Move(i, i + 1);
            RefreshView();
            _ = CalculateRoute();
        });

        protected override void OnActivate()
        {
            base.OnActivate();
            RefreshView();
            // Calculating on activation previews preset waypoints at once. If any entry is empty,
            // it clears the preview instead.
            _ = CalculateRoute();
        }

        /// <summary>Closes open search results first; otherwise leaves the builder through Back.</summary>
        public bool? OnBackButtonPressed(object sender)
        {
            // Always returns true, so the back press is treated as handled here in both cases.
            if (SearchResults.Count > 0)
                Execute.OnUIThread(() => { SearchResults.Clear(); NotifyOfPropertyChange(nameof(SearchResults)); });
            else
                Back?.Execute(null);
            return true;
        }

        public void OnSelectRouteFromMap(string routeId)
        {
            // Only the route this builder calculated is fitted. Taps on other route ids are
            // ignored.
            if (route != null && route.Id == routeId)
                IoC.Get<ZemljevidWrapperViewModel>().FitCameraToRoutes(route);
        }

        private RouteBuilderEntry CreateEntry(Feature<GCFeatureProperties> waypoint)
        {
            // The entry copies CanEdit only at creation, so a later change to CanEdit does not
            // reach existing entries.
            var entry = new RouteBuilderEntry { Data = waypoint, Title = waypoint?.properties?.Title, CanEdit = CanEdit, DtIcon = DtLabelNames.IconMapPoint };
            entry.Focused = new Command(() => focused = entry);
            // Unfocusing changes nothing, so the entry stays the search target until Select or
            // clearing resets focused.
            entry.Unfocused = new Command(() => { });
            // Removing leaves at least two entries; a start or end is cleared instead.
            entry.RemoveEntryTap = new Command(() =>
            {
                if (Items.Count > 2)
                    Items.Remove(entry);
                else
                {
                    focused = null;
                    entry.Data = null;
                    entry.Title = null;
                }
                RefreshView();
                _ = CalculateRoute();
            });
            // Only the focused entry's title changes start a search. Titles set by Select or by
            // clearing a start or end come after focused is reset, so they do not search.
            entry.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(RouteBuilderEntry.Title) && focused == entry)
                    _ = Search(entry, entry.Title);
            };
            return entry;
        }

        private async Task Search(RouteBuilderEntry entry, string query)
        {
            // The local cts holds this call's own token. A later search that replaces searchCts
            // cancels this token, which the check after the await reads.
            searchCts?.Cancel();
            var cts = searchCts = new CancellationTokenSource();
            // May return null. The search then gets a null longitude and latitude.
            var location = _sensorService.GetLastPublishedLocationData();
            var results = await _geoCodingService.Search(query?.Trim(), (location?.Longitude, location?.Latitude), cts);
            // A newer search has started, so these results are discarded and the list keeps the
            // newer ones.
            if (cts.IsCancellationRequested)
                return;
            var items = results.ToItemsList();
            foreach (var item in items.OfType<SearchResultItem>())
                item.CmdAction = new Command(() => Select(entry, item.Data));
            Execute.OnUIThread(() =>
            {
                SearchResults.Clear();
                foreach (var item in items)
                    SearchResults.Add(item);
                // The view's visibility binding reads the list's count, so the list is announced again.
                NotifyOfPropertyChange(nameof(SearchResults));
            });
        }

        private void Select(RouteBuilderEntry entry, Feature<GCFeatureProperties> waypoint)
        {
            // Cleared before Title is set so the title change does not start a new search for the
            // chosen place's name.
            focused = null;
            entry.Data = waypoint;
            entry.Title = waypoint.properties?.Title;
            Execute.OnUIThread(() => { SearchResults.Clear(); NotifyOfPropertyChange(nameof(SearchResults)); });
            _ = CalculateRoute();
        }

        /// <summary>
        /// Routes through the entries once each has a place, then previews the route with its time, length and
        /// status; the options' button gets the route and status as its command parameter. While an entry has no
        /// place there is no route: the preview and the button's route are cleared.
        /// </summary>
        private async Task CalculateRoute()
        {
            var wrapper = IoC.Get<ZemljevidWrapperViewModel>();
            // Cancels any running calculation even when this call returns early below.
            routeCts?.Cancel();
            if (Items.Any(x => x.Data == null))
            {
                route = null;
                if (options.Button != null)
                    options.Button.CommandParameter = null;
                // Clearing the preview with an empty list removes the previous route from the map.
                Execute.OnUIThread(() => wrapper.ShowRouteBuilderPreview(new List<UserRouteNew>(), null));
                return;
            }
            // From here on, cancellation by a newer calculation ends this one through the empty
            // OperationCanceledException catch.
            var cts = routeCts = new CancellationTokenSource();
            try
            {
                var newRoute = await _routingService.GetRouteNew(Items.Select(x => x.Data).ToList(), "EPSG:3912", options.Profile, options.IsDetour, cts);
                // Routing gave no route: the preview is cleared and shows the localized error text
                // in place of the time and length.
                if (newRoute == null)
                {
                    route = null;
                    wrapper.ShowRouteBuilderPreview(new List<UserRouteNew>(), new RouteBuilderBottomData { Text = LocalizationManager.Localize("GeoCodingView_CouldNotCalculateRoute") });
                    return;
                }
                newRoute.Title = Title;
                newRoute.LoadEvents(_mapEventService.GetEventContentEntries());
                // Status for the whole route from chainage 0. It may be null, and then the route's
                // own real and optimal times are used below.
                var status = await _routingService.PostRouteStatusRequest(newRoute.Routing, 0, cts);
                route = newRoute;
                var props = newRoute.Routing.properties;
                // The colour value compares real against optimal time to the end, taking the live
                // status when present and the route's properties otherwise.
                var value = RouteStatusResponseDTO.GetRouteSegmentColorValue(status?.RealToEndTTMs ?? props.RealTTMs, status?.OptimalToEndTTMs ?? props.OptimalTTMs);
                if (options.Button != null)
                    options.Button.CommandParameter = new RouteBuilderResponse { Route = newRoute, Status = status };
                // The displayed time uses the same preference, live status first and the route's
                // own real time otherwise.
                var time = TimeSpan.FromMilliseconds(status?.RealToEndTTMs ?? props.RealTTMs).RToString();
                var routes = new List<UserRouteNew> { newRoute };
                // The bottom text shows the time and the length divided by 1000 with one decimal
                // place, followed by km.
                Execute.OnUIThread(() => wrapper.ShowRouteBuilderPreview(routes, new RouteBuilderBottomData
                {
                    Text = $"{time} · {props.Length / 1000:N1} km",
                    Color = Color.FromHex(RouteStatusResponseDTO.GetNaPotiRouteColor(value, true)),
                    IsRoadClosed = newRoute.IsRoadClosed,
                    RightButton = options.Button,
                    ShowTravelTime = true
                }, newRoute.Id));
                // Then the traffic colours from the status and the route's label, which a tap selects.
                var coordinates = newRoute.Routing.features.Select(f => f.geometry).OfType<Lanvatec.Owin.Common.GeoJSON.Geometry.LineString>().SelectMany(l => l.coordinates).ToList();
                // The label sits at the middle coordinate of all line coordinates taken in order,
                // e.g. 9 coordinates give index 4.
                var label = new Feature<IRMapViewLabelFeatureProperties>(new RouteBuilderLabel { RouteBuilderId = newRoute.Id, Title = time })
                {
                    geometry = Lanvatec.Owin.Common.GeoJSON.Geometry.Point.CreateFromLonLat(coordinates[coordinates.Count / 2].ElementAt(0), coordinates[coordinates.Count / 2].ElementAt(1))
                };
                // Without a status the route gets an empty traffic overlay. The overlay and label
                // dictionaries are both keyed by the route's id.
                wrapper.UpdateRouteBuilderRoutes(routes,
                    new Dictionary<string, IList<Feature<RoutingFCDProperties>>> { [newRoute.Id] = status?.Apply(newRoute.Routing, 0, false).FCDOverlay ?? new List<Feature<RoutingFCDProperties>>() },
                    new Dictionary<string, Feature<IRMapViewLabelFeatureProperties>> { [newRoute.Id] = label }, newRoute.Id);
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void RefreshView()
        {
            // Runs on the UI thread and does nothing when no view is attached or the attached view
            // is of another type.
            Execute.OnUIThread(() => (GetView() as Views.Other.ZemljevidWrapperComponents.RouteBuilderMapOverlayView)?.RefreshLocationsContainer());
        }
    }
}
