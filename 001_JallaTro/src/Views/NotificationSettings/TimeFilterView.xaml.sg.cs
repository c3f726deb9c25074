/*
 * Gives TimeFilterView a method that loads its XAML layout, with missing-documentation warnings
 * turned off.
 */
#pragma warning disable 1591

namespace JallaTro.Views.NotificationSettings {
    
    
    /// <summary>
    /// TimeFilterView
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\NotificationSettings\\TimeFilterView.xaml")]
    public partial class TimeFilterView : global::Xamarin.Forms.ContentView {
        
        /// <summary>
        /// Fills this instance in place.
        /// </summary>
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(TimeFilterView));
        }
    }
}
