/*
 * Code-behind for a Xamarin.Forms ContentView whose layout and children are declared in its paired
 * XAML.
 */
using Lanvatec.AppXam.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Content
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class PrometnoPorociloView : ContentView
    {
        public PrometnoPorociloView()
        {
            // Builds the XAML-declared children; any named elements stay null until this call has
            // run.
            InitializeComponent();
        }
    }
}
