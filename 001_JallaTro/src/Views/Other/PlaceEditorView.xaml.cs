/*
 * A Xamarin.Forms content view whose layout comes entirely from its XAML, compiled ahead of time;
 * the code adds no behavior.
 */
using JallaTro.ViewModels.Other;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceEditorView : ContentView
    {
        public PlaceEditorView()
        {
            // Builds the children declared in the XAML; without this call the view would show
            // nothing.
            InitializeComponent();
        }
    }
}
