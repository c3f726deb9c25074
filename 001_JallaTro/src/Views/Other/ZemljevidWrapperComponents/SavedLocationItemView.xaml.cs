/*
 * Builds one tappable row for a saved location, showing its icon and description. On tap, an
 * en-route entry opens the routes screen, and an entry with data is passed straight to the map
 * view model as the selected result. An empty Home or Work entry opens the place editor instead,
 * and any other entry without data does nothing.
 */
using JallaTro.Abstract;
using JallaTro.Service;
using JallaTro.ViewModels;
using JallaTro.ViewModels.Other;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other.ZemljevidWrapperComponents
{
    public partial class SavedLocationItemView : ContentView
    {
        public SavedLocationItemView(SavedLocationInfo item)
        {
            InitializeComponent();
            XamEffects.Commands.SetTap(Container, new Command( async (e) => {
                if (item.Type == SavedLocationListItemType.NaPoti)
                {
                    await Caliburn.Micro.IoC.Get<Caliburn.Micro.Xamarin.Forms.INavigationService>().NavigateToViewModelAsync<MyRoutesViewModel>();

                }
                else if (item.Item.Data != null)
                {
                    Caliburn.Micro.IoC.Get<ZemljevidWrapperViewModel>().SearchResultSelected(item.Item);
                } else
                {
                    // The place editor calls this once a place is chosen, so the map list is
                    // refreshed before the new place is selected.
                    Action<IGeoCodingItem> cb = (IGeoCodingItem newItem) => {
                        Caliburn.Micro.IoC.Get<ZemljevidWrapperViewModel>().RefreshItems();

                        Caliburn.Micro.IoC.Get<ZemljevidWrapperViewModel>().SearchResultSelected(newItem);
                    };

                    if (item.Type == SavedLocationListItemType.Home || item.Type == SavedLocationListItemType.Work)
                    {
                        await Caliburn.Micro.IoC.Get<Caliburn.Micro.Xamarin.Forms.INavigationService>().NavigateToViewModelAsync<PlaceEditorViewModel>(new PlaceEditorViewModelData(item.Type, cb));
                    }
                }

            }));
            // The saved location is attached as the tap parameter, though the command above reads
            // it through the captured item.
            XamEffects.Commands.SetTapParameter(Container, item);
            Icon.DtIcon = item.Item.DtIcon;
            Text.Text = item.Item.Description;

        }
    }
}
