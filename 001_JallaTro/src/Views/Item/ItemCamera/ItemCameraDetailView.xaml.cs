using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Classes;
using JallaTro.Controls;
using JallaTro.CustomControls;
using JallaTro.Data;
using JallaTro.Extensions;
using JallaTro.Localization;
using JallaTro.Utility.CellProviders;
using JallaTro.ViewModels.Content.Detail.Payloads;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JallaTro.Controls.ImagePager;

namespace JallaTro.Views.Item.ItemCamera
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailView : ContentView
    {
        public DetailView()
        {
            // Builds the XAML tree. The Image and Data.Description bindings resolve against a
            // BindingContext that this constructor does not set.
            InitializeComponent();
        }
    }
}
