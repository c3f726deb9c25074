/*
 * For each location fix, gets the route the extrapolation follows and reloads the snapper only
 * when that route object changes by reference, then snaps the fix. A first snap result with a
 * point geometry is copied into a new location, converted back to EPSG:4326, and given the
 * bearing, road, station and direction. Every non-null fix publishes exactly one
 * SnappedLocationData, with Type None and a null Snapped when there is no route or no snap point.
 */
using System.Linq;
using Caliburn.Micro;
using JallaTro.Routing;
using JallaTro.Routing.Snapping;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Core.Interfaces;
using NetTopologySuite.Geometries;

namespace JallaTro.Service
{
    /// <summary>
    /// Snaps each location fix to the route the extrapolation currently follows and publishes the
    /// result as SnappedLocationData.
    /// </summary>
    public class LocationSnappingService : ILocationSnapping
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IRouteExtrapolation _routeExtrapolation;
        private readonly RouteSnappingNew snapping = new RouteSnappingNew();

        public LocationSnappingService(IEventAggregator eventAggregator, IRouteExtrapolation routeExtrapolation)
        {
            _eventAggregator = eventAggregator;
            _routeExtrapolation = routeExtrapolation;
        }

        public void Update(ILocationData locationData)
        {
            if (locationData == null)
                return;
            // Only a RouteExtrapolation instance exposes GetRoute. Any other implementation gives
            // a null route, so no snap is attempted.
            var route = (_routeExtrapolation as RouteExtrapolation)?.GetRoute();
            if (route != snapping.Route)
                snapping.LoadRouteData(route);

            ILocationData snapped = null;
            var snap = route == null ? null : snapping.Snap(locationData.Longitude, locationData.Latitude, locationData.Accuracy)?.FirstOrDefault();
            if (snap?.Geometry is Point p)
            {
                snapped = locationData.Copy();
                (snapped.Longitude, snapped.Latitude) = GisHelper.Convert2Epsg4326(p.X, p.Y);
                snapped.Bearing = snap.Bearing;
                snapped.Road = snap.Odsek;
                snapped.Station = snap.StacionazaSnap;
                // Direction is true when stations grow along the snapped segment (for example,
                // start 1200 and stop 1500); equal stations also count as true.
                snapped.Direction = snap.StacionazaStop >= snap.StacionazaStart;
            }
            _eventAggregator.PublishOnBackgroundThread(new SnappedLocationData { Type = snapped == null ? SnappedLocationType.None : SnappedLocationType.Route, Snapped = snapped });
        }
    }

    public enum SnappedLocationType
    {
        None,
        Route
    }

    public class SnappedLocationData
    {
        public SnappedLocationType Type { get; set; }
        public ILocationData Snapped { get; set; }
    }
}
