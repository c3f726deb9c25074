/*
 * Keeps the grid's padding in step with a bound item's Padding, adding 10 on each side and 5 above
 * and below; it follows the binding context's PropertyChanged and recomputes on context change or
 * a Padding change.
 */
using JallaTro.Abstract;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DtItemTimeFilter : ContentView
	{
		INotifyPropertyChanged activeBindingContext;

		public DtItemTimeFilter()
		{
			InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			if (BindingContext is INotifyPropertyChanged vm)
			{
				if (activeBindingContext != null)
				{
					activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
				}
				activeBindingContext = vm;
				
				// Removing before adding leaves a single handler when the same object is bound
				// again.
				activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
				activeBindingContext.PropertyChanged += OnVmPropertyChanged;
			}

			if (BindingContext is IItem item)
			{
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
			if (BindingContext is IItem item)
			{
				// Item padding of 2 on every side gives 12, 7, 12, 7.
				MainGrid.Padding = new Thickness(10 + item.Padding.Left, 5 + item.Padding.Top, 10 + item.Padding.Right, 5 + item.Padding.Bottom);
			}
		}
	}
}
