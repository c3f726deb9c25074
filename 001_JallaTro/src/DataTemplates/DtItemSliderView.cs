/*
 * Keeps a slider template in step with its binding context. On each context change it clears the
 * old slider value binding and moves its PropertyChanged subscription to the new context. For an
 * ItemSliderViewModel, it also rebinds the label text and slider value and copies the slider's
 * range. Enabled state and padding are applied at binding time and again when the context reports
 * those properties changed.
 */
using System.ComponentModel;
using JallaTro.Abstract;
using JallaTro.ViewModels.Item;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DtItemSliderView : ContentView
	{
		public DtItemSliderView()
		{
			InitializeComponent();
		}

		INotifyPropertyChanged activeBindingContext;

		protected override void OnBindingContextChanged()
		{
			// The value binding is cleared first, so the new range is set before the slider is
			// bound again.
			SliderElem.RemoveBinding(Slider.ValueProperty);
			base.OnBindingContextChanged();

			// When the Binding Context changes, we subscribe to its property changes.
			if (BindingContext is INotifyPropertyChanged)
			{
				if (activeBindingContext != null)
				{
					activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
				}

				// New binding context
				activeBindingContext = BindingContext as INotifyPropertyChanged;
				// Removing before adding keeps at most one subscription when the same context is
				// assigned again.
				activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
				activeBindingContext.PropertyChanged += OnVmPropertyChanged;
			}
			if (BindingContext is ItemSliderViewModel x)
			{
				SliderLabel.SetBinding(Label.TextProperty, new Binding(nameof(ItemSliderViewModel.SliderValue), stringFormat: x.ValueFormat));
				// Maximum is raised first when the new Minimum would reach the old Maximum,
				// because Slider rejects Minimum >= Maximum; for example, for an old range 0..10
				// and a new range 20..30, Maximum becomes 30 before Minimum becomes 20.
				if (x.Minimum >= SliderElem.Maximum) SliderElem.Maximum = x.Maximum;
				SliderElem.Minimum = x.Minimum;
				SliderElem.Maximum = x.Maximum;
				SliderElem.SetBinding(Slider.ValueProperty, nameof(ItemSliderViewModel.SliderValue));

				UpdateSliderEnabled();
				UpdatePadding();
			}
		}

		void OnVmPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(nameof(ItemSliderViewModel.SliderEnabled)))
			{
				UpdateSliderEnabled();
			}
			else if (e.PropertyName.Equals(nameof(IItem.Padding)))
			{
				UpdatePadding();
			}
		}

		void UpdateSliderEnabled()
		{
			if (BindingContext is ItemSliderViewModel x) { SliderElem.IsEnabled = x.SliderEnabled; }
		}

		void UpdatePadding()
		{
			if (BindingContext is IItem x)
			{
				// The item's padding is added to a base of 0,5,10,5; an item Left of 8 gives a
				// left padding of 8.
				var paddings = new Thickness(0, 5, 10, 5);
				paddings.Left += x.Padding.Left;
				paddings.Top += x.Padding.Top;
				paddings.Right += x.Padding.Right;
				paddings.Bottom += x.Padding.Bottom;
				MainGrid.Padding = paddings;
			}
		}
	}
}
