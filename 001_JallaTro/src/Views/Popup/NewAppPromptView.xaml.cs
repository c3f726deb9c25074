/*
 * Code-behind for a Xamarin.Forms view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JallaTro.Views.Popup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewAppPromptView : ContentView
	{
		public NewAppPromptView()
		{
			// Builds the child controls declared in this view's XAML.
			InitializeComponent();
		}
	}
}
