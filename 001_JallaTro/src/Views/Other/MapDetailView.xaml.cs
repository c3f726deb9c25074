/*
 * Shows one dot per item in the bound view model's Parameter list, with the dot at the focused
 * position highlighted. A new binding context draws the dots with the first item focused, and each
 * FocusedPosition change redraws them.
 */
using System;
using System.ComponentModel;
using System.Linq;
using JallaTro.Resources;
using JallaTro.ViewModels.Other;
using Lanvatec.AppXam.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapDetailView : AbsoluteLayout
    {
        public MapDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds every dot from scratch: the dot at position is a solid circle at full opacity
        /// and the rest are outlines at half opacity. For count 3 and position 1 this gives
        /// outline, solid, outline.
        /// </summary>
        private void UpdatePageIndicators(int count, int position)
        {
            var ResourcesManager = Caliburn.Micro.IoC.Get<ResourcesManager>();
                           
            //Clear page indicators
            PageIndicators.Children.Clear();

            for (var n = 0; n < count; ++n)
            {
                var label = new FaLabel
                {
                    TextColor = ResourcesManager.ColorSYRETECBlue,
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(FaLabel)),
                    Opacity = (n == position) ? 1.0 : 0.5,
                    FaIcon = (n == position) ? FaLabelNames.solidCircle : FaLabelNames.circle,
                    HorizontalOptions = LayoutOptions.Center
                };
                PageIndicators.Children.Add(label);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = BindingContext as MapDetailViewModel;
            // With one item or none, no dots are drawn and no handler is attached.
            if(vm != null && vm.Parameter.Count > 1)
            {
                UpdatePageIndicators(vm.Parameter.Count, 0);
                // Removing before adding keeps one handler when the same view model is bound
                // again.
                vm.PropertyChanged -= OnPropertyChanged;
                vm.PropertyChanged += OnPropertyChanged;
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var vm = BindingContext as MapDetailViewModel;
            // The sender check ignores events from any view model other than the one bound now.
            if (vm != null && ReferenceEquals(sender, vm) && e.PropertyName == "FocusedPosition")
            {
                UpdatePageIndicators(vm.Parameter.Count, vm.FocusedPosition);
            }
        }
    }
}
