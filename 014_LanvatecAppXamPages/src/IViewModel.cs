/*
 * Screen contract for looking up entries by id and fetching, loading and returning content.
 */
using Caliburn.Micro;

namespace Lanvatec.AppXam.Pages {
	public interface IViewModel : IScreen {
		ContentEntry FindById(string Id);

		void FetchNewContent();

		bool LoadContent(object Data);
		object GetContent();
	}
}
