/*
 * Fills the popup with one centered label per warning paragraph each time its binding context
 * changes, taking the text from the view model's parameter and the color from its content text
 * color.
 */
using JallaTro.ViewModels.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Popup {
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarningPopupView : global::Xamarin.Forms.ContentView {

		public WarningPopupView()
        {
            this.InitializeComponent();
        }

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			var viewModel = BindingContext as WarningPopupViewModel;
			// Any mismatch or null here leaves the container unchanged.
			if (viewModel == null)
			{
				return;
			}
			var data = viewModel.Parameter as WarningPopupData;
			if (data == null)
			{
				return;
			}
			if (data.Paragraphs == null)
			{
				return;
			}
			foreach (string paragraph in data.Paragraphs)
			{
				Label label = new Label
				{
					HorizontalOptions = LayoutOptions.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					Text = paragraph,
					TextColor = viewModel.ContentTextColor,
				};
				// Labels are appended and never cleared.
				ParagraphsContainer.Children.Add(label);
			}
		}
	}
}
