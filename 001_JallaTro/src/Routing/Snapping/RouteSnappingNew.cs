/*
 * Loads a user route for snapping by turning each line feature of its routing data into a
 * projected NetTopologySuite line. Each line keeps its section stationing and gets a cumulative
 * stationing along the whole route. LoadRouteData stores the route, converts coordinates, adds up
 * section lengths in feature order and passes the items to the inherited LoadPathData.
 */
using JallaTro.Data.UserRoute;
using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JallaTro.Routing.Snapping
{
    public class RouteSnappingNew : RouteSnapping, IRouteSnapping<UserRouteNew>, IRouteSnappingProvider
    {
        public UserRouteNew Route { get; private set; }

        /// <summary>
        /// Učitava podatke za putanju.
        /// Stacionaže moraju biti prosleđene za svaki odsek posebno, sa UTM koordinatama u ilirskom projektu, i smer mora biti 1.
        /// </summary>
        /// <param name="route"></param>
        public void LoadRouteData(UserRouteNew route)
        {
            // Route is assigned before the null check, so a null route, or one without Routing,
            // still replaces the stored route but loads no path data.
            Route = route;

            if (route is null || route.Routing is null ) { return; }

            // Running total of route length; each section starts where the previous one ended.
            float routeStacionazaStart = 0;

            var lines = route
                .Routing
                .features
                .Select(ft =>
                {
                    // Only LineString geometries become snapping items; other features yield null
                    // and are dropped by the Where below.
                    if (ft.geometry is Lanvatec.Owin.Common.GeoJSON.Geometry.LineString line)
                    {
                        // pretvaranje lat lon u utm

                        var coordinates = line.coordinates.Select(c =>
                        {
                            // The first two values of each position are converted from EPSG:4326
                            // to EPSG:3912 before the coordinate is built.
                            var (x, y) = GisHelper.ConvertEpsg4326ToEpsg3912((c.ElementAt(0), c.ElementAt(1)));
                            return new NetTopologySuite.Geometries.Coordinate(x, y);
                        });
                        LineString linestring = new NetTopologySuite.Geometries.LineString(coordinates.ToArray());

                        // Initializer assignments run in order, so RouteStacionazaStart reads the
                        // total before += adds the absolute section length. Example: StacFrom 100
                        // and StacTo 40 give 0 to 60; a next section from 40 to 90 gives 60 to
                        // 110.
                        return
                        new RouteSnappingDataItem()
                        {
                            Geometry = linestring,
                            Odsek = ft.properties.Odsek,
                            StacionazaStart = ft.properties.StacFrom,
                            StacionazaStop = ft.properties.StacTo,
                            RouteStacionazaStart = routeStacionazaStart,
                            RouteStacionazaStop = routeStacionazaStart += Math.Abs(ft.properties.StacFrom - ft.properties.StacTo),
                            Direction = 1
                        };
                    }
                    return null;
                })
                .Where(x => x != null);
            // The query is deferred, so the conversion and the running total happen only as
            // LoadPathData enumerates it.
            LoadPathData(lines);
        }
    }
}
