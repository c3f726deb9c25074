/*
 * Makes a Button into an on/off switch: each click inverts `IsToggled`, and each change moves the
 * button to the `ToggledOn` or `ToggledOff` visual state and raises `Toggled`.
 */
using System;
using Xamarin.Forms;

namespace JallaTro.Controls
{
    /// <summary>
    /// Button that flips IsToggled on each click and shows it through the ToggledOn/ToggledOff
    /// visual states.
    /// </summary>
    public class ToggleButton : Button
    {
        /// <summary>
        /// `propertyChanged` fires only when the value actually changes, so setting the same value
        /// raises no `Toggled`.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(ToggleButton), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ToggleButton)b).OnToggled((bool)n));

        public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }

        public event EventHandler<ToggledEventArgs> Toggled;

        public ToggleButton()
        {
            Clicked += (s, e) => IsToggled = !IsToggled;
        }

        /// <summary>
        /// Applies the initial state once the button is in a tree, since the default false never
        /// triggers `propertyChanged`.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            UpdateState();
        }

        private void OnToggled(bool value)
        {
            UpdateState();
            Toggled?.Invoke(this, new ToggledEventArgs(value));
        }

        private void UpdateState() => VisualStateManager.GoToState(this, IsToggled ? "ToggledOn" : "ToggledOff");
    }
}
