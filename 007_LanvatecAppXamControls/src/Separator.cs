/*
 * A thin BoxView line whose size requests follow Orientation: 1 unit across the line and -1
 * (unset) along it, reapplied whenever Orientation changes.
 */
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls
{
    /// <summary>
    /// A one-unit line, horizontal or vertical; its colour comes from BackgroundColor.
    /// </summary>
    public class Separator : BoxView
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(SeparatorOrientation),
            typeof(Separator), SeparatorOrientation.Horizontal, propertyChanged: (b, o, n) => ((Separator)b).ApplyOrientation());

        public SeparatorOrientation Orientation
        {
            get => (SeparatorOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public Separator()
        {
            // Needed because the property-changed callback does not fire for the default
            // Horizontal value.
            ApplyOrientation();
        }

        private void ApplyOrientation()
        {
            bool vertical = Orientation == SeparatorOrientation.Vertical;
            // Horizontal gives a height of 1 and a width of -1, so layout decides the length.
            HeightRequest = vertical ? -1 : 1;
            WidthRequest = vertical ? 1 : -1;
        }
    }
}
