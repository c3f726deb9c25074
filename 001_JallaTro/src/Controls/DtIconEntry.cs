/*
 * Wraps a `DtLabel` icon and a `DTEntry` in a horizontal row and exposes their settings as this
 * view's own bindable properties. The constructor binds each inner control to those properties
 * with this view as source, so a page binds to the wrapper only. Text flows both ways, so typing
 * reaches whatever the outer `Text` is bound to.
 */
using Lanvatec.AppXam.Controls;
using Xamarin.Forms;

namespace JallaTro.Controls
{
    /// <summary>
    /// Entry with a DT font icon in front of it.
    /// </summary>
    public class DtIconEntry : ContentView
    {
        /// <summary>
        /// Unset, the icon shows `DtLabelNames.dt_default`.
        /// </summary>
        public static readonly BindableProperty DtIconProperty = BindableProperty.Create(nameof(DtIcon), typeof(DtLabelNames), typeof(DtIconEntry), DtLabelNames.dt_default);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(DtIconEntry));
        /// <summary>
        /// TwoWay by default, so a plain `Text` binding on the page writes typed text back to its
        /// source without naming a mode.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(DtIconEntry), defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(DtIconEntry), Keyboard.Default);
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(DtIconEntry), false);

        public DtLabelNames DtIcon { get => (DtLabelNames)GetValue(DtIconProperty); set => SetValue(DtIconProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }

        public DtIconEntry()
        {
            BackgroundColor = Color.Transparent;
            var icon = new DtLabel { VerticalTextAlignment = TextAlignment.Center, WidthRequest = 30 };
            // The source is this view itself, not the inherited `BindingContext`, so the inner
            // controls follow the wrapper's properties whatever the context is.
            icon.SetBinding(DtLabel.DtIconProperty, new Binding(nameof(DtIcon), source: this));

            var entry = new DTEntry { HorizontalOptions = LayoutOptions.FillAndExpand };
            // TwoWay here completes the chain: entry text updates `Text`, which the outer TwoWay
            // binding pushes to the view model.
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));
            entry.SetBinding(InputView.KeyboardProperty, new Binding(nameof(Keyboard), source: this));
            entry.SetBinding(Entry.IsPasswordProperty, new Binding(nameof(IsPassword), source: this));

            // The icon keeps its 30-unit width while the entry fills the remaining row width.
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { icon, entry } };
        }
    }
}
