/*
 * A Frame with a bindable Elevation that defaults to 4; its constructor turns off the built-in
 * shadow and sets a corner radius of 5.
 */
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls
{
    public class RFrame : Frame
    {
        public static BindableProperty ElevationProperty = BindableProperty.Create("Elevation", typeof(float),
            typeof(RFrame), (float) 4, BindingMode.TwoWay);

        public float Elevation
        {
            get => (float) GetValue(ElevationProperty);
            set => SetValue(ElevationProperty, value);
        }

        public RFrame()
        {
            HasShadow = false;
            CornerRadius = 5;
        }
    }
}
