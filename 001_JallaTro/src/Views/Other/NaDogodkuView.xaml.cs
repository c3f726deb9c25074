/*
 * Xamarin.Forms content view whose layout and controls come from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NaDogodkuView : ContentView
    {
        public NaDogodkuView()
        {
            // Loads the XAML markup; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
