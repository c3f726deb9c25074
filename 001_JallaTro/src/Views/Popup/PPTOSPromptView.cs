/*
 * A Xamarin.Forms content view whose layout comes from compiled XAML.
 */
namespace JallaTro.Views.Popup {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PPTOSPromptView : ContentView {
        
        public PPTOSPromptView() {
            // Builds the children declared in XAML, which are unavailable before this call.
            InitializeComponent();
        }
    }
}
