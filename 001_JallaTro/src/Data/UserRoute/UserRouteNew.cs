/*
 * A route whose geometry uses EPSG:4326 (WGS84 longitude and latitude). Waypoints starts as an
 * empty list. LoadEvents turns each routing feature's section positions into a running position
 * along the route, then hands those ranges and the entries to the base class's LoadEvents
 * overload.
 */
using JallaTro.Data.DTO.Routing;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.AppXam.Pages;
using System;
using System.Collections.Generic;
using JallaTro.Data.DTO;

namespace JallaTro.Data.UserRoute
{
    public class UserRouteNew: UserRouteBase
    {
        public RoutingNewFeatureCollection Routing { get; set; }
        public override string Projection => "EPSG:4326";
        public IEnumerable<Feature<GCFeatureProperties>> Waypoints { get; set; } = new List<Feature<GCFeatureProperties>>();
        public override void LoadEvents(IEnumerable<ContentEntry> entrys)
        {
            var routingFeatures = new List<LoadEventsRoutingFeature>();
            float routeStacionazaStart = 0;
            float routeStacionazaStop = 0;

            // Lengths are accumulated in feature order, and Math.Abs lets reversed sections count
            // positively. For example, sections 100→400 and 50→0 give the route ranges 0–300 and
            // 300–350.
            foreach (var c in Routing.features)
            {
                routeStacionazaStart = routeStacionazaStop;
                routeStacionazaStop += Math.Abs(c.properties.StacTo - c.properties.StacFrom);
                routingFeatures.Add(new LoadEventsRoutingFeature()
                {
                    RouteStacionazaStart = routeStacionazaStart,
                    StacTo = c.properties.StacTo,
                    StacFrom = c.properties.StacFrom,
                    Odsek = c.properties.Odsek,
                    RouteStacionazaStop = routeStacionazaStop                    
                });
            }
            
            LoadEvents(entrys, routingFeatures);
        }
    }
}
