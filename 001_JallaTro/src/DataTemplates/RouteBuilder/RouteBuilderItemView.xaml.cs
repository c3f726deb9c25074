using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JallaTro.ViewModels.Other.ZemljevidWrapperComponents;

namespace JallaTro.DataTemplates.RouteBuilder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteBuilderItemView : RelativeLayout
    {
        /// <summary>
        /// Defaults to true, so the marker to the next stop shows unless the host sets this false.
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
            base.OnBindingContextChanged();

            // Only a non-editable entry changes the row; nothing here resets an editable one, so a
            // recycled row that once showed a read-only entry stays read-only.
            if (BindingContext is RouteBuilderEntry ent && !ent.CanEdit)
            {
                LocationEntry.IsReadOnly = true;
                ClearButton.IsVisible = false;
                // Widens the field from the XAML's width - 80 to width - 50, taking over space the
                // hidden clear button left.
                RelativeLayout.SetWidthConstraint(LocationInputContainer, Constraint.RelativeToParent(p => p.Width - 50));
            }
        }
    }
}
