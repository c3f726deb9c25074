/*
 * Code-behind for a content view that adds no logic beyond loading its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.NotificationSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationTargetsView : ContentView
    {
        public NotificationTargetsView()
        {
            InitializeComponent();
        }
    }
}
