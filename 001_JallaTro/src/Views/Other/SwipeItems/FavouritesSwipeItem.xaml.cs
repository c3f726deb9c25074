/*
 * Shows and handles a swipe action that toggles whether the bound content entry is in the user's
 * favourites. When the binding context is an item that allows favourites, it reads the current
 * state from the shared UserData features, styles itself, and installs a command. On each tap the
 * command rechecks membership, publishes a ContentFavourites add-or-remove message on a background
 * thread, and restyles itself. Each restyle also walks up the visual tree to notify an interested
 * ancestor.
 */
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Data;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using Lanvatec.AppXam.Pages;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other.SwipeItems
{
    public partial class FavouritesSwipeItem : SwipeItemView
    {
        /// <summary>
        /// The default value is a do-nothing command, so reading the property before it is bound
        /// never returns null.
        /// </summary>
        public static readonly BindableProperty FavouriteStatusChangeCommandProperty =
            BindableProperty.Create("FavouriteStatusChangeCommand", typeof(ICommand), typeof(FavouritesSwipeItem), new Command(() => { }), BindingMode.OneWay);

        public ICommand FavouriteStatusChangeCommand
        {
            get { return (ICommand)GetValue(FavouriteStatusChangeCommandProperty); }
            set { SetValue(FavouriteStatusChangeCommandProperty, value); }
        }

        public FavouritesSwipeItem()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Contexts of any other type leave the current visibility and command unchanged.
            if (BindingContext is IItem<ContentEntry> vm)
            {
                IsVisible = vm.CanAddToFavourites;

                if (vm.CanAddToFavourites)
                {
                    Refresh(IoC.Get<UserData>().Moje.features.Where(y => y.properties?.ContentName == vm.Data.ContentName && y.properties?.Id == vm.Data.Id).Any());

                    CommandParameter = vm;
                    Command = new Command<IItem<ContentEntry>>(x =>
                    {
                        // Membership is read again at tap time, not taken from the binding, so
                        // repeated taps alternate between add and remove.
                        var isInFav = IoC.Get<UserData>().Moje.features.Where(y => y.properties?.ContentName == x.Data.ContentName && y.properties?.Id == x.Data.Id).Any();
                        IoC.Get<IEventAggregator>().PublishOnBackgroundThread(new ContentFavourites { Id = x.Data.Id, ContentName = x.Data.ContentName, Add = !isInFav });

                        // Shows the expected new state right away, without waiting for the
                        // published message to be handled.
                        Refresh(!isInFav);
                    });
                }
                else
                {
                    Command = null;
                    CommandParameter = null;
                }
            }
        }

        /// <summary>
        /// True shows the "Remove" label on blue, and false shows the "MojeView" label on yellow.
        /// </summary>
        void Refresh(bool isInFav)
        {
            var res = IoC.Get<ResourcesManager>();

            if (!isInFav)
            {
                Text.Text = LocalizationManager.Localize("MojeView").ToLower();
                FrameContainer.BackgroundColor = res.ColorYellow;
            }
            else
            {
                Text.Text = LocalizationManager.Localize("Remove").ToLower();
                FrameContainer.BackgroundColor = res.ColorSYRETECBlue;
            }

            RefreshParent(this.Parent, isInFav);
        }

        /// <summary>
        /// An IReactFavouriteStatusChange ancestor that returns true stops the walk, and false
        /// passes it further up. Other elements are skipped, and the walk ends at an element with
        /// no parent.
        /// </summary>
        void RefreshParent(Element parent, bool isInFav)
        {
            if (parent is IReactFavouriteStatusChange itemsView)
            {
                if (!itemsView.Refresh(isInFav))
                {
                    RefreshParent(parent.Parent, isInFav);
                }
            }
            else if (parent != null && parent.Parent != null)
            {
                RefreshParent(parent.Parent, isInFav);
            }
        }
    }
}
