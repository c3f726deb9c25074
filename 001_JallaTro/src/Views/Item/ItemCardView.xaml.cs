/*
 * A swipeable card that shows caller-supplied content and rebuilds its right-side swipe actions,
 * arrow column and border colour from its binding context. Setting Body places the view into
 * BodyView through the card's own PropertyChanged handler. On each binding-context change the card
 * subscribes to the new view model's change notifications, so later BorderColor or BackgroundColor
 * changes recolour the border. Favourite-status refreshes are passed on to the hosted content when
 * it implements the same interface.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using JallaTro.Abstract;
using JallaTro.Resources;
using JallaTro.Views.Item;
using JallaTro.Views.Other.SwipeItems;
using Lanvatec.AppXam.Controls;
using Caliburn.Micro;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Item
{
    [ContentProperty(nameof(Body))]
    public partial class ItemCardView : SwipeView, IReactFavouriteStatusChange
    {
        public static readonly BindableProperty BodyProperty =
            BindableProperty.Create(nameof(Body), typeof(View), typeof(ItemCardView), null, BindingMode.OneWay);

        private DtLabel _rightArrow;
        private INotifyPropertyChanged activeBindingContext;

        public View Body
        {
            get => (View) GetValue(BodyProperty);
            set => SetValue(BodyProperty, value);
        }

        public ItemCardView()
        {
            InitializeComponent();

            PropertyChanged += OnPropertyChanged;
            RightItems.CollectionChanged += OnSwipeItemsCollectionChanged;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is INotifyPropertyChanged npc)
            {
                // Detach from the previous view model so its property changes no longer recolour
                // this card.
                if (activeBindingContext != null)
                {
                    activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
                }

                activeBindingContext = npc;
                // Removing before adding keeps a single subscription when the same object is set
                // again as the binding context.
                activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
                activeBindingContext.PropertyChanged += OnVmPropertyChanged;
            }

            if (BindingContext is IItem vm)
            {
                // Cleared first so repeated binding-context changes do not pile up swipe items
                // from earlier view models.
                RightItems.Clear();
                if (vm.CanAddToFavourites)
                {
                    FavouritesSwipeItem favouritesSwipeItem = new FavouritesSwipeItem()
                    {
                        Parent = this
                    };
                    this.RightItems.Add(favouritesSwipeItem);
                }

                if (vm.SwipeItems != null)
                {
                    
                    // The view model's items go after the favourites item in reverse order, e.g.
                    // SwipeItems [A, B] with favourites enabled gives RightItems [Favourites, B,
                    // A].
                    foreach (DTSwipeItemView swipeItem in vm.SwipeItems.Reverse())
                    {
                        RightItems.Add(swipeItem);
                    }
                }

                if (vm.ShowRightArrow == false)
                {
                    // The arrow is only removed if this card added it, and setting column 1 to
                    // zero width collapses the space it used.
                    if (_rightArrow != null && ContentGrid.Children.Contains(_rightArrow) == true)
                    {
                        ContentGrid.Children.Remove(_rightArrow);
                        ContentGrid.ColumnDefinitions[1].Width = 0;
                        _rightArrow = null;
                    }
                }
                else
                {
                    // A new arrow is created only when none is currently shown, so rebinding to
                    // another arrow-showing item keeps the existing label.
                    if (_rightArrow == null || ContentGrid.Children.Contains(_rightArrow) == false)
                    {
                        _rightArrow = new DtLabel()
                        {
                            DtIcon = DtLabelNames.arrow_right,
                            VerticalTextAlignment = TextAlignment.Center
                        };
                        Grid.SetColumn(_rightArrow, 1);
                        ContentGrid.Children.Add(_rightArrow);
                        ContentGrid.ColumnDefinitions[1].Width = 20;
                    }
                }

                // Run after the swipe items and arrow are rebuilt so the border matches the newly
                // bound view model.
                RefreshBorderColor();
            }
        }

        private void OnVmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both names are watched because either colour can decide the border in
            // RefreshBorderColor.
            if (e.PropertyName.Equals(nameof(IItem.BorderColor)) || e.PropertyName.Equals(nameof(BackgroundColor)))
            {
                RefreshBorderColor();
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(Body)))
            {
                BodyView.Content = Body;
            }
        }

        /// <summary>
        /// Picks the first colour that is not Color.Default, in the order BorderColor, then
        /// BackgroundColor, then the shared SurfaceColor; e.g. a default BorderColor with a red
        /// BackgroundColor gives a red border.
        /// </summary>
        private void RefreshBorderColor()
        {
            if (BindingContext is IItem vm)
            {
                if (vm.BorderColor != Color.Default)
                {
                    BorderView.BackgroundColor = vm.BorderColor;
                }
                else if (vm.BackgroundColor != Color.Default)
                {
                    BorderView.BackgroundColor = vm.BackgroundColor;
                }
                else
                {
                    BorderView.BackgroundColor = IoC.Get<ResourcesManager>().SurfaceColor;
                }
            }
        }

        private void OnSwipeItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        public bool Refresh(bool isFavourite)
        {
            // Returns false when the hosted content cannot react to favourite changes.
            if (BodyView.Content is IReactFavouriteStatusChange reactFavouriteStatusChange)
            {
                return reactFavouriteStatusChange.Refresh(isFavourite);
            }

            return false;
        }
    }
}
