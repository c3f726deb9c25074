/*
 * Adds detail navigation to the grouped list screen. A tapped entry either opens the view model
 * named by its DetailViewModelType or, when that type is the map, hands the map a highlight
 * message and returns to the root page. That message carries a back command. The command restores
 * the map, reopens this list and scrolls to the tapped entry, using the view captured when it was
 * attached.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Account;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.ViewModels;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.Abstract
{
    public abstract class ListContentGroupViewModelDetail<TGroup, TItem> : ListContentGroupViewModel<TItem> where TGroup : class where TItem : class
    {
        private ListContentView _view;

        public ListContentGroupViewModelDetail(IEventAggregator eventAggregator, AccountService accountService, string displayName = default(string)) : base(eventAggregator, accountService, displayName)
        {
        }

        protected override void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);
            // Cast to your list content view if access to the viewmodel is required
            if (view is ListContentView v)
            {
                // Kept only when the view is a ListContentView; otherwise the field stays null and
                // the back command skips scrolling.
                _view = v;
            }
        }

        protected override async Task Navigate(IItem<ContentEntry> item, bool resetActiveItem = false)
        {
            try
            {
                await base.Navigate(item, resetActiveItem);
                if (item != null && item.Data != null)
                {
                    var viewModelType = item.Data.DetailViewModelType;
                    var navigationParameter = GetNavigationParameter(item);
                    if (viewModelType == typeof(ZemljevidViewModel))
                    {
                        var mapViewModel = IoC.Get<ZemljevidViewModel>();
                        // The map receives the parameter through a direct call rather than through
                        // the aggregator, and then the navigation stack is popped to the root
                        // page.
                        mapViewModel.Handle(new MessageMapParameter(navigationParameter));
                        await GoBackToRootAsync(true);
                    }
                    else
                    {
                        await NavigateToViewModelAsync(viewModelType, item);
                    }
                }
            }
            catch (Exception e)
            {
                // Navigation failures are logged and swallowed, so the async tap handling does not
                // throw.
                logger.Error(e);
            }
        }

        protected virtual object GetNavigationParameter(IItem<ContentEntry> item)
        {
            return new MessageMapHighlightDetail
            {
                Item = item,
                BackCommand = new Command(async () =>
                {
                    // Resets the map mode and hides its overlay before this list type is opened
                    // again, then shows the dashboard.
                    var map = IoC.Get<ZemljevidViewModel>();
                    map.MapMode = MapMode.Normal;
                    var wrapper = IoC.Get<ZemljevidWrapperViewModel>();
                    wrapper.HideMapInfoOverlay();
                    await NavigateToViewModelAsync(GetType());
                    wrapper.SetDashboardVisibility(true, true);

                    if (_view != null)
                    {
                        var itemIndex = -1;
                        // FindIndex returns the group's index while the predicate records the
                        // item's position inside that group; for groups [A,B] and [C,D] and item D
                        // this gives section 1, item 1.
                        var virtualSectionIndex = Items.ToList().FindIndex(g =>
                        {
                            var index = g.ToList().IndexOf(item);
                            if (index != -1)
                            {
                                itemIndex = index;
                                return true;
                            }

                            return false;
                        });

                        // An item that is no longer in any group leaves itemIndex at -1, so no
                        // scroll happens.
                        if (itemIndex != -1)
                        {
                            _view.ScrollTo(itemIndex, virtualSectionIndex);
                        }
                    }
                })
            };
        }
    }
}
