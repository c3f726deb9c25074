/*
 * Xamarin.Forms page whose layout and controls come from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Login {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterView : ContentPage {
        public RegisterView() {
            // Must run first, because it creates the XAML-declared controls.
            InitializeComponent();
        }
    }
}
