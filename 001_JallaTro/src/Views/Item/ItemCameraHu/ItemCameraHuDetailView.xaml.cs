/*
 * Code-behind for a content view whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Item.ItemCameraHu {

	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class DetailView : ContentView {

		public DetailView () {
			// Builds the elements declared in the XAML, so named children exist afterward.
			InitializeComponent ();
		}
	}
}
