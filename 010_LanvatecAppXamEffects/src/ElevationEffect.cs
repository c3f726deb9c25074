/*
 * Attaches an Elevation float to any view and adds or removes an ElevationEffect in the view's
 * Effects collection to match it. SetElevation stores the value, which fires OnElevationChanged;
 * the callback adds an instance only when none is present and the value is positive, and removes
 * it when the value returns to zero. The base constructor routes the effect by its resolve name.
 */
using System.Linq;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Effects
{
    /// <summary> ElevationEffect</summary>
    public class ElevationEffect : RoutingEffect
    {
        /// <summary>
        /// The elevation property.
        /// </summary>
        public static readonly BindableProperty ElevationProperty =
            BindableProperty.CreateAttached("Elevation", typeof(float), typeof(ElevationEffect), 0f,
                propertyChanged: OnElevationChanged);

        public float Distance { get; set; }

        public ElevationEffect()
            : base("Lanvatec.AppXam.Effects.ElevationEffect")
        {
        }

        /// <summary>
        /// Attached properties for control that acquires an ElevationEffect.
        /// </summary>
        /// <param name="view">view.</param>
        /// <returns>The elevation.</returns>
        public static float GetElevation(BindableObject view)
        {
            // The cast is valid because the property is declared as float with default 0f, so a
            // view that was never set returns 0.
            return (float)view.GetValue(ElevationProperty);
        }

        /// <summary>
        /// Attached properties for control that acquires an ElevationEffect.
        /// </summary>
        /// <param name="view">view.</param>
        /// <param name="value">Value.</param> 
        public static void SetElevation(BindableObject view, float value)
        {
            view.SetValue(ElevationProperty, (float)value);
        }

        private static void OnElevationChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Only a View has an Effects collection, so other bindables keep the value but get no
            // effect.
            if (!(bindable is View control))
            {
                return;
            }

            var distance = (float)newValue;

            var effect = control.Effects.OfType<ElevationEffect>().FirstOrDefault();

            // Example: setting 4 on a view without the effect adds one, setting 4 again finds it
            // and adds nothing, and setting 0 removes it; a negative value matches neither branch.
            if (distance > 0 && effect == null)
            {
                control.Effects.Add(new ElevationEffect());
            }

            if (distance == 0 && effect != null)
            {
                control.Effects.Remove(effect);
            }
        }
    }
}
