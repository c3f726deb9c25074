/*
 * Renders a switch item from its view model. Each time the binding context changes, the view
 * subscribes to the new model's property changes. It then shows either a label-based icon or an
 * image icon and recomputes the grid padding. The padding is refreshed again whenever the model
 * raises a Padding change.
 */
using Lanvatec.AppXam.Aggregators;
using System.ComponentModel;
using JallaTro.Abstract;
using JallaTro.Converters;
using Lanvatec.AppXam.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DtItemSwitchView : ContentView
	{
		private static readonly ImagePathConverter _imagePathConverter = new ImagePathConverter();

		private INotifyPropertyChanged activeBindingContext;

		public DtItemSwitchView()
		{
			InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			INotifyPropertyChanged viewModel = BindingContext as INotifyPropertyChanged;
			if (viewModel != null)
			{
				if (activeBindingContext != null)
				{
					activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
				}

				activeBindingContext = viewModel;
				// Removing before adding keeps a single handler when the same view model is bound
				// again, so padding updates don't run twice.
				activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
				activeBindingContext.PropertyChanged += OnVmPropertyChanged;
			}

			if (BindingContext is ViewModels.Item.ItemSwitchViewModel vm)
			{
				// A label-based icon wins over an image, and the image source is cleared so only
				// one icon shows.
				if (vm.DtIcon != Lanvatec.AppXam.Controls.DtLabelNames.None)
				{
					DtIcon.IsVisible = true;
					Icon.Source = null;
				}
				else
				{
					DtIcon.IsVisible = false;
					Icon.Source = null;
					if (!string.IsNullOrWhiteSpace(vm.Icon))
					{
						Icon.Source = _imagePathConverter.Convert(vm.Icon, null, null, null) as ImageSource;
					}
				}

				UpdatePadding();
			}
		}

		private void OnVmPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(nameof(IItem.Padding)))
			{
				UpdatePadding();
			}
		}

		private void UpdatePadding()
		{
			if (BindingContext is IItem vm)
			{
				// A fixed inset is added to the item's own padding, so item padding (4,2,4,2)
				// gives (4,7,14,7).
				Thickness newPadding = new Thickness(0, 5, 10, 5);

				newPadding.Left += vm.Padding.Left;
				newPadding.Top += vm.Padding.Top;
				newPadding.Right += vm.Padding.Right;
				newPadding.Bottom += vm.Padding.Bottom;
				MainGrid.Padding = newPadding;
			}
		}
	}
}
