/*
 * Page view models that each handle a NewData<T> message for one data type and turn its content
 * entries into a list for display. Every Handle first compares the message's LastModified with the
 * stored one. On a match it only clears IsRefreshing. Otherwise it builds the new collection off
 * the UI thread, then sets Items, LastModified and IsRefreshing together on the UI thread. The
 * classes differ only in how they pick entries: a plain copy, two groups split by age, a filter on
 * the region taken from Parameter, a group-entry builder, or a filter on isMejniPrehod followed by
 * a closing summary item.
 */
using System;
using System.Collections.Generic;
using JallaTro.Abstract;
using JallaTro.Account;
using JallaTro.Data.Types;
using JallaTro.Localization.Manager;
using JallaTro.ViewModels.Item;
using Caliburn.Micro;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JallaTro.ViewModels.Content
{
    /// <summary>
    /// Shows the Burja entries as one flat list, copying every entry of the message without
    /// filtering.
    /// </summary>
    public class BurjaViewModel : ListContentViewModelDetail<Burja>
    {
        public BurjaViewModel(IEventAggregator eventAggregator, AccountService userService) : base(eventAggregator, userService, LocalizationManager.Localize("Content_Burja"))
        {
        }

        public override async Task Handle(NewData<Burja> message)
        {
            // The nested check rebuilds when nothing has been loaded yet (LastModified null) or
            // when the timestamp differs. Only an equal timestamp skips the rebuild, and
            // IsRefreshing is still cleared so the refresh indicator stops.
            if (LastModified != null)
                if (LastModified == message.LastModified)
                {
                    await Execute.OnUIThreadAsync(() =>
                    {
                        IsRefreshing = false;
                    });
                    return;
                }

            // The item collection is built on the calling thread, and only the assignment below is
            // marshalled to the UI thread.
            var col = new ObservableCollection<IItem<ContentEntry>>(message.ContentEntrys.GetItems());
            await Execute.OnUIThreadAsync(() =>
            {
                // Items and LastModified change in the same UI-thread step, so a later message is
                // compared against the timestamp of the data actually shown.
                Items = col;
                LastModified = message.LastModified;
                IsRefreshing = false;
            });
        }
    }

    /// <summary>
    /// Same flow as BurjaViewModel, applied to Delo entries.
    /// </summary>
    public class DeloViewModel : ListContentViewModelDetail<Delo>
    {
        public DeloViewModel(IEventAggregator eventAggregator, AccountService userService) : base(eventAggregator, userService, LocalizationManager.Localize("Content_DeloNaCesti"))
        {
        }

        public override async Task Handle(NewData<Delo> message)
        {
            if (LastModified != null)
                if (LastModified == message.LastModified)
                {
                    await Execute.OnUIThreadAsync(() =>
                    {
                        IsRefreshing = false;
                    });
                    return;
                }

            var col = new ObservableCollection<IItem<ContentEntry>>(message.ContentEntrys.GetItems());
            await Execute.OnUIThreadAsync(() =>
            {
                Items = col;
                LastModified = message.LastModified;
                IsRefreshing = false;
            });
        }
    }

    /// <summary>
    /// Shows Dogodki entries whose isMejniPrehod is false, in two titled groups split by age.
    /// </summary>
    public class DogodkiViewModel : ListContentGroupViewModelDetail<GroupTitleViewModel, Dogodki>
    {
        private readonly Resources.ResourcesManager _resourcesManager;

        public DogodkiViewModel(IEventAggregator eventAggregator, AccountService userService, Resources.ResourcesManager resourcesManager) : base(eventAggregator, userService, LocalizationManager.Localize("Content_Dogodki"))
        {
            _resourcesManager = resourcesManager;
        }

        public override async Task Handle(NewData<Dogodki> message)
        {
            if (LastModified != null)
                if (LastModified == message.LastModified)
                {
                    await Execute.OnUIThreadAsync(() =>
                    {
                        IsRefreshing = false;
                    });
                    return;
                }

            // The explicit cast requires every entry's BindedData to be an IFeature<Dogodki>,
            // otherwise an InvalidCastException is thrown. Sorting newest Updated first happens
            // before the split, so both groups keep that order.
            var dd = message.ContentEntrys.Where(x => ((Lanvatec.Owin.Common.GeoJSON.IFeature<Dogodki>)x.BindedData).properties.isMejniPrehod == false).OrderByDescending(x => ((Lanvatec.Owin.Common.GeoJSON.IFeature<Dogodki>)x.BindedData).properties.Updated).GetItems();

            var newDataGroup = new List<IItem<ContentEntry>>();
            var oldDataGroup = new List<IItem<ContentEntry>>();

            foreach (var i in dd)
            {
                var ii = i.Data.BindedData as Lanvatec.Owin.Common.GeoJSON.IFeature<Dogodki>;
                // Age is measured against DateTime.UtcNow, and only more than 12 hours counts as
                // old. An entry updated 13 h ago goes to the old group, while one updated exactly
                // 12 h or 5 h ago goes to the new one.
                if ((DateTime.UtcNow - ii.properties.Updated) > TimeSpan.FromHours(12))
                    oldDataGroup.Add(i);
                else
                    newDataGroup.Add(i);
            }

			var newDataGroupViewModel = new List<GroupTitleViewModel<ContentEntry>>();

            // Make sure there is always at least something in the list
            if (newDataGroup.Count == 0)
                newDataGroup.Add(new ItemTextViewModel<ContentEntry>()
                {
                    Title = LocalizationManager.Localize("Content_Dogodki_NoLast12H"),
                    TitleFontAttributes = FontAttributes.None,
                    TitleLineBreakMode = LineBreakMode.WordWrap
                });

            // Both groups are always added in this order, so the view gets exactly two groups. The
            // second may be empty, but the first never is, because of the placeholder above.
            newDataGroupViewModel.Add(new GroupTitleViewModel<ContentEntry>(LocalizationManager.Localize("Content_Dogodki_Last12H"), newDataGroup));
            newDataGroupViewModel.Add(new GroupTitleViewModel<ContentEntry>(LocalizationManager.Localize("Content_Dogodki_Other"), oldDataGroup));

            await Execute.OnUIThreadAsync(() =>
            {
                Items = new ObservableCollection<IEnumerable<IItem<ContentEntry>>>(newDataGroupViewModel);
                LastModified = message.LastModified;
                IsRefreshing = false;
            });
        }
    }

    /// <summary>
    /// Builds its list through Kamere.GetContentGroupEntry from the whole message Data instead of
    /// from ContentEntrys.
    /// </summary>
    public class KamereGroupViewModel : ListContentViewModelDetail<Kamere>
    {
        public KamereGroupViewModel(IEventAggregator eventAggregator, AccountService userService) : base(eventAggregator, userService, LocalizationManager.Localize("Content_Kamere"))
        {
        }

        public override async Task Handle(NewData<Kamere> message)
        {
            if (LastModified != null)
                if (LastModified == message.LastModified)
                {
                    await Execute.OnUIThreadAsync(() =>
                    {
                        IsRefreshing = false;
                    });
                    return;
                }

            var col = new ObservableCollection<IItem<ContentEntry>>(JallaTro.Data.Types.Kamere.GetContentGroupEntry(message.Data).GetItems());

            await Execute.OnUIThreadAsync(() =>
            {
                Items = col;
                LastModified = message.LastModified;
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// Navigation from a tapped item passes the entry's bound data object instead of the item
        /// view model itself.
        /// </summary>
        protected override object GetNavigationParameter(IItem<ContentEntry> item)
        {
            return item.Data.BindedData;            
        }
    }

    /// <summary>
    /// Shows the Kamere entries whose Region matches that of the entry held in Parameter, and uses
    /// that region as the page title.
    /// </summary>
    public class KamereViewModel : ListContentViewModelDetail<Kamere>
    {
        public KamereViewModel(IEventAggregator eventAggregator, AccountService userService) : base(eventAggregator, userService, LocalizationManager.Localize("Content_Kamere"))
        {
        }

        public override async Task Handle(NewData<Kamere> message)
        {
            if (LastModified != null)
                if (LastModified == message.LastModified)
                {
                    await Execute.OnUIThreadAsync(() =>
                    {
                        IsRefreshing = false;
                    });
                    return;
                }

            // Parameter must be set and its Data.BindedData must be an IFeature<Kamere>. Otherwise
            // the as-cast yields null and the next line throws a NullReferenceException.
            // DisplayName is reassigned on every rebuild.
            var ft = Parameter.Data.BindedData as Lanvatec.Owin.Common.GeoJSON.IFeature<Kamere>;
            DisplayName = ft.properties.Region;

            // An entry is kept only when its Region equals the selected one. An entry whose
            // BindedData is not an IFeature<Kamere> makes the as-cast null and throws inside the
            // filter.
            var col = new ObservableCollection<IItem<ContentEntry>>(message.ContentEntrys.Where((x) => (x.BindedData as Lanvatec.Owin.Common.GeoJSON.IFeature<Kamere>).properties.Region == ft.properties.Region).GetItems());

            await Execute.OnUIThreadAsync(() =>
            {
                Items = col;
                LastModified = message.LastModified;
                IsRefreshing = false;
            });
        }
    }

    /// <summary>
    /// Shows Dogodki entries whose isMejniPrehod is true, followed by one summary item.
    /// </summary>
    public class MejniPrehodiViewModel : ListContentViewModelDetail<Dogodki>
    {
        private readonly Resources.ResourcesManager _resourcesManager;
        /// <summary>
        /// MeasureAllItems makes the collection view measure each item separately, so rows with
        /// word-wrapped titles, such as the summary item, can differ in height.
        /// </summary>
        public override Xamarin.Forms.ItemSizingStrategy ItemSizingStrategy => Xamarin.Forms.ItemSizingStrategy.MeasureAllItems;

        public MejniPrehodiViewModel(IEventAggregator eventAggregator, AccountService userService, Resources.ResourcesManager resourcesManager) : base(eventAggregator, userService, LocalizationManager.Localize("Content_MejniPrehodi"))
        {
            _resourcesManager = resourcesManager;
        }

        public override async Task Handle(NewData<Dogodki> message)
        {
            if (LastModified != null)
                if (LastModified == message.LastModified)
                {
                    await Execute.OnUIThreadAsync(() =>
                    {
                        IsRefreshing = false;
                    });
                    return;
                }

            var col = new ObservableCollection<IItem<ContentEntry>>(message.ContentEntrys.Where((x) => ((Lanvatec.Owin.Common.GeoJSON.IFeature<Dogodki>)x.BindedData).properties.isMejniPrehod == true).GetItems());
            // col.Any() is read before this item is added. With no matching entries the summary
            // uses MejniPrehodi_NoIssues, and with one or more it uses
            // MejniPrehodi_OthersNoIssues. The list therefore always ends with this item.
            col.Add(new ItemViewModel<ContentEntry>()
                {
                    Title = LocalizationManager.Localize(col.Any() ? "MejniPrehodi_OthersNoIssues" : "MejniPrehodi_NoIssues"),
                    BackgroundColor = _resourcesManager.ColorGreen,
                    TitleColor = _resourcesManager.BackgroundColor,
                    DtIconColor = _resourcesManager.BackgroundColor,
                    TitleLineBreakMode = LineBreakMode.WordWrap,
                    ShowRightArrow = false
                });
            // Apply runs after the summary is added, so every item, the summary included, gets the
            // same DtIcon.
            col.Apply(x => x.DtIcon = Lanvatec.AppXam.Controls.DtLabelNames.mejni_prehod);

            await Execute.OnUIThreadAsync(() =>
            {
                Items = col;
                LastModified = message.LastModified;
                IsRefreshing = false;
            });
        }
    }
}
