/*
 * Message with Add true or false for the favourites entry keyed by ContentName and Id.
 */
namespace Lanvatec.AppXam.Pages {
	public class ContentFavourites {
		public bool Add { get; set; }
		public string ContentName { get; set; }
		public string Id { get; set; }
	}
}
