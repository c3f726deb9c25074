/*
 * Drives the dashboard tiles and each content list through the phone host's text commands and
 * screen dump. Its assertions cover rendered text, navigation stack depth and the map camera. Open
 * goes home first and taps the menu, so a test starts from the map; most tests end with Home so
 * the shared fixture is left on the map for the next class. WithEvents edits the server's events
 * feed file for one test body, restores it in finally, and publishes a refresh load so the app
 * drops the edited data. The timeout test points the aggregator at a listener that never answers
 * and restores the shared settings afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using Caliburn.Micro;
using JallaTro.Host;
using Lanvatec.AppXam.Aggregators;
using Server;
using Xamarin.Forms;
using Xunit;

namespace JallaTro.Tests
{
    /// <summary>The dashboard and its content lists: events, roadworks, cameras, bora, border crossings, rest areas and travel times, and the list timeout.</summary>
    [Collection("App")]
    public class ContentJobTests
    {
        /// <summary>
        /// Tile names in the order the dashboard lays them out: index i must sit at row i/3, column
        /// i%3. For example, index 7 (Content_Vinjete) sits at row 2, column 1.
        /// </summary>
        static readonly string[] Tiles = { "Content_Dogodki", "Content_DeloNaCesti", "Content_Kamere", "Content_Burja", "Content_MejniPrehodi",
            "Content_Pocivalisca", "Content_PotovalniCasi", "Content_Vinjete", "Content_PrometniKoledar", "SettingsView", "Content_Kontakti", "AboutView" };

        readonly AppFixture _app;
        public ContentJobTests(AppFixture app) { _app = app; }

        string Screen => _app.Phone.Screen();
        /// <summary>
        /// Navigation state is UI state, so it is read on the UI thread. The dashboard does not add
        /// to this count, as the back test shows: the count is still 1 with the dashboard open.
        /// </summary>
        int StackCount => _app.Phone.Ui.Invoke(() => Application.Current.MainPage.Navigation.NavigationStack.Count);
        /// <summary>
        /// The vignette tile serves as the sign that the dashboard is on screen.
        /// </summary>
        bool DashboardShown => Screen.Contains("[Content_Vinjete]");

        void Open(string tile)
        {
            _app.Home();
            _app.Phone.Command("tap Meni");
            // The tile is tapped only once it appears in the screen dump.
            Assert.True(_app.Phone.WaitFor("[" + tile + "]"));
            _app.Phone.Command("tap " + tile);
        }

        /// <summary>A pull to refresh on the list shown.</summary>
        void Pull() => _app.Phone.Ui.Invoke(() => ((Element)((ContentPage)Application.Current.MainPage.Navigation.NavigationStack.Last()).Content)
            .FindByName<RefreshView>("ContainerRefresh").IsRefreshing = true);

        /// <summary>Rewrites the server's events feed for the test's span, then puts the sample back and has the app fetch it again.</summary>
        void WithEvents(Action<JsonArray> edit, Action test)
        {
            var file = Path.Combine(_app.ServerData, "feeds", "dogodki.json");
            var original = File.ReadAllText(file);
            var feed = JsonNode.Parse(original);
            // The edit changes the nodes inside the parsed feed in place, so the serialized feed
            // below carries the changes.
            edit(feed["features"].AsArray());
            File.WriteAllText(file, feed.ToJsonString());
            try { test(); }
            finally
            {
                // The sample is restored before the refresh is published, so the app refetches the
                // original events and not the edited ones.
                File.WriteAllText(file, original);
                IoC.Get<IEventAggregator>().PublishOnBackgroundThread(new LoadData<Data.Types.Dogodki> { Refresh = true });
                _app.Home();
            }
        }

        /// <summary>
        /// Twelve tiles in a three-column grid fill rows 0 to 3.
        /// </summary>
        [Fact]
        public void DashboardShowsTwelveTilesInRowsOfThree()
        {
            _app.Home();
            _app.Phone.Command("tap Meni");
            Assert.True(_app.Phone.WaitFor("[AboutView]"));
            Assert.Contains("Welcome", Screen);
            var cells = _app.Phone.Ui.Invoke(() =>
            {
                var lines = Host.Screen.Draw().Lines;
                return Tiles.Select(t =>
                {
                    // Starts from the last line with the tile's text and climbs parents until it
                    // reaches the grid that holds all twelve tiles. The row and column read are
                    // then those of the tile's direct child of that grid, not of an inner element.
                    Element e = lines.Last(l => l.Text == "[" + t + "]").Element;
                    while (!(e.Parent is Grid g && g.Children.Count == Tiles.Length)) e = e.Parent;
                    return (Grid.GetRow((BindableObject)e), Grid.GetColumn((BindableObject)e));
                }).ToList();
            });
            // The expected cells are (0,0), (0,1), (0,2), (1,0) and so on up to (3,2).
            Assert.Equal(Enumerable.Range(0, Tiles.Length).Select(i => (i / 3, i % 3)), cells);
            _app.Home();
        }

        [Fact]
        public void MapButtonAndBackReturnToTheMapAsRoot()
        {
            Open("Content_DeloNaCesti");
            Assert.True(_app.Phone.WaitFor("[toolbar Map]"));
            _app.Phone.Command("tap toolbar Map");
            Assert.Equal(1, StackCount);
            Assert.StartsWith("== ZemljevidWrapperView", Screen);
            Assert.False(DashboardShown);

            // Back closes the pushed list, then the dashboard, and leaves the map in place.
            Open("Content_DeloNaCesti");
            // Waiting for a roadworks row proves the list page was pushed before back is sent.
            Assert.True(_app.Phone.WaitFor("Izmenično enosmerni promet."));
            _app.Phone.Command("back");
            Assert.Equal(1, StackCount);
            Assert.True(DashboardShown);
            _app.Phone.Command("back");
            Assert.False(DashboardShown);
            Assert.StartsWith("== ZemljevidWrapperView", Screen);
            Assert.Equal(1, StackCount);
        }

        [Fact]
        public void EventsListGroupsTheLast12HoursNewestFirstWithoutBorderCrossingsAndOpensTheCard()
        {
            var now = DateTime.UtcNow;
            // Hours before now, keyed by event id; any other feature is set 30 hours back. Ids 1,
            // 4 and 3 thus fall inside the last 12 hours and id 2 falls outside.
            var hoursAgo = new System.Collections.Generic.Dictionary<string, int> { ["dogodki-1"] = 1, ["dogodki-3"] = 3, ["dogodki-4"] = 2, ["dogodki-2"] = 20 };
            WithEvents(features =>
            {
                foreach (var f in features)
                    f["properties"]["Updated"] = now.AddHours(-(hoursAgo.TryGetValue((string)f["properties"]["Id"], out var h) ? h : 30)).ToString("o");
            }, () =>
            {
                Open("Content_Dogodki");
                Assert.True(_app.Phone.WaitFor("Nesreča"));
                // The pull makes the app fetch the edited feed instead of the events it already
                // holds.
                Pull();
                bool Ordered()
                {
                    var s = Screen;
                    // Ordered is true only when all five texts are on screen and their positions
                    // rise in the listed order: the recent header, two recent events newest first,
                    // the older header, then the older event.
                    var at = new[] { "CONTENT_DOGODKI_LAST12H", "Zastoj", "Nesreča", "CONTENT_DOGODKI_OTHER", "Zaprta cesta" }.Select(t => s.IndexOf(t)).ToList();
                    return !at.Contains(-1) && at.SequenceEqual(at.OrderBy(i => i));
                }
                // SpinUntil polls for up to five seconds, and the screen dump becomes the failure
                // message.
                Assert.True(SpinWait.SpinUntil(Ordered, 5000), Screen);
                Assert.DoesNotContain("Mejni prehod", Screen);

                _app.Phone.Command("tap Nesreča");
                Assert.True(_app.Phone.WaitFor("Promet poteka po enem pasu."));
                Assert.StartsWith("== ZemljevidWrapperView", Screen);
                Assert.Equal(1, StackCount);
                // Opening an event card pops the lists and centres the map on the event, here
                // within 0.0001 degrees of 13.7301, 45.5481.
                Assert.InRange(_app.Phone.Map.Lon, 13.7300, 13.7302);
                Assert.InRange(_app.Phone.Map.Lat, 45.5480, 45.5482);

                // Back from the card reopens the list.
                _app.Phone.Command("back");
                Assert.True(_app.Phone.WaitFor("CONTENT_DOGODKI_LAST12H"));
            });
        }

        [Fact]
        public void RoadworksListOpensTheCard()
        {
            Open("Content_DeloNaCesti");
            Assert.True(_app.Phone.WaitFor("Zaprt prehitevalni pas."));
            _app.Phone.Command("tap Zaprt prehitevalni pas.");
            // The card's back control marks that the card is drawn.
            Assert.True(_app.Phone.WaitFor("(Back)"));
            Assert.Contains("Zaprt prehitevalni pas.", Screen);
            Assert.Equal(1, StackCount);
            _app.Home();
        }

        [Fact]
        public void CamerasGoFromRegionsToTheRegionsCamerasToTheCardWithItsImage()
        {
            Open("Content_Kamere");
            Assert.True(_app.Phone.WaitFor("Štajerska"));
            _app.Phone.Command("tap Ljubljana");
            Assert.True(_app.Phone.WaitFor("== ContentPage: Ljubljana =="));
            // Only the Ljubljana region's camera is listed: kamere-1 appears and kamere-2 does
            // not.
            Assert.True(_app.Phone.WaitFor("kamere-1.png"));
            Assert.DoesNotContain("kamere-2.png", Screen);

            _app.Phone.Command("tap Kamera");
            Assert.True(_app.Phone.WaitFor("Ljubljana - obvoznica"));
            // Captures the dt query value of the camera image link on the bound test server.
            var dt = new Regex(Regex.Escape("[img " + _app.Server.BoundUrl() + "/images/kamere-1.png?dt=") + @"(\d+)\]").Match(Screen);
            Assert.True(dt.Success, Screen);
            // The link changes once a minute: its value is a whole minute.
            Assert.Equal(0, long.Parse(dt.Groups[1].Value) % TimeSpan.TicksPerMinute);
            _app.Home();
        }

        [Fact]
        public void BoraCardShowsTheGustsAndLinksTheChart()
        {
            Open("Content_Burja");
            Assert.True(_app.Phone.WaitFor("Podnanos"));
            _app.Phone.Command("tap Podnanos");
            Assert.True(_app.Phone.WaitFor("80 km/h"));
            var archive = IoC.Get<Settings.Settings>().BurjaArchiveUrl;
            // The chart link is the archive URL with the bora feature's group key and a dt
            // parameter.
            Assert.Contains($"[img {archive}?groupKey=burja-1&dt=", Screen);
            _app.Home();
        }

        [Fact]
        public void BorderCrossingsListTheCrossingEventsAndEndWithTheNoIssuesRow()
        {
            Open("Content_MejniPrehodi");
            // The no-issues row at the end marks a fully drawn list, so the checks below see every
            // row.
            Assert.True(_app.Phone.WaitFor("MejniPrehodi_OthersNoIssues"));
            Assert.Contains("Mejni prehod Šentilj", Screen);
            Assert.DoesNotContain("Nesreča", Screen);

            // With isMejniPrehod false on every event, no crossing event remains, so the list
            // falls back to the plain no-issues row.
            WithEvents(features => { foreach (var f in features) f["properties"]["isMejniPrehod"] = false; }, () =>
            {
                Open("Content_MejniPrehodi");
                Assert.True(_app.Phone.WaitFor("(mejni_prehod)"));
                Pull();
                Assert.True(_app.Phone.WaitFor("MejniPrehodi_NoIssues"));
                Assert.DoesNotContain("Šentilj", Screen);
            });
        }

        [Fact]
        public void RestAreaCardShowsHoursTruckSpacesAndAmenities()
        {
            Open("Content_Pocivalisca");
            Assert.True(_app.Phone.WaitFor("Počivališče Lopata"));
            _app.Phone.Command("tap Počivališče Lopata");
            Assert.True(_app.Phone.WaitFor("Truck parking spaces: 12"));
            var s = Screen;
            Assert.Contains("Open 0-24", s);
            // Amenities are drawn as image tokens named after their keys; wifi is not one of this
            // rest area's amenities.
            foreach (var amenity in new[] { "bar", "bencinski_servis", "sanitarije" }) Assert.Contains($"[img {amenity}]", s);
            Assert.DoesNotContain("[img wifi]", s);
            _app.Home();
        }

        [Fact]
        public void TravelTimesShowActualTimeDelayAndTrendAndStayOnTheList()
        {
            Open("Content_PotovalniCasi");
            Assert.True(_app.Phone.WaitFor("70 min (+10 min)"));
            var s = Screen;
            Assert.Contains("80 min", s);
            // Only the rising route shows the trend arrow.
            Assert.Single(Regex.Matches(s, @"\(ArrowUp\)"));
            // The single arrow sits after the Ljubljana - Koper title, so it belongs to that route
            // or a later one.
            Assert.True(s.IndexOf("Ljubljana - Koper") < s.IndexOf("(ArrowUp)"));

            // Tapping a route only reports a selection: the list stays pushed at depth 2 instead
            // of opening a card.
            Assert.StartsWith("selected", _app.Phone.Command("tap Ljubljana - Koper"));
            Assert.Equal(2, StackCount);
            Assert.Contains("== ContentPage: Content_PotovalniCasi ==", Screen);
            _app.Home();
        }

        [Fact]
        public void AListWithoutDataInTimeShowsTheTimeoutMessageAndGoesBack()
        {
            Open("Content_Burja");
            Assert.True(_app.Phone.WaitFor("Podnanos"));
            // A pull to refresh against an aggregator that takes the request and never answers.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            var settings = IoC.Get<Settings.Settings>();
            var agg = IoC.Get<Lanvatec.AppXam.Aggregators.Settings>();
            // The old values are saved for the finally block, because these settings are shared by
            // every test in the collection.
            var (timeout, url) = (settings.ContentTimeout, agg.Url);
            settings.ContentTimeout = TimeSpan.FromSeconds(1);
            agg.Url = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/agg";
            // Counts under a lock on the list itself, since alerts may be recorded from another
            // thread while the test reads it.
            int Timeouts() { lock (HostAlerts.Shown) return HostAlerts.Shown.Count(a => a == "Warning: TimeoutMessage"); }
            var shown = Timeouts();
            try
            {
                // Left while it loads, the list does not time out later over another screen.
                Pull();
                _app.Phone.Command("back");
                // 1.5 s is past the one-second timeout, so a timer still running for the left list
                // would already have raised its alert.
                Thread.Sleep(1500);
                Assert.Equal(shown, Timeouts());

                _app.Phone.Command("tap Content_Burja");
                Assert.True(_app.Phone.WaitFor("Podnanos"));
                Pull();
                // After the second pull the timeout alert appears, and the list pops back until
                // only the map remains on the stack.
                Assert.True(SpinWait.SpinUntil(() => Timeouts() > shown, 5000));
                Assert.True(SpinWait.SpinUntil(() => StackCount == 1, 5000));
            }
            finally
            {
                (settings.ContentTimeout, agg.Url) = (timeout, url);
                silent.Stop();
                _app.Home();
            }
        }
    }
}
