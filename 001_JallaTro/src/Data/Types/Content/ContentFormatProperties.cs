/*
 * Holds a content Id and ContentName, both given to the constructor and still writable afterwards
 * through public setters.
 */
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Data.Types.Content
{
	public class ContentFormatProperties
	{
		public string Id { get; set; }


		public string ContentName { get; set; }

		public ContentFormatProperties(string Id, string ContentName)
		{
			this.ContentName = ContentName;
			this.Id = Id;
		}
	}
}
