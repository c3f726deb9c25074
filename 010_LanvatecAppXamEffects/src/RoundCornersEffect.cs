/*
 * Attaches an integer CornerRadius to a view and keeps a RoundCornersEffect in the view's Effects
 * while that radius is positive. The setter fires OnCornerRadiusChanged, which adds an instance
 * only when none is present and removes it when the radius returns to zero.
 */
using System.Linq;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Effects
{
    public class RoundCornersEffect : RoutingEffect
    {
        /// <summary>
        /// The corner radius property.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.CreateAttached("CornerRadius", 
                typeof(int), 
                typeof(RoundCornersEffect), 
                0,
                propertyChanged: OnCornerRadiusChanged);
              
        public RoundCornersEffect()
            : base("Lanvatec.AppXam.Effects.RoundCornersEffect")
        {
        }
        
        public static int GetCornerRadius(BindableObject view)
        {
            return (int)view.GetValue(CornerRadiusProperty);
        }
       
        public static void SetCornerRadius(BindableObject view, int value)
        {
            view.SetValue(CornerRadiusProperty, value);
        }

        private static void OnCornerRadiusChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View control))
            {
                return;
            }

            var radius = (int)newValue;

            var effect = control.Effects.OfType<RoundCornersEffect>().FirstOrDefault();

            // Example: radius 8 with no effect adds one, changing it to 12 finds the effect and
            // does nothing, and going back to 0 removes it; a negative radius matches neither
            // branch.
            if (radius > 0 && effect == null)
            {
                control.Effects.Add(new RoundCornersEffect());
            }

            if (radius == 0 && effect != null)
            {
                control.Effects.Remove(effect);
            }
        }
    }
}
