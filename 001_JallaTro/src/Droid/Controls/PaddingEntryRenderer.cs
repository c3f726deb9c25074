/*
 * Android entry renderer that converts a PaddingEntry's left padding to pixels and adds it to the
 * native control's existing left padding.
 */
using JallaTro.Controls;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Content;

namespace JallaTro.Droid.Controls
{
	public class PaddingEntryRenderer : EntryRenderer
	{
		public PaddingEntryRenderer(Context context) : base(context) { }

		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);

			// The padding is set only on first attach; a later element change would otherwise add
			// the left padding again.
			if (e.OldElement != null || e.NewElement == null)
				return;

			var entry = Element as PaddingEntry;
			if (entry != null)
			{
				var density = Resources.DisplayMetrics.Density;
				// Example: Padding.Left 10 at density 2.5 adds 25 pixels to the left. The other
				// sides keep their native values.
				Control.SetPadding((int)(entry.Padding.Left * density) + Control.PaddingLeft, Control.PaddingTop, Control.PaddingRight, Control.PaddingBottom);
			}
		}
	}
}
