/*
 * Handles the route builder's answer for a saved user route and converts the computed route into
 * its stored form. OnRouteBuilderResponse either shows the route as navigation on the map wrapper,
 * or copies title, profile, waypoints and the converted routing onto the route and saves it
 * through the routes manager. On a successful save it navigates back and refreshes the list.
 * ToRouteDetails projects each line segment into EPSG:3912, keeps a running route chainage from
 * the segments' spans, and places the start, via and end points on that chainage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Data.DTO.Routing;
using JallaTro.Data.UserRoute;
using JallaTro.EventAggregatorMessage.Overlay;
using JallaTro.Localization.Manager;
using JallaTro.ViewModels.Other.ZemljevidWrapperComponents;
using Lanvatec.AppXam.Core;
using Lanvatec.Owin.Common.GeoJSON;
using Xamarin.Forms;
using GeoLineString = Lanvatec.Owin.Common.GeoJSON.Geometry.LineString;
using GeoPoint = Lanvatec.Owin.Common.GeoJSON.Geometry.Point;

namespace JallaTro.ViewModels
{
    public partial class MyRoutesViewModel
    {
        /// <summary>
        /// The route builder's answer for a saved route: a detour starts navigation on it, otherwise the
        /// route is saved.
        /// </summary>
        private async Task OnRouteBuilderResponse(RouteBuilderResponse response, UserRouteLegacy parameter, ZemljevidWrapperViewModel wrapper, Command navBack)
        {
            // A missing response or route is ignored: nothing is shown or saved and the builder
            // stays as it is.
            if (response?.Route == null)
                return;
            if (parameter.IsDetour)
            {
                // The preview is hidden before navigation is shown. The saved route object is not
                // modified on this path.
                wrapper.HideRouteBuilderPreview();
                wrapper.NavigationItem = MessageOverlayContentChange.GetNavigationItem(response.Route, response.Status, true, false, parameter.Profile);
                await wrapper.SetDashboardVisibility(false, true);
                return;
            }
            try
            {
                // The indicator is hidden in finally, so it closes after a successful save, a
                // failed save and an exception alike.
                await _popupService.ShowActivityIndicatorPopup();
                parameter.Title = response.Route.Title;
                parameter.Profile = response.Route.Profile;
                parameter.LastModified = DateTime.UtcNow;
                // Waypoints keep their order and get routeIdx set to their position, e.g. a start,
                // one via and an end get 0, 1 and 2.
                parameter.Data = new FeatureCollection<UserRouteDataProperty, object>
                {
                    features = response.Route.Waypoints.Select((w, i) => new Feature<UserRouteDataProperty>(new UserRouteDataProperty(w.properties) { routeIdx = i }) { geometry = w.geometry }).ToList()
                };
                parameter.Routing = ToRouteDetails(response.Route.Routing);
                // navBack runs before RefreshCommand, so the list reloads after the builder is
                // left. A false result keeps the builder open and shows an alert instead.
                if (await _myRoutesManager.Save(parameter))
                {
                    navBack.Execute(null);
                    RefreshCommand.Execute(null);
                }
                else
                {
                    await IoC.Get<ShellViewModel>().DisplayAlert(LocalizationManager.Localize("Error"), LocalizationManager.Localize("GeoCodingView_CouldNotCalculateRoute"), LocalizationManager.Localize("OK"));
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged. The user sees no alert, and the indicator still
                // closes.
                logger.Error(e, $"Error in {nameof(OnRouteBuilderResponse)}");
            }
            finally
            {
                _popupService.HideActivityIndicatorPopup();
            }
        }

        /// <summary>
        /// The saved form of a computed route: each segment as a WKT line in EPSG:3912 with its chainages, and the
        /// start, via and end points ("first", "via", "last") at their route chainage.
        /// </summary>
        private static UserRouteDetails ToRouteDetails(RoutingNewFeatureCollection routing)
        {
            // Missing properties give a length and time of 0. RealTTMs is divided by 1000, e.g.
            // 90000 gives 90.
            var details = new UserRouteDetails
            {
                RouteLength = routing.properties?.Length ?? 0,
                TravelTime = (routing.properties?.RealTTMs ?? 0) / 1000,
                Timestamp = DateTime.UtcNow,
                PathGeometryDescription = new List<PathGeometryDescription>(),
                PathDescription = new List<PathDescription>()
            };
            // Running chainage along the whole route. After the loop it equals the sum of all
            // segment spans and serves as the end point's chainage.
            double stac = 0;
            var starts = new List<((double x, double y) point, double stac)>();
            // Only line features become segments. Point features in the same collection are
            // skipped here.
            foreach (var ft in routing.features.Where(f => f.geometry is GeoLineString))
            {
                // Each coordinate is read as a longitude, latitude pair from its first two
                // elements and converted to EPSG:3912 x, y.
                var coords = ((GeoLineString)ft.geometry).coordinates.Select(c => GisHelper.ConvertEpsg4326ToEpsg3912((c.ElementAt(0), c.ElementAt(1)))).ToList();
                // Keeps each segment's first point with the chainage where the segment begins, for
                // placing via points below.
                starts.Add((coords[0], stac));
                // The start takes the chainage before the addition and the stop the chainage after
                // it. The span is the absolute difference, so a segment whose chainage decreases
                // still adds length, e.g. StacFrom 1200 and StacTo 800 add 400.
                details.PathGeometryDescription.Add(new PathGeometryDescription
                {
                    Odsek = ft.properties.Odsek,
                    StacionazaStart = ft.properties.StacFrom,
                    StacionazaStop = ft.properties.StacTo,
                    RouteStacionazaStart = stac,
                    RouteStacionazaStop = stac += Math.Abs(ft.properties.StacTo - ft.properties.StacFrom),
                    // The line runs the way the route is driven, as RouteSnappingNew loads it: direction 1 either way.
                    Direction = 1,
                    WKT = "LINESTRING (" + string.Join(", ", coords.Select(c => FormattableString.Invariant($"{c.x} {c.y}"))) + ")"
                });
            }
            foreach (var w in routing.GetStartViaEndWaypoints())
            {
                var c = ((GeoPoint)w.geometry).coordinates;
                var (x, y) = GisHelper.ConvertEpsg4326ToEpsg3912((c[0], c[1]));
                // Any type that is neither the start label nor the end label is stored as "via".
                var type = w.properties.Type == RoutingNewInstructionsFeature.WayPointLabel_Start ? "first" : w.properties.Type == RoutingNewInstructionsFeature.WayPointLabel_End ? "last" : "via";
                // A via point starts a segment: the one whose first point is nearest gives its chainage.
                var routeStac = type == "first" ? 0 : type == "last" ? stac : starts.OrderBy(p => GisHelper.Length((x, y), p.point)).Select(p => p.stac).FirstOrDefault();
                // With no line segments, a via point gets 0 from FirstOrDefault and the end also
                // gets 0, since stac never grew.
                details.PathDescription.Add(new PathDescription { Type = type, X = x, Y = y, RouteStacionaza = routeStac });
            }
            return details;
        }
    }
}
