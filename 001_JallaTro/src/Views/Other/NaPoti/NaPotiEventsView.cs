/*
 * Shows a vertical timeline strip beside a scrollable list of route events. The strip is rebuilt
 * from scratch whenever Route, UserLocationRouteStacionaza or TimelineColorData changes, and
 * whenever the strip resizes. Each rebuild draws a track, coloured spans placed as fractions of
 * the strip height, and a square position marker. The list binds to Events and shows a localized
 * notice when it is empty.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JallaTro.Converters;
using JallaTro.Data.UserRoute;
using JallaTro.DataTemplates;
using JallaTro.ViewModels;
using Xamarin.Forms;

namespace JallaTro.Views.Other.NaPoti
{
    /// <summary>
    /// Route timeline (travel-time colours and the user's position along the route) beside the list
    /// of events on the route.
    /// </summary>
    public class NaPotiEventsView : ContentView
    {
        public static readonly BindableProperty RouteProperty = BindableProperty.Create(nameof(Route), typeof(UserRouteNew), typeof(NaPotiEventsView));
        public static readonly BindableProperty UserLocationRouteStacionazaProperty = BindableProperty.Create(nameof(UserLocationRouteStacionaza), typeof(double), typeof(NaPotiEventsView), 0d);
        public static readonly BindableProperty TimelineColorDataProperty = BindableProperty.Create(nameof(TimelineColorData), typeof(List<NaPotiTimelineColorData>), typeof(NaPotiEventsView));
        public static readonly BindableProperty EventsProperty = BindableProperty.Create(nameof(Events), typeof(UserEventCollection), typeof(NaPotiEventsView));

        public UserRouteNew Route { get => (UserRouteNew)GetValue(RouteProperty); set => SetValue(RouteProperty, value); }
        public double UserLocationRouteStacionaza { get => (double)GetValue(UserLocationRouteStacionazaProperty); set => SetValue(UserLocationRouteStacionazaProperty, value); }
        public List<NaPotiTimelineColorData> TimelineColorData { get => (List<NaPotiTimelineColorData>)GetValue(TimelineColorDataProperty); set => SetValue(TimelineColorDataProperty, value); }
        public UserEventCollection Events { get => (UserEventCollection)GetValue(EventsProperty); set => SetValue(EventsProperty, value); }

        /// <summary>
        /// RefreshTimeline reads the fixed WidthRequest back as both the strip width and the marker
        /// size; the height comes from the grid row.
        /// </summary>
        private readonly AbsoluteLayout _timeline = new AbsoluteLayout { WidthRequest = 12, Margin = new Thickness(10, 0) };

        public NaPotiEventsView()
        {
            var noEvents = new Label { Margin = new Thickness(10) };
            noEvents.SetBinding(Label.TextProperty, new Binding(".", converter: new LocalizationConverter(), source: "NaPotiView_NoRouteEvents"));

            var list = new StackLayout { Spacing = 0 };
            list.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(Events), source: this));
            BindableLayout.SetItemTemplate(list, new DataTemplate(typeof(DtItemDescriptionView)));
            BindableLayout.SetEmptyView(list, noEvents);

            var grid = new Grid { ColumnSpacing = 0 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.Children.Add(_timeline);
            // Column 0 (auto width) holds the strip and column 1 (star width) holds the list in
            // its own scroll view, so the list scrolls while the strip stays in place.
            grid.Children.Add(new ScrollView { Content = list }, 1, 0);
            Content = grid;
            // Redraws on resize because spans and marker are laid out in absolute units of the
            // current height.
            _timeline.SizeChanged += (s, e) => RefreshTimeline();
        }

        /// <summary>
        /// Only the three timeline inputs trigger a redraw; Events needs no handling here because
        /// the list binds to it directly.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Route) || propertyName == nameof(UserLocationRouteStacionaza) || propertyName == nameof(TimelineColorData))
                RefreshTimeline();
        }

        /// <summary>
        /// Colour spans are fractions of the route; the position marker is the user's chainage over the route length.
        /// </summary>
        private void RefreshTimeline()
        {
            _timeline.Children.Clear();
            // The height is the laid-out size, not a request, so nothing is drawn until layout has
            // run.
            double w = _timeline.WidthRequest, h = _timeline.Height;
            // The children were already cleared, so a zero or negative height leaves an empty
            // strip.
            if (h <= 0)
                return;
            var track = new BoxView();
            track.SetDynamicResource(BoxView.ColorProperty, "SeparatorColor");
            _timeline.Children.Add(track, new Rectangle(0, 0, w, h));

            foreach (var span in TimelineColorData ?? new List<NaPotiTimelineColorData>())
                _timeline.Children.Add(new BoxView { Color = span.Color }, new Rectangle(0, span.Start * h, w, span.Length * h));

            // A missing route, routing or properties gives a length of 0 and skips the marker,
            // which also avoids dividing by zero.
            var length = Route?.Routing?.properties?.Length ?? 0;
            if (length > 0)
            {
                var marker = new BoxView();
                marker.SetDynamicResource(BoxView.ColorProperty, "ColorSYRETECBlue");
                // Clamped to 0..1: chainage 2500 on a route of length 10000 gives 0.25, a negative
                // value gives 0 and a value past the end gives 1.
                var at = System.Math.Min(1, System.Math.Max(0, UserLocationRouteStacionaza / length));
                // The marker is a w-by-w square whose top runs from 0 to h−w, so it never
                // overflows the strip. With h 400, w 12 and at 0.25, the top is at 97.
                _timeline.Children.Add(marker, new Rectangle(0, at * (h - w), w, w));
            }
        }
    }
}
