/*
 * Draws a card as a clipped, shadowless frame holding three stacked containers for Header, Body
 * and Footer. Setting any of the three views re-runs Refresh, which puts each view into its
 * container and hides any container whose view is null, so an empty slot takes no space. Body
 * padding, border colour and footer colour are bound onto the inner parts from this view's
 * properties. The header background follows the ColorSYRETECBlue resource.
 */
using Xamarin.Forms;

namespace JallaTro.Views.Other
{
    /// <summary>
    /// Card with an optional coloured header, a padded body and an optional coloured footer.
    /// </summary>
    public class CardView : ContentView
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(CardView), propertyChanged: (b, o, n) => ((CardView)b).Refresh());
        public static readonly BindableProperty BodyProperty = BindableProperty.Create(nameof(Body), typeof(View), typeof(CardView), propertyChanged: (b, o, n) => ((CardView)b).Refresh());
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(View), typeof(CardView), propertyChanged: (b, o, n) => ((CardView)b).Refresh());
        /// <summary>
        /// Defaults to 10 on every side.
        /// </summary>
        public static readonly BindableProperty BodyPaddingProperty = BindableProperty.Create(nameof(BodyPadding), typeof(Thickness), typeof(CardView), new Thickness(10));
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CardView), Color.Transparent);
        /// <summary>
        /// Color.Default leaves the footer uncoloured until a colour is set.
        /// </summary>
        public static readonly BindableProperty FooterColorProperty = BindableProperty.Create(nameof(FooterColor), typeof(Color), typeof(CardView), Color.Default);

        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public View Body { get => (View)GetValue(BodyProperty); set => SetValue(BodyProperty, value); }
        public View Footer { get => (View)GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public Thickness BodyPadding { get => (Thickness)GetValue(BodyPaddingProperty); set => SetValue(BodyPaddingProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color FooterColor { get => (Color)GetValue(FooterColorProperty); set => SetValue(FooterColorProperty, value); }

        /// <summary>
        /// Header and footer keep a fixed padding of 10 horizontal and 5 vertical; only the body
        /// padding can be configured.
        /// </summary>
        private readonly ContentView _header = new ContentView { Padding = new Thickness(10, 5) };
        private readonly ContentView _body = new ContentView { BackgroundColor = Color.Transparent };
        private readonly ContentView _footer = new ContentView { Padding = new Thickness(10, 5) };

        public CardView()
        {
            BackgroundColor = Color.Transparent;
            _header.SetDynamicResource(BackgroundColorProperty, "ColorSYRETECBlue");
            _body.SetBinding(PaddingProperty, new Binding(nameof(BodyPadding), source: this));
            _footer.SetBinding(BackgroundColorProperty, new Binding(nameof(FooterColor), source: this));

            // Zero padding lets the header and footer colours reach the frame edge, and clipping
            // keeps the children's backgrounds inside the frame outline.
            var frame = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                IsClippedToBounds = true,
                Content = new StackLayout { Spacing = 0, Children = { _header, _body, _footer } }
            };
            frame.SetBinding(Frame.BorderColorProperty, new Binding(nameof(BorderColor), source: this));
            Content = frame;
            // Runs once so that all slots start hidden, because the property-changed callbacks
            // fire only when a value changes.
            Refresh();
        }

        /// <summary>
        /// Reassigns all three slots whichever one changed. Visibility follows null-ness: with only
        /// Body set, the card shows just the padded body.
        /// </summary>
        private void Refresh()
        {
            _header.Content = Header;
            _header.IsVisible = Header != null;
            _body.Content = Body;
            _body.IsVisible = Body != null;
            _footer.Content = Footer;
            _footer.IsVisible = Footer != null;
        }
    }
}
