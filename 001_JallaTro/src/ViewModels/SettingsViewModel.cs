/*
 * Shows the app settings as four tabs (general, map, user, notifications) built from item view
 * models whose commands write straight into the shared Settings object or into a fetched
 * user-settings DTO. The general and user tabs are filled when the view model is created. The map
 * tab is rebuilt from the map view's UI groups once the style is loaded. The notifications tab is
 * built after the DTO is fetched on the first visit to that tab. When the navigation page raises a
 * pop request, settings are saved, layer visibility is pushed to the map, location permissions may
 * be requested and the DTO is sent in the background. The audio test item's icon follows Status
 * messages.
 */
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Account;
using JallaTro.Audio;
using JallaTro.Data;
using JallaTro.Data.DTO;
using JallaTro.EventAggregatorMessage;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.EventAggregatorMessage.Overlay;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Service;
using JallaTro.Settings;
using JallaTro.ViewModels.Content;
using JallaTro.ViewModels.Item;
using JallaTro.ViewModels.Other;
using JallaTro.Views.Content;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Map;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.Permissions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JallaTro.ViewModels
{
    /// <summary>
    /// Implementing IHandle&lt;Status&gt; lets audio Status messages reach Handle, which switches
    /// the audio test item between its play, stop and loading looks.
    /// </summary>
    public class SettingsViewModel : RScreenList<ISettingsTab>, IHandle<Status>
    {
        private readonly Settings.Settings _settings;
        private readonly RMapView _mapView;
        private readonly SensorDataPersisterService _sensorDataPersisterService;
        private readonly PermissionManager _permissionManager;
        private readonly AccountService _accountService;
        private readonly ResourcesManager _resourcesManager;
        private readonly PopupService _popupService;
        private readonly IPlatformUIElementHelper _uiHelper;

        /// <summary>
        /// The two icons also act as state: the audio test command compares the item's current
        /// DtIcon with AudioStopIcon to decide whether to publish Stop or a new speech request.
        /// </summary>
        private DtLabelNames AudioPlayIcon => DtLabelNames.Volume;
        private DtLabelNames AudioStopIcon => DtLabelNames.Stop;

        /// <summary>
        /// Optional tab index read once in OnInitialize; an int outside 0..Items.Count-1, or any
        /// non-int value, leaves the active tab unchanged.
        /// </summary>
        private object _parameter;
        public object Parameter
        {
            get => _parameter;
            set => Set(ref _parameter, value);
        }

        /// <summary>
        /// Stays null until the notifications tab is first visited and the fetch succeeds; while
        /// null, PersistUCUserSettings does nothing and the KontraVoznja check in OnPopRequested is
        /// false.
        /// </summary>
        private UCUserEntityDTO UcUserEntityDTO { get; set; }

        /// <summary>
        /// General tab items are kept in fields so the refresh methods and Handle can reach them
        /// after construction.
        /// </summary>
        private readonly ISettingsTab general;
        private readonly ItemSwitchViewModel autoPlayTrafficReportItem;
        private readonly ItemSwitchViewModel autoPlaySoundWhenTrackingItem;
        private readonly ItemSwitchViewModel trackMyLocationItem;
        private readonly ItemSwitchViewModel driveModeItem;
        private readonly ItemPickerViewModel languageItem;
        private readonly ItemPickerViewModel themeItem;
        private readonly ItemPickerViewModel firstPageItem;
        private readonly ItemSwitchViewModel govorecPlayDogodkiItem;
        private readonly ItemPickerViewModel govorecToneItem;
        private readonly ItemSwitchViewModel audioVolumeOverrideItem;
        private readonly ItemSliderViewModel audioVolumeItem;
        private readonly ItemPlainViewModel audioTestItem;
        private readonly ItemDescriptionViewModel audioDelayBeforePlayingItem;

        private readonly ISettingsTab map;
        private readonly ISettingsTab user;
        private readonly ItemPlainDescriptionViewModel setHomeAddressItem;
        private readonly ItemPlainDescriptionViewModel setWorkAddressItem;
        private readonly ItemPlainViewModel personalDataItem;

        private readonly ISettingsTab notifications;
        /// <summary>
        /// The notification items are not readonly because they are built after the fetch; the
        /// route, email, push, roads and highways items are reused across rebuilds through ??,
        /// while filters is replaced on each rebuild.
        /// </summary>
        private ItemSwitchViewModel notificationsEnabledItem;
        private ItemSwitchViewModel dogodkiNaMojihPotehItem;
        private ItemSwitchViewModel pushItem;
        private ItemSwitchViewModel emailItem;
        private GroupTitleViewModel filters;
        private GroupTitleViewModel roads;
        private GroupTitleViewModel highways;

        /// <summary>
        /// Maps a map UI group Id to its icon; an Id missing from the dictionary gets the default
        /// DtLabelNames value in RefreshMapItems.
        /// </summary>
        private readonly IDictionary<string, DtLabelNames> _mapLayerIcons;

        /// <summary>
        /// A new source is made for each fetch and handed to both the activity popup and the fetch
        /// call, so both share one token.
        /// </summary>
        private CancellationTokenSource fetchUCUserSettingsCts;

        /// <summary>
        /// Builds the General and User tabs from the current settings; the Map tab is filled once the map style is
        /// loaded and the Notifications tab on its first visit. Changes stay in memory until the screen is left.
        /// </summary>
        public SettingsViewModel(IEventAggregator eventAggregator, Settings.Settings settings, RMapView mapView, SensorDataPersisterService sensorDataPersisterService, PermissionManager permissionManager, AccountService accountService, ResourcesManager resourcesManager, PopupService popupService, IPlatformUIElementHelper uiHelper)
            : base(eventAggregator, LocalizationManager.Localize("SettingsView"))
        {
            _settings = settings;
            _mapView = mapView;
            _sensorDataPersisterService = sensorDataPersisterService;
            _permissionManager = permissionManager;
            _accountService = accountService;
            _resourcesManager = resourcesManager;
            _popupService = popupService;
            _uiHelper = uiHelper;
            _mapLayerIcons = new Dictionary<string, DtLabelNames>
            {
                ["dogodki"] = DtLabelNames.contentDogodki, ["delo"] = DtLabelNames.road_works, ["kamere"] = DtLabelNames.contentKamere, ["burja"] = DtLabelNames.contentBurja,
                ["mejni_prehodi"] = DtLabelNames.contentMejniprehodi, ["pocivalisca"] = DtLabelNames.contentPocivalisca, ["potovalni_casi"] = DtLabelNames.contentPotovalnicasi
            };
            // Shared icon colour captured by the local Switch and Picker helpers below.
            var col = _resourcesManager.ColorSYRETECBlue;

            // Builds a switch row with a localized title and an initial toggle state, and wraps
            // the setter in a Command<bool> that receives the new toggle value.
            ItemSwitchViewModel Switch(string title, DtLabelNames icon, bool value, Action<bool> set) => new ItemSwitchViewModel
            {
                Title = LocalizationManager.Localize(title), DtIcon = icon, DtIconColor = col, IsToggled = value, CmdAction = new Command<bool>(set), TitleLineBreakMode = LineBreakMode.WordWrap
            };
            // Builds a picker row; choices are shown in the order given, and the setter receives
            // the chosen position, so each caller must map positions back to values in that same
            // order.
            ItemPickerViewModel Picker(string title, DtLabelNames icon, IEnumerable<string> choices, int selected, Action<int> set)
            {
                var item = new ItemPickerViewModel { Title = LocalizationManager.Localize(title), DtIcon = icon, DtIconColor = col, PickerChoices = new ObservableCollection<string>(choices), TitleLineBreakMode = LineBreakMode.WordWrap };
                item.PickerSelectedIndex = selected;
                item.CmdAction = new Command<int>(set);
                return item;
            }

            // The chosen index i is used both for the label (Keys) and the culture code (Values),
            // so the two must enumerate in the same order; an empty code falls back to the
            // device's local culture, and CultureInfoChanged is published so other listeners can
            // react.
            languageItem = Picker("SettingsView_Language_Default", DtLabelNames.IconEurope, _settings.LanguageDictionary.Keys, _settings.Language, i =>
            {
                _settings.Language = i;
                var code = _settings.LanguageDictionary.Values.ElementAt(i);
                Localization.AppResources.Culture = string.IsNullOrEmpty(code) ? IoC.Get<Localization.Interfaces.ILocalizationManager>().GetLocalCultureInfo() : new System.Globalization.CultureInfo(code);
                _eventAggregator.PublishOnBackgroundThread(new Settings.Publishing.CultureInfoChanged());
            });
            // The theme order here must match the label order below; for example, Dark is index 2
            // and maps to "SettingsView_AppTheme_Dark". If the stored theme is not in the array,
            // Array.IndexOf returns -1.
            var themes = new[] { OSAppTheme.Unspecified, OSAppTheme.Light, OSAppTheme.Dark };
            themeItem = Picker("SettingsView_AppTheme", DtLabelNames.IconTools, new[] { "SettingsView_AppTheme_Default", "SettingsView_AppTheme_Light", "SettingsView_AppTheme_Dark" }.Select(x => LocalizationManager.Localize(x)), Array.IndexOf(themes, _settings.Theme), i =>
            {
                // Both the stored setting and the live UserAppTheme are set, so the change shows
                // at once rather than only after a restart.
                _settings.Theme = themes[i];
                Xamarin.Forms.Application.Current.UserAppTheme = themes[i];
            });
            // Position 0 is the map and 1 is general; DashboardHome true selects index 1, and
            // choosing index 1 writes true back.
            firstPageItem = Picker("SettingsView_FirstPage", DtLabelNames.home, new[] { LocalizationManager.Localize("SettingsView_Map"), LocalizationManager.Localize("SettingsView_General") }, _settings.DashboardHome ? 1 : 0, i => _settings.DashboardHome = i == 1);
            trackMyLocationItem = Switch("TrackLocation", DtLabelNames.IconCrosshair, _settings.MonitorLocation, e => _settings.MonitorLocation = e);
            driveModeItem = Switch("SettingsView_DriveMode", DtLabelNames.IconNavigation, _settings.DriveMode, e => _settings.DriveMode = e);
            autoPlaySoundWhenTrackingItem = Switch("SettingsView_AutoPlay_NaPoti", DtLabelNames.Volume, _settings.AutoPlayNaPoti, e => _settings.AutoPlayNaPoti = e);
            govorecPlayDogodkiItem = Switch("SettingsView_GovorecPlayDogodki", DtLabelNames.Volume, _settings.GovorecPlayDogodki, e => _settings.GovorecPlayDogodki = e);
            var tones = new[] { GovorecTone.Female, GovorecTone.Male };
            // Index 0 is Female and 1 is Male; any stored tone other than Male is shown at index
            // 0.
            govorecToneItem = Picker("SettingsView_GovorecTone", DtLabelNames.Volume, new[] { LocalizationManager.Localize("SettingsView_GovorecTone_Female"), LocalizationManager.Localize("SettingsView_GovorecTone_Male") }, _settings.GovorecTone == GovorecTone.Male ? 1 : 0, i => _settings.GovorecTone = tones[i]);
            // Toggling the override also enables or disables the volume slider through
            // RefreshAudioVolumeItem, so the slider can only be moved while the override is on.
            audioVolumeOverrideItem = Switch("SettingsView_AudioVolumeOverride", DtLabelNames.Volume, _settings.OverrideAudioVolume, e => { _settings.OverrideAudioVolume = e; RefreshAudioVolumeItem(); });
            audioVolumeItem = new ItemSliderViewModel { Title = LocalizationManager.Localize("SettingsView_AudioVolume"), DtIcon = DtLabelNames.Volume, DtIconColor = col, SliderValue = _settings.AudioVolume, CmdAction = new Command<double>(v => _settings.AudioVolume = v) };
            // Sets the slider's initial enabled state from the stored override flag.
            RefreshAudioVolumeItem();
            // The command below reads audioTestItem itself; that is fine because the lambda runs
            // only when tapped, after the field is assigned.
            audioTestItem = new ItemPlainViewModel
            {
                Title = LocalizationManager.Localize("SettingsView_AudioTest"), DtIcon = AudioPlayIcon, DtIconColor = col,
                CmdAction = new Command(() => _eventAggregator.PublishOnBackgroundThread(audioTestItem.DtIcon == AudioStopIcon ? (object)new Stop() : new PlayGovorecSpeech(LocalizationManager.Localize("SettingsView_AudioTest"), _settings.GovorecTone)))
            };

            general = new SettingsTabiAndroid("SettingsView_General", null, new List<GroupTitleViewModel>
            {
                new GroupTitleViewModel(LocalizationManager.Localize("SettingsView_GeneralSettings"), new List<IItem> { languageItem, themeItem, firstPageItem, trackMyLocationItem, driveModeItem }),
                new GroupTitleViewModel(LocalizationManager.Localize("SettingsView_AudioSettings"), new List<IItem> { autoPlaySoundWhenTrackingItem, govorecPlayDogodkiItem, govorecToneItem, audioVolumeOverrideItem, audioVolumeItem, audioTestItem })
            });
            // Left empty here and filled by RefreshMapItems once the map style is available.
            map = new SettingsTabiAndroid("SettingsView_Map", null, new List<GroupTitleViewModel>());

            setHomeAddressItem = new ItemPlainDescriptionViewModel { Title = LocalizationManager.Localize("SetHomeAddress"), DtIcon = DtLabelNames.IconHomeActive, DtIconColor = col };
            // The editor's callback refreshes both address descriptions, so a newly saved home or
            // work location appears when the user returns.
            setHomeAddressItem.CmdAction = new Command(async () => await NavigateToViewModelAsync<PlaceEditorViewModel>(new PlaceEditorViewModelData(SavedLocationListItemType.Home, _ => UpdateSavedAddresses())));
            setWorkAddressItem = new ItemPlainDescriptionViewModel { Title = LocalizationManager.Localize("SetWorkAddress"), DtIcon = DtLabelNames.IconWorkActive, DtIconColor = col };
            setWorkAddressItem.CmdAction = new Command(async () => await NavigateToViewModelAsync<PlaceEditorViewModel>(new PlaceEditorViewModelData(SavedLocationListItemType.Work, _ => UpdateSavedAddresses())));
            personalDataItem = new ItemPlainViewModel
            {
                Title = LocalizationManager.Localize("UserInfoView"), DtIcon = DtLabelNames.UserCheck, DtIconColor = col,
                CmdAction = new Command(async () => await NavigateToViewModelAsync<UserInfoViewModel>())
            };
            user = new SettingsTabiAndroid("SettingsView_User", null, new List<GroupTitleViewModel>
            {
                new GroupTitleViewModel(LocalizationManager.Localize("SettingsView_UserSettings"), new List<IItem> { setHomeAddressItem, setWorkAddressItem, personalDataItem })
            });
            // Left empty until FetchUCUserSettings succeeds and GenerateNotificationItems adds its
            // groups.
            notifications = new SettingsTabiAndroid("SettingsView_Notifications", null, new List<GroupTitleViewModel>());

            Items.Add(general);
            Items.Add(map);
            Items.Add(user);
            Items.Add(notifications);
            // Only general and user have groups at this point; map and notifications get padding
            // again after they are rebuilt.
            foreach (var tab in Items)
                RefreshSafeArea(tab);
        }

        /// <summary>
        /// Removing the handler before adding it keeps one subscription across repeated
        /// activations, so a single pop does not run OnPopRequested twice.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            NavigationPage navigationPage = IoC.Get<NavigationPage>();
            navigationPage.PopRequested -= OnPopRequested;
            navigationPage.PopRequested += OnPopRequested;
        }

        /// <summary>
        /// Unsubscribing on deactivation stops pops of other pages from saving settings through
        /// this view model.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            IoC.Get<NavigationPage>().PopRequested -= OnPopRequested;
        }

        /// <summary>
        /// Map items are built now if the style is ready, otherwise when StyleLoaded fires;
        /// RefreshMapItems clears the tab first, so a second StyleLoaded replaces the items instead
        /// of adding to them.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (_mapView.IsStyleLoaded)
            {
                RefreshMapItems();
            }
            else
            {
                _mapView.StyleLoaded += (s, e) => { RefreshMapItems(); };
            }

            UpdateSavedAddresses();
            // Tells the map button and side menu that this screen is focused.
            _eventAggregator.PublishOnBackgroundThread(new MessageActivateMapButton());
            _eventAggregator.PublishOnBackgroundThread(new MessageSideMenuFocusChange(GetType()));

            // For example, a Parameter of 3 opens the notifications tab, while 4 or -1 is ignored.
            if (Parameter is int tabIndex && tabIndex >= 0 && tabIndex < Items.Count)
            {
                ActiveItem = Items[tabIndex];
            }
        }

        /// <summary>
        /// The DTO is fetched only when the notifications tab is chosen while UcUserEntityDTO is
        /// null; after a failed fetch it stays null, so the next visit tries again.
        /// </summary>
        protected override async Task Navigate(ISettingsTab item, bool resetActiveItem = false)
        {
            if (item == notifications && UcUserEntityDTO is null)
            {
                await FetchUCUserSettings();
            }
        }

        /// <summary>
        /// Status can arrive on any thread, so the item update is posted to the UI thread. Loading
        /// only shows the spinner and keeps the current icon, while Stopped and Playing set the
        /// icon and clear the spinner.
        /// </summary>
        public void Handle(Status message)
        {
            Execute.OnUIThread(() =>
            {
                try
                {
                    switch (message.PlayerStatus)
                    {
                        case AudioStatus.Stopped:
                            audioTestItem.DtIcon = AudioPlayIcon;
                            audioTestItem.IconLoading = false;
                            break;
                        case AudioStatus.Playing:
                            audioTestItem.DtIcon = AudioStopIcon;
                            audioTestItem.IconLoading = false;
                            break;
                        case AudioStatus.Loading:
                            audioTestItem.IconLoading = true;
                            break;
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e);
                }
            });
        }

        /// <summary>
        /// Only the horizontal safe-area insets are applied; top and bottom are zero. For example,
        /// a safe area with Left 44 and Right 44 gives padding (44, 0, 44, 0) on every group and on
        /// every item inside it.
        /// </summary>
        private void RefreshSafeArea(ISettingsTab tab)
        {
            Execute.OnUIThread(() =>
            {
                Thickness commonScreenArea = _uiHelper.GetSafeArea();
                Thickness padding = new Thickness(commonScreenArea.Left, 0, commonScreenArea.Right, 0);

                foreach (GroupTitleViewModel groupTitleViewModel in tab)
                {
                    groupTitleViewModel.Padding = padding;
                    foreach (IItem item in groupTitleViewModel)
                    {
                        item.Padding = padding;
                    }
                }
            });
        }

        /// <summary>
        /// Runs when the navigation page pops this screen, in this order: save settings, start or
        /// stop sensor persisting, push map layer visibility, handle permissions, then send the
        /// DTO. As an async void handler, the pop does not wait for the awaited permission steps.
        /// </summary>
        private async void OnPopRequested(object sender, Xamarin.Forms.Internals.NavigationRequestedEventArgs e)
        {
            _settings.Save();
            if (_settings.MonitorLocation)
            {
                // The null-conditional calls let the screen work without a sensor persister;
                // MonitorLocation decides whether it is started or stopped.
                _sensorDataPersisterService?.Enable();
            }
            else
            {
                _sensorDataPersisterService?.Disable();
            }

            // The map tab holds the single group built by RefreshMapItems; the Id and IsToggled
            // arrays are built in the same item order, so each position pairs a layer with its
            // visibility.
            var groupTitleViewModel = map.First();
            _mapView.SetGroupVisibility(groupTitleViewModel.Select(g => g.Id).ToArray(), groupTitleViewModel.Select(g => (g as ItemSwitchViewModel).IsToggled).ToArray());

            bool requestBackgroundLocation = false;
            // The == true comparison turns a null DTO into false, so no prompt is shown before
            // notification settings have been fetched.
            var isKontraVoznjaEnabled = UcUserEntityDTO?.NotificationSources.HasFlag(UCUserEntityDTO.NotificationSourceEnum.KontraVoznja) == true;
            // The user is asked only when the KontraVoznja source is on and background location
            // permission is missing; "Yes" sets requestBackgroundLocation.
            if (isKontraVoznjaEnabled && !await _permissionManager.HasBackgroundLocationPermission())
            {
                requestBackgroundLocation = await IoC.Get<ShellViewModel>().DisplayAlert(LocalizationManager.Localize("BGLocation"), LocalizationManager.Localize("BGLocation_KontraVoznjaPrompt"), LocalizationManager.Localize("Yes"), LocalizationManager.Localize("No"));
            }

            // If background access is requested, the plain location check is skipped; otherwise,
            // when location monitoring is on and permission is missing, the regular check runs and
            // is awaited.
            if (requestBackgroundLocation)
            {
                _permissionManager.BackgroundLocationPermissionCheck();
            }
            else if (_settings.MonitorLocation && !await _permissionManager.HasLocationPermission())
            {
                await _permissionManager.LocationPermissionCheck();
            }

            // Sending runs on the thread pool without being awaited; a failure is reported through
            // the alert in PersistUCUserSettings.
            _ = Task.Run(PersistUCUserSettings);
        }

        /// <summary>
        /// Each description shows the saved location's title, or the localized "SetAddress" prompt
        /// when none is saved.
        /// </summary>
        private void UpdateSavedAddresses()
        {
            setHomeAddressItem.Description = _settings.HomeLocationNew != null ? _settings.HomeLocationNew.properties.Title : LocalizationManager.Localize("SetAddress");
            setWorkAddressItem.Description = _settings.WorkLocationNew != null ? _settings.WorkLocationNew.properties.Title : LocalizationManager.Localize("SetAddress");
        }

        private void RefreshAudioVolumeItem()
        {
            audioVolumeItem.SliderEnabled = _settings.OverrideAudioVolume;
        }

        /// <summary>
        /// Builds one switch per map UI group, with a lower-cased localized title and a toggle
        /// state taken from the layer's current visibility. The tab is cleared and given exactly
        /// one group, which OnPopRequested reads back with First.
        /// </summary>
        private void RefreshMapItems()
        {
            Execute.OnUIThread(() =>
            {
                List<ItemDescriptionViewModel> items = new List<ItemDescriptionViewModel>();
                foreach (var g in _mapView.UIGroups)
                {
                    items.Add(new ItemSwitchViewModel()
                    {
                        Id = g.Id,
                        Title = LocalizationManager.Localize(g.Title).ToLower(),
                        DtIcon = _mapLayerIcons.TryGetValue(g.Id, out var icon) ? icon : default,
                        DtIconColor = _resourcesManager.ColorSYRETECBlue,
                        DtIconWidth = 50,
                        IsToggled = g.Visible,
                        TitleLineBreakMode = LineBreakMode.WordWrap
                    });
                }

                map.Clear();
                map.Add(new GroupTitleViewModel(LocalizationManager.Localize("SettingsView_MapSettings"), items));
                RefreshSafeArea(map);
            });
        }

        /// <summary>
        /// The popup is shown before the fetch and hidden after either outcome. On success, the
        /// server's EnableNotifications value is copied into settings and the notification groups
        /// are built; a null result shows an error alert instead.
        /// </summary>
        private async Task FetchUCUserSettings()
        {
            fetchUCUserSettingsCts = new CancellationTokenSource();
            await _popupService.ShowActivityIndicatorPopup(fetchUCUserSettingsCts);

            UcUserEntityDTO = await IoC.Get<UCDataPersisterService>().Fetch(fetchUCUserSettingsCts);

            if (UcUserEntityDTO != null)
            {
                bool enableNotifications = UcUserEntityDTO.EnableNotifications.Value;
                _settings.SendNotifications = enableNotifications;
                GenerateNotificationItems(UcUserEntityDTO);
            }
            else
            {
                Execute.OnUIThread(async () => await IoC.Get<ShellViewModel>().DisplayAlert(LocalizationManager.Localize("Error"), LocalizationManager.Localize("NotificationSettingsView_FetchFailed"), LocalizationManager.Localize("Back")));
            }
            _popupService.HideActivityIndicatorPopup();
        }

        /// <summary>
        /// Adds the first group, which holds the help text and the master switch. This group stays
        /// at index 0, and OnNotificationSettingsStatusChange rebuilds every group after it.
        /// </summary>
        private void GenerateNotificationItems(UCUserEntityDTO user)
        {
            ItemTextViewModel notificationsHelpText = new ItemTextViewModel()
            {
                Title = LocalizationManager.Localize("NotificationSettingsView_Description_p1")
            };

            notificationsEnabledItem = new ItemSwitchViewModel()
            {
                Title = LocalizationManager.Localize("NotificationsSettingsView_Enabled"),
                DtIcon = DtLabelNames.Notifications,
                DtIconColor = _resourcesManager.ColorSYRETECBlue,
                IsToggled = user.EnableNotifications.Value,
                CmdAction = new Command<bool>(e =>
                {
                    // The master switch writes to the DTO and rebuilds the groups below it, so
                    // turning notifications off removes all groups except the first.
                    user.EnableNotifications = e;
                    OnNotificationSettingsStatusChange(user);
                }),
                TitleLineBreakMode = LineBreakMode.WordWrap
            };
            notifications.Add(new GroupTitleViewModel(LocalizationManager.Localize("SettingsView_NotificationsGeneral"), new List<ItemDescriptionViewModel>() { notificationsHelpText, notificationsEnabledItem }));

            // Builds the remaining groups for the initial EnableNotifications value.
            OnNotificationSettingsStatusChange(user);
        }

        /// <summary>
        /// On the UI thread, removes every group except the first. If notifications are enabled, it
        /// adds the sources, targets, time filters, areas and highways groups in that order.
        /// </summary>
        private void OnNotificationSettingsStatusChange(UCUserEntityDTO entity)
        {
            Execute.OnUIThreadAsync(() =>
            {
                while (notifications.Count > 1)
                {
                    notifications.Remove(notifications.ElementAt(notifications.Count - 1));
                }

                var col = _resourcesManager.ColorSYRETECBlue;

                if (entity.EnableNotifications.Value)
                {
                    // Reusing the existing item through ?? keeps the same row, with its current
                    // toggle state, when the master switch is turned off and on again.
                    dogodkiNaMojihPotehItem = dogodkiNaMojihPotehItem ?? new ItemSwitchViewModel()
                    {
                        Title = LocalizationManager.Localize("SettingsView_RouteNotifications"),
                        DtIcon = DtLabelNames.MyRoute,
                        DtIconColor = col,
                        IsToggled = entity.DogodkiSplosnoSettings.DogodkiNaMojihPoteh,
                        CmdAction = new Command<bool>(e => entity.DogodkiSplosnoSettings.DogodkiNaMojihPoteh = e),
                        TitleLineBreakMode = LineBreakMode.WordWrap
                    };

                    List<ItemDescriptionViewModel> sources = new List<ItemDescriptionViewModel>() { dogodkiNaMojihPotehItem };
                    // Source switches are rebuilt on each pass, each toggled from its flag in
                    // NotificationSources.
                    sources = sources.Concat(entity.PossibleNotificationSources.Select(x => new ItemSwitchViewModel()
                    {
                        Id = x.Name,
                        Title = x.Title,
                        DtIcon = x.Value.ToDtIcon(),
                        Icon = x.Value.ToIcon(),
                        DtIconColor = col,
                        IsToggled = entity.NotificationSources.HasFlag(x.Value),
                        CmdAction = new Command<bool>(e =>
                        {
                            // The source is looked up by Name, and its bit is set or cleared; for
                            // example, a source value of 4 with NotificationSources 1 gives 5 when
                            // switched on, and back to 1 when switched off.
                            var source = entity.PossibleNotificationSources.First(y => y.Name == x.Name);
                            if (e)
                            {
                                entity.NotificationSources |= source.Value;
                            }
                            else
                            {
                                entity.NotificationSources &= ~source.Value;
                            }

                            // The "DogodkiMojePoti" source is also mirrored into
                            // _settings.SendRoutesNotifications and into DogodkiNaMojihPoteh, so
                            // those stay in step with its flag.
                            if (x.Name.Equals("DogodkiMojePoti"))
                            {
                                bool sendRoutesNotifications = entity.NotificationSources.HasFlag(x.Value);
                                _settings.SendRoutesNotifications = sendRoutesNotifications;                               
                                entity.DogodkiSplosnoSettings.DogodkiNaMojihPoteh = sendRoutesNotifications;
                            }
                        }),
                        TitleLineBreakMode = LineBreakMode.WordWrap
                    })).ToList();
                    notifications.Add(new GroupTitleViewModel(LocalizationManager.Localize("NotificationSettingsView_NotificationSources"), sources));

                    List<ItemDescriptionViewModel> targets = new List<ItemDescriptionViewModel>();
                    // The email target is listed only when the DTO has a non-blank address, and
                    // the row title shows that address.
                    if (!string.IsNullOrWhiteSpace(entity.Email))
                    {
                        bool toggled = entity.NotificationTargets.HasFlag(UCUserEntityDTO.NotificationTargetEnum.Email);
                        emailItem = emailItem ?? new ItemSwitchViewModel()
                        {
                            Title = $"Email ({entity.Email})",
                            DtIcon = DtLabelNames.Email,
                            DtIconColor = col,
                            IsToggled = toggled,
                            CmdAction = new Command<bool>(e =>
                            {
                                if (e)
                                {
                                    entity.NotificationTargets |= UCUserEntityDTO.NotificationTargetEnum.Email;
                                }
                                else
                                {
                                    entity.NotificationTargets &= ~UCUserEntityDTO.NotificationTargetEnum.Email;
                                }
                                // After the Email bit changes, the local setting is set from the
                                // resulting flag rather than from e, so the two cannot drift
                                // apart.
                                _settings.SendEmailNotifications = entity.NotificationTargets.HasFlag(UCUserEntityDTO.NotificationTargetEnum.Email);
                            }),
                            TitleLineBreakMode = LineBreakMode.WordWrap
                        };

                        targets.Add(emailItem);
                    }

                    //Push
                    bool toggled2 = entity.NotificationTargets.HasFlag(UCUserEntityDTO.NotificationTargetEnum.Devices);
                    // The push target is always listed; its switch sets or clears the Devices bit
                    // and copies the result into SendMobileNotifications.
                    pushItem = pushItem ?? new ItemSwitchViewModel()
                    {
                        Title = LocalizationManager.Localize("NotificationTargets_Mobile"),
                        DtIcon = DtLabelNames.Mobile,
                        DtIconColor = col,
                        IsToggled = toggled2,
                        CmdAction = new Command<bool>(e =>
                        {
                            if (e)
                            {
                                entity.NotificationTargets |= UCUserEntityDTO.NotificationTargetEnum.Devices;
                            }
                            else
                            {
                                entity.NotificationTargets &= ~UCUserEntityDTO.NotificationTargetEnum.Devices;
                            }
                            _settings.SendMobileNotifications = entity.NotificationTargets.HasFlag(UCUserEntityDTO.NotificationTargetEnum.Devices);
                        }),
                        TitleLineBreakMode = LineBreakMode.WordWrap
                    };
                    targets.Add(pushItem);

                    notifications.Add(new GroupTitleViewModel(LocalizationManager.Localize("NotificationSettingsView_NotificationTargets"), targets));

                    // Time filters are rebuilt from the DTO on each pass, with a trailing add item
                    // that must stay last, because AddNewTimeFilter inserts at Count - 1.
                    filters = new GroupTitleViewModel(LocalizationManager.Localize("NotificationSettingsView_TimeFilters"), entity.DogodkiSplosnoSettings.TimeFilters.Select(x => CreateTimeFilter(x)).ToList<ItemDescriptionViewModel>());
                    filters.Add(new ItemTimeFilterAddViewModel()
                    {
                        CmdAction = new Command(() => AddNewTimeFilter()),
                    });
                    notifications.Add(filters);

                    // The areas group starts with a description row, followed by one switch per
                    // Obmocja entry; each switch also carries an ACHC-only toggle.
                    roads = roads ?? new GroupTitleViewModel(LocalizationManager.Localize("NotificationSettingsView_Areas"), new List<ItemDescriptionViewModel>
                    {
                        new ItemTextViewModel()
                        {
                            Title = LocalizationManager.Localize("NotificationSettings_AllRoadEventsView_ACDescription")
                        }
                    }.Concat(entity.DogodkiSplosnoSettings.Obmocja.Select((x, i) =>
                    {
                        var item = new ItemSwitchACHCViewModel()
                        {
                            Id = x.Name,
                            Title = x.Title,
                            IsToggled = x.IsSelected,
                            ACHCOnly = x.IsACHCOnly,
                            TitleLineBreakMode = LineBreakMode.WordWrap
                        };
                        item.CmdAction = new Command<bool>(e =>
                        {
                            x.IsSelected = e;
                            // Switching an area off also clears the row's ACHCOnly display. The
                            // DTO's IsACHCOnly is changed only through ACHCToggled.
                            if (!e)
                            {
                                item.ACHCOnly = false;
                            }
                        });
                        item.ACHCToggled = new Command<bool>(e =>
                        {
                            x.IsACHCOnly = e;
                        });
                        return item;
                    })).ToList());
                    notifications.Add(roads);

                    // One switch per Ceste entry, titled by its Oznaka, writing IsSelected
                    // straight into the DTO.
                    highways = highways ?? new GroupTitleViewModel(LocalizationManager.Localize("NotificationSettingsView_Highways"), entity.DogodkiSplosnoSettings.Ceste.Select(x => new ItemSwitchViewModel()
                    {
                        Title = x.Oznaka,
                        DtIcon = DtLabelNames.Highway,
                        DtIconColor = col,
                        IsToggled = x.IsSelected,
                        CmdAction = new Command<bool>(e => x.IsSelected = e),
                        TitleLineBreakMode = LineBreakMode.WordWrap
                    }).ToList());
                    notifications.Add(highways);

                    // Padding is applied after all groups are added, so the rebuilt groups get the
                    // same horizontal insets as the other tabs.
                    RefreshSafeArea(notifications);
                }

                //Workaround
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Removing and re-adding the tab keeps it in last position, where it already
                    // was among the four, and then makes it active; this runs on iOS whether or
                    // not notifications are enabled.
                    Items.Remove(notifications);
                    Items.Add(notifications);
                    ActiveItem = notifications;
                }
            });
        }

        /// <summary>
        /// A blank filter is inserted just before the add item; for example, with two filters plus
        /// the add item, Count is 3 and the new filter goes in at index 2.
        /// </summary>
        private void AddNewTimeFilter()
        {
            Execute.OnUIThread(() =>
            {
                var timeFilter = CreateTimeFilter();
                filters.Insert(filters.Count - 1, timeFilter);
            });
        }

        /// <summary>
        /// A null filter returns at once; otherwise the row whose Parameter is that same DTO
        /// instance is found by reference and removed.
        /// </summary>
        private void RemoveTimeFilter(NotificationTimeDTO filter)
        {
            if (filter == null)
            {
                return;
            }
            var index = filters.ToList().FindIndex(e => (e as ItemTimeFilterViewModel).Parameter == filter);
            if (index == -1)
            {
                return;
            }
            filters.RemoveAt(index);
        }

        /// <summary>
        /// Padding is set here because rows added later by AddNewTimeFilter do not pass through
        /// RefreshSafeArea. A null dto gets a fresh NotificationTimeDTO, and the delete command
        /// hands that DTO back to RemoveTimeFilter.
        /// </summary>
        private ItemTimeFilterViewModel CreateTimeFilter(NotificationTimeDTO dto = null)
        {
            var commonScreenArea = _uiHelper.GetSafeArea();
            return new ItemTimeFilterViewModel()
            {
                DeleteTapCommand = new Command<NotificationTimeDTO>(f => RemoveTimeFilter(f)),
                Parameter = dto ?? new NotificationTimeDTO(),
                Padding = new Thickness(commonScreenArea.Left, 0, commonScreenArea.Right, 0)
            };
        }

        /// <summary>
        /// Does nothing while no DTO has been fetched. A null response or a non-success status
        /// shows an error alert on the UI thread, and the local settings already saved are left as
        /// they are.
        /// </summary>
        private async Task PersistUCUserSettings()
        {
            if (UcUserEntityDTO != null)
            {
                // Time filters are read back from the on-screen items rather than from the DTO, so
                // items added or deleted here are what get saved. With no filters group, the entity's
                // own list is kept.
                UcUserEntityDTO.DogodkiSplosnoSettings.TimeFilters = filters?.Where(x => x is ItemTimeFilterViewModel).Select(x => (x as ItemTimeFilterViewModel).Parameter).ToList() ?? UcUserEntityDTO.DogodkiSplosnoSettings.TimeFilters;
                HttpResponseMessage response = await IoC.Get<UCDataPersisterService>().Persist(UcUserEntityDTO);

                if (response == null || !response.IsSuccessStatusCode)
                {
                    Execute.OnUIThread(async () => await IoC.Get<ShellViewModel>().DisplayAlert(LocalizationManager.Localize("Error"), LocalizationManager.Localize("NotificationSettingsView_PersistFailed"), LocalizationManager.Localize("Back")));
                }
            }
        }
    }
}
