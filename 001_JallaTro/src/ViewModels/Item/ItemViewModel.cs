using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using JallaTro.Abstract;
using JallaTro.Data.Types;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.ViewModels.NotificationSettings;
using JallaTro.Views.Other.SwipeItems;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Item
{

    /// <summary>
    /// Simple Item ViewModel for generic items
    /// </summary>
    public class ItemViewModel : PropertyChangedBase, IItem , ISelected, ITouchActionReorder
    {
        /// <summary>
        /// The item id
        /// </summary>
        public string Id { get => id; set => Set(ref id, value); }

        /// <summary>
        /// Is the icon loading?
        /// </summary>
        public bool IconLoading { get => iconLoading; set => Set(ref iconLoading, value); }

        /// <summary>
        /// The images base path in app content
        /// </summary>
        public string Icon { get => icon; set => Set(ref icon, value); }

        /// <summary>
        /// The item icon fallback
        /// </summary>
        public string IconFallback { get => iconFallback; set => Set(ref iconFallback, value); }

        /// <summary>
        /// The item title
        /// </summary>
        public string Title
        {
            get => title;
            set
            {
                Set(ref title, value);
            }
        }

        /// <summary>
        /// The notice to be displayed as indicator text
        /// </summary>
        public string Notice { get => notice; set => Set(ref notice, value); }

        /// <summary>
        /// Show right arrow?
        /// </summary>
        public bool ShowRightArrow { get => showRightArrow; set => Set(ref showRightArrow, value); }

        /// <summary>
        /// Show separator on start?
        /// </summary>
        public bool ShowSeparator { get => showSeparator; set => Set(ref showSeparator, value); }

        /// <summary>
        /// Border color
        /// </summary>
        public Xamarin.Forms.Color BorderColor { get => borderColor; set => Set(ref borderColor, value); }

        /// <summary>
        /// Is the title loading?
        /// </summary>
        public bool TitleLoading { get => titleLoading; set => Set(ref titleLoading, value); }

        /// <summary>
        /// The title color
        /// </summary>
        public Xamarin.Forms.Color TitleColor { get => titleColor; set => Set(ref titleColor, value); }

        /// <summary>
        /// The title font attributes
        /// </summary>
        public FontAttributes TitleFontAttributes { get => titleFontAttributes; set => Set(ref titleFontAttributes, value); }

        /// <summary>
        /// Size of the title
        /// </summary>
        public double TitleSize { get => titleSize; set => Set(ref titleSize, value); }

        /// <summary>
        /// Row height for the first row
        /// </summary>
        public double TitleRowHeight { get => titleRowHeight; set => Set(ref titleRowHeight, value); }

        /// <summary>
        /// Syretec icon to be displayed
        /// </summary>
        public DtLabelNames DtIcon { get => dtIcon; set => Set(ref dtIcon, value); }

        /// <summary>
        /// Syretec icon color
        /// </summary>
        public Xamarin.Forms.Color DtIconColor { get => dtIconColor; set => Set(ref dtIconColor, value); }

        /// <summary>
        /// Syretec icon width
        /// </summary>
        public double DtIconWidth { get => dtIconWidth; set => Set(ref dtIconWidth, value); }

        /// <summary>
        /// Syretec icon font attributes
        /// </summary>
        public FontAttributes DtIconFontAttributes { get => dtIconFontAttributes; set => Set(ref dtIconFontAttributes, value); }

        /// <summary>
        /// Font awesome icon to be displayed 
        /// </summary>
        public FaLabelNames FaIcon { get => faIcon; set => Set(ref faIcon, value); }

        /// <summary>
        /// Font awesome icon color
        /// </summary>
        public Xamarin.Forms.Color FaIconColor { get => faIconColor; set => Set(ref faIconColor, value); }

        /// <summary>
        ///  Font awesome icon font attributes
        /// </summary>
        public FontAttributes FaIconFontAttributes { get => faIconFontAttributes; set => Set(ref faIconFontAttributes, value); }

        /// <summary>
        ///  Minimum font size
        /// </summary>
        public int? MinimumFontSize { get => minimumFontSize; set => Set(ref minimumFontSize, value); }

        /// <summary>
        /// Optional badges
        /// </summary>
        public IList<Badge> Badges { get => badges; set => Set(ref badges, value); }

        /// <summary>
        /// Badge positioning
        /// </summary>
        public BadgePositioning BadgePositioning { get => _badgePositioning; set => Set(ref _badgePositioning, value); }

        /// <summary>
        /// Badge width
        /// </summary>
        public double BadgeWidth { get => badgeWidth; set => Set(ref badgeWidth, value); }

        /// <summary>
        /// Right Swipe Menu
        /// </summary>
        public IList<DTSwipeItemView> SwipeItems { get => _swipeItems; set => Set(ref _swipeItems, value); }

        /// <summary>
        /// Padding
        /// </summary>
        public Thickness Padding { get => _padding; set => Set(ref _padding, value); }

        /// <summary>
        /// Optional right.end value
        /// </summary>
        public string RightValue { get => rightValue; set => Set(ref rightValue, value); }

        /// <summary>
        /// Right.end value color
        /// </summary>
        public Xamarin.Forms.Color RightValueColor { get => rightValueColor; set => Set(ref rightValueColor, value); }

        /// <summary>
        /// Right.end value font attributes
        /// </summary>
        public FontAttributes RightValueFontAttributes { get => rightValueFontAttributes; set => Set(ref rightValueFontAttributes, value); }

        /// <summary>
        /// Line break mode
        /// </summary>
        public LineBreakMode TitleLineBreakMode { get => titleLineBreakMode; set => Set(ref titleLineBreakMode, value); }

        /// <summary>
        /// Background color
        /// </summary>
        public Xamarin.Forms.Color BackgroundColor { get => backgroundColor; set => Set(ref backgroundColor, value); }

        /// <summary>
        /// Favourite background color
        /// </summary>
        public Xamarin.Forms.Color FavouriteBackgroundColor { get => favouriteBackgroundColor; set => Set(ref favouriteBackgroundColor, value); }

        /// <summary>
        /// Action when tapped
        /// </summary>
        public ICommand CmdAction { get => cmdAction; set => Set(ref cmdAction, value); }

        /// <summary>
        /// Removing this item
        /// </summary>
        public ICommand CmdRemove { get => cmdRemove; set => Set(ref cmdRemove, value); }

        /// <summary>
        /// Action text
        /// </summary>
        public string CmdText { get => cmdText; set => Set(ref cmdText, value); }

        /// <summary>
        /// Action Icon
        /// </summary>
        public string CmdIcon { get => cmdIcon; set => Set(ref cmdIcon, value); }

        /// <summary>
        /// Can be added to favourites
        /// </summary>
        public bool CanAddToFavourites { get => canAddToFavourites; set => Set(ref canAddToFavourites, value); }

        /// <summary>
        /// Is destructive?
        /// </summary>
        public bool CmdIsDestructive { get => cmdIsDestructive; set => Set(ref cmdIsDestructive, value); }

        /// <summary>
        /// Reference to the ObservableCollection
        /// </summary>
        public object Parent { get; set; }

        /// <summary>
        /// Generic can move
        /// </summary>
        public bool CanMove { get => canMove; set => Set(ref canMove, value); }

        /// <summary>
        /// Can this item be moved up?
        /// </summary>
        public bool CanMoveUp { get => canMoveUp; set => Set(ref canMoveUp, value); }

        /// <summary>
        /// Move Up command
        /// </summary>
        public ICommand MoveUp
        {
            get
            {
                // Every read of the property builds a new Command, so bindings and callers never
                // share one instance.
                return new Command(() =>
                {
                    // Reordering works only when Parent is an ObservableCollection of
                    // ItemViewModel that contains this item; for any other Parent the command does
                    // nothing.
                    if (Parent is System.Collections.ObjectModel.ObservableCollection<ItemViewModel> list)
                    {
                        int currentIndex = list.IndexOf(this);
                        // The first SkipItemsTop entries stay fixed: with SkipItemsTop 2, only
                        // items at index 3 or higher can move up, and the top they can reach is
                        // index 2. An item missing from the list has index -1 and is left alone.
                        if (currentIndex > SkipItemsTop)
                        {
                            list.Move(currentIndex, currentIndex - 1);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Can this item be moved down?
        /// </summary>
        public bool CanMoveDown { get => canMoveDown; set => Set(ref canMoveDown, value); }

        /// <summary>
        /// Move Down comand
        /// </summary>
        public ICommand MoveDown
        {
            get
            {
                return new Command(() =>
                {
                    if (Parent is System.Collections.ObjectModel.ObservableCollection<ItemViewModel> list)
                    {
                        int currentIndex = list.IndexOf(this);
                        // The last SkipItemsBottom entries stay fixed. Example: with Count 5 and
                        // SkipItemsBottom 1, an item moves down only from index 0 to 2, so index 4
                        // is never taken by a moved item.
                        if (currentIndex < list.Count - (SkipItemsBottom + 1))
                        {
                            list.Move(currentIndex, currentIndex + 1);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Action Sheet
        /// </summary>
        public ICommand ActionSheet { get; set; }

        /// <summary>
        /// Parameter which determines if the item can be re-ordered
        /// </summary>
        public bool CanReorder
        {
            get => canReorder;
            set
            {
                // IsVisibleReorder is computed, so it has to be announced whenever one of its
                // inputs changes.
                if (Set(ref canReorder, value))
                {
                    NotifyOfPropertyChange(() => IsVisibleReorder);
                }
            }
        }

        /// <summary>
        /// A parameter which determines if the item has the add button
        /// </summary>
        public bool HasAddButton { get => isAddButton; set => Set(ref isAddButton, value); }

        /// <summary>
        /// Parameter which determines if is selected (if it has been moved)
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // Selection is the second input of IsVisibleReorder and also needs the extra
                // notice.
                if (Set(ref isSelected, value))
                {
                    NotifyOfPropertyChange(() => IsVisibleReorder);
                }
            }
        }

        /// <summary>
        /// Checking if this items will show the reorder icon
        /// </summary>
        public bool IsVisibleReorder => CanReorder && IsSelected;

        /// <summary>
        /// Checking if this item is a favority
        /// </summary>
        public bool IsVavorite
        {
            get => isVavorite;
            set
            {
                if (Set(ref isVavorite, value))
                {
                    NotifyOfPropertyChange(() => IsVisibleReorder);
                }
            }
        }

        /// <summary>
        /// Number of items to be skipped on top
        /// </summary>
        public int SkipItemsTop { get => skipItemsTop; set => Set(ref skipItemsTop, value); }

        /// <summary>
        /// Number of items to be skipped on the bottom
        /// </summary>
        public int SkipItemsBottom { get => skipItemsBottom; set => Set(ref skipItemsBottom, value); }

        /// <summary>
        /// Label of the source notification
        /// </summary>
        public string SourceNoticeText { get => sourceNoticeText; set => Set(ref sourceNoticeText, value); }

        /// <summary>
        /// Icon of the source notification
        /// </summary>
        public string SourceNoticeIcon { get => sourceNoticeIcon; set => Set(ref sourceNoticeIcon, value); }

        /// <summary>
        /// Link of the source notification
        /// </summary>
        public string SourceNoticeLink { get => sourceNoticeLink; set => Set(ref sourceNoticeLink, value); }

        /// <summary>
        /// Source notification command
        /// </summary>
        public ICommand CmdSourceNotice
        {
            get
            {
                return new Command(async () =>
                {
                    if (!string.IsNullOrWhiteSpace(SourceNoticeLink))
                    {
                        // The link must be an absolute URI. Text that is not blank but cannot be
                        // parsed makes the Uri constructor throw inside the async command.
                        await Launcher.OpenAsync(new Uri(SourceNoticeLink));
                    }
                });
            }
        }

        /// <summary>
        /// Additional info URL
        /// </summary>
        public string AdditionalInfoUrl { get => additionalInfoUrl; set => Set(ref additionalInfoUrl, value); }

        /// <summary>
        /// Additional info URL command
        /// </summary>
        public ICommand CmdAdditionalInfoUrl
        {
            get
            {
                return new Command(async () =>
                {
                    if (!string.IsNullOrWhiteSpace(AdditionalInfoUrl))
                    {
                        // Same rule as the source notice link: the URL must parse as an absolute
                        // URI.
                        await Launcher.OpenAsync(new Uri(AdditionalInfoUrl));
                    }
                });
            }
        }

        private string id = string.Empty;
        private bool iconLoading;
        private string icon = string.Empty;
        private string iconFallback = string.Empty;
        private string title = string.Empty;
        private string notice = string.Empty;
        private bool showRightArrow = true;
        private bool showSeparator;
        private Xamarin.Forms.Color borderColor;
        private bool titleLoading;
        private Xamarin.Forms.Color titleColor;
        private FontAttributes titleFontAttributes = FontAttributes.Bold;
        private double titleSize;
        private double titleRowHeight = -1;
        private DtLabelNames dtIcon;
        private Xamarin.Forms.Color dtIconColor;
        private double dtIconWidth = 30;
        private FontAttributes dtIconFontAttributes;
        private FaLabelNames faIcon;
        private Xamarin.Forms.Color faIconColor;
        private FontAttributes faIconFontAttributes;
        private int? minimumFontSize;
        private IList<Badge> badges;
        private BadgePositioning _badgePositioning;
        private double badgeWidth = -1;
        private IList<DTSwipeItemView> _swipeItems;
        private Thickness _padding;
        private string rightValue = string.Empty;
        private Xamarin.Forms.Color rightValueColor;
        private FontAttributes rightValueFontAttributes;
        private LineBreakMode titleLineBreakMode = LineBreakMode.TailTruncation;
        private Xamarin.Forms.Color backgroundColor;
        private Xamarin.Forms.Color favouriteBackgroundColor;
        private ICommand cmdAction;
        private ICommand cmdRemove;
        private string cmdText = string.Empty;
        private string cmdIcon = string.Empty;
        private bool canAddToFavourites;
        private bool cmdIsDestructive;
        private bool canMove;
        private bool canMoveUp = true;
        private bool canMoveDown = true;
        private bool canReorder;
        private bool isAddButton;
        private bool isSelected;
        private bool isVavorite;
        private int skipItemsTop;
        private int skipItemsBottom;
        private string sourceNoticeText;
        private string sourceNoticeIcon;
        private string sourceNoticeLink;
        private string additionalInfoUrl;

        /// <summary>
        /// Refresh timer. -1 interval will disable timer.
        /// </summary>
        private readonly Timer refreshTimer;
        private uint _refreshInterval;
        public ItemViewModel()
        {
            // A due time and period of -1 keep the timer idle until RefreshInterval is set. The
            // callback runs on a thread-pool thread and calls Refresh, which raises change
            // notification for all properties.
            // The callback holds the item only weakly, so a discarded item can be collected and its
            // timer is then disposed on the next tick.
            var owner = new WeakReference<ItemViewModel>(this);
            Timer timer = null;
            refreshTimer = timer = new Timer(
                new TimerCallback((s) =>
                {
                    if (owner.TryGetTarget(out ItemViewModel item))
                    {
                        item.Refresh();
                    }
                    else
                    {
                        timer?.Dispose();
                    }
                }),
                null, -1, -1);
        }

        /// <summary>
        /// A blank title falls back to the localized "no route events" text. The item is green, has
        /// no arrow, and uses the background colour for its text and icon.
        /// </summary>
        public static ItemViewModel NoEvents(NamedSize size = NamedSize.Default, string title = "")
        {
            var resources = IoC.Get<ResourcesManager>();

            return new ItemViewModel()
            {
                DtIcon = DtLabelNames.Excal,
                DtIconColor = resources.BackgroundColor,
                Title = string.IsNullOrWhiteSpace(title) ? LocalizationManager.Localize("NaPotiView_NoRouteEvents") : title,
                TitleColor = resources.BackgroundColor,
                TitleFontAttributes = FontAttributes.Bold,
                TitleSize = Device.GetNamedSize(size, typeof(Label)),
                BackgroundColor = resources.ColorGreen,
                ShowRightArrow = false
            };
        }

        public static ItemViewModel NoLocation()
        {
            // The localized text is lower-cased, and its last character is cut off below. The text
            // must therefore have at least one character, or Substring throws.
            string text = LocalizationManager.Localize("CouldNotLocate").ToLower();
            ResourcesManager resources = IoC.Get<ResourcesManager>();

            return new ItemViewModel()
            {
                DtIcon = DtLabelNames.NotLocated,
                DtIconColor = resources.BackgroundColor,
                Title = text.Substring(0, text.Length - 1),
                TitleColor = resources.BackgroundColor,
                TitleFontAttributes = FontAttributes.Bold,
                TitleSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                BackgroundColor = resources.ColorRed,
                ShowRightArrow = false
            };
        }
        /// <summary>
        /// Interval in which the item will be refreshed automatically
        /// </summary>
        public uint RefreshInterval
        {
            get => _refreshInterval;
            set
            {
                if (Set(ref _refreshInterval, value))
                {
                    // Zero maps to -1, which stops the timer; any other value is both the first
                    // delay and the period, in milliseconds. Values above int.MaxValue do not fit
                    // the int cast, so only 1 to int.MaxValue gives a running timer.
                    int interval = value > 0 ? (int)value : -1;
                    refreshTimer.Change(interval, interval);
                }
            }
        }

    }

    /// <summary>
    /// ViewModel with additional DATA property which can be any class
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ItemViewModel<T> : ItemViewModel, IItem<T>
    where T : class

    {
        T data;
        public T Data { get => data; set => Set(ref data, value); }
    }


    /// <summary>
    /// ViewModel with additional description
    /// </summary>
    public class ItemDescriptionViewModel : ItemViewModel, IItemDescription
    {

        /// <summary>
        /// Description property
        /// </summary>
        public string Description { get => description; set => Set(ref description, value); }

        /// <summary>
        /// Description color
        /// </summary>
        public Xamarin.Forms.Color DescriptionColor { get => descriptionColor; set => Set(ref descriptionColor, value); }

        /// <summary>
        /// Description font attributes
        /// </summary>
        public FontAttributes DescriptionFontAttributes { get => descriptionFontAttributes; set => Set(ref descriptionFontAttributes, value); }

        /// <summary>
        /// Line break mode
        /// </summary>
        public virtual LineBreakMode DescriptionLineBreakMode { get => descriptionLineBreakMode; set => Set(ref descriptionLineBreakMode, value); }

        string description = string.Empty;
        Xamarin.Forms.Color descriptionColor;
        FontAttributes descriptionFontAttributes;
        LineBreakMode descriptionLineBreakMode = LineBreakMode.TailTruncation;
    }


    /// <summary>
    /// ViewModel with additional DATA property which can be any class
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ItemDescriptionViewModel<T> : ItemDescriptionViewModel, IItemDescription<T>, IItemDescription
    where T : class

    {
        T data;
        public T Data { get => data; set => Set(ref data, value); }
    }

    public class ItemTextViewModel : ItemDescriptionViewModel
    {
    }

    public class ItemTextViewModel<T> : ItemDescriptionViewModel<T>
    where T : class
    {
    }

    /// <summary>
    /// ItemViewModel for Pocivalisca
    /// </summary>
    public class ItemPocivalisceViewModel : ItemViewModel<ContentEntry>
    {
        private string _labelWorkingHours;
        private string _labelTruckParkingSpaces;
        private bool _hasImage;

        /// <summary>
        /// Data property
        /// </summary>
        public new ContentEntry Data
        {
            get => base.Data;
            set
            {
                base.Data = value;

                // The value must not be null, and its BindedData must be an IFeature of
                // Pocivalisca, or this cast throws. The cast goes through object so any bound type
                // is accepted at compile time. base.Data is assigned first, so its change notice
                // goes out before the derived labels are rebuilt.
                Pocivalisca placeData = ((IFeature<Pocivalisca>)(object)value.BindedData).properties;

                ExtractImages(placeData);
                // An empty label is used when no hours are known, so the view can hide the row.
                LabelWorkingHours = placeData.WorkingHours != null ? string.Format(LocalizationManager.Localize("Pocivalisca_WorkHours"), placeData.WorkingHours) : string.Empty;
                // A count of zero or less gives an empty label, not "0 spaces".
                LabelTruckParkingSpaces = (placeData.TruckParkingSpaces > 0) ? string.Format(LocalizationManager.Localize("Pocivalisca_TruckParkingSpaces"), placeData.TruckParkingSpaces) : string.Empty;
                HasImage = placeData.Image != null;

            }
        }

        private ObservableCollection<string> _images = new ObservableCollection<string>();

        /// <summary>
        /// Images
        /// </summary>
        public ObservableCollection<string> Images { get => _images; set => Set(ref _images, value); }

        /// <summary>
        /// Working hours label
        /// </summary>
        public string LabelWorkingHours { get => _labelWorkingHours; set => Set(ref _labelWorkingHours, value); }

        /// <summary>
        /// Truck parking spaces label
        /// </summary>
        public string LabelTruckParkingSpaces { get => _labelTruckParkingSpaces; set => Set(ref _labelTruckParkingSpaces, value); }

        /// <summary>
        /// HasImage?
        /// </summary>
        public bool HasImage { get => _hasImage; set => Set(ref _hasImage, value); }


        private void ExtractImages(Pocivalisca data)
        {
            List<string> images = new List<string>();

            // The comparison with true also treats null as absent. The order of these checks sets
            // the order in which amenity icons are shown.
            if (data.HasAvtoplin == true)               images.Add("avtoplin");
            if (data.HasBankomat == true)               images.Add("bankomat");
            if (data.HasBar == true)                    images.Add("bar");
            if (data.HasBencinskiServis == true)        images.Add("bencinski_servis");
            if (data.HasOskrbaAvtodomov == true)        images.Add("oskrba_avtodomov");
            if (data.HasOtroskaIgrala == true)          images.Add("otroska_igrala");
            if (data.HasParkirisce == true)             images.Add("parking");
            if (data.HasProstorZaPocitek == true)       images.Add("prostor_za_pocitek");
            if (data.HasRekreativnePovrsine == true)    images.Add("rekreativne_povrsine");
            if (data.HasRestavracija == true)           images.Add("restavracija");
            if (data.HasStranisce == true)              images.Add("sanitarije");
            if (data.HasTelefon == true)                images.Add("javna_govorilnica");
            if (data.HasTrgovina == true)               images.Add("trgovina");
            if (data.HasTus == true)                    images.Add("tus");
            if (data.HasWiFi == true)                   images.Add("wifi");

            // The whole collection is replaced rather than updated in place, so the Images change
            // notice fires once per Data assignment.
            Images = new ObservableCollection<string>(images);
        }
    }

    /// <summary>
    /// View model for time filter item
    /// </summary>
    public class ItemTimeFilterViewModel : ItemDescriptionViewModel
    {
        private JallaTro.Data.DTO.NotificationTimeDTO parameter;
        /// <summary>
        /// This property tells us which parameter this item corresponds to.
        /// </summary>
        public JallaTro.Data.DTO.NotificationTimeDTO Parameter
        {
            get => parameter;
            set
            {
                Set<JallaTro.Data.DTO.NotificationTimeDTO>(ref parameter, value);

                // Parameter is stored first, so the StopTime and StartTime setters below write
                // their seconds back into this new DTO. Stop is assigned before start, and either
                // assignment can trigger the swap against the other value left over from the
                // previous Parameter.
                if (value != null)
                {
                    StopTime = TimeSpan.FromSeconds(value.StopSeconds);
                    StartTime = TimeSpan.FromSeconds(value.StartSeconds);
                }
            }
        }

        private TimeSpan startTime;
        /// <summary>
        /// Start time of this filter.
        /// </summary>
        public TimeSpan StartTime
        {
            get => startTime;
            set
            {
                Set<TimeSpan>(ref startTime, value);

                // If the new start is later than the current stop, the two values are swapped so
                // that start never ends up after stop; each nested assignment then lands in the
                // else branch and writes its seconds into Parameter. Example: stop is 08:00 and
                // start is set to 10:00, which gives start 08:00 and stop 10:00.
                if (value.TotalSeconds > StopTime.TotalSeconds)
                {
                    StartTime = StopTime;
                    StopTime = value;
                }
                else if (Parameter != null)
                {
                    // The cast drops fractional seconds, so 90.7 seconds is stored as 90.
                    // Parameter is only written when the pair is already in order.
                    Parameter.StartSeconds = (int)value.TotalSeconds;
                }
            }
        }

        private TimeSpan stopTime;
        /// <summary>
        /// Stop time of this filter.
        /// </summary>
        public TimeSpan StopTime
        {
            get => stopTime;
            set
            {
                Set<TimeSpan>(ref stopTime, value);
                // Mirror of the StartTime rule: a stop earlier than the current start swaps the
                // pair. Example: start 09:00 and stop set to 07:00 gives start 07:00 and stop
                // 09:00. The field is already set before the check, so listeners briefly see the
                // unswapped value.
                if (value.TotalSeconds < StartTime.TotalSeconds)
                {
                    StopTime = StartTime;
                    StartTime = value;
                }
                else if (Parameter != null)
                {
                    Parameter.StopSeconds = (int)value.TotalSeconds;
                }
            }
        }

        /// <summary>
        /// Command that is invoked if someone taps on the day selector.
        /// </summary>
        public ICommand DaySelectorTapCommand
        {
            get
            {
                return new Command(async () =>
                {
                    var navProvider = IoC.Get<INavigationService>();

                    // The DTO itself is passed to the day selector, so edits made there go into
                    // the same object this item writes its times to.
                    await navProvider.NavigateToViewModelAsync<TimeFilterDaySelectorViewModel>(Parameter, true);
                });
            }
        }

        private ICommand deleteTapCommand;
        /// <summary>
        /// Command that is invoked if someone taps on the delete button.
        /// </summary>
        public ICommand DeleteTapCommand
        {
            get => deleteTapCommand;
            set => Set<ICommand>(ref deleteTapCommand, value);
        }
    }

    public class ItemPickerViewModel : ItemDescriptionViewModel
    {
        private ObservableCollection<string> pickerChoices = new ObservableCollection<string>();
        public ObservableCollection<string> PickerChoices
        {
            get => pickerChoices;
            set => Set(ref pickerChoices, value);
        }

        private int pickerSelectedIndex;
        public int PickerSelectedIndex
        {
            get => pickerSelectedIndex;
            set
            {
                // An index of -1 means nothing is selected and is not passed to CmdAction. Only a
                // real change runs the command, so setting the same index again does nothing.
                if (Set(ref pickerSelectedIndex, value) && value != -1)
                {
                    CmdAction?.Execute(value);
                }
            }
        }
    }

    public class ItemSwitchViewModel : ItemDescriptionViewModel
    {
        private bool isToggled;
        public bool IsToggled
        {
            get => isToggled;
            set
            {
                // CmdAction receives the new toggle state, and only when the value actually
                // changes.
                if (Set(ref isToggled, value))
                {
                    CmdAction?.Execute(value);
                }
            }
        }
    }

    public class ItemSwitchACHCViewModel : ItemSwitchViewModel
    {
        private bool _achcOnly;
        private ICommand _achcToggled;
        public bool ACHCOnly
        {
            get => _achcOnly;
            set
            {
                // ACHCToggled receives the new flag, and ACHCOpacity is refreshed because it is
                // derived from it.
                if (Set(ref _achcOnly, value))
                {
                    ACHCToggled?.Execute(value);

                    NotifyOfPropertyChange(() => ACHCOpacity);
                }
            }
        }

        /// <summary>
        /// The icon is drawn fully opaque when the ACHC-only mode is on and dimmed to 0.3 when it
        /// is off.
        /// </summary>
        public double ACHCOpacity => ACHCOnly ? 1.0 : 0.3;

        public ICommand ACHCToggled
        {
            get => _achcToggled;
            set => Set(ref _achcToggled, value);
        }

        /// <summary>
        /// When the switch is on, a tap flips ACHC-only. When it is off, a tap turns the switch on
        /// first, which runs CmdAction with true, and then turns ACHC-only on, which runs
        /// ACHCToggled. Both handlers see the switch as on.
        /// </summary>
        public ICommand DtIconTapped => new Command(() =>
        {
            if (IsToggled)
            {
                ACHCOnly = !ACHCOnly;
            }
            else
            {
                IsToggled = true;
                ACHCOnly = true;
            }
        });
    }

    public class ItemTimeFilterAddViewModel : ItemDescriptionViewModel
    {
        private ICommand cmdActionEdit;
        public ICommand CmdActionEdit
        {
            get => cmdActionEdit;
            set => Set(ref cmdActionEdit, value);
        }
    }
}
