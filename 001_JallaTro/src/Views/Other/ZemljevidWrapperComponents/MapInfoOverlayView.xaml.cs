/*
 * Shows map info content in a rounded overlay whose body and title bar are replaced whenever the
 * item changes. SetItem detaches the entry-change handler from a previous detail model. It then
 * binds and activates a newly located view and subscribes to the new model, so later entry changes
 * refresh the title, icons and subtitle. All window updates are marshalled to the UI thread.
 */
using System;
using System.Text;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using JallaTro.Converters;
using JallaTro.ViewModels;
using JallaTro.ViewModels.Other;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Controls.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other.ZemljevidWrapperComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapInfoOverlayView : RoundedCornersView
    {
        /// <summary>
        /// One converter is shared by every instance and only turns the item's Icon into an image
        /// source.
        /// </summary>
        static readonly ImagePathConverter _imagePathConverter = new ImagePathConverter();

        public IMapInfoOverlayContent Item { get; private set; }

        public MapInfoOverlayView(IMapInfoOverlayContent item)
        {
            InitializeComponent();

            Window.CloseCommand = new Xamarin.Forms.Command(async () =>
            {
                IoC.Get<ZemljevidWrapperViewModel>().HideMapInfoOverlay();
            });

            SetItem(item);
        }

        public void SetItem(IMapInfoOverlayContent item)
        {
            // The handler is removed before Item is replaced, so the old model stops raising
            // refreshes for content that is no longer shown.
            var oldItem = Item as MapDetailViewModel;

            if (oldItem != null)
                oldItem.DetailedEntryChanged -= onMapDetailedEntryChanged;

            Item = item;
            RefreshViewProperties();

            // The view is looked up from the item's runtime type, so each content type gets its
            // own view, with no view context.
            var view = ViewLocator.LocateForModelType(item.GetType(), null, null) as View;

            ViewModelBinder.Bind(item, view, null);

            if (item is IActivate activateItem)
            {
                activateItem.Activate();
            }

            if (item is MapDetailViewModel newItem)
                newItem.DetailedEntryChanged += onMapDetailedEntryChanged;

            Execute.OnUIThread(() =>
            {
                Window.Body = view;                
            });
        }

        /// <summary>
        /// The int argument is ignored, and any entry change just re-reads the current item's
        /// properties.
        /// </summary>
        private void onMapDetailedEntryChanged(object sender, int e) => RefreshViewProperties();

        void RefreshViewProperties()
        {
            Execute.OnUIThread(() =>
            {
                Window.Title = Item.Title;
                // The 'as' cast leaves TitleIcon null if the converter returns anything other than
                // a FileImageSource.
                Window.TitleIcon = _imagePathConverter.Convert(Item.Icon, null, null, null) as FileImageSource;
                Window.TitleDtIcon = Item.TitleIcon;
                Window.Subtitle = Item.Subtitle;
            });
        }
    }
}
