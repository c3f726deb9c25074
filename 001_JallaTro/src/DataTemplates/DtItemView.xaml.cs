/*
 * Item template view whose layout lives entirely in XAML; the code-behind only loads it.
 */
using JallaTro.Views.Item;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
    ///view of item. includes card view
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DtItemView : ContentView
    {
        public DtItemView()
        {
            InitializeComponent();
        }
    }
}
