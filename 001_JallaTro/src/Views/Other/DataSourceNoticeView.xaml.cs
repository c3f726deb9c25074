/*
 * Shows or hides a data-source notice and styles its link label each time the binding context
 * becomes an item view model.
 */
using JallaTro.ViewModels.Item;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataSourceNoticeView : ContentView
    {
        public DataSourceNoticeView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Other contexts, including null, leave visibility and styling unchanged.
            if (BindingContext is ItemViewModel vm)
            {
                // Reset first, so a reused view reappears unless both icon and text are blank.
                IsVisible = true;
                if (string.IsNullOrWhiteSpace(vm.SourceNoticeIcon)
                    && string.IsNullOrWhiteSpace(vm.SourceNoticeText))
                {
                    IsVisible = false;
                }

                bool hasLink = !string.IsNullOrWhiteSpace(vm.SourceNoticeLink);
                // Link styling applies only when the model has a non-blank link.
                DataSourceLink.TextDecorations = hasLink
                    ? TextDecorations.Underline
                    : TextDecorations.None;
                DataSourceLink.TextColor = hasLink
                    ? Color.Blue
                    : Color.Default;
            }
        }
    }
}
