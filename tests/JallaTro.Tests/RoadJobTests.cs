using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Caliburn.Micro;
using JallaTro.Host;
using Lanvatec.AppXam.Aggregators;
using Newtonsoft.Json.Linq;
using Server;
using Xunit;

namespace JallaTro.Tests
{
    /// <summary>
    /// Jobs on the road: route builder, guidance, on-event banner, event alerts and free ride, along the sample
    /// roads 0011 (Ljubljana - Trojane) and 0012 (Trojane - Vransko) and their events in the dogodki feed.
    /// </summary>
    [Collection("App")]
    public class RoadJobTests
    {
        readonly AppFixture _app;
        public RoadJobTests(AppFixture app) { _app = app; }

        Phone Phone => _app.Phone;

        void Gps(double lon, double lat, double bearing = 68) => _app.Gps(lon, lat, bearing);

        // Leftover guidance is closed; location tracking is turned on from the map's location button, as the consent
        // given at the start left it off.
        void TrackingOn()
        {
            _app.Home();
            if (Phone.Ui.Invoke(() => Caliburn.Micro.IoC.Get<ViewModels.ZemljevidWrapperViewModel>().NavigationActive)) CloseNavigation();
            if (Phone.Ui.Invoke(() => Caliburn.Micro.IoC.Get<Settings.Settings>().MonitorLocation)) return;
            foreach (var command in new[] { "tap mid_GPS_B", "tap TrackLocation (off)", "tap OK", "wait 1" }) Phone.Command(command);
        }

        void AtRoadStart() => Gps(14.585514, 46.082363);

        List<JObject> Source(string id) => Phone.Ui.Invoke(() => Phone.Map.Sources.TryGetValue(id, out var f) ? f.ToList() : new List<JObject>());

        static bool Spoken(string text)
        {
            lock (HostAudioPlayer.Played) return HostAudioPlayer.Played.Any(a => Encoding.UTF8.GetString(a).Contains(text));
        }

        // Searches a place and picks it as the destination.
        void RouteTo(string place, string description)
        {
            Phone.Command($"type Search: = {place}");
            Assert.True(Phone.WaitFor(description), Phone.Screen());
            Phone.Command($"tap {place}");
            Assert.True(Phone.WaitFor("MyRoutesView_Start"), Phone.Screen());
        }

        void CloseNavigation()
        {
            Phone.Command("tap (close)");
            Assert.True(SpinWait.SpinUntil(() => Source("way.line").Count == 0, 5000));
        }

        [Fact]
        public void RouteBuilderDrawsTheRouteWithViaPointAndClosureAndStartsGuidance()
        {
            TrackingOn();
            AtRoadStart();
            RouteTo("Vransko", "3305 Vransko");
            // Straight to Vransko there is no road: one line, start and end, a label with the time.
            Assert.True(SpinWait.SpinUntil(() => Source("way.labels").Count == 1, 5000));
            Assert.Equal(new[] { "start", "end" }, Source("way.points").Select(p => (string)p["properties"]["Type"]));
            Assert.Matches(@"\d+ min · 3\d\.\d km", Phone.Screen());
            // With the destination cleared there is no route: its line, the bar and Start go.
            Phone.Command("tap Close");
            Assert.True(SpinWait.SpinUntil(() => Source("way.line").Count == 0 && !Phone.Screen().Contains("MyRoutesView_Start"), 5000), Phone.Screen());
            Phone.Command("type : = Vransko");
            Assert.True(Phone.WaitFor("3305 Vransko"), Phone.Screen());
            Phone.Command("tap 3305 Vransko");
            Assert.True(Phone.WaitFor("MyRoutesView_Start"), Phone.Screen());

            // Via Trojane the route follows both roads, and the closure on 0012 shows in the bottom bar.
            Phone.Command("tap RouteBuilderMapOverlayView_AddVia");
            Phone.Command("type : = Trojane");
            Assert.True(Phone.WaitFor("1222 Trojane"), Phone.Screen());
            Phone.Command("tap 1222 Trojane");
            Assert.True(Phone.WaitFor("NAPOTIVIEW_ROADCLOSED"), Phone.Screen());
            Assert.Equal(new[] { "start", "via", "end" }, Source("way.points").Select(p => (string)p["properties"]["Type"]));
            Assert.Contains(Source("way.events"), e => (string)e["properties"]["Title"] == "Zaprta cesta pri Vranskem");
            // The feed is in EPSG:4326, so the events are drawn where they are, along the road.
            Assert.All(Source("way.events"), e => Assert.InRange((double)e["geometry"]["coordinates"][0], 14.5, 15.1));
            // Traffic colours: the queue and the accident make the stretch on 0011 critical, the stretch on 0012 is free.
            Assert.Equal(new[] { "#2E7D32", "#C62828" }, Source("way.line").Select(f => (string)f["properties"]["Color"]).Where(c => c != null).Distinct().OrderBy(c => c));

            Phone.Command("tap MyRoutesView_Start");
            Assert.True(Phone.WaitFor("NaPotiView_RoadClosed"), Phone.Screen());
            Assert.DoesNotContain("MyRoutesView_Start", Phone.Screen());
            CloseNavigation();
        }

        [Fact]
        public void GuidanceShowsProgressAndEventsSpeaksAndReroutesOffTheRoute()
        {
            TrackingOn();
            // 150 m beside the road's start, out of the snapper's reach: the first fix on the road only seeds it.
            Gps(14.58449, 46.08351);
            RouteTo("Lukovica", "1225 Lukovica");
            Phone.Command("tap MyRoutesView_Start");
            Assert.True(Phone.WaitFor("19.5 km ⋅"), Phone.Screen());
            Assert.Contains("Zastoj 2 km.", Phone.Screen());
            Assert.Contains("+10 min", Phone.Screen());
            Assert.Matches(@"Arrival \d\d:\d\d", Phone.Screen());

            // Driving on along the road, 20 m a fix: the remaining distance shrinks.
            for (var i = 1; i <= 6; i++)
                Gps(14.585514 + i * 20 * 1.102e-5, 46.082363 + i * 20 * 4.72e-6, 58);
            Assert.True(SpinWait.SpinUntil(() => _app.Km(@"(\d+\.\d) km ⋅") <= 19.4, 5000), Phone.Screen());
            // On the road, from that first fix on, the route is not computed again.
            Assert.InRange((double)Source("way.line").First()["geometry"]["coordinates"][0][0], 14.58, 14.59);

            // A new event on the route (the accident past Lukovica moved to 15 km) is spoken at once, as auto-play is on.
            var feed = Path.Combine(_app.ServerData, "feeds", "dogodki.json");
            var original = File.ReadAllText(feed);
            var events = IoC.Get<IEventAggregator>();
            File.WriteAllText(feed, original.Replace("\"Stacionaza\":22000,", "\"Stacionaza\":15000,").Replace("\"dogodki-14\"", "\"dogodki-15\"").Replace("Nesreča pred Trojanami", "Nesreča pri Blagovici"));
            try
            {
                events.PublishOnBackgroundThread(new LoadData<Data.Types.Dogodki> { Refresh = true });
                Assert.True(SpinWait.SpinUntil(() => Spoken("Nesreča pri Blagovici"), 5000));
            }
            finally
            {
                File.WriteAllText(feed, original);
                events.PublishOnBackgroundThread(new LoadData<Data.Types.Dogodki> { Refresh = true });
            }

            Phone.Command("tap btn_play_black");
            Assert.True(SpinWait.SpinUntil(() => Spoken("Zastoj pred Trojanami"), 5000));

            // Off the road for longer than RouteRecalculationTimeThreshold (3 s here), the route is computed again from the
            // nearest place (Prešernov trg).
            var settings = IoC.Get<Settings.Settings>();
            var threshold = settings.RouteRecalculationTimeThreshold;
            settings.RouteRecalculationTimeThreshold = 3000;
            try
            {
                for (var i = 0; i < 24 && ((double)Source("way.line").First()["geometry"]["coordinates"][0][0]) > 14.51; i++)
                    Gps(14.56 - i * 0.001, 46.10 + i * 0.0005, 300);
                Assert.True(SpinWait.SpinUntil(() => Math.Abs((double)Source("way.line").First()["geometry"]["coordinates"][0][0] - 14.5058) < 0.001, 5000));
            }
            finally { settings.RouteRecalculationTimeThreshold = threshold; }
            Assert.Contains("Lukovica", Phone.Screen());
            // Re-routes asked for by the last off-route fixes land before the close.
            Phone.Command("wait 2");
            CloseNavigation();
            Assert.DoesNotContain("Arrival", Phone.Screen());
        }

        [Fact]
        public void OnAQueueTheBannerShowsTheDistanceAndTimeToItsEnd()
        {
            TrackingOn();
            Gps(14.72, 46.1299);
            Gps(14.729904, 46.132476);
            Assert.True(Phone.WaitFor("še 1.0 km ⋅"), Phone.Screen());
            Assert.Contains("RemainingDistance_MapEvent", Phone.Screen());
            // Six minutes on, the cached time is too old: the next fix asks again, and the one after shows the time.
            Phone.Ui.Invoke(() => IoC.Get<ViewModels.Other.NaDogodkuViewModel>().eventDict["dogodki-11"].TimeStamp = DateTime.Now.AddMinutes(-6));
            Gps(14.7305, 46.13265);
            Gps(14.731, 46.1328);
            Assert.True(Phone.WaitFor("še 0.8 km ⋅"), Phone.Screen());
            // Leaving the queue hides the banner.
            Gps(14.5, 46.05, 200);
            Assert.True(SpinWait.SpinUntil(() => !Phone.Screen().Contains("še "), 5000), Phone.Screen());
        }

        [Fact]
        public void EventAlertsComeInPriorityThenDistanceOrderAreSpokenAndWrongWayHasItsOwnCard()
        {
            TrackingOn();
            // 4 km before an accident (warning) and 14 km before a closure (danger): the closure comes first.
            Gps(14.79, 46.1474);
            Assert.True(Phone.WaitFor("Zaprta cesta pri Vranskem"), Phone.Screen());
            Assert.DoesNotContain("Nesreča pred Trojanami", Phone.Screen());
            Assert.Contains("PopolnaZapora", Phone.Screen());
            Assert.True(SpinWait.SpinUntil(() => Spoken("Zaprta cesta pri Vranskem"), 5000));
            Phone.Command("tap (close)");
            Assert.True(Phone.WaitFor("Nesreča pred Trojanami"), Phone.Screen());
            Assert.Matches(@"InArea 4(\.\d)? km", Phone.Screen());
            Phone.Command("tap (close)");

            // A wrong-way driver: its own card and sound.
            Gps(14.98684, 46.21246);
            Assert.True(Phone.WaitFor("Voznik v napačni smeri"), Phone.Screen());
            Assert.Contains("wrongway_W.png", Phone.Screen());
            Assert.True(SpinWait.SpinUntil(() => { lock (AudioFiles.Requested) return AudioFiles.Requested.Contains("kontravoznja.wav"); }, 5000));
            Phone.Command("tap (close)");
            Gps(14.5, 46.05, 200);
        }

        [Fact]
        public void FreeRideListsNearbyEventsByDistanceOnEachFixAndSpeaksThem()
        {
            TrackingOn();
            Gps(14.96278, 46.205772);
            Phone.Command("tap FreerideView");
            Assert.True(Phone.WaitFor("Cesta je zaprta."), Phone.Screen());
            string Order() => string.Join(",", new[] { "Cesta je zaprta.", "Na avtocesti vozi" }.OrderBy(t => Phone.Screen().IndexOf(t)));
            Assert.Equal("Cesta je zaprta.,Na avtocesti vozi", Order());

            // A kilometre off the road near the wrong-way driver: it is now the nearest.
            Gps(14.9844, 46.221);
            Assert.True(SpinWait.SpinUntil(() => Order() == "Na avtocesti vozi,Cesta je zaprta.", 5000), Phone.Screen());
            Assert.DoesNotContain("Na obvoznici zastoj", Phone.Screen());

            Phone.Command("tap btn_play_light");
            Assert.True(SpinWait.SpinUntil(() => Spoken("M2") && Spoken("Voznik v napačni smeri"), 5000));

            // A tap on an event opens its card on the map; closing the card brings the list back.
            Phone.Command("tap Cesta je zaprta.");
            Assert.True(Phone.WaitFor("== ZemljevidWrapperView"), Phone.Screen());
            Assert.Contains("Cesta je zaprta.", Phone.Screen());
            Phone.Command("tap (close)");
            Assert.True(Phone.WaitFor("== ContentPage: FreerideView"), Phone.Screen());
            Phone.Command("back");
        }
    }
}
