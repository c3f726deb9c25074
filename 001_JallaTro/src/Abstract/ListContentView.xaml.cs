/*
 * Ties a list screen's view to a generic view model that loads data through an event aggregator
 * and guards each load with a timeout. The view pads its refresh container and footer from the
 * device safe area and passes scroll requests to its list. On activation, and on pull-to-refresh,
 * the view model marks itself refreshing and publishes a LoadData<T> request. Whoever answers ends
 * the refresh by publishing RefreshData<T>. If that does not come in time, a one-shot timer clears
 * the flag and, if the screen is still active, shows an alert and goes back.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JallaTro.Controls;
using JallaTro.Abstract;

namespace JallaTro.Abstract
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListContentView : JallaTro.Views.Other.SafeAreaContentView
    {
        public ListContentView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because it writes to ContainerRefresh and Footer,
            // which only exist once the XAML has loaded.
            RefreshSafeArea();
        }

        protected override void RefreshSafeArea()
        {
            var sa = _uiHelper.GetSafeArea();
            ContainerRefresh.Padding = new Thickness(sa.Left, 0, sa.Right, 0);
            // The footer keeps a 10-unit base and grows by the bottom inset, so a bottom inset of
            // 34 gives a height of 44.
            Footer.HeightRequest = 10 + sa.Bottom;
        }

        private (int, int) scrollTo = (-1, -1);

        public void ScrollTo(int index, int groupIndex = -1)
        {
            ListView1.ScrollTo(index, groupIndex);
        }

        private void ListView1_SizeChanged(object sender, EventArgs e)
        {
        }
    }

    /// <summary>
    /// Subclasses receive loaded items through the abstract NewData&lt;T&gt; handler, while refresh
    /// state comes back through RefreshData&lt;T&gt;.
    /// </summary>
    public abstract class ListContentViewModel<T> : Lanvatec.AppXam.Pages.RScreenList<IItem<Lanvatec.AppXam.Pages.ContentEntry>>, Caliburn.Micro.IHandleWithTask<Lanvatec.AppXam.Aggregators.NewData<T>>, Caliburn.Micro.IHandleWithTask<Lanvatec.AppXam.Aggregators.PublishTypes.Register.RefreshData<T>> where T : class
	{
		protected readonly JallaTro.Account.AccountService _userService;
        protected readonly System.Threading.Timer _isRefreshingTimer;

        public abstract Task Handle(Lanvatec.AppXam.Aggregators.NewData<T> message);

        public bool IsGrouped => false;

        private bool isRefreshing;

        public virtual Xamarin.Forms.ItemSizingStrategy ItemSizingStrategy => Xamarin.Forms.ItemSizingStrategy.MeasureFirstItem;
        public ListContentViewModel(Caliburn.Micro.IEventAggregator eventAggregator, JallaTro.Account.AccountService userService, string displayName = null) : base(eventAggregator, displayName)
        {
            _userService = userService;
            // The timer starts disabled, and the IsRefreshing setter arms it.
            _isRefreshingTimer = new System.Threading.Timer(OnIsRefreshingTimer, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Setting this before the load request starts the timeout window first.
            IsRefreshing = true;
            // The first load asks for cached or existing data (Refresh = false), while
            // pull-to-refresh asks for a full refresh.
            FetchNewContent(false);
            _eventAggregator.PublishOnBackgroundThread(new JallaTro.EventAggregatorMessage.Map.MessageActivateMapButton());
        }

        protected override System.Threading.Tasks.Task Navigate(IItem<Lanvatec.AppXam.Pages.ContentEntry> item, bool resetActiveItem = false)
        {
            // Always resets the active item, whatever the caller passed.
            return base.Navigate(item, true);
        }

        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                // The timer is touched only when the value actually changes, so setting true twice
                // does not restart the timeout.
                if (Set(ref isRefreshing, value))
                {
                    if (isRefreshing)
                    {
                        // The period is infinite, so the timer fires once after ContentTimeout
                        // unless it is stopped first.
                        _isRefreshingTimer.Change(Caliburn.Micro.IoC.Get<JallaTro.Settings.Settings>().ContentTimeout, System.Threading.Timeout.InfiniteTimeSpan);
                    }
                    else
                    {
                        _isRefreshingTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    }
                }
            }
        }

        protected virtual void OnIsRefreshingTimer(object e)
        {
            // The timer callback runs on a thread-pool thread, so UI state and navigation are
            // moved to the UI thread.
            Caliburn.Micro.Execute.OnUIThread(async () =>
            {
                IsRefreshing = false;
                // A screen the user has left shows no alert and sends no one back.
                if (!IsActive) return;
                await Caliburn.Micro.IoC.Get<JallaTro.ViewModels.ShellViewModel>().DisplayAlert(JallaTro.Localization.Manager.LocalizationManager.Localize("Warning"), JallaTro.Localization.Manager.LocalizationManager.Localize("TimeoutMessage"), JallaTro.Localization.Manager.LocalizationManager.Localize("OK"));
                await base.GoBackAsync(true);
            });
        }

        /// <summary>
        /// Each read of the property builds a new Command.
        /// </summary>
        public System.Windows.Input.ICommand RefreshCommand => new Xamarin.Forms.Command(() =>
        {
            IsRefreshing = true;
            FetchNewContent();
        });

        public void FetchNewContent(bool refresh)
        {
            _eventAggregator.PublishOnBackgroundThread(new Lanvatec.AppXam.Aggregators.LoadData<T> { Refresh = refresh });
        }

        public void FetchNewContent()
        {
            FetchNewContent(true);
        }

        DateTimeOffset? lastModified;
        public DateTimeOffset? LastModified
        {
            get => lastModified;
            set => Set(ref lastModified, value);
        }

        public async Task Handle(Lanvatec.AppXam.Aggregators.PublishTypes.Register.RefreshData<T> message)
        {
            // A loader publishing IsRefreshing = false here also stops the timeout timer through
            // the setter.
            await Caliburn.Micro.Execute.OnUIThreadAsync(() => IsRefreshing = message.IsRefreshing);
        }
    }
}
