/*
 * Builds one day cell for the traffic calendar, presumably used as an item template since its
 * bindings read from each day item. The cell's width and tap command come from the enclosing
 * view's own binding context, while the colours, text and speech description bind to properties of
 * the day item. A 2×4 star grid layers a rounded background, two half-width strips in the bottom
 * row and a centred day number, in that drawing order.
 */
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace JallaTro.Views.Content
{
    public partial class PrometniKoledarView
    {
        private View CreateCalendarDayView()
        {
            var dayView = new ContentView();
            // Using source: this resolves the path against this view rather than the day item, so
            // every cell shares the view model's DayWidth.
            dayView.SetBinding(VisualElement.WidthRequestProperty, new Binding("BindingContext.DayWidth", source: this));
            dayView.BackgroundColor = Color.Transparent;

            var dayGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(2)
            };
            // Four equal rows make the bottom row a quarter of the cell's height, which sizes the
            // morning and afternoon strips.
            dayGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dayGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dayGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            dayGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            dayGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            dayGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnDayTapped", source: this));
            // The "." path passes the day item itself to OnDayTapped, so the command knows which
            // day was tapped.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            dayGrid.GestureRecognizers.Add(tapGesture);

            var backgroundBox = new BoxView();
            Grid.SetColumnSpan(backgroundBox, 2);
            Grid.SetRowSpan(backgroundBox, 4);
            backgroundBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
            backgroundBox.CornerRadius = new CornerRadius(5);
            dayGrid.Children.Add(backgroundBox);

            var morningBox = new BoxView();
            Grid.SetColumn(morningBox, 0);
            Grid.SetRow(morningBox, 3);
            morningBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("MorningColor"));
            morningBox.CornerRadius = new CornerRadius(0);
            // A 3-unit inset on the outer left and bottom edges keeps the strip inside the
            // background's rounded corner.
            morningBox.Margin = new Thickness(3, 0, 0, 3);
            dayGrid.Children.Add(morningBox);

            var afternoonBox = new BoxView();
            Grid.SetColumn(afternoonBox, 1);
            Grid.SetRow(afternoonBox, 3);
            afternoonBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("AfternoonColor"));
            afternoonBox.CornerRadius = new CornerRadius(0);
            // This mirrors the morning strip's inset on the right and bottom edges.
            afternoonBox.Margin = new Thickness(0, 0, 3, 3);
            dayGrid.Children.Add(afternoonBox);

            var dayLabel = new Label();
            Grid.SetColumnSpan(dayLabel, 2);
            Grid.SetRowSpan(dayLabel, 4);
            dayLabel.SetBinding(Label.TextProperty, new Binding("DayOfMonth"));
            dayLabel.SetBinding(SemanticEffect.DescriptionProperty, new Binding("DayOfMonthSpeech"));
            dayLabel.VerticalTextAlignment = TextAlignment.Center;
            dayLabel.HorizontalTextAlignment = TextAlignment.Center;
            dayLabel.SetBinding(Label.TextColorProperty, new Binding("TextColor"));
            // It is added last so it draws above the background and both strips.
            dayGrid.Children.Add(dayLabel);

            dayView.Content = dayGrid;
            return dayView;
        }
    }
}
