/*
 * Attaches an underline Color to a view and makes sure the view carries an
 * EntryUnderlineColorEffect once that value changes. SetUnderlineColor stores the value, the
 * change callback adds the effect when none is present, and the base constructor routes it by its
 * resolve name.
 */
using System.Linq;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Effects
{
    /// <summary>
    /// Use the ColorProperty attached property on an Entry view to change the underline color across platforms.
    /// </summary>
    public class EntryUnderlineColorEffect : RoutingEffect
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.CreateAttached(
            propertyName: "Color",
            returnType: typeof(Color),
            declaringType: typeof(EntryUnderlineColorEffect),
            defaultValue: Color.LightGray,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnUnderlineColorChanged);

        public EntryUnderlineColorEffect() : base("Lanvatec.AppXam.Effects.EntryUnderlineColorEffect")
        { }

        public static Color GetUnderlineColor(BindableObject view)
        {
            // A view that was never set returns the LightGray default.
            return (Color)view.GetValue(ColorProperty);
        }

        public static void SetUnderlineColor(BindableObject view, Color value)
        {
            view.SetValue(ColorProperty, value);
        }

        private static void OnUnderlineColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View control))
            {
                return;
            }

            var color = (Color)newValue;

            var effect = control.Effects.OfType<EntryUnderlineColorEffect>().FirstOrDefault();

            // Any change of the value adds the effect if it is absent; the callback has no branch
            // that removes it, so later changes keep the one instance.
            if (effect == null)
            {
                control.Effects.Add(new EntryUnderlineColorEffect());
            }
        }
    }
}
