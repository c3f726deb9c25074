/*
 * Links a UserRouteLegacy to the snapping base class. LoadRouteData stores the route and loads its
 * path geometry. GetTravelTimesCustomRequest builds a travel time request from the snapped point
 * followed by the route's first, last and via points at or beyond the snapped stationing, with
 * coordinates converted through GisHelper.Convert2Epsg4326.
 */
using JallaTro.Data.DTO.Routing;
using JallaTro.Data.UserRoute;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Core.Interfaces;
using System;
using System.Linq;

namespace JallaTro.Routing.Snapping
{
    /// <summary>
    /// Class handles snapping travel location to the saved route.
    /// Route is referenced with stations.
    /// </summary>
    public class RouteSnappingLegacy : RouteSnapping, IRouteSnapping<UserRouteLegacy>, IRouteSnappingProvider
    {
        public UserRouteLegacy Route { get; private set; }

        public void LoadRouteData(UserRouteLegacy route)
        {
            // The route is stored even when it has no path data, and in that case path data loaded
            // earlier stays in use.
            this.Route = route;

            if (route == null || route.Routing == null || route.Routing.PathGeometryDescription == null)
                return;

            LoadPathData(route.Routing.PathGeometryDescription);
        }
        public TravelTimesLegacyRequest GetTravelTimesCustomRequest(RouteSnapPoint lastSnapPoint = null)
        {
            // Only path description entries of these types are sent as request points.
            string[] typeFilter = new string[] { "first", "last", "via" };

            try
            {
                if (Route == null)
                {
                    return null;
                }

                // With no snap point this is 0, so every filtered point of the route is included.
                double lastRouteStacionaza = GetLastSnapRouteStacionaza(lastSnapPoint);

                // out of bounds check
                var pathDescription = Route.Routing.PathDescription
                    .Where(x => typeFilter.Contains(x.Type) && x.RouteStacionaza >= lastRouteStacionaza)
                    .OrderBy(x => x.RouteStacionaza)
                    .ToList();

                TravelTimesLegacyRequest request = new TravelTimesLegacyRequest();

                if (lastSnapPoint != null)
                {
                    // Snap stores a Point in projected coordinates. It is converted back, and the
                    // request keeps both coordinate pairs.
                    var point = lastSnapPoint.Geometry as NetTopologySuite.Geometries.Point;

                    (double longitude, double latitude) = GisHelper.Convert2Epsg4326(point.X, point.Y);

                    request.Points.Add(new TravelTimesLegacyPoint()
                    {
                        Longitude = longitude,
                        Latitude = latitude,
                        X = point.X,
                        Y = point.Y
                    });
                }

                foreach (var pp in pathDescription)
                {
                    (double longitude, double latitude) = GisHelper.Convert2Epsg4326(pp.X, pp.Y);

                    request.Points.Add(new TravelTimesLegacyPoint()
                    {
                        Longitude = longitude,
                        Latitude = latitude,
                        X = pp.X,
                        Y = pp.Y
                    });
                }

                return request;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return null;
            }
        }
    }
}
