/*
 * Code-behind for a content view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GdprPromptView : ContentView
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GdprPromptView()
        {
            // Builds the XAML-defined content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
