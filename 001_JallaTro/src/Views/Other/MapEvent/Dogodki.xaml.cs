/*
 * Shows a delay badge for a map event and rebuilds it whenever the bound view model's Delay
 * changes. OnBindingContextChanged moves the PropertyChanged subscription to the new view model
 * and refreshes at once. RefreshDelay then replaces the badge in Column3 and resizes Column2.
 */
using JallaTro.ViewModels.Other;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other.MapEvent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dogodki : Grid
    {
        private Frame _badge;
        private MapEventViewModel _vm;

        public Dogodki()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Unsubscribe from the previous view model so a replaced context no longer refreshes
            // this grid.
            if (_vm != null)
            {
                _vm.PropertyChanged -= Vm_PropertyChanged;
                _vm = null;
            }
            if (BindingContext is MapEventViewModel vm)
            {
                RefreshDelay(vm);
                vm.PropertyChanged += Vm_PropertyChanged;
                _vm = vm;
            }
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is MapEventViewModel vm)
            {
                if (e.PropertyName == nameof(MapEventViewModel.Delay))
                {
                    RefreshDelay(vm);
                }
            }
        }

        private void RefreshDelay(MapEventViewModel vm)
        {
            // Remove the earlier badge first, so repeated Delay changes never stack badges.
            if (_badge != null && Column3.Children.Contains(_badge))
            {
                Column3.Children.Remove(_badge);
            }



            var badge = vm.Delay;
            if (badge != null)
            {
                _badge = badge.ToView();
                _badge.VerticalOptions = LayoutOptions.Start;
                _badge.Margin = new Thickness(0, 10, 0, 0);
                SetColumn(_badge, 2);
                // The badge goes to row 1 only when ShowRazvsrcanje is true; otherwise its row is
                // left unset.
                if (vm.ShowRazvsrcanje)
                {
                    SetRow(_badge, 1);
                }
                Column3.Children.Add(_badge);
            }
            else
            {
                _badge = null;
            }

            // Example: no delay and ShowRazvsrcanje false gives span 2; either one present gives
            // span 1.
            SetColumnSpan(Column2, _badge == null && !vm.ShowRazvsrcanje ? 2 : 1);
        }


    }
}
