/*
 * Keeps MainGrid's padding in step with the bound item by moving a PropertyChanged handler to each
 * new binding context and recomputing padding when Padding changes, or at once for an
 * ItemDescriptionViewModel.
 */
using System.ComponentModel;
using JallaTro.Abstract;
using JallaTro.ViewModels.Item;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DtItemPickerView : ContentView
	{
		INotifyPropertyChanged activeBindingContext;

		public DtItemPickerView()
		{
			InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (BindingContext is INotifyPropertyChanged vm) {
				if (activeBindingContext != null) {
					activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
				}

				activeBindingContext = vm;
				// Removing before adding keeps the handler attached only once, even when the same
				// object is bound again.
				activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
				activeBindingContext.PropertyChanged += OnVmPropertyChanged;
			}

			if (BindingContext is ItemDescriptionViewModel) {
				UpdatePadding();
			}
		}

		void OnVmPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(nameof(IItem.Padding))) {
				UpdatePadding();
			}
		}

		void UpdatePadding()
		{
			if (BindingContext is IItem item) {
				// Adds the item's padding to a fixed base on each side, so item padding (10, 0, 0,
				// 0) gives (10, 5, 10, 5).
				Thickness padding = new Thickness(0, 5, 10, 5);
				padding.Left += item.Padding.Left;
				padding.Top += item.Padding.Top;
				padding.Right += item.Padding.Right;
				padding.Bottom += item.Padding.Bottom;

				MainGrid.Padding = padding;
			}
		}
	}
}
