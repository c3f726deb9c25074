/*
 * Turns the saved route's station-referenced path details into LoadEventsRoutingFeature items and
 * passes them, with the content entries, to the base class's LoadEvents overload. Nothing is
 * loaded while Routing or its PathGeometryDescription is null.
 */
using System.Collections.Generic;
using System.Linq;
using JallaTro.Data.DTO;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Data.UserRoute
{
    /// <summary>
    /// Saved route as kept by the routes server: waypoints in Data and station-referenced route
    /// details (EPSG:3912).
    /// </summary>
    public class UserRouteLegacy : UserRouteBase
    {
        public UserRouteDetails Routing { get; set; }
        public FeatureCollection<UserRouteDataProperty, object> Data { get; set; } = new FeatureCollection<UserRouteDataProperty, object>();
        public string Icon { get; set; }
        public List<Notification> Notifications { get; set; } = new List<Notification>();
        public override string Projection => "EPSG:3912";

        public override void LoadEvents(IEnumerable<ContentEntry> entrys)
        {
            if (Routing?.PathGeometryDescription == null) return;
            // Each path description maps to one feature that keeps two station ranges: the
            // segment's own start and stop, and its start and stop along the whole route.
            LoadEvents(entrys, Routing.PathGeometryDescription.Select(x => new LoadEventsRoutingFeature
            {
                Odsek = x.Odsek,
                StacFrom = x.StacionazaStart,
                StacTo = x.StacionazaStop,
                RouteStacionazaStart = x.RouteStacionazaStart,
                RouteStacionazaStop = x.RouteStacionazaStop
            }).ToList());
        }
    }
}
