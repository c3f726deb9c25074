/*
 * Grid-based view whose content comes entirely from its XAML markup, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other.MapEvent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WrongWayDriver : Grid
    {
        public WrongWayDriver()
        {
            // Builds the elements declared in XAML; they don't exist before this call.
            InitializeComponent();
        }
    }
}
