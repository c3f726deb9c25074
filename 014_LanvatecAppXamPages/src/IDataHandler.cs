/*
 * Contract for objects that accept an arbitrary data object through Handle.
 */
namespace Lanvatec.AppXam.Pages {
	public interface IDataHandler {
		void Handle(object Data);
	}
}
