/*
 * Defines a content view whose layout comes from its paired XAML file.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.NotificationSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeFilterDaySelectorView : ContentView
    {
        public TimeFilterDaySelectorView()
        {
            // Builds the child elements before the view is used.
            InitializeComponent();
        }
    }
}
