using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Pages {
	/// <summary>
	/// Height animation used to slide overlay strips open and shut.
	/// </summary>
	public static class VisualElementExtensions {
		public static Task<bool> HeightTo(this VisualElement view, double height, uint length = 250) {
			var done = new TaskCompletionSource<bool>();
			new Animation(h => view.HeightRequest = h, view.Height, height)
				.Commit(view, nameof(HeightTo), length: length, finished: (v, cancelled) => done.SetResult(cancelled));
			return done.Task;
		}
	}
}
