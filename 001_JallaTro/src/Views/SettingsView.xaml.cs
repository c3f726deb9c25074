/*
 * Backs a tabbed page whose tabs are declared in XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView : TabbedPage
    {
        public SettingsView()
        {
            // Loads the tabs declared in XAML, so this must run before they are used.
            InitializeComponent();
        }
    }
}
