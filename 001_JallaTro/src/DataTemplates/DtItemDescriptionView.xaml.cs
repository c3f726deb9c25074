/*
 * Code-behind for a Xamarin.Forms element compiled from XAML; its constructor builds the
 * markup-defined content through InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DtItemDescriptionView
    {
        public DtItemDescriptionView()
        {
            InitializeComponent();
        }
    }
}
