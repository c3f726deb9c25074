/*
 * Builds a month calendar in code: a navigation header, a weekday row, a month carousel and a
 * selected-day card with notes.
 */
namespace JallaTro.Views.Content
{
    using JallaTro.Converters;
    using JallaTro.Views.Other;
    using Lanvatec.AppXam.Controls;
    using Xamarin.CommunityToolkit.Effects;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public partial class PrometniKoledarView : ContentView
    {
        /// <summary>
        /// Paths without a source bind to the inherited BindingContext; carousel page changes call
        /// OnMonthChanged.
        /// </summary>
        private void InitializeComponent()
        {
            var localize = new LocalizationConverter();
            var shortCalendarName = new ShortCalendarNameConverter();
            var html2FormattedString = new Html2FormattedString();
            var nullValueToVisibilityConverter = new NullValueToVisibilityConverter();
            var emptyStringToVisibilityConverter = new EmptyStringToVisibilityConverter();
            var lowercaseConverter = new LowercaseConverter();

            var resources = new ResourceDictionary();
            resources.Add("Localize", localize);
            resources.Add("Shorten", shortCalendarName);
            resources.Add("Html2FS", html2FormattedString);
            resources.Add("NullToVisibility", nullValueToVisibilityConverter);
            resources.Add("StringToVisibility", emptyStringToVisibilityConverter);
            resources.Add("Lowercase", lowercaseConverter);
            Resources = resources;

            var scroll = new ScrollView();
            var refresh = new RefreshView();
            var container = new StackLayout();
            var calendarContainer = new Frame();
            var calendarGrid = new Grid();
            var calendarDayNames = new Grid();
            var calendarCarousel = new CarouselView();
            var todayContainer = new CardView();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void Register(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            Register("this", this);
            Register("Scroll", scroll);
            Register("Container", container);
            Register("CalendarContainer", calendarContainer);
            Register("CalendarDayNames", calendarDayNames);
            Register("CalendarCarousel", calendarCarousel);
            Register("TodayContainer", todayContainer);

            this.@this = this;
            Scroll = scroll;
            Container = container;
            CalendarContainer = calendarContainer;
            CalendarDayNames = calendarDayNames;
            CalendarCarousel = calendarCarousel;
            TodayContainer = todayContainer;

            refresh.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
            refresh.SetBinding(RefreshView.CommandProperty, "RefreshCalendar");

            calendarContainer.VerticalOptions = LayoutOptions.Start;
            calendarContainer.Margin = new Thickness(15d);

            for (int i = 0; i < 4; i++)
                calendarGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header: month navigation and "today" button
            var header = new Grid();
            Grid.SetRow(header, 0);
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var leftStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetColumn(leftStack, 0);

            var navigateLeft = new ContentView
            {
                Padding = new Thickness(0d),
                BackgroundColor = Color.Transparent
            };
            navigateLeft.SetBinding(VisualElement.IsEnabledProperty, "NavigateLeftEnabled");
            var navigateLeftTap = new TapGestureRecognizer();
            navigateLeftTap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigateLeft");
            navigateLeft.GestureRecognizers.Add(navigateLeftTap);

            var navigateLeftIcon = new DtLabel
            {
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10d, 0d)
            };
            navigateLeftIcon.SetValue(DtLabel.DtIconProperty, DtLabelNames.ChevronLeft);
            navigateLeftIcon.SetBinding(Label.TextColorProperty, "NavigateLeftColor");
            navigateLeft.Content = navigateLeftIcon;
            leftStack.Children.Add(navigateLeft);

            var monthTitle = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            monthTitle.SetBinding(Label.TextProperty, "SelectedMonth.Title");
            leftStack.Children.Add(monthTitle);
            header.Children.Add(leftStack);

            var rightStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetColumn(rightStack, 1);

            var todayButton = new Button
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 32d,
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(10d, 0d) : new Thickness()
            };
            todayButton.SetBinding(Button.TextProperty, new Binding(".", converter: localize, source: "PrometniKoledarView_Now"));
            todayButton.SetBinding(Button.CommandProperty, "TodayButtonCommand");
            rightStack.Children.Add(todayButton);

            var navigateRight = new ContentView
            {
                Padding = new Thickness(0d),
                BackgroundColor = Color.Transparent
            };
            navigateRight.SetBinding(VisualElement.IsEnabledProperty, "NavigateRightEnabled");
            var navigateRightTap = new TapGestureRecognizer();
            navigateRightTap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigateRight");
            navigateRight.GestureRecognizers.Add(navigateRightTap);

            var navigateRightIcon = new DtLabel
            {
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10d, 0d)
            };
            navigateRightIcon.SetValue(DtLabel.DtIconProperty, DtLabelNames.ChevronRight);
            navigateRightIcon.SetBinding(Label.TextColorProperty, "NavigateRightColor");
            navigateRight.Content = navigateRightIcon;
            rightStack.Children.Add(navigateRight);
            header.Children.Add(rightStack);

            calendarGrid.Children.Add(header);

            var separator = new Separator();
            Grid.SetRow(separator, 1);
            calendarGrid.Children.Add(separator);

            // Day names
            Grid.SetRow(calendarDayNames, 2);
            calendarDayNames.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.DayHeight", source: this));
            calendarDayNames.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            calendarDayNames.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            void AddDayName(string key, string description, int column)
            {
                var dayName = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                if (column != 0)
                    Grid.SetColumn(dayName, column);
                dayName.SetBinding(Label.TextProperty, new Binding(".", converter: localize, source: key));
                dayName.SetValue(SemanticEffect.DescriptionProperty, description);
                dayName.SetDynamicResource(Label.TextColorProperty, "TextColor3");
                calendarDayNames.Children.Add(dayName);
            }

            AddDayName("Monday", "Ponedeljek", 0);
            AddDayName("Tuesday", "Torek", 1);
            AddDayName("Wednesday", "Sreda", 2);
            AddDayName("Thursday", "Četrtek", 3);
            AddDayName("Friday", "Petek", 4);
            AddDayName("Saturday", "Sobota", 5);
            AddDayName("Sunday", "Nedelja", 6);
            calendarGrid.Children.Add(calendarDayNames);

            // Months
            Grid.SetRow(calendarCarousel, 3);
            calendarCarousel.SetBinding(ItemsView.ItemsSourceProperty, "Data");
            calendarCarousel.Loop = false;
            calendarCarousel.CurrentItemChanged += OnMonthChanged;
            calendarCarousel.HeightRequest = 300d;
            calendarCarousel.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            calendarCarousel.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
            calendarCarousel.IsScrollAnimated = false;

            calendarCarousel.ItemTemplate = CreateCalendarPageTemplate();
            calendarGrid.Children.Add(calendarCarousel);

            calendarContainer.Content = calendarGrid;
            container.Children.Add(calendarContainer);

            // Selected day
            todayContainer.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedDay", converter: nullValueToVisibilityConverter));
            todayContainer.VerticalOptions = LayoutOptions.Start;

            var todayHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            var todayIcon = new DtLabel
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };
            todayIcon.SetValue(DtLabel.DtIconProperty, DtLabelNames.EventNote);
            todayIcon.SetDynamicResource(Label.TextColorProperty, "BackgroundColor");
            todayHeader.Children.Add(todayIcon);

            var todayTitle = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };
            todayTitle.SetBinding(Label.TextProperty, new Binding("SelectedDay.Title", converter: lowercaseConverter));
            todayTitle.SetDynamicResource(Label.TextColorProperty, "BackgroundColor");
            todayHeader.Children.Add(todayTitle);
            todayContainer.SetValue(CardView.HeaderProperty, todayHeader);

            var todayBody = new StackLayout();

            Frame CreateNote(string path)
            {
                var note = new Frame
                {
                    Padding = new Thickness(10d),
                    CornerRadius = 5f,
                    HasShadow = false
                };
                note.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorBlue");
                note.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: emptyStringToVisibilityConverter));
                var noteText = new Label { TextColor = Color.Black };
                noteText.SetBinding(Label.FormattedTextProperty, path);
                note.Content = noteText;
                return note;
            }

            todayBody.Children.Add(CreateNote("SelectedDay.Opomba"));
            todayBody.Children.Add(CreateNote("SelectedDay.Opomba2"));

            BorderedView CreateForecast(string titleKey, string colorPath, string textPath)
            {
                var forecast = new BorderedView { VerticalOptions = LayoutOptions.Start };
                forecast.SetBinding(BorderedView.TitleProperty, new Binding(".", converter: localize, source: titleKey));
                forecast.SetBinding(BorderedView.ColorProperty, colorPath);
                var forecastText = new Label { VerticalOptions = LayoutOptions.Start };
                forecastText.SetBinding(Label.FormattedTextProperty, new Binding(textPath, converter: html2FormattedString));
                forecast.SetValue(BorderedView.BodyProperty, forecastText);
                return forecast;
            }

            todayBody.Children.Add(CreateForecast("PrometniKoledarView_Morning", "SelectedDay.MorningColor", "SelectedDay.MorningText"));
            todayBody.Children.Add(CreateForecast("PrometniKoledarView_Afternoon", "SelectedDay.AfternoonColor", "SelectedDay.AfternoonText"));
            todayContainer.SetValue(CardView.BodyProperty, todayBody);
            container.Children.Add(todayContainer);

            refresh.Content = container;
            scroll.Content = refresh;
            Content = scroll;
        }
    }
}
