/*
 * Shows a monthly traffic calendar built from a GeoJSON feature collection, which arrives as a
 * NewData message after activation publishes a LoadData request. Handle groups the features into
 * month pages of seven-day weeks, pads each page to six weeks, caches the pages and puts the
 * selected month with its neighbours into Data. SelectedMonth then extends Data from the cache
 * whenever the selected page reaches either end. SelectedDay highlights the tapped day and keeps
 * its date in a static field, so a later load reopens on it. Setting IsRefreshing arms a timeout
 * timer that warns the user and navigates back if no data arrives in time.
 */
using Caliburn.Micro;
using JallaTro.Data.Types;
using JallaTro.Localization.Manager;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Pages;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using JallaTro.Resources;
using JallaTro.Views.Content;
using System.Threading;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.ViewModels.Content
{
    public class PrometniKoledarViewModel : RScreen, IHandleWithTask<NewData<Koledar>>
    {
        private readonly JallaTro.Settings.Settings _settings;
        private readonly ResourcesManager _resourcesManager;
        /// <summary>
        /// Shared by every instance, so the chosen date survives the screen being recreated. It
        /// stays null until a day with data is selected.
        /// </summary>
        private static DateTime? _persistedDay;

        public static DateTime? PersistedDay => _persistedDay;

        /// <summary>
        /// Timer to handle navigation if wait too much;
        /// </summary>
        protected readonly Timer _isRefreshingTimer;

        /// <summary>
        /// Null when the attached view is of another type; the navigation commands and the end of
        /// Handle need a PrometniKoledarView to be attached.
        /// </summary>
        private PrometniKoledarView _view;

        /// <summary>
        /// The timer is created disarmed, with infinite due time and period; only the IsRefreshing
        /// setter starts and stops it.
        /// </summary>
        public PrometniKoledarViewModel(IEventAggregator eventAggregator, JallaTro.Settings.Settings settings, ResourcesManager resourcesManager) : base(eventAggregator, LocalizationManager.Localize("Content_PrometniKoledar"))
        {
            _settings = settings;
            _resourcesManager = resourcesManager;
            //for IsRefreshing
            _isRefreshingTimer = new Timer(OnIsRefreshingTimer, null, Timeout.Infinite, Timeout.Infinite);
        }

        protected override void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);
            _view = view as PrometniKoledarView;
        }

        protected override void OnActivate()
        {
            // The flag is raised before the request is published, so a quick reply that clears it
            // in Handle cannot be overwritten afterwards.
            base.OnActivate();
            IsRefreshing = true;
            _eventAggregator.PublishOnBackgroundThread(new LoadData<Koledar>());
            _eventAggregator.PublishOnBackgroundThread(new EventAggregatorMessage.Map.MessageActivateMapButton());
        }

        /// <summary>
        /// Starts true, but the timer is armed only when the setter runs, as it does in OnActivate.
        /// </summary>
        private bool _isRefreshing = true;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                // There is no equality guard here. Every assignment of true re-arms the one-shot
                // timer for the full ContentTimeout, so repeated refreshes push the deadline back,
                // and every false disarms it.
                Set(ref _isRefreshing, value);
                if (_isRefreshing)
                {
                    _ = _isRefreshingTimer.Change(_settings.ContentTimeout, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    _ = _isRefreshingTimer.Change(-1, -1);
                }
            }
        }

        /// <summary>
        /// Each read of these command properties creates a new Command. The view call runs on a
        /// thread-pool task, with true for the left direction and false for the right.
        /// </summary>
        public ICommand NavigateLeft => new Command(() =>
        {
            Task.Run(async () => await _view.NavigateTo(null, true));
        });

        public ICommand NavigateRight => new Command(() =>
        {
            Task.Run(async () => await _view.NavigateTo(null, false));
        });

        public ICommand RefreshCalendar => new Command(() =>
        {
            // A manual reload follows the same order as activation: arm the timeout, then request
            // data.
            IsRefreshing = true;
            _eventAggregator.PublishOnBackgroundThread(new LoadData<Koledar>());
        });

        public ICommand OnDayTapped => new Command<CalendarDay>(day =>
        {
            SelectedDay = day;
        });

        public ICommand TodayButtonCommand => new Command(() =>
        {
            _view.NavigateNow();
        });

        /// <summary>
        /// Kept after Handle so that GetNextMonth and GetPreviousMonth can search the features.
        /// </summary>
        private FeatureCollection<Koledar, FeatureCollectionProperties> fc;
        private ObservableCollection<CalendarPage> _data;
        public ObservableCollection<CalendarPage> Data
        {
            get => _data;
            set => Set(ref _data, value);
        }

        /// <summary>
        /// The page building runs on a thread-pool task; only the assignment of Data, the selection
        /// and the navigation run on the UI thread. A failure while building is logged and clears
        /// IsRefreshing, which also disarms the timeout.
        /// </summary>
        public async Task Handle(NewData<Koledar> message)
        {
            try
            {
                await Task.Run(() =>
                {
                    try
                    {
                        // This is an 'as' cast, so data of another type leaves fc null and the
                        // loop throws into the catch below.
                        fc = message.Data as FeatureCollection<Koledar, FeatureCollectionProperties>;

                        var months = new List<CalendarPage>();

                        // Days are appended in feed order. A month's grid is correct only when its
                        // features come one per day, consecutively and in date order. For example,
                        // a feed covering the 1st to the 3rd of a month yields that page's leading
                        // blanks followed by three day cells.
                        for (int i = 0; i < fc.features.Count; i++)
                        {
                            var ft = fc.features[i];
                            var date = ft.properties.AmebisItem.datum;

                            // A month page is created the first time one of its dates is seen;
                            // CreateMonth also places the blank cells before day 1.
                            var m = months.Find(x => x.Month == date.Value.Month && x.Year == date.Value.Year);
                            if (m == null)
                            {
                                m = CreateMonth(date.Value.Month, date.Value.Year);
                                months.Add(m);
                            }

                            var dayOfWeek = date.Value.GetDayColumn();
                            m.AddDay(new CalendarDay(_resourcesManager.TextColor1, ft.properties, _resourcesManager.BackgroundColor));
                        }

                        //vse mesece naredi 6-vrstičnike, da je koledar vedno na konstantni velikosti
                        foreach (var m in months)
                        {
                            while (m.Weeks.Count < 6)
                            {
                                // Each padding week holds one blank cell in the surface colour;
                                // only the week count feeds TotalHeight.
                                var emptyDay = CalendarDay.Empty;
                                emptyDay.BackgroundColor = _resourcesManager.SurfaceColor;

                                m.Weeks.Add(new CalendarWeek(emptyDay));
                            }
                        }

                        foreach (var m in months)
                        {
                            // With the default DayWidth of 30, DayHeight is 22, so a six-week
                            // month gets a TotalHeight of 132.
                            m.TotalHeight = DayHeight * m.Weeks.Count;
                        }

                        // Stored as a copy, so later changes to the local list do not reach the
                        // cache that SelectedMonth draws from.
                        _cache = months.ToList();

                        // Without a persisted day, today is used; when that day's month has no
                        // data, the first day of the feed is used instead.
                        var selected = _persistedDay ?? DateTime.Now;
                        if (!months.Exists(x => x.Month == selected.Month && x.Year == selected.Year))
                            selected = fc.features[0].properties.AmebisItem.datum.Value;
                        // A neighbour counts only if it is in the same year and some feature
                        // starts in it, so Data begins with one to three pages.
                        var previous = GetPreviousMonth(selected.Month, selected.Year);
                        var next = GetNextMonth(selected.Month, selected.Year);
                        var selectedMonth = months.Find(x => x.Month == selected.Month && x.Year == selected.Year);

                        var initialPages = new List<CalendarPage>();
                        // Pages are ordered previous, selected, next, so the selected month sits
                        // at index 1 unless it has no previous month.
                        if (previous != null)
                        {
                            initialPages.Add(months.Find(x => x.Month == previous.Value.Month && x.Year == previous.Value.Year));
                        }

                        initialPages.Add(selectedMonth);

                        if (next != null)
                        {
                            initialPages.Add(months.Find(x => x.Month == next.Value.Month && x.Year == next.Value.Year));
                        }

                        Execute.OnUIThread(() =>
                        {
                            Data = new ObservableCollection<CalendarPage>(initialPages);

                            // This finds the data cell for the selected date; comparing DayOfYear
                            // is enough because the month and year already match.
                            var firstNonEmptyDay = selectedMonth.Weeks
                                .SelectMany(w => w.Days)
                                .First(d => d.Data != null && d.Date.DayOfYear == selected.DayOfYear);

                            // Set after Data is replaced, because this setter looks up the page's
                            // index in Data and may add a neighbour.
                            SelectedMonth = selectedMonth;
                            SelectedDay = firstNonEmptyDay;
                            
                            // Clearing the flag disarms the timeout before the view moves to the
                            // selected month.
                            IsRefreshing = false;

                            _view.NavigateNow();
                        });

                    }
                    catch (Exception exc)
                    {
                        logger.Error(exc, $"Error in {"Handle"}.");
                        Execute.OnUIThread(() =>
                        {
                            IsRefreshing = false;
                        });
                    }
                });
            }
            catch (Exception exc)
            {
                logger.Error(exc, $"Error in {"Handle"}.");
                Execute.OnUIThread(() =>
                {
                    IsRefreshing = false;
                });
            }
        }

        /// <summary>
        /// Builds an empty page titled with the localized month name in lower case followed by the
        /// year; month 3, for example, uses the key PrometniKoledarView_Month3. On an exception it
        /// logs and returns null.
        /// </summary>
        private CalendarPage CreateMonth(int month, int year)
        {
            try
            {
                var lclName = $"PrometniKoledarView_Month{month}";
                var title = LocalizationManager.Localize(lclName);
                var m = new CalendarPage(month, year, $"{title.ToLower()} {year}");

                // GetDayColumn for the first of the month gives the number of blank cells before
                // day 1. With 2, the first week starts with two blanks and day 1 is its third
                // cell.
                var col = new DateTime(year, month, 1).GetDayColumn();
                if (col > 0)
                {
                    var fakeDay = Enumerable.Repeat(CalendarDay.Empty, col);
                    foreach (var d in fakeDay)
                    {
                        // Blank cells get the surface colour so they differ from data days.
                        d.BackgroundColor = _resourcesManager.SurfaceColor;
                    }
                    m.AddDays(fakeDay);
                }

                return m;
            }
            catch (Exception exc)
            {
                logger.Error(exc, $"Error in {"CreateMonth"}.");
                return null;
            }
        }

        private int _dayWidth = 30;
        public int DayWidth
        {
            get => _dayWidth;
            set
            {
                // Only a real change notifies DayHeight and recomputes the TotalHeight of every
                // loaded page, keeping page heights in step with the cell width.
                if (Set(ref _dayWidth, value))
                {
                    NotifyOfPropertyChange(() => DayHeight);

                    if (Data != null)
                    {
                        Data.Apply(m => m.TotalHeight = DayHeight * m.Weeks.Count);
                    }
                }
            }
        }
        /// <summary>
        /// Three quarters of the width, truncated: 30 gives 22 and 40 gives 30.
        /// </summary>
        public int DayHeight => (int)(DayWidth * 0.75);

        private bool _navigateLeftEnabled;
        public bool NavigateLeftEnabled
        {
            get => _navigateLeftEnabled;
            set
            {
                // The colour properties are derived, so they are notified only when the flag
                // actually changes.
                if (Set(ref _navigateLeftEnabled, value))
                {
                    NotifyOfPropertyChange(() => NavigateLeftColor);
                }
            }
        }

        private bool _navigateRightEnabled;
        public bool NavigateRightEnabled
        {
            get => _navigateRightEnabled;
            set
            {
                if (Set(ref _navigateRightEnabled, value))
                {
                    NotifyOfPropertyChange(() => NavigateRightColor);
                }
            }
        }

        public Color NavigateLeftColor => NavigateLeftEnabled ? _resourcesManager.ColorSYRETECBlue : _resourcesManager.ColorGray;

        public Color NavigateRightColor => NavigateRightEnabled ? _resourcesManager.ColorSYRETECBlue : _resourcesManager.ColorGray;

        private List<CalendarPage> _cache = new List<CalendarPage>();
        /// <summary>
        /// Each read returns a fresh copy, so changes made to it leave the cache untouched.
        /// </summary>
        public List<CalendarPage> Cache => _cache.ToList();

        private CalendarPage _selectedMonth;
        public CalendarPage SelectedMonth
        {
            get => _selectedMonth;
            // Needs Data loaded and a non-null value. When the selected page is last in Data and a
            // next month exists, that month is appended from the cache; when it is first and a
            // previous month exists, that month is inserted at the front. For example, Data
            // holding three consecutive months with the last one selected gains the following
            // month if the feed has a feature starting in it.
            set
            {
                Set(ref _selectedMonth, value);

                var m = value.Month;
                var y = value.Year;

                var idx = Data.IndexOf(value);

                var next = GetNextMonth(m, y);
                var previous = GetPreviousMonth(m, y);

                if (idx == Data.Count - 1 && next.HasValue)
                {
                    var mth = _cache.Find(x => x.Month == next.Value.Month && x.Year == next.Value.Year);
                    Data.Add(mth);
                }
                else if (idx == 0 && previous.HasValue)
                {
                    var mth = _cache.Find(x => x.Month == previous.Value.Month && x.Year == previous.Value.Year);
                    Data.Insert(0, mth);
                }

                // Left is enabled when a previous month exists and the current month itself has a
                // feature, because the month after the previous one is the current month. Right is
                // enabled when the next month and the month after it both exist.
                NavigateLeftEnabled = previous.HasValue ? GetNextMonth(previous.Value.Month, previous.Value.Year).HasValue : false;
                NavigateRightEnabled = next.HasValue ? GetNextMonth(next.Value.Month, next.Value.Year).HasValue : false;
                // GetNextMonth returns null for December because the year changes, so when the
                // next month is December this rule keeps right navigation enabled.
                if (NavigateRightEnabled == false && next.HasValue)
                {
                    if (next.Value.Month == 12)
                    {
                        NavigateRightEnabled = true;
                    }
                }
            }
        }

        private CalendarDay _selectedDay;
        public CalendarDay SelectedDay
        {
            get => _selectedDay;
            set
            {
                // Cells without data, such as blank padding, cannot be selected, and the
                // assignment is ignored. The old cell gets its plain colours back before the new
                // one is highlighted in the blue resource colour with background-coloured text.
                if (value.Data != null)
                {
                    if (_selectedDay != null)
                    {
                        _selectedDay.BackgroundColor = _resourcesManager.BackgroundColor;
                        _selectedDay.TextColor = _resourcesManager.TextColor1;
                    }

                    Set(ref _selectedDay, value);
                    if (_selectedDay != null)
                    {
                        _selectedDay.BackgroundColor = _resourcesManager.ColorSYRETECBlue;
                        _selectedDay.TextColor = _resourcesManager.BackgroundColor;
                    }

                    // Stored in the shared static field, so Handle reopens on this date the next
                    // time data loads.
                    _persistedDay = value.Date;
                }
            }
        }

        private void OnIsRefreshingTimer(object e)
        {
            // The callback runs on a timer thread once ContentTimeout passes with IsRefreshing
            // still true, so the work is marshalled to the UI thread.
            Execute.OnUIThread(async () =>
            {
                IsRefreshing = false;
                // A screen the user has left shows no alert and sends no one back.
                if (!IsActive) return;
                // Warn user with message popup
                await IoC.Get<ShellViewModel>().DisplayAlert(
                    LocalizationManager.Localize("Warning"),
                    LocalizationManager.Localize("TimeoutMessage"),
                    LocalizationManager.Localize("OK"));
                // Go Back
                await GoBackAsync(true);
            });
        }

        /// <summary>
        /// Returns the first of the following month only when it is in the same year and some
        /// feature's start time falls in that month; otherwise it returns null. December therefore
        /// always gives null.
        /// </summary>
        private DateTime? GetNextMonth(int month, int year)
        {
            var nextMonth = new DateTime(year, month, 1).AddMonths(1);
            if (nextMonth.Year != year)
            {
                return null;
            }

            return fc.features.Exists(ft => ft.properties.startTime.Value.Month == nextMonth.Month && ft.properties.startTime.Value.Year == nextMonth.Year) ? (DateTime?)nextMonth : null;
        }

        /// <summary>
        /// Mirrors GetNextMonth in the other direction; January always gives null.
        /// </summary>
        private DateTime? GetPreviousMonth(int month, int year)
        {
            var previousMonth = new DateTime(year, month, 1).AddMonths(-1);
            if (previousMonth.Year != year)
            {
                return null;
            }

            return fc.features.Exists(ft => ft.properties.startTime.Value.Month == previousMonth.Month && ft.properties.startTime.Value.Year == previousMonth.Year) ? (DateTime?)previousMonth : null;
        }
    }

    /// <summary>
    /// A month page made of weeks of up to seven cells filled in order, plus a TotalHeight that the
    /// view model sets from DayHeight times the week count.
    /// </summary>
    public class CalendarPage : PropertyChangedBase
    {
        public CalendarPage(int month, int year, string title)
        {
            Title = title;
            Month = month;
            Year = year;
        }

        public int Month { get; set; }
        public int Year { get; set; }
        public string Title { get; }
        public View View { get; }
        public List<CalendarWeek> Weeks { get; } = new List<CalendarWeek>();

        private int _totalHeight = 30;
        public int TotalHeight
        {
            get => _totalHeight;
            set => Set(ref _totalHeight, value);
        }

        /// <summary>
        /// Fills the last week until it holds seven cells, then starts a new week with this cell;
        /// the eighth cell added to an empty page opens week two.
        /// </summary>
        public void AddDay(CalendarDay day)
        {
            if (Weeks.Count > 0 && Weeks[Weeks.Count - 1].Days.Count < 7)
            {
                Weeks[Weeks.Count - 1].AddDay(day);
            }
            else
            {
                Weeks.Add(new CalendarWeek(day));
            }
        }

        public void AddDays(IEnumerable<CalendarDay> days)
        {
            foreach (var d in days)
            {
                AddDay(d);
            }
        }
    }

    /// <summary>
    /// One row of day cells; it is never empty, because the constructor adds its first cell.
    /// </summary>
    public class CalendarWeek
    {
        public CalendarWeek(CalendarDay day)
        {
            AddDay(day);
        }

        public List<CalendarDay> Days { get; set; } = new List<CalendarDay>();

        public void AddDay(CalendarDay day)
        {
            Days.Add(day);
        }
    }
}
