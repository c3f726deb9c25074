/*
 * Resizes the native text of a label in density-independent pixels when the element is a DtLabel
 * that has DisableAccessibilitySizing set, so the system font scale is not applied.
 */
namespace Lanvatec.AppXam.Controls.Droid.Renderers
{
    using Xamarin.Forms.Platform.Android;
    using Android.Util;
    using Android.Content;
    using Xamarin.Forms;

    public class DtLabelDroidRenderer : LabelRenderer
    {
        public DtLabelDroidRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
            {
                return;
            }
            if (Element is DtLabel dtLabel && dtLabel.DisableAccessibilitySizing)
            {
                // Dip units are not multiplied by the user's font scale, so FontSize is applied as
                // given.
                Control.SetTextSize(ComplexUnitType.Dip, (float)Element.FontSize);
            }
        }

    }
}
