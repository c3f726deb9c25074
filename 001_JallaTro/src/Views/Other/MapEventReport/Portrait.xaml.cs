/*
 * Shows four report items whose images follow the app theme: once a MapEventReportViewModel
 * becomes the binding context, each item is given its light-mode and dark-mode icon from the
 * matching view-model item.
 */
using Xamarin.Forms.Xaml;using JallaTro.Views.Item;using Xamarin.Forms;

namespace JallaTro.Views.Other.MapEventReport {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Portrait : global::Xamarin.Forms.ContentView {
        
        public Portrait() {
            // Builds the XAML tree that creates the named item fields used below.
            InitializeComponent();
        }
        protected override void OnBindingContextChanged() { 
            base.OnBindingContextChanged();
            // A null or differently typed context yields null here, so the images are left
            // unchanged.
            var viewModel = this.BindingContext as ViewModels.Other.MapEventReportViewModel;
            if (viewModel != null)
            {
                // The light-mode icon is used under a light app theme and the dark-mode icon under
                // a dark one.
                ReportTrafficJamItem.SetOnAppTheme<FileImageSource>(ItemImageCaption.ImageProperty,
                viewModel.ReportTrafficJamItem.IconLightMode,
                viewModel.ReportTrafficJamItem.IconDarkMode);

                ReportIncidentItem.SetOnAppTheme<FileImageSource>(ItemImageCaption.ImageProperty,
                viewModel.ReportIncidentItem.IconLightMode,
                viewModel.ReportIncidentItem.IconDarkMode);

                ReportObstructionItem.SetOnAppTheme<FileImageSource>(ItemImageCaption.ImageProperty,
                    viewModel.ReportObstructionItem.IconLightMode,
                    viewModel.ReportObstructionItem.IconDarkMode);

                ReportVisibilityItem.SetOnAppTheme<FileImageSource>(ItemImageCaption.ImageProperty,
                    viewModel.ReportVisibilityItem.IconLightMode,
                    viewModel.ReportVisibilityItem.IconDarkMode);

            }

        }
    }
}
