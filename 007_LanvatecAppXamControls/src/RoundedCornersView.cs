/*
 * Holds drawing settings for a content view with rounded corners as bindable properties: four
 * per-corner radii, a border switch and an elevation. The class itself draws nothing. CornerRadius
 * is a shortcut that writes one value to all four corner properties, which remain independently
 * settable afterwards. Defaults are radius 0, border on and elevation 4.
 */
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls
{
    /// <summary>
    /// A content view with per-corner radii, an optional border and an elevation, for the platform
    /// renderer to draw.
    /// </summary>
    public class RoundedCornersView : ContentView
    {
        /// <summary>Setting this sets all four corner radii.</summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double),
            typeof(RoundedCornersView), 0d, propertyChanged: (b, o, n) =>
            {
                // Example: CornerRadius 8 sets all four corners to 8; setting TopLeftCornerRadius
                // to 0 afterwards gives one square corner. Setting a single corner never updates
                // CornerRadius, so the two can disagree.
                var view = (RoundedCornersView)b;
                // The callback fires only on a change, so the default 0 is never pushed here; the
                // corners start at 0 from their own defaults.
                view.TopLeftCornerRadius = view.TopRightCornerRadius = view.BottomLeftCornerRadius = view.BottomRightCornerRadius = (double)n;
            });

        public static readonly BindableProperty TopLeftCornerRadiusProperty = BindableProperty.Create(nameof(TopLeftCornerRadius), typeof(double), typeof(RoundedCornersView), 0d);
        public static readonly BindableProperty TopRightCornerRadiusProperty = BindableProperty.Create(nameof(TopRightCornerRadius), typeof(double), typeof(RoundedCornersView), 0d);
        public static readonly BindableProperty BottomLeftCornerRadiusProperty = BindableProperty.Create(nameof(BottomLeftCornerRadius), typeof(double), typeof(RoundedCornersView), 0d);
        public static readonly BindableProperty BottomRightCornerRadiusProperty = BindableProperty.Create(nameof(BottomRightCornerRadius), typeof(double), typeof(RoundedCornersView), 0d);
        /// <summary>
        /// Border is on by default.
        /// </summary>
        public static readonly BindableProperty BorderProperty = BindableProperty.Create(nameof(Border), typeof(bool), typeof(RoundedCornersView), true);
        /// <summary>
        /// Elevation defaults to 4.
        /// </summary>
        public static readonly BindableProperty ElevationProperty = BindableProperty.Create(nameof(Elevation), typeof(float), typeof(RoundedCornersView), 4f);

        /// <summary>
        /// Reading this returns the last shortcut value, not the current corner radii.
        /// </summary>
        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public double TopLeftCornerRadius
        {
            get => (double)GetValue(TopLeftCornerRadiusProperty);
            set => SetValue(TopLeftCornerRadiusProperty, value);
        }

        public double TopRightCornerRadius
        {
            get => (double)GetValue(TopRightCornerRadiusProperty);
            set => SetValue(TopRightCornerRadiusProperty, value);
        }

        public double BottomLeftCornerRadius
        {
            get => (double)GetValue(BottomLeftCornerRadiusProperty);
            set => SetValue(BottomLeftCornerRadiusProperty, value);
        }

        public double BottomRightCornerRadius
        {
            get => (double)GetValue(BottomRightCornerRadiusProperty);
            set => SetValue(BottomRightCornerRadiusProperty, value);
        }

        public bool Border
        {
            get => (bool)GetValue(BorderProperty);
            set => SetValue(BorderProperty, value);
        }

        public float Elevation
        {
            get => (float)GetValue(ElevationProperty);
            set => SetValue(ElevationProperty, value);
        }
    }
}
