/*
 * Loads the paired XAML into this view and turns off missing-documentation-comment warnings for
 * the file.
 */
#pragma warning disable 1591

namespace JallaTro.Views.NotificationSettings {
    
    
    /// <summary>
    /// TimeFilterDaySelectorView
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\NotificationSettings\\TimeFilterDaySelectorView.xaml")]
    public partial class TimeFilterDaySelectorView : global::Xamarin.Forms.ContentView {
        
        /// <summary>
        /// Called from the public constructor.
        /// </summary>
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(TimeFilterDaySelectorView));
        }
    }
}
