/*
 * Keeps the badge area in step with the bound view model. When the binding context changes, the
 * view moves its property-change subscription to the new context and refreshes an
 * ItemBurjaViewModel. A later Badge change replaces BadgeContainer's content with the view built
 * from that badge.
 */
using JallaTro.ViewModels.Item;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Item.ItemBurja
{
    public partial class DetailView : ContentView
    {
        /// <summary>
        /// The context the handler is attached to, kept so it can be detached once another context
        /// arrives.
        /// </summary>
        private INotifyPropertyChanged activeBindingContext;
        public DetailView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var newValueChanged = BindingContext as INotifyPropertyChanged;
            if (newValueChanged != null)
            {
                if (activeBindingContext != null)
                {
                    activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
                }
                activeBindingContext = newValueChanged;

                // Removing first keeps the handler attached at most once, even when the same
                // object is set again.
                activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
                activeBindingContext.PropertyChanged += OnVmPropertyChanged;
            }

            var vm = BindingContext as ItemBurjaViewModel;
            if (vm != null)
            {
                vm.Refresh();
            }
        }
        private void OnVmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Badge changes rebuild the container; other property names are ignored.
            if(e.PropertyName.Equals(nameof(ItemBurjaViewModel.Badge)))
            {
                var vm = BindingContext as ItemBurjaViewModel;

                if(vm!=null)
                {
                    BadgeContainer.Content = vm.Badge.ToView();
                }
            }
        }
    }
}
