/*
 * Code-behind for a content view whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.NotificationSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HighwaysView : ContentView
    {
        public HighwaysView()
        {
            // Builds the controls declared in the markup.
            InitializeComponent();
        }
    }
}
