/*
 * Builds the saved-routes screen entirely in code and binds each part by property path to the
 * inherited BindingContext. Two local helpers make bound labels and localized action buttons. The
 * selected-route header frame and the no-routes label are driven by ShowNoRoutesNotice in opposite
 * senses. Events and route items both use CreateItemViewTemplate. The whole stack sits in a scroll
 * view inside a RefreshView, so pull-to-refresh runs RefreshCommand; ScrollToTop drives that kept
 * scroll view.
 */
using System.Threading.Tasks;
using JallaTro.Controls;
using JallaTro.Converters;
using JallaTro.DataTemplates;
using Lanvatec.AppXam.Controls;
using Xamarin.Forms;

namespace JallaTro.Views
{
    /// <summary>
    /// The saved-routes view, built in code: the selected route's header and actions, the route
    /// list and its events.
    /// </summary>
    public partial class MyRoutesView : ContentView
    {
        private readonly ScrollView _scroll;

        public MyRoutesView()
        {
            var localize = new LocalizationConverter();
            var negate = new NegateConverter();
            // Registers ImagePathConverter under the key ImagePathToImage in this view's
            // resources, where resource lookups from child views can find it; the constructor
            // itself never uses it.
            Resources = new ResourceDictionary { { "ImagePathToImage", new ImagePathConverter() } };

            // Any property name other than "Text" binds FormattedText instead, so
            // Bound("DistanceFs", "FormattedText") shows a formatted string. The path is resolved
            // against the inherited BindingContext.
            Label Bound(string path, string property = "Text")
            {
                var label = new Label();
                label.SetBinding(property == "Text" ? Label.TextProperty : Label.FormattedTextProperty, path);
                return label;
            }

            // The caption binds to the key string itself (path ".") through the localization
            // converter. A null visible path leaves the button visible at all times, as for the
            // events and add-route buttons.
            Button Action(string key, string command, string visible)
            {
                var button = new Button();
                button.SetBinding(Button.TextProperty, new Binding(".", converter: localize, source: key));
                button.SetBinding(Button.CommandProperty, command);
                if (visible != null)
                    button.SetBinding(IsVisibleProperty, visible);
                return button;
            }

            var routeName = Bound("RouteName");
            routeName.FontAttributes = FontAttributes.Bold;

            var playIcon = new Image { HorizontalOptions = LayoutOptions.EndAndExpand, WidthRequest = 42, HeightRequest = 42 };
            playIcon.SetBinding(Image.SourceProperty, "PlayIcon");
            var playTap = new TapGestureRecognizer();
            // A tap on the play icon runs the context's OnPlayTap command.
            playTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnPlayTap");
            playIcon.GestureRecognizers.Add(playTap);

            var trackingIcon = new DtLabel { VerticalTextAlignment = TextAlignment.Center };
            trackingIcon.SetBinding(DtLabel.DtIconProperty, "TrackingIcon");
            var tracking = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { trackingIcon, Bound("Tracking") } };

            var header = new StackLayout
            {
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { routeName, playIcon } },
                    Bound("Title"), Bound("Description"), Bound("DistanceFs", "FormattedText"), Bound("Detail"), Bound("Arrival"), tracking,
                    Action("EnableTracking", "EnableTrackingButtonTap", "EnableTrackingButtonVisible"),
                    Action("MyRoutesView_Start", "StartRoute", "StartRouteButtonVisible"),
                    Action("NaPotiView_RoadClosed", "ShowDetour", "DetourButtonVisible"),
                    // The selected route moves up or down the list through its ITouchActionReorder commands.
                    Action("▲", "ActiveItem.MoveUp", "ActiveItem.CanReorder"), Action("▼", "ActiveItem.MoveDown", "ActiveItem.CanReorder")
                }
            };
            var headerFrame = new Frame { Content = header };
            // Negated, so the header and the no-routes notice never show together: when
            // ShowNoRoutesNotice is true only the notice is visible.
            headerFrame.SetBinding(IsVisibleProperty, new Binding("ShowNoRoutesNotice", converter: negate));
            headerFrame.SetBinding(BackgroundColorProperty, "BackgroundColor");

            var noRoutes = new Label();
            noRoutes.SetBinding(Label.TextProperty, new Binding(".", converter: localize, source: "NaPotiViewModel_NoRoutes"));
            noRoutes.SetBinding(IsVisibleProperty, "ShowNoRoutesNotice");

            // A tap on a route selects it (its CmdAction), as in the app's other item lists.
            var items = new SwipeListView { ItemTemplate = CreateItemViewTemplate() };
            items.SetBinding(ItemsView.ItemsSourceProperty, "Items");

            var events = new StackLayout { Spacing = 0 };
            events.SetBinding(BindableLayout.ItemsSourceProperty, "Events");
            BindableLayout.SetItemTemplate(events, CreateItemViewTemplate());
            var noEvents = new DtItemView();
            // Reads NoEventsContext from this view's own BindingContext (source is this view) and
            // makes it the empty row's context. BindableLayout shows that row only while Events
            // has no items.
            noEvents.SetBinding(BindingContextProperty, new Binding("BindingContext.NoEventsContext", source: this));
            BindableLayout.SetEmptyView(events, noEvents);

            // Top-to-bottom order: the notice, the selected-route header, its events, the events
            // button, the route list, then the add-route button.
            var content = new StackLayout
            {
                Padding = new Thickness(10),
                Children = { noRoutes, headerFrame, events, Action("DogodkiNaPotiView", "DogodkiNaPotiTap", null), items, Action("NaPotiViewModel_AddNewRoute", "AddNewRoute", null) }
            };

            // Kept in a field so ScrollToTop can reach it. Wrapping it in the RefreshView gives
            // pull-to-refresh, with the spinner state bound to IsRefreshing.
            _scroll = new ScrollView { Content = content };
            var refresh = new RefreshView { Content = _scroll };
            refresh.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
            refresh.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
            Content = refresh;
        }

        /// <summary>
        /// Animated scroll to the origin; the returned task completes when the scroll finishes.
        /// </summary>
        public Task ScrollToTop() => _scroll.ScrollToAsync(0, 0, true);
    }
}
