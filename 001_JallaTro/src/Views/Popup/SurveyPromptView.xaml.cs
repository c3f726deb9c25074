/*
 * Code-behind for a Xamarin.Forms ContentView whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Popup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SurveyPromptView : ContentView
	{
		public SurveyPromptView()
		{
			// Builds the XAML-defined children; named elements stay null until this runs.
			InitializeComponent();
		}

	}
}
