/*
 * Builds the message that tells the map which user routes, FCD features and labels to draw, and
 * publishes it through the event aggregator on a background thread. Because both constructors are
 * private, the three static helpers are the only way to create one. ShowUserNavigationRoute shows
 * a single route. ShowUserRouteSelection shows several routes and picks a selection. HideRoutes
 * clears the map. FCD and Labels are keyed by route Id.
 */
using JallaTro.Data.DTO.Routing;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.Owin.Common.GeoJSON;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;

namespace JallaTro.Data.UserRoute
{
    public class MessageMapDataLocal
    {
        public IList<UserRouteNew> Routes { get; }

        public IDictionary<string, IList<Feature<RoutingFCDProperties>>> FCD { get; set; }

        public IDictionary<string, Feature<IRMapViewLabelFeatureProperties>> Labels { get; }

        public string SelectedRoute { get; set; }

        public bool HighlightEvents { get; }

        /// <summary>
        /// Single-route form: FCD gets a copy of the given list under the route's Id, labels are
        /// empty, and HighlightEvents stays false. A null fcd throws.
        /// </summary>
        private MessageMapDataLocal(UserRouteNew route, IList<Feature<RoutingFCDProperties>> fcd)
        {
            Routes = new List<UserRouteNew> { route };
            FCD = new Dictionary<string, IList<Feature<RoutingFCDProperties>>> { { route.Id, fcd.ToList() } };
            Labels = new Dictionary<string, Feature<IRMapViewLabelFeatureProperties>>();
            SelectedRoute = route.Id;
        }

        /// <summary>
        /// Null collections become empty ones. A blank selection falls back to the first route's
        /// Id, but stays blank when there are no routes. HighlightEvents is always true here.
        /// </summary>
        private MessageMapDataLocal(IList<UserRouteNew> routes, IDictionary<string, IList<Feature<RoutingFCDProperties>>> fcd, IDictionary<string, Feature<IRMapViewLabelFeatureProperties>> labels = null, string selected = null)
        {
            Routes = routes ?? new List<UserRouteNew>();
            FCD = fcd ?? new Dictionary<string, IList<Feature<RoutingFCDProperties>>>();
            Labels = labels ?? new Dictionary<string, Feature<IRMapViewLabelFeatureProperties>>();
            if ((string.IsNullOrWhiteSpace(selected)) && (Routes.Count > 0))
            {
                selected = routes.First().Id;
            }
            SelectedRoute = selected;
            HighlightEvents = true;
        }

        public static void HideRoutes(IEventAggregator eventAggregator)
        {
            // An empty message with no selection clears whatever routes the map shows.
            eventAggregator.PublishOnBackgroundThread(new MessageMapDataLocal(new List<UserRouteNew>(), new Dictionary<string, IList<Feature<RoutingFCDProperties>>>(), null, null));
        }

        public static void ShowUserNavigationRoute(IEventAggregator eventAggregator, UserRouteNew route, IList<Feature<RoutingFCDProperties>> fcd)
        {
            var message = new MessageMapDataLocal(route, fcd);
            eventAggregator.PublishOnBackgroundThread(message);
        }

        public static void ShowUserRouteSelection(IEventAggregator eventAggregator, IList<UserRouteNew> routes, IDictionary<string, IList<Feature<RoutingFCDProperties>>> fcd, IDictionary<string, Feature<IRMapViewLabelFeatureProperties>> labels = null, string selected = null)
        {
            var message = new MessageMapDataLocal(routes, fcd, labels, selected);
            eventAggregator.PublishOnBackgroundThread(message);
        }
    }
}
