/*
 * Code-behind for a content view whose layout comes from XAML compiled at build time; the
 * constructor only loads that markup.
 */
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Controls;
using JallaTro.Data;
using JallaTro.Extensions;
using JallaTro.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Item.ItemCamera
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailView : ContentView
    {
        public DetailView()
        {
            // Builds the XAML-defined elements; named controls are null until this call.
            InitializeComponent();
        }
    }
}
