/*
 * Tests saved routes, route notifications, event reporting and spoken summaries, driving the app
 * through the simulated phone. The results are checked against the fixture's HTTP server, called
 * with the app user's bearer token. Seed posts a route straight to the server in the same shape
 * the route editor saves. OpenMyRoutes then forces the list to refresh, so seeded routes show. Two
 * tests build route and snapping objects directly, without the UI, to check chainage arithmetic.
 * Reports reads the payloads the reports hub received, and Toasts and NewToasts compare the toasts
 * shown before and after a tap.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using Caliburn.Micro;
using JallaTro.Data.UserRoute;
using JallaTro.Host;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Pages;
using Server;
using Xunit;
using static JallaTro.Tests.AppFixture;

namespace JallaTro.Tests
{
    /// <summary>My routes, route notifications, event reporting and the audio protocol.</summary>
    [Collection("App")]
    public class RouteJobTests
    {
        // The sample roads (data/roads.json): 0011 holds the queue dogodki-11, 0012 the closure dogodki-12.
        static readonly double[][] Road0011 = { new[] { 14.58, 46.08 }, new[] { 14.65, 46.11 }, new[] { 14.72, 46.13 }, new[] { 14.8, 46.15 }, new[] { 14.88, 46.18 } };
        /// <summary>
        /// Starts at Road0011's last point, so a route seeded with both roads is one continuous
        /// line.
        /// </summary>
        static readonly double[][] Road0012 = { new[] { 14.88, 46.18 }, new[] { 14.96, 46.205 }, new[] { 15.05, 46.23 } };

        /// <summary>
        /// Shared fixture; routes seeded here stay on the server for later tests unless a test
        /// deletes them.
        /// </summary>
        readonly AppFixture _app;
        public RouteJobTests(AppFixture app) { _app = app; }

        [Fact]
        public void MyRoutesListsTheSavedRoutesAndShowsTheSelectedOnesLengthTravelTimeAndEvents()
        {
            // Two routes seeded under distinct ids, one over road 0011 and one over both roads.
            Seed("rt-trojane", "PotTrojane", ("0011", Road0011));
            Seed("rt-vransko", "PotVransko", ("0011", Road0011), ("0012", Road0012));
            OpenMyRoutes();
            Assert.True(_app.Phone.WaitFor("PotVransko"));
            Tap("PotTrojane");
            // Selecting a route shows it as not tracking, together with its title.
            Assert.True(_app.Phone.WaitFor("NaPotiView_NotTracking - PotTrojane"));
            // The travel time shown is the real time that POST /traveltimes/custom answers for the route's waypoints.
            JsonObject At(double[] p) => new JsonObject { ["Longitude"] = p[0], ["Latitude"] = p[1] };
            // Asks for the first and last points of road 0011, which are the seeded route's
            // waypoints.
            var asked = new JsonObject { ["Points"] = new JsonArray(At(Road0011.First()), At(Road0011.Last())) };
            // .Result blocks on the call; the JSON answer holds RealTime in seconds.
            var answer = JsonNode.Parse(Server().PostAsync("/traveltimes/custom", new StringContent(asked.ToJsonString(), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
            // The seconds become a TimeSpan and are formatted with RToString(true) to give the
            // exact text expected on screen.
            Assert.True(_app.Phone.WaitFor(TimeSpan.FromSeconds((double)answer["RealTime"]).RToString(true)), _app.Phone.Screen());
            // 25.8 km is the route length in one decimal; 12.00 km is an event's distance in two
            // decimals.
            Assert.True(_app.Phone.Screen().Contains("25.8 km") && _app.Phone.Screen().Contains("12.00 km"), _app.Phone.Screen());

            // Driving along the road with tracking on, the remaining length and the events' distances go down.
            using (_app.Tracking(true))
            {
                // Each step moves 0.0022 in longitude and 0.00094 in latitude, which is the
                // direction of the first leg (0.07 by 0.03). All four fixes therefore lie on the
                // road.
                for (var i = 1; i <= 4; i++)
                    _app.Gps(14.58 + i * 0.0022, 46.08 + i * 0.00094, 60);
                // Both figures must fall by at least 0.6 km: the length from 25.8 to 25.2, the
                // event from 12.00 to 11.4.
                Assert.True(Until(() => _app.Km(@"(\d+\.\d) km\b") <= 25.2 && _app.Km(@"(\d+\.\d\d) km") <= 11.4), _app.Phone.Screen());
            }

            // The selected route moves down past the next one, and the server keeps the new order.
            _app.Phone.Command("tap \u25bc");
            // The server's route list is read until rt-vransko appears before rt-trojane.
            Assert.True(Until(() => Server().GetStringAsync("/poti").Result is var list && list.IndexOf("rt-vransko") < list.IndexOf("rt-trojane")), _app.Phone.Screen());
            _app.Home();
        }

        [Fact]
        public void AClosedRoadOnTheRouteOffersADetourAndTheEventsPageListsTheRoutesEvents()
        {
            Seed("rt-zaprta", "PotZaprta", ("0011", Road0011), ("0012", Road0012));
            OpenMyRoutes();
            Tap("PotZaprta");
            // The route over road 0012 holds the closure, so the closed-road notice appears.
            Assert.True(_app.Phone.WaitFor("NaPotiView_RoadClosed"), _app.Phone.Screen());

            _app.Phone.Command("tap DogodkiNaPotiView");
            Assert.True(_app.Phone.WaitFor("== ContentPage: DogodkiNaPotiView"));
            var page = _app.Phone.Screen();
            // The events page lists the event's distance, the queue and the closure.
            Assert.True(page.Contains("12.00 km") && page.Contains("Zastoj 2 km.") && page.Contains("Cesta je zaprta."), page);
            _app.Phone.Command("back");

            // The detour opens the route builder on the route's waypoints.
            _app.Phone.Command("tap NaPotiView_RoadClosed");
            Assert.True(_app.Phone.WaitFor("RouteBuilderMapOverlayView_AddVia"), _app.Phone.Screen());
            // The builder opens with the route's name filled in.
            Assert.Contains("<RouteEditor_RouteName: PotZaprta>", _app.Phone.Screen());
            CloseBuilder();
        }

        [Fact]
        public void DeletingARouteAsksFirstThenRemovesItOnTheServer()
        {
            Seed("rt-brisi", "PotBrisi", ("0011", Road0011));
            OpenMyRoutes();
            Assert.True(_app.Phone.WaitFor("PotBrisi"));
            // A long press opens the route's menu, where delete is tapped.
            _app.Phone.Command("long PotBrisi");
            _app.Phone.Command("tap delete");
            Assert.True(_app.Phone.WaitFor("== Alert: Delete?"));
            _app.Phone.Command("tap Cancel");
            // After Cancel, the route must still be on the server.
            Assert.NotNull(ServerRoute("rt-brisi"));

            _app.Phone.Command("long PotBrisi");
            _app.Phone.Command("tap delete");
            _app.Phone.Command("tap Yes");
            // After Yes, the route is polled until the server no longer returns it.
            Assert.True(Until(() => ServerRoute("rt-brisi") == null));
            Assert.DoesNotContain("PotBrisi", _app.Phone.Screen());
            _app.Home();
        }

        [Fact]
        public void EditOpensTheRouteBuilderOnTheSavedRoute()
        {
            // Saved from the builder with the geocoder's places (an entry takes the search typed into the last empty one).
            Seed("rt-izbrana", "PotIzbrana", ("0011", Road0011));
            OpenMyRoutes();
            _app.Phone.Command("tap NaPotiViewModel_AddNewRoute");
            foreach (var (place, row) in new[] { ("Vransko", "3305 Vransko"), ("Lukovica", "1225 Lukovica"), ("Trojane", "1222 Trojane") })
            {
                // Trojane is added as a via point; the other two places fill the start and end.
                if (place == "Trojane") _app.Phone.Command("tap RouteBuilderMapOverlayView_AddVia");
                _app.Phone.Command("type : = " + place);
                Tap(row);
            }
            _app.Phone.Command("type RouteEditor_RouteName = PotUredi");
            // Saved under the name typed just before.
            Tap("Save");

            // Edited while another route is selected, it opens with its start, via point and end, and no busy popup stays up.
            Tap("PotIzbrana");
            Assert.True(_app.Phone.WaitFor("Tracking - PotIzbrana"), _app.Phone.Screen());
            _app.Phone.Command("long PotUredi");
            _app.Phone.Command("tap edit");
            Assert.True(_app.Phone.WaitFor("<RouteEditor_RouteName: PotUredi>"), _app.Phone.Screen());
            // The entries must appear in this order in the dump.
            Assert.Matches("<: Lukovica>(.|\n)*<: Trojane>(.|\n)*<: Vransko>", _app.Phone.Screen());
            // The popup stack is read on the UI thread and polled until empty.
            Assert.True(Until(() => _app.Phone.Ui.Invoke(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count == 0)), _app.Phone.Screen());
            CloseBuilder();
        }

        [Fact]
        public void AnEventOnASectionDrivenAgainstItsChainageIsCountedDownFromTheSectionsStart()
        {
            // The section runs from chainage 25000 down to 19000: an event at 23000 in that direction is 2 km on.
            var section = new PathGeometryDescription { Odsek = "0011", StacionazaStart = 25000, StacionazaStop = 19000, RouteStacionazaStart = 0, RouteStacionazaStop = 6000 };
            // A route with only this section.
            var route = new UserRouteLegacy { Routing = new UserRouteDetails { PathGeometryDescription = new System.Collections.Generic.List<PathGeometryDescription> { section } } };
            // SmerStacionaza -1 puts the event in the direction of falling chainage.
            var dogodek = new Lanvatec.Owin.Common.GeoJSON.Feature<Data.Types.Dogodki>(new Data.Types.Dogodki { Id = "d", Odsek = "0011", Stacionaza = 23000, SmerStacionaza = -1 });
            // The event is wrapped as a "dogodki" content entry, the form LoadEvents takes.
            route.LoadEvents(new[] { Lanvatec.AppXam.Pages.ContentEntry.FormatEntry<object>("Okvara", dogodek, null, null, null, "dogodki", "d", null, null, null, null) });
            // From the section start at 25000 down to 23000 is 2000 m, added to the section's
            // route start of 0.
            Assert.Equal(2000, route.Events.Single().Data.Distance);
        }

        [Fact]
        public void SnappingFollowsARoadThatBendsAcrossNorth()
        {
            // 200 m at a bearing of 350, then 200 m at 10, driven with a fix every 20 m.
            var (x, y) = GisHelper.ConvertEpsg4326ToEpsg3912(14.5, 46.05);
            // The first leg runs 35 m west and 197 m north: about 200 m at a bearing near 350. The
            // second leg runs 35 m back east, near 10.
            var line = new (double x, double y)[] { (x, y), (x - 35, y + 197), (x, y + 394) };
            // Both legs have the same length, so the total is twice the first, about 400 m.
            var length = 2 * GisHelper.Length(line[0], line[1]);
            var snapping = new Routing.Snapping.RouteSnapping { SnapHistoryTimeLength = 60000 };
            snapping.LoadPathData(new[] { new Routing.Snapping.RouteSnappingDataItem
            {
                Geometry = new NetTopologySuite.Geometries.LineString(line.Select(c => new NetTopologySuite.Geometries.Coordinate(c.x, c.y)).ToArray()),
                Odsek = "N", StacionazaStop = length, RouteStacionazaStop = length, Direction = 1
            } });
            // Twenty fixes, from 0 m to 380 m along the line.
            for (var along = 0.0; along <= 380; along += 20)
            {
                var (from, to) = along < 200 ? (line[0], line[1]) : (line[1], line[2]);
                // f is the fraction along the current leg; at 200 m it restarts at 0 on the second
                // leg.
                var f = (along % 200) / 200;
                // Converted back to longitude and latitude for Snap.
                var (lon, lat) = GisHelper.Convert2Epsg4326(from.x + f * (to.x - from.x), from.y + f * (to.y - from.y));
                snapping.Snap(lon, lat, 5);
            }
            // The last fix is 380 m along, so the snapped chainage must fall within 10 m of it.
            Assert.InRange(snapping.LastSnapRouteStacionaza, 370, 390);
        }

        [Fact]
        public void RouteNotificationsAreSavedWithTheRouteOnClose()
        {
            Seed("rt-obvestila", "PotObvestila", ("0011", Road0011));
            OpenMyRoutes();
            _app.Phone.Command("long PotObvestila");
            _app.Phone.Command("tap notifications");
            Assert.True(_app.Phone.WaitFor("NotificationSettingsView_EnableNotifications"));
            // Switches notifications on, ticks Monday and Friday, and picks the evening period.
            foreach (var c in new[] { "tap (off)", "tap Monday", "tap Friday", "tap RouteEditor_Notifications_Evening", "tap OK" })
                _app.Phone.Command(c);
            Assert.True(Until(() => ServerRoute("rt-obvestila")?["Notifications"]?.AsArray().Count == 1));
            var n = ServerRoute("rt-obvestila")["Notifications"][0];
            // The two ticked days are stored as bits 1 and 16.
            Assert.Equal(1 | 16, (int)n["Days"]);
            // The evening period is 17:00 to 21:00, i.e. 61200 to 75600 seconds.
            Assert.Equal(17 * 3600, (int)n["StartSeconds"]);
            Assert.Equal(21 * 3600, (int)n["StopSeconds"]);

            // Switched off, the route is saved without notifications.
            _app.Phone.Command("long PotObvestila");
            _app.Phone.Command("tap notifications");
            // Tapping the switch again turns notifications off.
            _app.Phone.Command("tap (on)");
            _app.Phone.Command("tap OK");
            // The saved route must then hold an empty notifications array.
            Assert.True(Until(() => ServerRoute("rt-obvestila")?["Notifications"]?.AsArray().Count == 0));
            _app.Home();
        }

        [Fact]
        public void AReportedEventReachesTheReportsHubWithTheFixAndTheCallButtonDialsTheTrafficLine()
        {
            _app.Home();
            using var tracking = _app.Tracking(true);
            // Sends a GPS fix at 14.51, 46.06, the point the report must carry.
            _app.Phone.Command("gps 14.51 46.06 20 90");
            _app.Phone.Command("tap mid_kolobar_B.png");
            Assert.True(_app.Phone.WaitFor("MapEventReportView_Report"));
            _app.Phone.Command("tap mapevent_nesreca");
            // The opposite-direction choice is sent as direction 1.
            _app.Phone.Command("tap mapeventreportview_oppositedirection");
            _app.Phone.Command("tap MapEventReportView_Report");
            Assert.True(Until(() => Reports().Any(r => (string)r["type"] == "nesreca")));
            var report = Reports().Last(r => (string)r["type"] == "nesreca");
            Assert.Equal(1, (int)report["direction"]);
            // Longitude and latitude are compared to three decimals.
            Assert.Equal(14.51, (double)report["longitude"], 3);
            Assert.Equal(46.06, (double)report["latitude"], 3);
            Assert.DoesNotContain("MapEventReportView_Report", _app.Phone.Screen());

            // Report stays unsendable until a type is chosen; the call button dials the traffic-info line.
            _app.Phone.Command("tap mid_kolobar_B.png");
            // Count taken before, to show the call sends no report.
            var count = Reports().Length;
            _app.Phone.Command("tap MapEventReportView_Report");
            _app.Phone.Command("tap MapEventReport_Call");
            Assert.Contains("+38615550100", Xamarin.Essentials.PhoneDialer.Dialed);
            // With no type chosen, Report adds nothing.
            Assert.Equal(count, Reports().Length);
            _app.Phone.Command("back");
            _app.Home();
        }

        [Fact]
        public void WithoutTrackingTheReportButtonOnlyTellsItCannotLocate()
        {
            _app.Home();
            using var tracking = _app.Tracking(false);
            // The toasts present before the tap, so only new ones are checked.
            var toasts = Toasts();
            _app.Phone.Command("tap mid_kolobar_B.png");
            Assert.Contains("CouldNotLocate", NewToasts(toasts).LastOrDefault());
            Assert.DoesNotContain("MapEventReportView_Report", _app.Phone.Screen());
        }

        [Fact]
        public void PlayFetchesTheSpokenSummaryAndTheStatusDrivesThePlayIconAndToolbarStop()
        {
            Seed("rt-govor", "PotGovor", ("0011", Road0011), ("0012", Road0012));
            OpenMyRoutes();
            Tap("PotGovor");
            Assert.True(_app.Phone.WaitFor("NaPotiView_RoadClosed"));
            // Counted first, so exactly one more played item can be asserted.
            var played = HostAudioPlayer.Played.Count;
            _app.Phone.Command("tap btn_play_black");
            Assert.True(_app.Phone.WaitFor("[toolbar Stop]"), _app.Phone.Screen());
            Assert.Contains("btn_stop_black", _app.Phone.Screen());
            Assert.Equal(played + 1, HostAudioPlayer.Played.Count);
            // The played item is decoded as UTF-8 text and must contain the route's title.
            Assert.Contains("PotGovor", Encoding.UTF8.GetString(HostAudioPlayer.Played.Last()));

            _app.Phone.Command("tap toolbar Stop");
            Assert.True(_app.Phone.WaitFor("btn_play_black"));
            Assert.DoesNotContain("[toolbar Stop]", _app.Phone.Screen());

            // Played to its end, the audio reports Stopped as well.
            _app.Phone.Command("tap btn_play_black");
            Assert.True(_app.Phone.WaitFor("btn_stop_black"));
            // Waits up to 15 s for playback to end by itself.
            Assert.True(_app.Phone.WaitFor("btn_play_black", 15000));
            Assert.DoesNotContain("[toolbar Stop]", _app.Phone.Screen());
            _app.Home();
        }

        void OpenMyRoutes()
        {
            _app.Home();
            _app.Phone.Command("tap napotiview_myroutes");
            Assert.True(_app.Phone.WaitFor("NaPotiViewModel_AddNewRoute"), _app.Phone.Screen());
            // Pull to refresh, as the list is loaded once: the refresh view runs its command when it starts refreshing.
            _app.Phone.Ui.Invoke(() => Find<Xamarin.Forms.RefreshView>(Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Last()).IsRefreshing = true);
            // Lets the refresh finish before the caller looks for routes.
            _app.Phone.Settle();
        }

        void CloseBuilder()
        {
            // The builder's Back returns to My routes, which is waited for before going home.
            _app.Phone.Command("tap Back");
            Assert.True(_app.Phone.WaitFor("NaPotiViewModel_AddNewRoute"), _app.Phone.Screen());
            _app.Home();
        }

        void Tap(string text)
        {
            // Waits for the text first, so a missing item fails with the screen dump as the
            // message.
            Assert.True(_app.Phone.WaitFor(text), _app.Phone.Screen());
            _app.Phone.Command("tap " + text);
        }

        /// <summary>
        /// Depth-first search: the root itself if it is a T, otherwise the first match among its
        /// logical children; null when there is none.
        /// </summary>
        static T Find<T>(Xamarin.Forms.Element root) where T : Xamarin.Forms.Element =>
            root as T ?? ((Xamarin.Forms.IElementController)root).LogicalChildren.Select(Find<T>).FirstOrDefault(e => e != null);

        static JsonNode[] Reports()
        {
            // Parses a snapshot under the lock, so the hub can keep receiving while callers use
            // the array.
            lock (ReportsHub.Received) return ReportsHub.Received.Select(r => JsonNode.Parse(r)).ToArray();
        }

        HttpClient Server()
        {
            // A new client on each call, based on the server's bound URL.
            var http = new HttpClient { BaseAddress = new Uri(_app.Server.BoundUrl()) };
            // The access token is read on the UI thread from the signed-in user.
            var token = _app.Phone.Ui.Invoke(() => IoC.Get<Data.UserData>().User.AccessToken);
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return http;
        }

        JsonNode ServerRoute(string id)
        {
            var res = Server().GetAsync("/poti/" + id).Result;
            // Any non-success status, such as after a delete, gives null.
            return res.IsSuccessStatusCode ? JsonNode.Parse(res.Content.ReadAsStringAsync().Result) : null;
        }

        /// <summary>Saves a route for the app's user as the route editor does: the roads' lines as EPSG:3912 segments with their chainages, first and last point.</summary>
        void Seed(string id, string title, params (string odsek, double[][] line)[] roads)
        {
            // Invariant formatting keeps '.' as the decimal mark in the WKT.
            string F(double d) => d.ToString(CultureInfo.InvariantCulture);
            var segments = new JsonArray();
            // Route chainage so far; each road starts where the previous one ended.
            double stac = 0;
            foreach (var (odsek, line) in roads)
            {
                var xy = line.Select(p => GisHelper.ConvertEpsg4326ToEpsg3912(p[0], p[1])).ToList();
                // Sum of the EPSG:3912 distances between consecutive points: the road's length in
                // metres.
                var length = xy.Zip(xy.Skip(1), (a, b) => GisHelper.Length(a, b)).Sum();
                segments.Add(new JsonObject
                {
                    ["Odsek"] = odsek, ["StacionazaStart"] = 0, ["StacionazaStop"] = length, ["Direction"] = 1,
                    ["RouteStacionazaStart"] = stac, ["RouteStacionazaStop"] = stac + length,
                    ["WKT"] = "LINESTRING (" + string.Join(", ", xy.Select(c => F(c.x) + " " + F(c.y))) + ")"
                });
                stac += length;
            }
            var first = roads.First().line.First();
            var last = roads.Last().line.Last();
            JsonObject Point(string type, double[] p, double routeStac)
            {
                // Path description points are in EPSG:3912.
                var (x, y) = GisHelper.ConvertEpsg4326ToEpsg3912(p[0], p[1]);
                return new JsonObject { ["Type"] = type, ["X"] = x, ["Y"] = y, ["RouteStacionaza"] = routeStac };
            }
            // Waypoints are GeoJSON points in longitude and latitude.
            JsonObject Waypoint(double[] p, string name, int i, string odsek, double routeStac) => new JsonObject
            {
                ["type"] = "Feature",
                ["geometry"] = new JsonObject { ["type"] = "Point", ["coordinates"] = new JsonArray(p[0], p[1]) },
                ["properties"] = new JsonObject { ["Title"] = name, ["Odsek"] = odsek, ["Stacionaza"] = routeStac, ["routeIdx"] = i }
            };
            // The end waypoint's Stacionaza is the last road's own length, not the route total.
            var route = new JsonObject
            {
                ["Id"] = id, ["Title"] = title, ["Profile"] = "fastest", ["Notifications"] = new JsonArray(),
                ["Data"] = new JsonObject { ["type"] = "FeatureCollection", ["features"] = new JsonArray(Waypoint(first, "Od", 0, roads.First().odsek, 0), Waypoint(last, "Do", 1, roads.Last().odsek, (double)segments.Last()["StacionazaStop"])) },
                ["Routing"] = new JsonObject
                {
                    ["RouteLength"] = stac,
                    ["PathGeometryDescription"] = segments,
                    ["PathDescription"] = new JsonArray(Point("first", first, 0), Point("last", last, stac))
                }
            };
            // Posted with the user's token; the test fails here if the server rejects the route.
            Assert.True(Server().PostAsync("/poti/" + id, new StringContent(route.ToJsonString(), Encoding.UTF8, "application/json")).Result.IsSuccessStatusCode);
        }
    }
}
