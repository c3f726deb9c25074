/*
 * Shows a grouped list of content entries named by a response message, and refreshes it by
 * publishing a request that Handle later answers. Each feature in the response is matched against
 * the data aggregator's registered types by content name. A type's data is loaded from the
 * database, and fetched only if it is still missing. The matching entries are grouped by content
 * name on the UI thread, and a placeholder row is shown when none remain. The _init flag makes
 * later responses only stop the spinner, until the refresh command clears it. Selecting an entry
 * whose detail view is the map hands it to the map view model and returns to the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Account;
using JallaTro.Data.Publishing;
using JallaTro.EventAggregatorMessage;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.ViewModels.Item;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Aggregators.PublishTypes.Register;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.ViewModels
{
    public class MojeViewModel : RScreenGroupList<IItem<ContentEntry>>, IHandleWithTask<MojeResponseData>
    {
        private readonly DataAggregator _dataAggregator;
        private readonly ResourcesManager _resourcesManager;
        /// <summary>
        /// Starts true so the spinner shows before the first response arrives.
        /// </summary>
        private bool isRefreshing = true;
        /// <summary>
        ///     Počakaj da se load result ne pokliče preden še kliknemo na item 
        /// </summary>
        private bool _init;

        public bool IsRefreshing
        {
            get => isRefreshing;
            set => Set(ref isRefreshing, value);
        }

        public ICommand RefreshCommand => new Command(() =>
                {
                    // Clearing the flag lets the next response rebuild the list instead of only
                    // hiding the spinner.
                    _init = false;
                    _eventAggregator.PublishOnBackgroundThread(new GetMojeResponseData());
                });

        public MojeViewModel(IEventAggregator eventAggregator, DataAggregator dataAggregator, ResourcesManager resourcesManager)
            : base(eventAggregator, LocalizationManager.Localize("MojeView"))
        {
            _dataAggregator = dataAggregator;
            _resourcesManager = resourcesManager;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // _init is not reset here, so once a list is built, re-activation only stops the
            // spinner and keeps the existing items.
            IsRefreshing = true;
            _eventAggregator.PublishOnBackgroundThread(new GetMojeResponseData());
            _eventAggregator.PublishOnBackgroundThread(new MessageActivateMapButton());
            _eventAggregator.PublishOnBackgroundThread(new MessageSideMenuFocusChange(GetType()));
        }

        protected override async Task Navigate(IItem<ContentEntry> item, bool resetActiveItem = false)
        {
            // Always passes true for resetActiveItem, whatever value the caller gave.
            await base.Navigate(item, true);

            // Only entries whose detail view model is the map take this path; all others stop
            // after base navigation.
            if (item?.Data != null && item.Data.DetailViewModelType == typeof(ZemljevidViewModel))
            {
                // show detail for the selected item
                IoC.Get<ZemljevidViewModel>()
                    .Handle(new MessageMapParameter(GetNavigationParameter(item)));

                // navigate away to map
                await GoBackToRootAsync(true);
            }
        }

        public async Task Handle(MojeResponseData message)
        {
            // Responses arrive through background publishing, so the spinner is cleared via the UI
            // thread before returning.
            if (_init)
            {
                Execute.OnUIThread(() => IsRefreshing = false);
                return;
            }

            // fetch content
            List<ContentEntry> res = new List<ContentEntry>();
            // When Action is not true, res stays empty and the placeholder row is shown.
            if (message.Action == true)
            {
                var registered = _dataAggregator.GetRegisteredTypes();
                foreach (var Item in message.Format.features)
                {
                    // A feature whose content name matches no registered type is skipped.
                    var c = registered.Where(e => e.ContentName.Equals(Item.properties.ContentName)).FirstOrDefault();
                    if (c != null)
                    {
                        // The database load is tried first; the fetch below runs only if Data is
                        // still null afterwards.
                        if (c.Data == null)
                            await _dataAggregator.RegisterTypeDataFromDbNew(c);
                        if (c.Data == null)
                            await _dataAggregator.FetchNewDataForType(c);

                        // An id with no matching entry adds nothing, so res can be shorter than
                        // the feature list.
                        ContentEntry data = c?.ContentEntrys?.Where(x => x.Id == Item.properties.Id).FirstOrDefault();
                        if (data != null)
                            res.Add(data);
                    }
                }
            }
            // prepare list
            Execute.OnUIThread(() =>
            {
                try
                {
                    // Groups follow the first appearance of each content name. The first group
                    // gets height 0 and each later one 10; for example, names A, B, A give group A
                    // with two entries at height 0, then B at height 10.
                    var x = res.GetItems()
                        .GroupBy(x => x.Data.ContentName)
                        .Select((x, i) => new GroupTitleViewModel<ContentEntry>(string.Empty, x.ToList())
                        {
                            Separator = SeparatorVisibility.None,
                            Height = (i == 0) ? 0 : 10
                        })
                        .ToList();

                    //if empty
                    if (!x.Any())
                    {
                        // A single placeholder row with no right arrow, so the list never renders
                        // blank.
                        x.Add(
                        new GroupTitleViewModel<ContentEntry>(string.Empty,
                        new List<ItemViewModel<ContentEntry>>()
                        {
                            new ItemViewModel<ContentEntry>
                            {
                                Title = LocalizationManager.Localize("MojeView_Empty"),
                                TitleFontAttributes = FontAttributes.None,
                                TitleLineBreakMode = LineBreakMode.WordWrap,
                                DtIcon = Lanvatec.AppXam.Controls.DtLabelNames.logo,
                                TitleColor = Color.Black,
                                DtIconColor = Color.Black,
                                BackgroundColor = _resourcesManager.ColorYellow,
                                ShowRightArrow = false
                            }
                        })
                        { Separator = SeparatorVisibility.None, Height = 0 });
                    }

                    // The whole collection is replaced rather than changed in place.
                    Items = new System.Collections.ObjectModel.ObservableCollection<IEnumerable<IItem<ContentEntry>>>(x);

                    // Set only after a successful rebuild, so after an exception the next response
                    // still tries again.
                    _init = true;
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                }
                finally
                {
                    // Runs on success or failure, so the spinner never stays on.
                    IsRefreshing = false;
                }
            });
        }

        private object GetNavigationParameter(IItem<ContentEntry> item)
        {
            // The back command restores normal map mode, hides the map info overlay and navigates
            // back to this view model by its runtime type.
            return new MessageMapHighlightDetail() { Item = item, BackCommand = new Command(async () => {
                IoC.Get<ZemljevidViewModel>().MapMode = MapMode.Normal;
                IoC.Get<ZemljevidWrapperViewModel>().HideMapInfoOverlay();
                await NavigateToViewModelAsync(GetType(), null, true);
            })};
        }
    }
}
