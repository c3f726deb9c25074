/*
 * Supplies the method that fills TimeFiltersView from its XAML file and turns off
 * missing-documentation warnings.
 */
#pragma warning disable 1591

namespace JallaTro.Views.NotificationSettings {
    
    
    /// <summary>
    /// TimeFiltersView
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\NotificationSettings\\TimeFiltersView.xaml")]
    public partial class TimeFiltersView : global::Xamarin.Forms.ContentView {
        
        /// <summary>
        /// Invoked by the constructor.
        /// </summary>
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(TimeFiltersView));
        }
    }
}
