/*
 * Holds the display settings for a small badge and turns them into a Xamarin.Forms Frame. Each
 * property raises change notification through Caliburn's Set. ToView reads the current values
 * once, so later property changes do not reach a Frame that was already built. An icon badge shows
 * a DtLabel, and a text badge shows a plain Label.
 */
using Caliburn.Micro;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

using Lanvatec.AppXam.Controls;

namespace Lanvatec.AppXam.Pages {
	public class Badge : PropertyChangedBase {

		private string _text;
		private DtLabelNames _icon;
		private Color _textColor;
		private double _textSize;
		private Color _backgroundColor;
		/// <summary>
		/// Adds 10 units on the left and right and none on top or bottom.
		/// </summary>
		private Thickness _padding = new Thickness(10,0);

		public string Text {
			get {
				return _text;
			}
			set {
				Set(ref _text, value);
			}
		}
		public DtLabelNames Icon {
			get {
				return _icon;
			}
			set {
				Set(ref _icon, value);
			}
		}
		public Color TextColor {
			get {
				return _textColor;
			}
			set {
				Set(ref _textColor, value);
			}
		}
		public double TextSize {
			get {
				return _textSize;
			}
			set {
				Set(ref _textSize, value);
			}
		}
		public Color BackgroundColor {
			get {
				return _backgroundColor;
			}
			set {
				Set(ref _backgroundColor, value);
			}
		}
		public Thickness Padding {
			get {
				return _padding;
			}
			set {
				Set(ref _padding, value);
			}
		}

		public Frame ToView() {
			// A negative size stands for "use the platform default". Assigning the property keeps
			// that default for later calls and raises a change notification.
			if (TextSize < 0) {
				TextSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
			}

			var view = new Frame() {
				HasShadow = false,
				Padding = Padding,
				BackgroundColor = BackgroundColor
			};

			// An icon takes precedence over Text. In that case the badge is aligned to the end of
			// its container and Text is not shown.
			if (Icon != DtLabelNames.None) {
				view.HorizontalOptions = LayoutOptions.End;
				view.Content = new DtLabel() {
					DtIcon = Icon,
					TextColor = TextColor,
					FontAttributes = FontAttributes.Bold,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
				};
			} else {
				// The text label is bold italic and truncates at the tail, so long text stays on a
				// single line.
				view.Content = new Label() {
					Text = Text,
					TextColor = TextColor,
					FontAttributes = FontAttributes.Bold | FontAttributes.Italic,
					FontSize = _textSize,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					LineBreakMode = LineBreakMode.TailTruncation,
				};
			}

			return view;
		}

	}
}
