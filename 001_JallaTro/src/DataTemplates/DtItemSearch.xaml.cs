/*
 * Content view whose layout comes from XAML that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DtItemSearch : ContentView
    {
        public DtItemSearch()
        {
            // Builds the child views declared in the XAML.
            this.InitializeComponent();
        }
    }
}
