/*
 * Platform hooks for safe-area insets, a view's absolute position and hiding the keyboard.
 */
using Xamarin.Forms;

namespace Lanvatec.AppXam.Pages {
	public interface IPlatformUIElementHelper {
		Thickness GetSafeArea();
		(double X, double Y) GetAbsolutePosition(View el);

		void HideKeyboard();
	}
}
