/*
 * Code-behind for a tabbed page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lanvatec.AppXam.Data;

namespace JallaTro.Views.Content
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VinjeteView : TabbedPage
    {
        public VinjeteView()
        {
            // Loads the XAML-declared content; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
