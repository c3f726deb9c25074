/*
 * The flat-list counterpart of the grouped detail screen: a tapped entry either opens its detail
 * view model or is shown highlighted on the map, and the map's back command returns here. Unlike
 * the grouped version, this screen keeps a Parameter that is passed again when it is reopened from
 * the map. Scrolling uses the item's single index in Items.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Account;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.ViewModels;
using Newtonsoft.Json.Linq;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.Abstract
{
    public abstract class ListContentViewModelDetail<TObject> : ListContentViewModel<TObject> where TObject : class
    {
        private ListContentView _view;

        /// <summary>
        /// Passed to NavigateToViewModelAsync by the back command, so the reopened screen gets the
        /// same input.
        /// </summary>
        public virtual IItem<ContentEntry> Parameter { get; set; } = default(IItem<ContentEntry>);

        public ListContentViewModelDetail(IEventAggregator eventAggregator, AccountService accountService, string displayName = default(string)) : base(eventAggregator, accountService, displayName)
        {
        }

        protected override void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);
            // Cast to your list content view if access to the viewmodel is required
            if (view is ListContentView v)
            {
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
                    // Map entries are not pushed as a page; the map receives the highlight message
                    // and navigation returns to the root page.
                    if (viewModelType == typeof(ZemljevidViewModel))
                    {
                        var mapViewModel = IoC.Get<ZemljevidViewModel>();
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
                // Errors from either navigation path are logged instead of propagating out of the
                // async call.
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
                    // Puts the map back in normal mode and closes its info overlay before this
                    // list is reopened with its own Parameter.
                    var map = IoC.Get<ZemljevidViewModel>();
                    map.MapMode = MapMode.Normal;
                    var wrapper = IoC.Get<ZemljevidWrapperViewModel>();
                    wrapper.HideMapInfoOverlay();
                    await NavigateToViewModelAsync(GetType(), Parameter);
                    wrapper.SetDashboardVisibility(true, true);

                    if (_view != null)
                    {
                        // The index is looked up when the command runs, not when the message was
                        // built, so it reflects the list's current contents.
                        var itemIndex = Items.IndexOf(item);
                        _view.ScrollTo(itemIndex);
                    }
                })
            };
        }
    }
}
