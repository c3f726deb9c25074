using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JallaTro.Data.DTO;
using JallaTro.Data.DTO.Routing;
using JallaTro.Data.UserRoute;
using Lanvatec.AppXam.Core.Interfaces;
using Lanvatec.AppXam.HttpClient;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Service
{
    /// <summary>
    /// Client of the routing endpoints: routes through waypoints, most probable route, route status
    /// and travel time.
    /// </summary>
    public class RoutingService
    {
        private readonly RHttpClient _httpClient;
        private readonly Settings.Settings _settings;
        /// <summary>Id the server gave the last posted route; later status reads refer to it.</summary>
        private string routeStatusId;

        public RoutingService(RHttpClient httpClient, Settings.Settings settings)
        {
            _httpClient = httpClient;
            _settings = settings;
        }

        /// <summary>Routes through the saved route's waypoints; the result keeps the saved route's id and title.</summary>
        public async Task<UserRouteNew> GetRouteNew(UserRouteLegacy route, CancellationTokenSource cts)
        {
            var waypoints = route.Data.features.Select(x => new Feature<GCFeatureProperties> { properties = x.properties, geometry = x.geometry }).ToList();
            var result = await GetRouteNew(waypoints, route.Projection, route.Profile, route.IsDetour, cts);
            if (result != null)
            {
                result.Id = route.Id;
                result.Title = route.Title;
            }
            return result;
        }

        /// <summary>
        /// Waypoint geometries are in the given projection. Null when no route is found; a cancel throws
        /// OperationCanceledException.
        /// </summary>
        public async Task<UserRouteNew> GetRouteNew(List<Feature<GCFeatureProperties>> waypoints, string projection, string profile, bool isDetour, CancellationTokenSource cts = null)
        {
            var request = new FeatureCollection<GCFeatureProperties, RoutingNewRequestProperties>
            {
                features = waypoints,
                crs = new Crs { properties = new CrsProperties { name = projection } },
                properties = new RoutingNewRequestProperties { Profile = profile ?? RouteProfile.Fastest, IsDetour = isDetour }
            };
            var routing = await Post<RoutingNewFeatureCollection>(_settings.RoutingUrl, request, cts);
            if (routing?.features == null || routing.features.Count == 0)
                return null;
            return new UserRouteNew { Routing = routing, Waypoints = waypoints, Profile = request.properties.Profile, IsDetour = isDetour };
        }

        /// <summary>The route the user most probably drives, from two fixes; null when none.</summary>
        public async Task<UserRouteNew> GetMostProbableRoute(ILocationData from, ILocationData to, CancellationTokenSource cts)
        {
            var routing = await Post<RoutingNewFeatureCollection>(_settings.MostProbableRouteUrl, new MostProbableRouteRequest { From = from, To = to }, cts);
            if (routing?.features == null || routing.features.Count == 0)
                return null;
            return new UserRouteNew { Routing = routing };
        }

        /// <summary>Posts the whole route and returns its status from the given segment on.</summary>
        public async Task<RouteStatusResponseDTO> PostRouteStatusRequest(RoutingNewFeatureCollection routing, int segmentId, CancellationTokenSource cts)
        {
            var status = await Post<RouteStatusResponseDTO>(_settings.RouteStatusUrl, new RouteStatusRequest { SegmentId = segmentId, Route = routing }, cts);
            routeStatusId = status?.RouteId;
            return status;
        }

        /// <summary>Status of the route posted last; null when none was posted or the server no longer knows it.</summary>
        public async Task<RouteStatusResponseDTO> GetRouteStatus(int segmentId, CancellationTokenSource cts)
        {
            if (routeStatusId == null)
                return null;
            var response = await _httpClient.GetAsync($"{_settings.RouteStatusUrl}/{Uri.EscapeDataString(routeStatusId)}?segmentId={segmentId}", cts);
            cts?.Token.ThrowIfCancellationRequested();
            return response == null ? null : await _httpClient.ReadResposne<RouteStatusResponseDTO>(response);
        }

        /// <summary>Travel time in seconds between two WGS 84 points.</summary>
        public Task<TravelTimesLegacyResponse> GetRouteTravelTime(double x1, double y1, double x2, double y2)
        {
            var request = new TravelTimesLegacyRequest();
            request.Points.Add(new TravelTimesLegacyPoint { Longitude = x1, Latitude = y1 });
            request.Points.Add(new TravelTimesLegacyPoint { Longitude = x2, Latitude = y2 });
            return Post<TravelTimesLegacyResponse>(_settings.RouteTravelTimeUrl, request, null);
        }

        private async Task<R> Post<R>(string url, object body, CancellationTokenSource cts) where R : class
        {
            var response = await _httpClient.PostJsonObjectAsync(url, body, cts: cts);
            cts?.Token.ThrowIfCancellationRequested();
            if (response == null)
                return null;
            using (response)
                return await _httpClient.ReadResposne<R>(response);
        }
    }
}
