/*
 * Drives a place-search screen: typed text is debounced by a one-shot timer that calls Search,
 * which queries the geocoding service biased toward the last known device position and turns the
 * hits into list items. The visible list is rebuilt as a new collection on the UI thread, prefixed
 * by optional fixed entries (pick from map, current location) that Parameter's display-option
 * flags enable, and restyled each time. Choosing an item records it as a recent search, persisted
 * through Settings as a GCResponse of features, and then hands it to Parameter's
 * SearchResultSelectedAction. The home and work shortcuts either return the saved location or open
 * a place editor first, and OnActivate reloads titles and recent searches from settings.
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
using JallaTro.EventAggregatorMessage.Overlay;
using JallaTro.Service;
using JallaTro.Settings;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.Core.Interfaces;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using Xamarin.Forms;
using JallaTro.Resources;
using JallaTro.Localization.Manager;

namespace JallaTro.ViewModels.Other
{
    /// <summary>
    /// The list items come from RScreenList; every rebuild here assigns a fresh
    /// ObservableCollection to Items instead of mutating it, except the delete command of a recent
    /// item.
    /// </summary>
    public class GeoCodingViewModel : RScreenList<IGeoCodingItem>
    {
        /// <summary>
        /// Backing field for Parameter; left null until read or assigned, then filled with default
        /// display options by the getter.
        /// </summary>
        GeoCodingViewModelData parameter;
        
        private readonly Settings.Settings _settings;
        private readonly ShellViewModel _shellVm;
        private readonly GeoCodingService _geoCodingService;
        private readonly SensorService _sensorService;
        private readonly ResourcesManager _resourcesManager;

        IPlatformUIElementHelper _uiHelper;
        
        /// <summary>
        /// Fixed entries built once in the constructor and reused across rebuilds; AddDefaultItems
        /// decides on each rebuild whether they are shown.
        /// </summary>
        IGeoCodingItem useCurrentLocationItem;
        IGeoCodingItem pickFromMapItem;

        /// <summary>
        /// Newest first, capped at MaxRecentSearches; SetRecentSearches replaces this with an
        /// ObservableCollection of RecentSearchItem wrappers.
        /// </summary>
        IList<IGeoCodingItem> recentSearches = new List<IGeoCodingItem>();

        /// <summary>
        /// Holds the source of the running search so the next Search call can cancel it; only the
        /// newest query is meant to reach SetSearchResults.
        /// </summary>
        CancellationTokenSource searchCts;

        public GeoCodingViewModelData Parameter
        {
            // Defaults when no caller set a parameter: header, pick-from-map, header padding and
            // recent searches are on, while the search bar and the current-location entry are off.
            get => parameter ?? (parameter = new GeoCodingViewModelData(displayOptions: SearchResultsDisplayOptions.DisplayHeader | SearchResultsDisplayOptions.CanPickFromMap | SearchResultsDisplayOptions.UseHeaderPadding | SearchResultsDisplayOptions.DisplayRecentSearches));
            set => Set(ref parameter, value);
        }

        
        /// <summary>
        /// Callback handed to the place editor: it first returns to the root page, then forwards
        /// the edited item; the "as" cast passes null for anything that is not a SearchResultItem.
        /// The expression body makes a new Command on every read.
        /// </summary>
        ICommand PlaceEditedCommand => new Command(async item =>
                                                                           {
                                                                               await GoBackToRootAsync();
                                                                               Parameter.SearchResultSelectedAction?.Invoke(item as SearchResultItem);
                                                                           }
                                                                           );

        public ICommand HomeTapCommand => new Command(async () =>
                                                                   {
                                                                       // No saved home yet, so open the editor for the Home
                                                                       // slot and let PlaceEditedCommand finish the
                                                                       // selection; otherwise the stored feature is turned
                                                                       // into an item and returned at once.
                                                                       if (_settings.HomeLocationNew == null)
                                                                           await NavigateToViewModelAsync<PlaceEditorViewModel>(new PlaceEditorViewModelData(SavedLocationListItemType.Home, item => PlaceEditedCommand.Execute(item)));
                                                                       else
                                                                       {
                                                                           Parameter.SearchResultSelectedAction?.Invoke(GCFeatureToItem(_settings.HomeLocationNew));
                                                                       }
                                                                   }
                                                                  );

        public ICommand WorkTapCommand => new Command(async () =>
                                                                   {
                                                                       // Same flow as HomeTapCommand, applied to the work
                                                                       // slot.
                                                                       if (_settings.WorkLocationNew == null)
                                                                           await NavigateToViewModelAsync<PlaceEditorViewModel>(new PlaceEditorViewModelData(SavedLocationListItemType.Work, item => PlaceEditedCommand.Execute(item)));
                                                                       else
                                                                       {
                                                                           Parameter.SearchResultSelectedAction?.Invoke(GCFeatureToItem(_settings.WorkLocationNew));
                                                                       }
                                                                   }
                                                                  );

        /// <summary>
        /// Published on a background thread so subscribers can drop focus from the search field
        /// when the list is touched.
        /// </summary>
        public ICommand ListViewTouchStartCommand => new Command(() => _eventAggregator.PublishOnBackgroundThread(new MessageUnfocusSearch()));

        private DtLabelNames recentSearchIcon => DtLabelNames.IconHistory;
        private DtLabelNames searchResultIcon => DtLabelNames.IconMapPoint;

        private DtLabelNames homeIcon => DtLabelNames.IconHomeActive;
        private DtLabelNames workIcon => DtLabelNames.IconWorkActive;

        Thickness headerPadding;

        public Thickness HeaderPadding
        {
            get => headerPadding;
            set => Set(ref headerPadding, value);
        }

        string homeAddressTitle;
        public string HomeAddressTitle
        {
            get => homeAddressTitle;
            set => this.Set(ref homeAddressTitle, value);
        }

        string workAddressTitle;
        public string WorkAddressTitle
        {
            get => workAddressTitle;
            set => this.Set(ref workAddressTitle, value);
        }

        /// <summary>
        /// Write-only switch that recomputes header and search-bar visibility from the flags; only
        /// Recent also rebuilds the list. Example: with DisplayHeader set, assigning Search hides
        /// the header and assigning Recent or NoResults shows it.
        /// </summary>
        DisplayedResultsType ResultsType
        {
            set
            {
                HeaderVisible = (Parameter.DisplayOptions & SearchResultsDisplayOptions.DisplayHeader) != 0 && value != DisplayedResultsType.Search;
                SearchBarVisible = (Parameter.DisplayOptions & SearchResultsDisplayOptions.DisplaySearchBar) != 0;
                if (value == DisplayedResultsType.Recent)
                {
                    // With recent searches turned off, an empty list is passed so only the default
                    // entries appear.
                    var itemsList = AddDefaultItems((Parameter.DisplayOptions & SearchResultsDisplayOptions.DisplayRecentSearches) == 0 ? new List<IGeoCodingItem>() : recentSearches);
                    Execute.OnUIThread(() =>
                                       {
                                           ApplyStyle(itemsList);
                                           Items = new ObservableCollection<IGeoCodingItem>(itemsList);
                                       }
                                      );
                }
            }
        }

        bool headerVisible;
        public bool HeaderVisible
        {
            get => headerVisible;
            set => Set(ref headerVisible, value);
        }

        bool searchBarVisible;
        public bool SearchBarVisible
        {
            get => searchBarVisible;
            set => Set(ref searchBarVisible, value);
        }

        Timer searchDebounceTimer;
        string searchDebounceString;

        /// <summary>
        /// Debounce delay in milliseconds used as the timer's due time.
        /// </summary>
        uint SearchDebounceInterval => 100;

        public string SearchText
        {
            get => searchText;
            set
            {
                try
                {
                    // Set returns true only on a real change, and the extra comparison skips
                    // restarting for a string already scheduled. Each change pushes the one-shot
                    // timer 100 ms out, so typing "a" then "b" within 100 ms fires one search for
                    // "ab".
                    if (Set(ref searchText, value) && value != searchDebounceString)
                    {
                        searchDebounceTimer.Change(SearchDebounceInterval, Timeout.Infinite);
                        searchDebounceString = value;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed so a binding write into this setter never
                    // throws.
                    logger.Error(ex, $"Error in set {nameof(SearchText)}");
                }
            }
        }

      
        string searchText;

        public GeoCodingViewModel(IEventAggregator eventAggregator, Settings.Settings settings, ShellViewModel shellVm,
            GeoCodingService geoCodingService, SensorService sensorService, ResourcesManager resourcesManager, IPlatformUIElementHelper uiHelper) : base(eventAggregator, LocalizationManager.Localize("GeoCodingView"))
        {
            _settings = settings;
            _shellVm = shellVm;
            _geoCodingService = geoCodingService;
            _sensorService = sensorService;
            _resourcesManager = resourcesManager;
            _uiHelper = uiHelper;
            // Orientation changes can change the safe area, so existing items are restyled to pick
            // up the new left margin.
            JallaTroForms.ScreenOrientationChange += (s, e) =>
            {
                RefreshItems();
            };
            // The timer is created disabled; its callback reads SearchText when it fires, so it
            // searches the latest text rather than the value that armed it.
            searchDebounceTimer = new Timer(async s => await Search(SearchText), null, Timeout.Infinite, Timeout.Infinite);
            useCurrentLocationItem = new SearchResultItem()
            {
                DtIcon = DtLabelNames.IconCrosshair,
                DtIconFontAttributes = FontAttributes.Bold,
                Title = LocalizationManager.Localize("GeoCodingViewModel_CurrentLocation"),
                Description = LocalizationManager.Localize("GeoCodingViewModel_LocationDescription"),
                CmdAction = new Command(async () =>
                                        {
                                            // Does nothing while location monitoring is off.
                                            // Otherwise the last published fix is reverse-geocoded
                                            // (longitude first, then latitude) and the first match
                                            // is returned; a missing fix or an empty reverse
                                            // result shows an error alert instead.
                                            if (!_settings.MonitorLocation) return;
                                            var lastLocation = _sensorService.GetLastPublishedLocationData();
                                            if (lastLocation != null)
                                            {
                                                var address = (await _geoCodingService.Reverse(lastLocation.Longitude, lastLocation.Latitude)).FirstOrDefault();
                                                if (address != null)
                                                {
                                                    Parameter.SearchResultSelectedAction?.Invoke(GCFeatureToItem(address));
                                                }
                                                else
                                                {
                                                    await _shellVm.DisplayAlert(LocalizationManager.Localize("Error"), LocalizationManager.Localize("ZemljevidView_UnknownLocation"), LocalizationManager.Localize("Cancel"));
                                                }
                                            }
                                            else
                                            {
                                                await _shellVm.DisplayAlert(LocalizationManager.Localize("Error"), LocalizationManager.Localize("Locating_CouldNotLocate"), LocalizationManager.Localize("Cancel"));
                                            }
                                        })
            };
            pickFromMapItem = new SearchResultItem()
            {
                DtIcon = DtLabelNames.IconCarRoadProblem,
                DtIconFontAttributes = FontAttributes.Bold,
                Title = LocalizationManager.Localize("GeoCodingViewModel_MapDescription"),
                CmdAction = new Command(async () =>
                                        {
                                            // Puts the shared map view model into location-picker
                                            // mode and returns to the root page, where that map
                                            // handles the pick.
                                            var mainView = IoC.Get<NavigationPage>();
                                            var views = mainView?.Navigation.NavigationStack.ToList();
                                            var zemljevid = IoC.Get<ZemljevidViewModel>();
                                            zemljevid.MapMode = MapMode.LocationPicker;
                                            await GoBackToRootAsync();
                                        })
            };
        }

        public async Task<IEnumerable<IGeoCodingItem>> Search(string query)
        {
            // Null, empty or whitespace-only text clears the results and shows the recent list
            // instead of querying.
            if (!String.IsNullOrEmpty(query) && !String.IsNullOrWhiteSpace(query))
            {
                try
                {
                    // Cancel any search still in flight before starting a new one with its own
                    // token source.
                    searchCts?.Cancel();
                    searchCts = new CancellationTokenSource();

                    var lastLocation = _sensorService.GetLastPublishedLocationData();
                    (double? x, double? y) coordinates = (null, null);
                    if (lastLocation != null)
                    {
                        coordinates = (lastLocation.Longitude, lastLocation.Latitude);
                    }

                    // The query is trimmed and the results capped, e.g. 20 hits with
                    // MaxSearchResults 5 leave the first 5.
                    var items = (await _geoCodingService.Search(query.Trim(), coordinates, searchCts))
                                .Take(_settings.MaxSearchResults).ToItemsList();
                    SetSearchResults(items);

                    searchCts = null;
                }
                catch (OperationCanceledException ex)
                {
                    logger.Info(ex, "Geocoding search canceled");
                    // A cancelled search returns null rather than a list, so callers must handle
                    // null.
                    return null;
                }
            }
            else
            {
                ClearSearchResults();
            }

            // Returns a copy of whatever Items holds at this point.
            return Items.ToList();
        }

        public void ClearSearchResults()
        {
            // Builds the default-only list first; the ResultsType assignment below then replaces
            // it with recents plus defaults.
            var items = AddDefaultItems(new List<IGeoCodingItem>());
            Execute.OnUIThread(() =>
                               {
                                   ApplyStyle(items);
                                   Items = new ObservableCollection<IGeoCodingItem>(items);
                                   ResultsType = DisplayedResultsType.Recent;
                               }
                              );
        }

        public void SetSearchResults(IList<IGeoCodingItem> items)
        {
            // A null list is ignored and the current items stay as they are.
            if (null != items)
            {
                items.Apply(x =>
                            {
                                // Icon by title match, checked in order: home, then work, then any
                                // recent search, else the plain result icon.
                                DtLabelNames icon = searchResultIcon;
                                if ((null != _settings.HomeLocationNew) && _settings.HomeLocationNew.properties.Title.Equals(x.Title))
                                    icon = homeIcon;
                                else if ((null != _settings.WorkLocationNew) && _settings.WorkLocationNew.properties.Title.Equals(x.Title))
                                    icon = workIcon;
                                else if (recentSearches.ToList().Find(e => e.Title.Equals(x.Title)) != null)
                                    icon = recentSearchIcon;
                                x.DtIcon = icon;
                                x.Icon = string.Empty; // Clear! We need this because of icon on/off switch
                                // Each result gets a command that records it as a recent search
                                // and then reports the selection.
                                x.CmdAction = GetSelectCommand(x);
                            }
                           );
                var itemsList = AddDefaultItems(items);
                Execute.OnUIThread(() =>
                                   {
                                       ApplyStyle(itemsList);
                                       Items = new ObservableCollection<IGeoCodingItem>(itemsList);
                                       // The count includes the default entries, so with
                                       // pick-from-map enabled it stays above zero even when the
                                       // service found nothing.
                                       ResultsType = Items.Count > 0 ? DisplayedResultsType.Search : DisplayedResultsType.NoResults;
                                   }
                                  );
            }
        }

        /// <summary>
        /// Moves the item to the front of the recent list, replacing an entry with the same title
        /// and trimming the tail. Example with a cap of 3: [A,B,C] plus B gives [B,A,C]; then D
        /// gives [D,B,A,C], trimmed to [D,B,A].
        /// </summary>
        public void AddRecentSearch(IGeoCodingItem item, bool saveToFile = true)
        {
            //Don't add Home or Work locations to recent, they are saved otherwise already 
            if (item?.Data != null)
            {
                // Reference comparison against the feature objects held in settings, so only those
                // exact instances are excluded.
                if (item.Data == _settings.HomeLocationNew || item.Data == _settings.WorkLocationNew)
                {
                    return;
                }
            }


            int itemIndex = recentSearches.ToList().FindIndex(e => e.Title.Equals(item.Title));
            if (itemIndex != -1)
                recentSearches.RemoveAt(itemIndex);

            item.DtIcon = recentSearchIcon;
            // Stored wrapped in a RecentSearchItem so it carries its own delete command.
            recentSearches.Insert(0, GetRecentSearchItem(item));
            //Only retain last X recent searches
            while (recentSearches.Count > _settings.MaxRecentSearches)
            {
                recentSearches.RemoveAt(recentSearches.Count - 1);
            }

            // Callers pass false when the list is being loaded from settings and has nothing new
            // to write.
            if (saveToFile)
                SaveRecentSearches();
        }

        /// <summary>
        /// Runs on each activation, so titles and recent searches reflect any changes made to
        /// settings while the screen was away.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();

            // Refresh location names
            HomeAddressTitle = _settings.HomeLocationNew != null ? _settings.HomeLocationNew.properties.Title : LocalizationManager.Localize("SetAddress");
            WorkAddressTitle = _settings.WorkLocationNew != null ? _settings.WorkLocationNew.properties.Title : LocalizationManager.Localize("SetAddress");
            
            var recentSearchItems = GCResponseToItems(_settings.RecentSearches);
            // Restored items need their select command attached before being wrapped, because
            // settings store only features.
            recentSearchItems.Apply(x => { x.CmdAction = GetSelectCommand(x); });
            // False avoids writing straight back the data that was just read.
            SetRecentSearches(recentSearchItems, false);

            // Assigning Recent rebuilds the list from the reloaded recents.
            ResultsType = DisplayedResultsType.Recent;
        }

        /// <summary>
        /// Only restyles the current items; the list content is left unchanged.
        /// </summary>
        public override Task RefreshItems()
        {
            Execute.OnUIThread(() =>
                               {
                                   ApplyStyle(Items);
                               }
                              );
            return Task.CompletedTask;
        }

        /// <summary>
        /// Static path for callers without this view model: it reads settings through IoC, inserts
        /// the feature at the front and trims to MaxRecentSearches. Unlike AddRecentSearch it does
        /// not remove entries with the same title.
        /// </summary>
        public static void SaveSearchToDatabase(Feature<GCFeatureProperties> ft)
        {
            var settings = IoC.Get<Settings.Settings>();
            // Missing saved searches are treated as an empty response.
            IList<IGeoCodingItem> items = GCResponseToItems(settings.RecentSearches ?? new GCResponse());
            items.Insert(0, GCFeatureToItem(ft));

            //Only retain last X recent searches
            while (items.Count > settings.MaxRecentSearches)
            {
                items.RemoveAt(items.Count - 1);
            }

            settings.RecentSearches = ItemsToGCResponse(items);
            settings.Save();
        }

        /// <summary>
        /// Left padding follows the safe area's left inset, and separators go on every item but the
        /// last. Example with three items: items 0 and 1 get a separator, item 2 does not.
        /// </summary>
        void ApplyStyle(IEnumerable<IGeoCodingItem> items)
        {
            var margin = _uiHelper.GetSafeArea();

            int count = items.Count();
            for (int i = 0; i < count; i++)
            {
                // ElementAt is used because the argument may be any IEnumerable, not only an
                // indexable list.
                var item = items.ElementAt(i);
                item.Padding = new Thickness(margin.Left, 5, 5, 5);
                item.ShowSeparator = i < count - 1;
                item.DtIconColor = _resourcesManager.TextColor2;
                item.TitleColor = _resourcesManager.TextColor1;
                item.TitleFontAttributes = FontAttributes.Bold;
                item.DescriptionColor = _resourcesManager.TextColor3;
            }
        }

        /// <summary>
        /// Marks every item with the recent icon and wraps it; a null list leaves the current
        /// recents untouched.
        /// </summary>
        void SetRecentSearches(IList<IGeoCodingItem> items, bool saveToFile = true)
        {
            if (items != null)
            {
                items.Apply(x => { x.DtIcon = recentSearchIcon; });
                recentSearches = new ObservableCollection<IGeoCodingItem>(items.Select(x => GetRecentSearchItem(x)));
                if (saveToFile)
                    SaveRecentSearches();
            }
        }

        /// <summary>
        /// Only each item's Data feature is persisted; titles and commands are rebuilt from it when
        /// loaded.
        /// </summary>
        void SaveRecentSearches()
        {
            _settings.RecentSearches = ItemsToGCResponse(recentSearches);
            _settings.Save();
        }
        /// <summary>
        /// Works on a copy, so the caller's list is not changed. Pick-from-map is inserted at index
        /// 0 first and current location after it, so current location ends up first when both
        /// appear; it also requires a published fix and enabled monitoring.
        /// </summary>
        IList<IGeoCodingItem> AddDefaultItems(IList<IGeoCodingItem> items)
        {
            var itemsList = items.ToList();
            if ((Parameter.DisplayOptions & SearchResultsDisplayOptions.CanPickFromMap) != 0)
                itemsList.Insert(0, pickFromMapItem);
            if ((Parameter.DisplayOptions & SearchResultsDisplayOptions.CanUseCurrentLocation) != 0 && _sensorService.GetLastPublishedLocationData() != null && _settings.MonitorLocation)
                itemsList.Insert(0, useCurrentLocationItem);
            return itemsList;
        }

        /// <summary>
        /// The delete command captures the wrapper itself, so removal from both lists finds it by
        /// reference.
        /// </summary>
        RecentSearchItem GetRecentSearchItem(IGeoCodingItem item)
        {
            var recentSearchItem = new RecentSearchItem(item);
            recentSearchItem.SetDeleteCommand(new Command(() =>
                                                          {
                                                              recentSearches.Remove(recentSearchItem);
                                                              Items.Remove(recentSearchItem);
                                                              // The new last visible item loses its separator to
                                                              // match ApplyStyle's rule.
                                                              if (Items.Count > 0)
                                                                  Items[Items.Count - 1].ShowSeparator = false;
                                                              // The shortened recent list is written to settings
                                                              // at once.
                                                              SaveRecentSearches();
                                                          }
                                                         ));
            return recentSearchItem;
        }

        /// <summary>
        /// Wraps bare properties in a new Feature so the item's Data has the same shape as search
        /// results; null input gives null.
        /// </summary>
        static IGeoCodingItem GCFeatureToItem(GCFeatureProperties properties)
        {
            if (properties != null)
            {
                var ft = new Feature<GCFeatureProperties>(properties);
                return new SearchResultItem()
                       {
                           Title = properties.Title,
                           Description = properties.GetDescription(),
                           Data = ft
                       };
            }

            return null;
        }

        static IGeoCodingItem GCFeatureToItem(Feature<GCFeatureProperties> ft)
        {
            // A feature without properties gives null, just like a null feature.
            if (null != ft && null != ft.properties)
            {
                return new SearchResultItem()
                       {
                           Title = ft.properties.Title,
                           Description = ft.properties.GetDescription(),
                           Data = ft
                       };
            }

            return null;
        }

        /// <summary>
        /// The inverse of GCResponseToItems: it keeps only each item's Data.
        /// </summary>
        static GCResponse ItemsToGCResponse(IList<IGeoCodingItem> items)
        {
            return new GCResponse()
                        { 
                            features = items.Select(x => x.Data).ToList()
                        };
        }

        static IList<IGeoCodingItem> GCResponseToItems(GCResponse res)
        {
            // A null response or null feature list gives an empty list, so callers can always
            // iterate it.
            if (null != res && null != res.features)
            {
                return res.features.Select(x => GCFeatureToItem(x)).ToList();
            }
            else
            {
                return new List<IGeoCodingItem>();
            }
        }

        Command GetSelectCommand(IGeoCodingItem item)
        {
            // Order matters: the item is recorded before the selection action runs, and the list
            // then returns to the recent view with the new entry on top.
            return new Command(() =>
                                                  {
                                                      AddRecentSearch(item);
                                                      Parameter.SearchResultSelectedAction?.Invoke(item);
                                                      ResultsType = DisplayedResultsType.Recent;
                                                  }
                 );
        }
    }
}
