/*
 * Shows a switch-style item and keeps its main grid's padding equal to a fixed base inset plus the
 * bound item's own padding. When the binding context changes, the view moves its property-change
 * subscription to the new context and recomputes padding right away for switch item view models.
 * Later, a Padding change raised by the bound model recomputes it again.
 */
using System.ComponentModel;
using JallaTro.Abstract;
using JallaTro.ViewModels.Item;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DtItemACHCSwitchView : ContentView
    {
        INotifyPropertyChanged activeBindingContext;
        public DtItemACHCSwitchView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is INotifyPropertyChanged inpc)
            {
                // Unhook the previous context so an object no longer bound cannot keep updating
                // this view.
                if (activeBindingContext != null)
                    activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
                activeBindingContext = inpc;
                // Removing before adding keeps exactly one subscription when the same object is
                // bound again.
                activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
                activeBindingContext.PropertyChanged += OnVmPropertyChanged;
            }
            if(BindingContext is ItemSwitchACHCViewModel)
            {
                UpdatePadding();
            }
        }

        void OnVmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(IItem.Padding)))
                UpdatePadding();
        }

        private void UpdatePadding()
        {
            if (BindingContext is IItem vm)
            {
                // Base inset plus item padding: an item padding of (4,2,4,2) gives (4,7,14,7).
                var padding = new Thickness(0, 5, 10, 5);
                padding.Left += vm.Padding.Left;
                padding.Top += vm.Padding.Top;
                padding.Right += vm.Padding.Right;
                padding.Bottom += vm.Padding.Bottom;
                MainGrid.Padding = padding;
            }
        }
    }
}
