/*
 * Bindable view state for one location entry: title, text, description, font size and a loading
 * flag, each raising a property change through Set. The Format methods queue their updates on the
 * UI thread. The font size given at construction is kept as a backup, so FormatText can restore it
 * after an empty text was shown as a localized placeholder in the default size.
 */
using Caliburn.Micro;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using Xamarin.Forms;

namespace JallaTro.Data.Types.MyLocation
{

	public class MyLocationEntry : PropertyChangedBase
	{
		/// <summary>
		/// Starts true, so a new entry counts as loading until IsLoading is set.
		/// </summary>
		private bool? isLoading = true;

		public bool? IsLoading
        {
            get { return isLoading; }
            set
            {
                Set(ref isLoading, value);
            }
        }

		private string title;

		public string Title
		{
			get { return title; }
			set
			{
				Set(ref title, value);
			}
		}

		private string text;

		public string Text
        {
			get { return text; }
			set
            {
				Set(ref text, value);
            }
        }

		private string description;

		public string Description { 
			get { return description; }
			set
            {
				Set(ref description, value);
            }
        }

		public LayoutOptions LabelLayoutOptions { get; private set; }

		public TextAlignment LabelTextAlignment { get; private set; }

		private double? fontSize;

		/// <summary>
		/// Copy of the constructor's font size, restored whenever non-empty text arrives.
		/// </summary>
		private double? sizeBackup;

		public double? FontSize
		{
			get { return fontSize; }
			set
            {
				Set(ref fontSize, value);
            }
		}

		public MyLocationEntry(string title = "", LayoutOptions? labelLayoutOptions = null, TextAlignment labelTextAlignment = TextAlignment.Center, double? fontSize = null)
		{
			this.LabelLayoutOptions = labelLayoutOptions ?? LayoutOptions.CenterAndExpand;
			this.LabelTextAlignment = labelTextAlignment;
			this.FontSize = fontSize ?? Device.GetNamedSize(NamedSize.Title, typeof(Label));

			this.sizeBackup = this.FontSize;

			FormatTitle(title);
			// Text is still null here, so this queues the placeholder text and the default font
			// size.
			FormatText(this.Text);
		}

		public void FormatTitle(string title)
		{
			Execute.OnUIThread(() => {
				Title = title;
			});
		}
		
		public void FormatText(string text)
		{
			Execute.OnUIThread(() => {
				if (!string.IsNullOrEmpty(text))
				{
					FontSize = sizeBackup;
					Text = text;
				}
				else
				{
					FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
					Text = LocalizationManager.Localize("MyLocationView_NA");
				}
			});
		}

		public void FormatDescription(string description)
        {
			Execute.OnUIThread(() => {
				Description = description;
			});
		}
	}
}
