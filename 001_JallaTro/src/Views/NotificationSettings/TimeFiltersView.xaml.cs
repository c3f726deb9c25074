/*
 * A content view that builds its layout from XAML when it is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.NotificationSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeFiltersView : ContentView
    {
        public TimeFiltersView()
        {
            // Loads the child elements.
            InitializeComponent();
        }
    }
}
