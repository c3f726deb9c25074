// Stand-in for XamEffects: the touch colour and a tap command (with parameter) attached to a view.
using System.Windows.Input;
using Xamarin.Forms;

namespace XamEffects
{
    /// <summary>
    /// Attached values are only stored here: setting Color shows no touch feedback, unlike
    /// XamEffects, which adds a platform effect, and Tap runs through a Xamarin.Forms
    /// TapGestureRecognizer added once per view rather than that effect.
    /// </summary>
    public static class TouchEffect
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.CreateAttached("Color", typeof(Color), typeof(TouchEffect), Color.Default);

        public static Color GetColor(BindableObject view) => (Color)view.GetValue(ColorProperty);
    }

    public static class Commands
    {
        public static readonly BindableProperty TapProperty =
            BindableProperty.CreateAttached("Tap", typeof(ICommand), typeof(Commands), null, propertyChanged: OnTapChanged);

        public static readonly BindableProperty TapParameterProperty =
            BindableProperty.CreateAttached("TapParameter", typeof(object), typeof(Commands), null);

        public static ICommand GetTap(BindableObject view) => (ICommand)view.GetValue(TapProperty);

        public static void SetTap(BindableObject view, ICommand value) => view.SetValue(TapProperty, value);

        public static object GetTapParameter(BindableObject view) => view.GetValue(TapParameterProperty);

        public static void SetTapParameter(BindableObject view, object value) => view.SetValue(TapParameterProperty, value);

        // A tap on the view runs the current command with the current parameter.
        static void OnTapChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view) || view.GetValue(RecognizerProperty) != null)
                return;
            var recognizer = new TapGestureRecognizer();
            recognizer.Tapped += (s, e) =>
            {
                var command = GetTap(view);
                var parameter = GetTapParameter(view);
                if (command?.CanExecute(parameter) == true)
                    command.Execute(parameter);
            };
            view.GestureRecognizers.Add(recognizer);
            view.SetValue(RecognizerProperty, recognizer);
        }

        static readonly BindableProperty RecognizerProperty =
            BindableProperty.CreateAttached("Recognizer", typeof(TapGestureRecognizer), typeof(Commands), null);
    }
}
