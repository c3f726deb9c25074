/*
 * Keeps a list of events within 5 km of the user's location and can have it read aloud. Each
 * LocationData message turns the map service's event entries into distances from the user, keeps
 * the close ones, merges them into the cached collection and rebuilds Items with tap commands that
 * open the entry on the map. A tap on the play button builds a NaPotiAmebis request from the
 * current Items, and publishes it or a stop message. Audio status messages then switch the button
 * between play, loading and stop. Activation and the EnableLocation command check location
 * permission before calling Refresh; otherwise they show the no-location header.
 */
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Audio;
using JallaTro.Data.DTO;
using JallaTro.Data.Types;
using JallaTro.Data.UserRoute;
using JallaTro.EventAggregatorMessage;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.Localization;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Service;
using JallaTro.Settings;
using JallaTro.ViewModels.Item;
using FFImageLoading.Forms;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.Permissions;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace JallaTro.ViewModels.Other
{
    /// <summary>
    /// Subscribes to LocationData, which feeds the event list, and to the audio status of
    /// NaPotiAmebis, which drives the play button.
    /// </summary>
    public class FreerideViewModel : 
        RScreenList<ItemDescriptionViewModel<UserEvent>>, 
        IHandle<LocationData>,
        IHandleWithTask<Audio.Status<NaPotiAmebis>>
    {
        #region Services

        private readonly Settings.Settings _settings;
        private readonly PermissionManager _permissionManager;
        private readonly ResourcesManager _resourcesManager;
        private readonly PopupService _popupService;
        private readonly MapEventService _mapEventService;

        #endregion

        #region Data

        /// <summary>
        /// Cached, ordered copy of the nearby events, kept between location updates so that
        /// UpdateObservableCollection can compare a new set against it; Items is rebuilt from it.
        /// </summary>
        private ObservableCollection<UserEvent> eventsM2 = new ObservableCollection<UserEvent>();
        private LocationData eventsM2locationData;
        private bool _firstLoaded = false;
        /// <summary>
        /// Radius in meters; Handle(LocationData) compares event distances against it, and 5000 /
        /// 1000 with N0 formatting gives the "5 km" shown in Title and sent with the audio request.
        /// </summary>
        private double DogodkiDistance => 5000;
        public string DogodkiDistanceString => $"{DogodkiDistance / 1000:N0} km";
        public string Title => $"{LocalizationManager.Localize("NaPotiView_HeaderNearbyEvents")}: {DogodkiDistanceString}";

        #endregion

        #region Settings

        /// <summary>
        /// Stays false until the first location update has been processed, so no list shows before
        /// data arrives, and is false whenever the no-location header is up.
        /// </summary>
        public bool EventsVisible => _firstLoaded && !NoLocationHeaderVisible;

        public object NoEventsContext => ItemViewModel.NoEvents(NamedSize.Default, LocalizationManager.Localize("NaPotiView_NoNearbyEvents"));

        private bool _noLocationheaderVisible;
        public bool NoLocationHeaderVisible
        {
            get { return _noLocationheaderVisible; }
            set { if (Set(ref _noLocationheaderVisible, value)) { NotifyOfPropertyChange(() => EventsVisible); } }
        }

        private bool _isRefreshing = false;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { Set(ref _isRefreshing, value); }
        }

        /// <summary>
        /// Both icons are created anew on each access and pick the file for the theme at that
        /// moment, so the code compares icons by File and never by reference.
        /// </summary>
        private static FileImageSource Play => new FileImageSource() { File = $"btn_play_{(Application.Current.RequestedTheme == OSAppTheme.Dark ? "dark" : "light")}" };
        private static FileImageSource Stop => new FileImageSource() { File = $"btn_stop_{(Application.Current.RequestedTheme == OSAppTheme.Dark ? "dark" : "light")}" };
        private FileImageSource _playIcon = Play;
        public FileImageSource PlayIcon
        {
            get { return _playIcon; }
            set { if (Set(ref _playIcon, value)) { NotifyOfPropertyChange(() => PlayIconColor); } }
        }

        private bool _playIconLoading = false;
        public bool PlayIconLoading
        {
            get { return _playIconLoading; }
            set { Set(ref _playIconLoading, value); }
        }

        /// <summary>
        /// Green while the play icon is shown and red once Handle has switched it to stop.
        /// </summary>
        public Color PlayIconColor => PlayIcon?.File != Play.File ? _resourcesManager.ColorRed : _resourcesManager.ColorGreen;

        /// <summary>
        /// Taps are ignored while audio is loading; otherwise the icon's file name decides between
        /// starting and stopping playback.
        /// </summary>
        public ICommand OnPlayTap => new Command(() =>
            {
                if (!PlayIconLoading)
                {
                    if (PlayIcon.File.Equals(Play.File))
                    {
                        _eventAggregator.PublishOnBackgroundThread(new PlayNaPotiAmebis(GetNaPotiAmebis()));
                    }
                    else if (PlayIcon.File.Equals(Stop.File))
                    {
                        _eventAggregator.PublishOnBackgroundThread(new Stop<NaPotiAmebis>());
                    }
                }
            }
        );

        /// <summary>
        /// The permission callback only refreshes and hides the header on a grant; on a denial the
        /// header stays.
        /// </summary>
        public ICommand EnableLocation => new Command(async () =>
        {
            await _permissionManager.LocationPermissionCheck(e => 
            { 
                if (e) 
                { 
                    Refresh();
                    NoLocationHeaderVisible = false;
                }
            });
        });

        #endregion

        #region Audio

        private NaPotiAmebis GetNaPotiAmebis()
        {
            // Settings.Language is an index into the dictionary's key order, and its value is
            // normalized by prefix, e.g. "sl-SI" becomes "sl_SI" and "en-GB" becomes "en_US". Any
            // other non-blank value passes through unchanged. A blank value falls back to the UI
            // culture, and stays blank if that culture is neither Slovenian nor English.
            var language = _settings.LanguageDictionary[_settings.LanguageDictionary.Keys.ToList()[_settings.Language]];
            if (language?.StartsWith("sl", StringComparison.OrdinalIgnoreCase) == true)
            {
                language = "sl_SI";
            }
            else if (language?.StartsWith("en", StringComparison.OrdinalIgnoreCase) == true)
            {
                language = "en_US";
            }
            else if (string.IsNullOrWhiteSpace(language))
            {
                if (AppResources.Culture?.Name?.StartsWith("sl", StringComparison.OrdinalIgnoreCase) == true)
                {
                    language = "sl_SI";
                }
                else if (AppResources.Culture?.Name?.StartsWith("en", StringComparison.OrdinalIgnoreCase) == true)
                {
                    language = "en_US";
                }
            }

            var amebisData = new AmebisData();

            amebisData.Distance = DogodkiDistanceString;
            amebisData.Title = LocalizationManager.Localize("NaPotiView_HeaderNearbyEvents");

            // Dogodki is tested first so that the Dogodki-typed constructor is chosen; entries
            // whose bound data is of none of the known feature types give null and are dropped.
            var items = Items.Select(x => {
                var genericData = GetDogodki(x.Data.ContentEntry);
                if (genericData is Dogodki dogodki)
                {
                    return new AmebisDataItem(dogodki, x.Data.DistanceKm, x.Data.Distance);
                }
                else if(genericData is GenericData gd)
                {
                    var newGenericData = gd;
                    return new AmebisDataItem(newGenericData, x.Data.DistanceKm, x.Data.Distance);
                }
                return null;
            }).Where(x => x != null);

            // Only five items are sent. ItemsHaveMore counts all Items, including any dropped
            // above, so with seven items it is true.
            amebisData.ItemsSample = items?.Take(5).ToList() ?? new List<AmebisDataItem>();
            amebisData.ItemsHaveMore = Items.Count > 5;
            amebisData.ItemsDiff = new List<AmebisDataItem>();
            amebisData.IsRoadClosed = items?.Any(x => x.IsRoadClosed) ?? false;
            amebisData.Severity = 0;
            amebisData.Language = language;
            amebisData.ModeEmptyDescription = Items.Any() ? "" : LocalizationManager.Localize("NaPotiView_NoNearbyEvents");
            amebisData.Mode = "M2";
            amebisData.Icon = "res/icons/toM2.png";
            amebisData.havePosition = true;

            return new NaPotiAmebis(_settings.GovorecTone) { AmebisData = amebisData, ReturnMp3 = true };
        }

        /// <summary>
        /// Marshals to the UI thread because the icon properties are bound; Loading only shows the
        /// spinner and keeps the current icon, and statuses other than these three change nothing.
        /// </summary>
        public Task Handle(Audio.Status<NaPotiAmebis> message) => Execute.OnUIThreadAsync(() =>
        {
            switch (message.PlayerStatus)
            {
                case AudioStatus.Stopped:
                    PlayIcon = Play;
                    PlayIconLoading = false;
                    break;
                case AudioStatus.Loading:
                    PlayIconLoading = true;
                    break;
                case AudioStatus.Playing:
                    PlayIcon = Stop;
                    PlayIconLoading = false;
                    break;
            }
        });

        #endregion

        public FreerideViewModel(
            IEventAggregator eventAggregator, 
            Settings.Settings settings,
            PermissionManager permissionManager,
            ResourcesManager resourcesManager,
            PopupService popupService,
            MapEventService mapEventService) : base(eventAggregator, LocalizationManager.Localize("FreerideView"))
        {
            _settings = settings;
            _permissionManager = permissionManager;
            _resourcesManager = resourcesManager;
            _popupService = popupService;
            _mapEventService = mapEventService;
        }

        /// <summary>
        /// async void, so base.OnActivate runs only after the permission check has finished.
        /// </summary>
        protected async override void OnActivate()
        {
            if (await _permissionManager.HasLocationPermission(false))
            {
                Refresh();
            }
            else
            {
                NoLocationHeaderVisible = true;
            }

            base.OnActivate();
        }

        private bool _timeoutMessageVisible;
        public bool TimeoutMessageVisible
        {
            get { return _timeoutMessageVisible; }
            set { Set(ref _timeoutMessageVisible, value); }
        }

        public IItem TimeoutMessageBindingContext => ItemViewModel.NoLocation();

        #region Handles

        public void Handle(LocationData msg)
        {
            try
            {
                var entries = _mapEventService.GetEventContentEntries().ToList();

                // An empty result goes through the normal path, so the list is cleared and the
                // refresh spinner and loaded flag are updated as usual.
                if (entries == null)
                {
                    return;
                }

                // The user's position and every entry are projected the same way, so that a planar
                // length between them can be taken.
                var tr = GisHelper.Convert2Epsg3912(msg.Longitude, msg.Latitude);

                var newEvents = entries.Select(x => {

                    var (x2, y2) = GisHelper.Convert2Epsg3912(x.X.Value, x.Y.Value);
                    // The length is divided by 1000 and later compared with the 5000 radius, so it
                    // is taken as meters. It is rounded to 0.1 km and then turned back to meters,
                    // e.g. 2345 gives 2.3 and a Distance of 2300.
                    var distance = Math.Round(GisHelper.Length((x2, y2), tr) / 1000, 1);

                    return new UserEvent() { 
                        ContentEntry = x, Distance = (distance * 1000), Icon = x.ImagePath,
                        RoadClosed = GetDogodki(x).IsRoadClosed == true, Title = GetDogodki(x).Title
                    };
                }).OrderBy(x => x.Distance).ToList();

                // Filtering after sorting keeps the ascending order, and an event exactly 5000
                // away is still included.
                newEvents = newEvents.Where(x => x.Distance <= DogodkiDistance).ToList();

                // Passed by ref so that a rebuilt collection replaces the eventsM2 field itself.
                UpdateObservableCollection(ref eventsM2, newEvents);

                var userEvents = new UserEventCollection(eventsM2.Select(x => x.ToItem()));

                // A tap publishes a highlight request for the entry on the map, whose close
                // command returns to this view model, and then navigates back to the root page
                // where the map is.
                userEvents.Apply(x => x.CmdAction = new Command(async () =>
                {
                    _eventAggregator.PublishOnBackgroundThread(new MessageMapParameter(new MessageMapHighlightDetail()
                    {
                        Item = x.Data.ContentEntry.GetItem(),
                        CloseCommand = new Command(async () =>
                        {
                            await NavigateToViewModelAsync<FreerideViewModel>();
                        })
                    }));
                    await GoBackToRootAsync();
                }));

                Items = userEvents;

                // Each processed update stops the pull-to-refresh spinner and marks the list as
                // loaded; EventsVisible is raised explicitly because it is derived from
                // _firstLoaded and has no setter.
                IsRefreshing = false;
                _firstLoaded = true;
                NoLocationHeaderVisible = false;
                NotifyOfPropertyChange(() => EventsVisible);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// Events are matched by content id plus RouteStacionazaStart. A change in that key set
        /// rebuilds the collection from copies of the new events; otherwise the existing objects
        /// are updated in place. A duplicate key makes ToDictionary throw, and the exception is
        /// logged with the collection left as it was.
        /// </summary>
        private void UpdateObservableCollection(ref ObservableCollection<UserEvent> observableEvents, List<UserEvent> newEvents)
        {
            try
            {
                Dictionary<string, UserEvent> ev = observableEvents.ToDictionary(x => $"{x.ContentEntry.Id}.{x.RouteStacionazaStart}");
                Dictionary<string, UserEvent> evNew = newEvents.ToDictionary(x => $"{x.ContentEntry.Id}.{x.RouteStacionazaStart}");

                //See which need added or removed
                var evRemove = ev.Where(x => !evNew.ContainsKey(x.Key)).Any();
                var evAdded = evNew.Where(x => !ev.ContainsKey(x.Key)).Any();

                // A rebuild only happens when a key appears or disappears; if only distances
                // change, the existing instances are kept.
                if (evRemove || evAdded)
                {
                    observableEvents = new ObservableCollection<UserEvent>(newEvents.Select(x => new UserEvent(x)).OrderBy(x => x.Distance).ThenByDescending(x => x.ValidFrom));
                }

                //Update distance for those remainging
                foreach (var e in observableEvents)
                {
                    // Every key in the collection here is also in evNew, because either the sets
                    // matched or the collection was just rebuilt from evNew.
                    e.SetFrom(evNew[$"{e.ContentEntry.Id}.{e.RouteStacionazaStart}"]);
                }

                //Reorder if needed
                var list = observableEvents.Where(x => x.Distance >= 0).OrderBy(x => x.Distance).ThenByDescending(x => x.ValidFrom).ToList();
                // The order is checked again after SetFrom, since new distances can move events. A
                // replacement list holds only events with a non-negative distance.
                var reorder = false;
                for (int i = 0; i < list.Count; i++)
                {
                    if (observableEvents.IndexOf(list[i]) != i)
                    {
                        reorder = true;
                        break;
                    }
                }
                if (reorder)
                {
                    observableEvents = new ObservableCollection<UserEvent>(list);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Returns the properties of the entry's bound feature for the three feature types handled
        /// here, and null for any other bound data.
        /// </summary>
        private GenericData GetDogodki(ContentEntry c)
        {
            if (c.BindedData is Feature<Dogodki> fd)
            {
                return fd.properties;
            }
            else if (c.BindedData is Feature<Delo> f)
            {
                return f.properties;
            }
            else if (c.BindedData is Feature<GenericData> g)
            {
                return g.properties;
            }
            return null;
        }

        #endregion
    }
}
