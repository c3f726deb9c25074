/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Content
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrometniKoledarMonthView : ContentView
    {
        public PrometniKoledarMonthView()
        {
            // Builds the XAML-declared elements, so code using them must run after this call.
            InitializeComponent();
        }
    }
}
