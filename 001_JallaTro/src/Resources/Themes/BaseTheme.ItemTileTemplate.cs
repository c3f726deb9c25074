/*
 * Builds the view template for one item tile: an icon over a bold lowercase caption in a two-row
 * grid, placed in a card inside a padded outer view. Every element binds to the item the template
 * is applied to, reading its Icon, DisplayName and ItemTapCommand. Taps reach that command, with
 * the item as parameter, both through a transparent button over the grid and through a gesture on
 * the outer view.
 */
using JallaTro.Views.Other;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Resources.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseTheme : ResourceDictionary
    {
        /// <summary>
        /// The lambda runs each time a tile is realized, so every tile gets its own controls and
        /// bindings.
        /// </summary>
        internal static DataTemplate CreateItemTileTemplate()
        {
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "ItemTapCommand");
                // The "." path passes the bound item itself, so the command knows which tile was
                // tapped.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                // The -5 margin pulls the image out across the card's 5-unit body padding set
                // below.
                var icon = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(-5)
                };
                icon.SetBinding(Image.SourceProperty, "Icon");

                var caption = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Start,
                    TextTransform = TextTransform.Lowercase
                };
                caption.SetBinding(Label.TextProperty, "DisplayName");
                // As a dynamic resource, the text color updates whenever that resource entry
                // changes.
                caption.SetDynamicResource(Label.TextColorProperty, "ColorSYRETECBlue");

                var captionStack = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };
                Grid.SetRow(captionStack, 1);
                captionStack.Children.Add(caption);

                // It spans both rows and is added to the grid last, so it lies over the icon and
                // caption; its SemanticEffect description gives screen readers the item's name.
                var overlayButton = new Button
                {
                    BackgroundColor = Color.Transparent
                };
                Grid.SetRow(overlayButton, 0);
                Grid.SetRowSpan(overlayButton, 2);
                overlayButton.SetBinding(SemanticEffect.DescriptionProperty, "DisplayName");
                overlayButton.SetBinding(Button.CommandProperty, "ItemTapCommand");
                overlayButton.SetBinding(Button.CommandParameterProperty, ".");

                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                // Star heights 6 and 2 split the height 6:2, so a 160-unit grid gives the icon 120
                // and the caption 40.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(6, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.Children.Add(icon);
                grid.Children.Add(captionStack);
                grid.Children.Add(overlayButton);

                var card = new CardView();
                card.SetValue(CardView.BodyPaddingProperty, new Thickness(5));
                card.SetValue(CardView.BodyProperty, grid);

                var tile = new ContentView
                {
                    Padding = new Thickness(4),
                    BackgroundColor = Color.Transparent,
                    Content = card
                };
                // This gesture also covers the 4-unit padding outside the card and sends the same
                // command and item as the button.
                tile.GestureRecognizers.Add(tapGesture);

                return tile;
            });
        }
    }
}
