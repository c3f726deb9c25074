/*
 * Lets the user choose an address for a saved place (home, work or another kind) through a search
 * box that drives an embedded GeoCodingViewModel. Each text change restarts a one-second timer,
 * and the search only runs when the timer fires. Choosing a result or a map point stores the
 * location in settings for home or work, calls the caller's OnEditFinish, then either goes back or
 * rebuilds the navigation stack from the pages the map picker passed in. Parameter must be set
 * before any selection arrives, because the handlers read its Type.
 */
using Caliburn.Micro;
using JallaTro.Data.DTO;
using JallaTro.Localization.Manager;
using JallaTro.Service;
using JallaTro.Settings;
using Lanvatec.AppXam.Pages;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Other
{
    public class PlaceEditorViewModel : RScreen
    {
        private readonly Settings.Settings _settings;
        /// <summary>
        /// Debounce delay in milliseconds.
        /// </summary>
        private uint searchDebounceInterval = 1000;
        private PlaceEditorViewModelData parameter;
        public PlaceEditorViewModelData Parameter
        {
            get => parameter;
            set
            {
                // Parameter must not be null, since Type is read unconditionally. The title is
                // recomputed on every assignment, even an unchanged one.
                Set(ref parameter, value);
                if (parameter.Type == SavedLocationListItemType.Home)
                {
                    DisplayName = LocalizationManager.Localize("SetHomeAddress");
                }
                else if (parameter.Type == SavedLocationListItemType.Work)
                {
                    DisplayName = LocalizationManager.Localize("SetWorkAddress");
                }
                else
                {
                    DisplayName = LocalizationManager.Localize("SetAddress");
                }
            }
        }


        private GeoCodingViewModel searchResultsVm;
        public GeoCodingViewModel SearchResultsVm
        {
            get => searchResultsVm;
            set => Set(ref searchResultsVm, value);
        }

        private System.Threading.Timer searchDebounceTimer;
        private string searchDebounceString;

        private string searchText;
        public string SearchText
        {
            get => searchText;
            set
            {             
                if (Set(ref searchText, value))
                {
                    if (value != searchDebounceString)
                    {
                        // Change resets the due time, so fast typing produces one search 1000 ms
                        // after the last text change.
                        searchDebounceTimer.Change(searchDebounceInterval, Timeout.Infinite);
                        searchDebounceString = value;
                    }
                }
            }
        }

        public PlaceEditorViewModel(IEventAggregator eventAggregator, Settings.Settings settings, GeoCodingService geoCodingService, GeoCodingViewModel searchResultsViewModel) : base(eventAggregator)
        {
            _settings = settings;

            SearchResultsVm = searchResultsViewModel;
            // Passing only CanUseCurrentLocation replaces the default set of display flags in
            // GeoCodingViewModelData.
            SearchResultsVm.Parameter = new GeoCodingViewModelData(searchResultSelectedAction, pickedFromMapAction, SearchResultsDisplayOptions.CanUseCurrentLocation);
            (SearchResultsVm as IScreen)?.Activate();

            // The timer is created disabled, with an infinite due time and period, until
            // SearchText arms it. Its callback runs on a thread-pool thread and searches with
            // SearchText as it is when the timer fires.
            searchDebounceTimer = new System.Threading.Timer(async (s) =>
            {
                await SearchResultsVm.Search(SearchText);
            }, null, Timeout.Infinite, Timeout.Infinite);

        }

        /// <summary>
        /// Each read of these properties creates a new delegate. Their async lambdas are
        /// fire-and-forget, so the invoker does not wait for saving or navigation.
        /// </summary>
        private System.Action<IGeoCodingItem, System.Collections.Generic.IReadOnlyList<Page>> pickedFromMapAction => new System.Action<IGeoCodingItem, System.Collections.Generic.IReadOnlyList<Page>>(async (item, stack) => await ProcessSearchResultSelected(item, stack));
        private System.Action<IGeoCodingItem> searchResultSelectedAction => new System.Action<IGeoCodingItem>(async item => await ProcessSearchResultSelected(item));
        private async Task ProcessSearchResultSelected(IGeoCodingItem item, System.Collections.Generic.IReadOnlyList<Page> stack = null)
        {
            //Shrani

            if (item != null && item.Data != null)
            {
                // A null item or null Data skips saving and the callback, but navigation below
                // still happens.
                if (Parameter.Type == SavedLocationListItemType.Home)
                {
                    _settings.HomeLocationNew = item.Data;
                }
                else if (Parameter.Type == SavedLocationListItemType.Work)
                {
                    _settings.WorkLocationNew = item.Data;
                }
                // Save and OnEditFinish also run for types other than Home and Work, even though
                // no setting was assigned.
                _settings.Save();
                Parameter.OnEditFinish?.Invoke(item);
            }

            if (stack != null)
            {
                if (stack.Count >= 3)
                {
                    // Page 0 is always dropped, and the last page is dropped only when an item was
                    // chosen. With [A,B,C,D] and an item, this keeps [B,C]; with a null item, it
                    // keeps [B,C,D].
                    var effectiveStack = stack.Where((_, i) => i > 0 && i < (item != null ? stack.Count() - 1 : stack.Count())).ToList();

                    if (effectiveStack.Count > 0)
                    {
                        var last = effectiveStack.Last();
                        var np = IoC.Get<NavigationPage>();
                        await np?.Navigation.PushAsync(last);
                        // Each remaining page is inserted before the pushed one in list order, so
                        // [B,C,D] ends as B, C, D with D on top.
                        for (int i = 0; i < (effectiveStack.Count - 1); i++)
                        {
                            np?.Navigation.InsertPageBefore(effectiveStack[i], np.CurrentPage);
                        }
                    }
                }
            }
            else
            {
                // Without a page list, the editor simply navigates back.
                await this.GoBackAsync(true);
            }

        }
    }
}
