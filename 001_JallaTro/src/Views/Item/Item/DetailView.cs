/*
 * Defines a Xamarin.Forms stack layout whose contents are declared in its XAML part.
 */
namespace JallaTro.Views.Item.Item {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DetailView : global::Xamarin.Forms.StackLayout {
        
        public DetailView() {
            // Builds the children declared in XAML; nothing in the layout exists before this runs.
            this.InitializeComponent();
        }
    }
}
