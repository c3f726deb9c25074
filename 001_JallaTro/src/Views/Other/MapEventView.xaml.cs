/*
 * Shows a map event and, each time the view model changes, rebuilds a delay badge from the view
 * model's Delay, puts it in Column3, and sets how many columns Column2 spans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JallaTro.ViewModels.Other;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapEventView : Grid
    {
        public MapEventView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds the badge added most recently, so it can be removed before a new one is built; it
        /// is null when the current view model has no Delay.
        /// </summary>
        Frame _badge;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is MapEventViewModel vm)
            {
                RefreshDelay(vm);
            }
        }

        void RefreshDelay(MapEventViewModel vm)
        {
            if (_badge != null)
            {
                if (Column3.Children.Contains(_badge))
                    Column3.Children.Remove(_badge);
            }
            

            if (vm.Delay != null)
            {
                _badge = vm.Delay.ToView();
                _badge.VerticalOptions = LayoutOptions.Start;
                _badge.Margin = new Thickness(0, 10, 0, 0);
                Grid.SetColumn(_badge, 2);

                if(vm.ShowRazvsrcanje)
                {
                    Grid.SetRow(_badge, 1);
                }

                Column3.Children.Add(_badge);
            }
            else
                _badge = null;

            // Column2 spans two columns only when there is no badge and ShowRazvsrcanje is false;
            // otherwise it spans one.
            Grid.SetColumnSpan(Column2, ((_badge == null) && !vm.ShowRazvsrcanje) ? 2 : 1);
        }
    }
}
