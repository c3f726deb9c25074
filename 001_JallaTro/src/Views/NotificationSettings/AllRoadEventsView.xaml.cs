/*
 * Code-behind for a XAML-defined Xamarin.Forms view, compiled at build time, with no logic of its
 * own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;




namespace JallaTro.Views.NotificationSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllRoadEventsView : ContentView
    {
        public AllRoadEventsView()
        {
            // Loads the paired XAML markup; without this call the view has no content.
            InitializeComponent();
        }
    }
}
