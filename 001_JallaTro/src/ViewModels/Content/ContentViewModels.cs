/*
 * Two list screens receive new content data through the event aggregator and replace their item
 * list with it. They skip the update when the incoming LastModified equals the stored one. Each
 * builds the new ObservableCollection on the calling thread and swaps it into Items only on the UI
 * thread, where bound views see the change.
 */
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Data.Types;
using JallaTro.Localization.Manager;
using JallaTro.ViewModels.Item;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using XamEffects;

namespace JallaTro.ViewModels.Content
{
    public class PocivaliscaViewModel : ListContentViewModelDetail<Pocivalisca>
    {
        public PocivaliscaViewModel(IEventAggregator eventAggregator, Account.AccountService userService)
            : base(eventAggregator, userService, LocalizationManager.Localize("Content_Pocivalisca"))
        {
        }

        public override async Task Handle(Lanvatec.AppXam.Aggregators.NewData<Pocivalisca> message)
        {
            // A null LastModified means nothing has been shown yet, so the first message always
            // fills the list. An unchanged timestamp still clears IsRefreshing so the refresh
            // indicator stops.
            if (LastModified != null)
            {
                if (LastModified == message.LastModified)
                {
                    await Execute.OnUIThreadAsync(() =>
                    {
                        IsRefreshing = false;
                    });

                    return;
                }
            }

            var col = new ObservableCollection<IItem<Lanvatec.AppXam.Pages.ContentEntry>>(message.ContentEntrys.GetItems());
            await Execute.OnUIThreadAsync(() =>
            {
                Items = col;
                LastModified = message.LastModified;
                IsRefreshing = false;
            });
        }
    }

    public class PotovalniCasiViewModel : ListContentViewModel<PotovalniCasi>
    {
        public PotovalniCasiViewModel(IEventAggregator eventAggregator, Account.AccountService userService) 
            : base(eventAggregator, userService, LocalizationManager.Localize("Content_PotovalniCasi"))
        {
        }

        public override async Task Handle(Lanvatec.AppXam.Aggregators.NewData<PotovalniCasi> message)
        {
            if (LastModified != null)
            {
                // Unlike the handler above, this early return leaves IsRefreshing as it is.
                if (LastModified == message.LastModified)
                {
                    return;
                }
            }

            // LastModified is not stored here, so the check above compares against whatever value
            // it already holds.
            var col = new ObservableCollection<IItem<Lanvatec.AppXam.Pages.ContentEntry>>(message.ContentEntrys.GetItems());
            await Execute.OnUIThreadAsync(() =>
            {
                Items = col;
                IsRefreshing = false;
            });
        }
    }
}
