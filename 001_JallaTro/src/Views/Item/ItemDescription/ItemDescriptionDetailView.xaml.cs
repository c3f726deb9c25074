/*
 * Code-behind for a StackLayout whose XAML is compiled at build time; it only loads components.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Item.ItemDescription
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailView : StackLayout
    {
        
        public DetailView()
        {
            InitializeComponent();
        }
    }
}
