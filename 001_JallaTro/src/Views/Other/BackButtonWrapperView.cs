/*
 * Wraps any view under a tappable header made of a back arrow and localized text, and places the
 * wrapped view below the header. ViewContent is copied into an inner container whenever it
 * changes, and taps on the header run the bound Command. ShowSYRETECBackground swaps the
 * background and foreground colour resources through Refresh, and HeaderPadding is bound onto the
 * header.
 */
using System.Windows.Input;
using JallaTro.Localization.Manager;
using Lanvatec.AppXam.Controls;
using Xamarin.Forms;

namespace JallaTro.Views.Other
{
    /// <summary>
    /// Wraps a view under a header with a back arrow that runs Command.
    /// </summary>
    [ContentProperty(nameof(ViewContent))]
    public class BackButtonWrapperView : ContentView
    {
        public static readonly BindableProperty ViewContentProperty = BindableProperty.Create(nameof(ViewContent), typeof(View), typeof(BackButtonWrapperView),
            propertyChanged: (b, o, n) => ((BackButtonWrapperView)b)._content.Content = (View)n);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(BackButtonWrapperView));
        public static readonly BindableProperty ShowSYRETECBackgroundProperty = BindableProperty.Create(nameof(ShowSYRETECBackground), typeof(bool), typeof(BackButtonWrapperView), false,
            propertyChanged: (b, o, n) => ((BackButtonWrapperView)b).Refresh());
        public static readonly BindableProperty HeaderPaddingProperty = BindableProperty.Create(nameof(HeaderPadding), typeof(Thickness), typeof(BackButtonWrapperView), new Thickness(15, 10));

        public View ViewContent { get => (View)GetValue(ViewContentProperty); set => SetValue(ViewContentProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public bool ShowSYRETECBackground { get => (bool)GetValue(ShowSYRETECBackgroundProperty); set => SetValue(ShowSYRETECBackgroundProperty, value); }
        public Thickness HeaderPadding { get => (Thickness)GetValue(HeaderPaddingProperty); set => SetValue(HeaderPaddingProperty, value); }

        private readonly ContentView _content = new ContentView { BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.FillAndExpand };
        private readonly DtLabel _icon = new DtLabel { DtIcon = DtLabelNames.dt_puscica_levo, VerticalTextAlignment = TextAlignment.Center };
        private readonly Label _text = new Label { VerticalTextAlignment = TextAlignment.Center };

        public BackButtonWrapperView()
        {
            var header = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _icon, _text } };
            // Bound rather than copied, so later HeaderPadding changes reach the header.
            header.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding(nameof(HeaderPadding), source: this));
            var tap = new TapGestureRecognizer();
            // Binding to this view's Command property means a command assigned after construction
            // still reaches the tap.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            header.GestureRecognizers.Add(tap);

            Content = new StackLayout { Spacing = 0, Children = { header, _content } };
            // Sets the initial text and colours; until this runs, the label is empty.
            Refresh();
        }

        /// <summary>
        /// Re-reads the localized label and the colours, e.g. after a language change.
        /// </summary>
        public void Refresh()
        {
            _text.Text = LocalizationManager.Localize("Back");
            // Example: with ShowSYRETECBackground true, the view background uses ColorSYRETECBlue
            // and the arrow and text use BackgroundColor. With it false, the two are inverted.
            var background = ShowSYRETECBackground ? "ColorSYRETECBlue" : "BackgroundColor";
            var foreground = ShowSYRETECBackground ? "BackgroundColor" : "ColorSYRETECBlue";
            // Dynamic resources follow later changes to those resource entries, unlike a one-time
            // colour lookup.
            SetDynamicResource(BackgroundColorProperty, background);
            _icon.SetDynamicResource(Label.TextColorProperty, foreground);
            _text.SetDynamicResource(Label.TextColorProperty, foreground);
        }
    }
}
