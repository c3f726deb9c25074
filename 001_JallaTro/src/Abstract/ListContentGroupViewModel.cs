/*
 * Base for grouped list screens that load their items through the event aggregator and guard each
 * load with a timeout. Activation and the refresh command both set IsRefreshing, which arms a
 * one-shot timer, and then publish a LoadData request on a background thread. Subclasses receive
 * results in Handle(NewData). Handle(RefreshData) copies the loader's state back, and a false
 * value disarms the timer. If the timer fires while the screen is still active, the user is
 * alerted and sent back.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Account;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.Localization.Manager;
using JallaTro.Settings;
using JallaTro.ViewModels;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Aggregators.PublishTypes.Register;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;
using ICommand = System.Windows.Input.ICommand;

namespace JallaTro.Abstract
{
    public abstract class ListContentGroupViewModel<TItem> : RScreenGroupList<IItem<ContentEntry>>, IHandleWithTask<NewData<TItem>>, IHandleWithTask<RefreshData<TItem>> where TItem : class
    {
        protected readonly AccountService _userService;
        /// <summary>
        /// Created disarmed (due time and period -1), so it only runs once IsRefreshing turns true.
        /// </summary>
        protected readonly Timer _isRefreshingTimer;

        public abstract System.Threading.Tasks.Task Handle(NewData<TItem> message);

        public ListContentGroupViewModel(IEventAggregator eventAggregator, AccountService userService,
            string displayName = default(string)) : base(eventAggregator, displayName)
        {
            _userService = userService;
            _isRefreshingTimer = new Timer(OnIsRefreshingTimer, null, -1, -1);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Set before the request is published so that the timeout is already counting; the
            // first load asks for Refresh false, unlike the refresh command.
            IsRefreshing = true;
            FetchNewContent(false);
            _eventAggregator.PublishOnBackgroundThread(new MessageActivateMapButton());
        }

        protected override System.Threading.Tasks.Task Navigate(IItem<ContentEntry> item, bool resetActiveItem = false)
        {
            return base.Navigate(item, resetActiveItem);
        }

        private bool isRefreshing;
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                if (Set(ref isRefreshing, value))
                {
                    if (isRefreshing)
                    {
                        // Only reached when Set reports a change, so a repeated true does not
                        // restart the countdown; the infinite period makes the timer fire at most
                        // once per arming.
                        _isRefreshingTimer.Change(IoC.Get<Settings.Settings>().ContentTimeout, Timeout.InfiniteTimeSpan);
                    }
                    else
                    {
                        // Disarms the timer so that a load which has finished never triggers the
                        // timeout alert.
                        _isRefreshingTimer.Change(-1, -1);
                    }
                }
            }
        }

        protected virtual void OnIsRefreshingTimer(object e)
        {
            // The timer callback runs on a thread-pool thread, so the property change and the
            // alert are moved to the UI thread.
            Execute.OnUIThread(async () =>
            {
                IsRefreshing = false;
                // A screen the user has left shows no alert and sends no one back.
                if (!IsActive) return;
                await IoC.Get<ShellViewModel>().DisplayAlert(
                    LocalizationManager.Localize("Warning"),
                    LocalizationManager.Localize("TimeoutMessage"),
                    LocalizationManager.Localize("OK"));
                // Once the alert is dismissed the screen is left, because no data arrived in time.
                await GoBackAsync(true);
            });
        }

        public ICommand RefreshCommand
        {
            get
            {
                // A new Command is built on each read of the property.
                return new Command(() =>
                {
                    IsRefreshing = true;
                    FetchNewContent();
                });
            }
        }

        public void FetchNewContent(bool refresh)
        {
            _eventAggregator.PublishOnBackgroundThread(new LoadData<TItem>
            {
                Refresh = refresh
            });
        }

        public void FetchNewContent()
        {
            FetchNewContent(true);
        }

        private DateTimeOffset? lastModified;
        public DateTimeOffset? LastModified
        {
            get { return lastModified; }
            set { Set(ref lastModified, value); }
        }

        public async System.Threading.Tasks.Task Handle(RefreshData<TItem> message)
        {
            // A false value clears the spinner and, through the setter, cancels the pending
            // timeout.
            await Execute.OnUIThreadAsync(() => { IsRefreshing = message.IsRefreshing; });
        }
    }
}
