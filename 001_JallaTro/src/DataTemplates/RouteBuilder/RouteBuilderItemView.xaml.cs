/*
 * Shows one route-builder row whose location input switches between editable and read-only each
 * time its binding context changes. It also exposes a bindable NextLocationVisible flag,
 * defaulting to true.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JallaTro.ViewModels.Other.ZemljevidWrapperComponents;

namespace JallaTro.DataTemplates.RouteBuilder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteBuilderItemView : RelativeLayout
    {
        /// <summary>
        /// Registered under the name "NextLocationVisible" with a default of true and OneWay as its
        /// default binding mode.
        /// </summary>
        public static BindableProperty NextLocationVisibleProperty = BindableProperty.Create("NextLocationVisible", typeof(bool), typeof(RouteBuilderItemView), true, BindingMode.OneWay);
        public bool NextLocationVisible
        {
            get => (bool)GetValue(NextLocationVisibleProperty);
            set => SetValue(NextLocationVisibleProperty, value);
        }

        public RouteBuilderItemView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // The base call runs first, so the base class handles the new context before this
            // row's controls are adjusted.
            base.OnBindingContextChanged();

            // A non-editable entry makes the row read-only; any other context restores the editable
            // layout, so a recycled row does not keep a previous entry's state.
            if (BindingContext is RouteBuilderEntry ent && !ent.CanEdit)
            {
                LocationEntry.IsReadOnly = true;
                ClearButton.IsVisible = false;
                // With a 300-wide parent, the input container gets 250.
                RelativeLayout.SetWidthConstraint(LocationInputContainer, Constraint.RelativeToParent(p => p.Width - 50));
            }
            else
            {
                LocationEntry.IsReadOnly = false;
                ClearButton.IsVisible = true;
                // Editable rows reserve 80 units instead of 50, giving 220 of a 300-wide parent
                // while the clear button is visible.
                RelativeLayout.SetWidthConstraint(LocationInputContainer, Constraint.RelativeToParent(p => p.Width - 80));
            }
        }
    }
}
