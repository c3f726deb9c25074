/*
 * Carries display settings for a location info view: a title with icon and color, a spinner flag,
 * a description with its color, a separator flag, a duration, and a list of buttons. Each button
 * has an icon, text, colors, a border radius and a tap command.
 */
using Lanvatec.AppXam.Controls;

namespace JallaTro.Data.DTO
{
	public class MapLocationInfoData
	{
		public DtLabelNames TitleIcon { get; set; }
		public string Title { get; set; }
		public Xamarin.Forms.Color TitleColor { get; set; }
		public bool SpinnerVisible { get; set; }

		public Xamarin.Forms.Color DescriptionColor { get; set; }
		public string Description { get; set; }

		public bool TitleDescriptionSeparator { get; set; }

		public int Duration { get; set; }

		public System.Collections.Generic.IList<MapLocationInfoButtonData> ButtonsData { get; set; }
	}

	public class MapLocationInfoButtonData
	{
		public Xamarin.Forms.FileImageSource Icon { get; set; }
		public string Text { get; set; }
		public bool? IsTextUppercase { get; set; }
		public Xamarin.Forms.Color Color { get; set; }
		public Xamarin.Forms.Color TextColor { get; set; }
		public Xamarin.Forms.Color BorderColor { get; set; }
		public double BorderRadius { get; set; }
		public Xamarin.Forms.Command TapCommand { get; set; }
	}

}
