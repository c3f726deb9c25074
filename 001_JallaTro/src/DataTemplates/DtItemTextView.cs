/*
 * Shows an item's title in a label, copied once at binding time. It keeps the padding at a 10/5
 * base plus the item's padding, recomputed whenever the context raises a Padding change.
 */
using System.ComponentModel;
using JallaTro.Abstract;
using Xamarin.Forms;

namespace JallaTro.DataTemplates
{
	public partial class DtItemTextView : Label
	{
		public DtItemTextView()
		{
			InitializeComponent();
		}

		INotifyPropertyChanged activeBindingContext;

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (BindingContext is INotifyPropertyChanged)
			{
				if (activeBindingContext != null) { activeBindingContext.PropertyChanged -= OnVmPropertyChanged; }

				activeBindingContext = BindingContext as INotifyPropertyChanged;
				// Removing before adding avoids a double subscription if the same context is set
				// again.
				activeBindingContext.PropertyChanged -= OnVmPropertyChanged;
				activeBindingContext.PropertyChanged += OnVmPropertyChanged;
			}

			if (BindingContext is IItem x)
			{
				Text = x.Title;
				UpdatePadding();
			}
		}

		void OnVmPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(nameof(IItem.Padding)))
			{
				UpdatePadding();
			}
		}

		void UpdatePadding()
		{
			if (BindingContext is IItem x)
			{
				// For an item padding of 2 on every side, this gives 12,7,12,7.
				Padding = new Thickness(10 + x.Padding.Left, 5 + x.Padding.Top, 10 + x.Padding.Right, 5 + x.Padding.Bottom);
			}
		}
	}
}
