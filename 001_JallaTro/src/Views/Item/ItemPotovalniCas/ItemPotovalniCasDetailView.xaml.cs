/*
 * A StackLayout whose content comes from compiled XAML, loaded in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Item.ItemPotovalniCas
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
