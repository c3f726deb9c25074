/*
 * Content view that, once its XAML is loaded, waits for a binding context and, when that context
 * is a MapEventReportViewModel, gives each of four report item views an image that switches
 * between that item's light-mode and dark-mode icon with the app theme.
 */
namespace JallaTro.Views.Other.MapEventReport
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Reflection;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Landscape : global::Xamarin.Forms.ContentView
    {
        public Landscape()
        {
            // Creates the named item views from the XAML, so OnBindingContextChanged can reach
            // them.
            this.InitializeComponent();
        }
        
        protected override void OnBindingContextChanged()
        {
            // Runs the base ContentView handling of the new context before the icons are set.
            base.OnBindingContextChanged();
            JallaTro.ViewModels.Other.MapEventReportViewModel vm = BindingContext as JallaTro.ViewModels.Other.MapEventReportViewModel;
            // A null context or any other type leaves the item images as they were; each later
            // change to a MapEventReportViewModel sets them again.
            if (vm != null)
            {
                // SetOnAppTheme takes both icons, so the shown image follows the light or dark app
                // theme without further code here.
                ReportTrafficJamItem.SetOnAppTheme<FileImageSource>(JallaTro.Views.Item.ItemImageCaption.ImageProperty, vm.ReportTrafficJamItem.IconLightMode, vm.ReportTrafficJamItem.IconDarkMode);
                ReportIncidentItem.SetOnAppTheme<FileImageSource>(JallaTro.Views.Item.ItemImageCaption.ImageProperty, vm.ReportIncidentItem.IconLightMode, vm.ReportIncidentItem.IconDarkMode);
                ReportObstructionItem.SetOnAppTheme<FileImageSource>(JallaTro.Views.Item.ItemImageCaption.ImageProperty, vm.ReportObstructionItem.IconLightMode, vm.ReportObstructionItem.IconDarkMode);
                ReportVisibilityItem.SetOnAppTheme<FileImageSource>(JallaTro.Views.Item.ItemImageCaption.ImageProperty, vm.ReportVisibilityItem.IconLightMode, vm.ReportVisibilityItem.IconDarkMode);
            }
        }
    }
}
