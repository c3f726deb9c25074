/*
 * Wraps one ContentFormatProperties as its properties member, in a feature-like shape with no
 * geometry.
 */
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Data.Types.Content
{
	public class ContentPostFormat
	{
		public ContentFormatProperties properties { get; set; }

		public ContentPostFormat(ContentFormatProperties properties)
		{
			this.properties = properties;
		}
	}
}
