/*
 * Supplies Android safe-area insets in device-independent units and hides the soft keyboard. Both
 * resolve the Context from the IoC container. Safe-area lookup uses display-cutout insets when
 * they are available, falls back to the status bar height, and returns an empty Thickness on any
 * error.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Caliburn.Micro;
using JallaTro.Service;
using NLog;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.Droid.Helpers
{
    public class DroidUIElementHelper : DTUIElementHelper, IPlatformUIElementHelper
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		public Thickness GetSafeArea()
		{
			try
			{
				Context context = IoC.Get<Context>();
				float scale = context.Resources.DisplayMetrics.Density;

				// From Android P onward, the cutout's safe insets are used, but only when the
				// context is MainActivity and every window, decor view and inset object in the
				// chain is non-null.
				if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.P)
				{
					if (context is MainActivity mainActivity && mainActivity.Window != null && mainActivity.Window.DecorView != null && mainActivity.Window.DecorView.RootWindowInsets != null && mainActivity.Window.DecorView.RootWindowInsets.HasInsets && mainActivity.Window.DecorView.RootWindowInsets.DisplayCutout != null)
					{
						DisplayCutout displayCutout = mainActivity.Window.DecorView.RootWindowInsets.DisplayCutout;

						// Pixel insets are divided by the density; for example, a 96 px top inset
						// at density 3 becomes 32.
						return new Thickness(displayCutout.SafeInsetLeft / scale, displayCutout.SafeInsetTop / scale, displayCutout.SafeInsetRight / scale, displayCutout.SafeInsetBottom / scale);
					}
				}

				// Fallback result: only a top inset, equal to the system status bar height; it
				// stays zero if that resource id is not found.
				double statusBarHeight = 0;

				int resourceId = context.Resources.GetIdentifier("status_bar_height", "dimen", "android");

				if (resourceId > 0)
				{
					statusBarHeight = context.Resources.GetDimensionPixelSize(resourceId) / scale;
				}

				return new Thickness(0, statusBarHeight, 0, 0);
			}
			catch (Exception ex)
			{
				logger.Error(ex, "Error in GetSafeArea");
				// Any failure returns a zero Thickness, so callers get no insets instead of an
				// exception.
				return new Thickness();
			}
        }

        public void HideKeyboard()
        {
			var context = IoC.Get<Context>();
			// An Activity is needed for the focused view and the window; without one, the method
			// returns without doing anything.
			if (context is not Android.App.Activity activity)
			{
				return;
			}

			if (context.GetSystemService(Context.InputMethodService) is not InputMethodManager imm)
			{
				return;
			}

            // The token is null when no view has focus.
            IBinder token = activity.CurrentFocus?.WindowToken;
			imm.HideSoftInputFromWindow(token, 0);
            activity.Window.DecorView.ClearFocus();
        }
    }
}
