/*
 * Xamarin.Forms page whose XAML markup is compiled at build time and loaded by its constructor.
 */
namespace JallaTro.Views.Other {
	[Xamarin.Forms.Xaml.XamlCompilationAttribute (Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class WebView : global::Xamarin.Forms.ContentPage {
		public WebView ()
		{
			this.InitializeComponent ();
		}
	}
}
