/*
 * Code-behind for a content view whose layout is declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemExpandableView : ContentView
    {
        public ItemExpandableView()
        {
            // Builds the XAML-declared elements; named ones stay null until this call runs.
            InitializeComponent();
        }
    }
}
