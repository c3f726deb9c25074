/*
 * Runs a list screen of content items, passing the base a localized string from the key
 * "VsebineView". GetItems returns an empty sequence, so the list gets no entries from it.
 * Selecting an item navigates to the view model stored in the item's data. Activation announces
 * this screen's type to the side menu and asks for the map button to be activated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.EventAggregatorMessage;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.Localization.Manager;
using JallaTro.ViewModels.Content;
using JallaTro.ViewModels.Item;
using Lanvatec.AppXam.Pages;

namespace JallaTro.ViewModels
{
    public class VsebineViewModel : RScreenList<ItemDescriptionViewModel<ContentViewModel>>
    {
        public VsebineViewModel(IEventAggregator eventAggregator)
            : base(eventAggregator, LocalizationManager.Localize("VsebineView"))
        {
        }

        protected override IEnumerable<ItemDescriptionViewModel<ContentViewModel>> GetItems()
        {
            var list = Enumerable.Empty<ItemDescriptionViewModel<ContentViewModel>>();
            return list;
        }

        protected override async Task Navigate(ItemDescriptionViewModel<ContentViewModel> item, bool resetActiveItem=false)
        {
            // Base navigation always gets resetActiveItem true, whatever the caller passed, and it
            // runs even for a null item because the null check comes after it.
            await base.Navigate(item, true);

            if (item == null)
            {
                return;
            }

            await NavigateToViewModelAsync(item.Data.ViewModel);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Both messages are published on background threads, so activation does not wait for
            // their handlers.
            _eventAggregator.PublishOnBackgroundThread(new MessageSideMenuFocusChange(GetType()));
            _eventAggregator.PublishOnBackgroundThread(new MessageActivateMapButton());
        }
    }
}
