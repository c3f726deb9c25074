/*
 * Code-behind for another XAML-compiled Xamarin.Forms element; its constructor's only job is to
 * load the markup-defined content via InitializeComponent.
 */
using JallaTro.Converters;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DtItemSave
    {
        public DtItemSave()
        {
            InitializeComponent();
        }
    }
}
