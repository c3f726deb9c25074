/*
 * Drives the information screens through the fixture's simulated phone and checks the results. It
 * checks the screen text and the records kept of launched links, opened browser pages, dialled
 * numbers and played audio. OpenTile always goes home and opens the menu first, so each test
 * starts from the same screen, and each test goes home again on a normal finish. The calendar test
 * rewrites the calendar feed file in the server's data and makes the aggregator fetch it again.
 * Its finally block puts the file back and fetches again, because the other tests in the "App"
 * collection share the same app and server. The report test changes the feed file's write time and
 * the TZ variable, and Current looks up the view model of the topmost page.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using Caliburn.Micro;
using JallaTro.Host;
using JallaTro.ViewModels.Content;
using Lanvatec.AppXam.Aggregators;
using Server;
using Xunit;

namespace JallaTro.Tests
{
    /// <summary>Vignettes, traffic calendar, traffic report, contacts and about.</summary>
    [Collection("App")]
    public class InfoJobTests
    {
        /// <summary>
        /// One fixture is shared by every test in the collection, so anything a test leaves on
        /// screen or in the server data is what the next test starts from.
        /// </summary>
        readonly AppFixture _app;
        public InfoJobTests(AppFixture app) { _app = app; }

        /// <summary>
        /// Joins the server's bound base address with a path, e.g. "/kolofon", to give the exact
        /// URL the app is expected to open.
        /// </summary>
        string Url(string path) => _app.Server.BoundUrl() + path;

        /// <summary>
        /// Opens a menu tile by its text from whatever screen is current.
        /// </summary>
        void OpenTile(string tile)
        {
            // Going home first makes the menu tap work even when a previous test left another page
            // open.
            _app.Home();
            _app.Phone.Command("tap Meni");
            // The tile is waited for before it is tapped, so a slow menu fails here with a clear
            // assertion rather than tapping nothing.
            Assert.True(_app.Phone.WaitFor(tile));
            _app.Phone.Command("tap " + tile);
        }

        [Fact]
        public void VignetteTabsOpenTheirLinks()
        {
            // The vignette page opens on the e-vignette description.
            OpenTile("Content_Vinjete");
            Assert.True(_app.Phone.WaitFor("VinjeteView_EVinjete_Description"));
            _app.Phone.Command("tap AboutView_MoreButton");
            // The "more" button hands its link to the launcher; Launcher.Opened records each URI,
            // and the newest is checked.
            Assert.Equal(Url("/vinjete/evinjeta"), Xamarin.Essentials.Launcher.Opened.Last().ToString());

            _app.Phone.Command("tap VinjeteView_Class1_Short");
            // The class 1 tab shows its motorcycle image and has no link button, so the button
            // must be absent from the screen dump.
            Assert.Contains("vinjete_Vinjete_L_motor.jpg", _app.Phone.Screen());
            Assert.DoesNotContain("[VinjeteView_Button]", _app.Phone.Screen());

            _app.Phone.Command("tap VinjeteView_Class2B_Short");
            _app.Phone.Command("tap VinjeteView_Button");
            // The class 2B tab has the button, and it opens the vehicles page.
            Assert.Equal(Url("/vinjete/vozila"), Xamarin.Essentials.Launcher.Opened.Last().ToString());
            _app.Home();
        }

        [Fact]
        public void CalendarShowsDayForecastsAndPagesMonths()
        {
            // Whole months around today, each day's texts naming its date; today is red in the morning.
            var today = DateTime.Today;
            // The feed file lives in the fixture server's data folder, and the aggregator reads it
            // through the server.
            var path = Path.Combine(_app.ServerData, "feeds", "koledar.json");
            // Kept so the finally block can restore the shared feed for later tests.
            var original = File.ReadAllText(path);
            var agg = IoC.Get<DataAggregator>();
            // Single fails the test if no registered type, or more than one, has the content name
            // "koledar".
            var rt = agg.GetRegisteredTypes().Single(t => t.ContentName == "koledar");
            // Writes one GeoJSON feature per day, from first up to but not including end, then
            // makes the aggregator fetch it. Each day's morning and afternoon texts carry its
            // date, so the screen shows which day is displayed.
            void Feed(DateTime first, DateTime end)
            {
                var features = new JsonArray();
                for (var d = first; d < end; d = d.AddDays(1))
                {
                    // A midnight ISO timestamp built with the invariant culture, so the feed does
                    // not depend on the test machine's locale.
                    var iso = d.ToString("yyyy-MM-dd'T'00:00:00", CultureInfo.InvariantCulture);
                    features.Add(new JsonObject
                    {
                        ["type"] = "Feature", ["geometry"] = null,
                        ["properties"] = new JsonObject
                        {
                            ["startTime"] = iso, ["ContentName"] = "koledar", ["Id"] = "koledar-" + iso,
                            ["AmebisItem"] = new JsonObject
                            {
                                ["datum"] = iso, ["statusMorning"] = d == today ? "red" : "green", ["statusAfternoon"] = "yellow",
                                ["opisMorning"] = $"am {d:yyyy-MM-dd}", ["opisAfternoon"] = $"pm {d:yyyy-MM-dd}"
                            }
                        }
                    });
                }
                // The whole file is replaced by a FeatureCollection that holds only the generated
                // days.
                File.WriteAllText(path, new JsonObject { ["type"] = "FeatureCollection", ["features"] = features, ["properties"] = new JsonObject { ["ContentName"] = "koledar" } }.ToJsonString());
                // Wait blocks until the new data is loaded, so the calendar opened next sees it.
                agg.FetchNewDataForType(rt).Wait();
            }
            // Covers three months back through one month ahead. For a date in June, this runs from
            // 1 March up to 1 August, which is excluded, so March to July.
            Feed(new DateTime(today.Year, today.Month, 1).AddMonths(-3), new DateTime(today.Year, today.Month, 1).AddMonths(2));
            try
            {
                OpenTile("Content_PrometniKoledar");
                Assert.True(_app.Phone.WaitFor($"am {today:yyyy-MM-dd}"));
                Assert.Contains($"pm {today:yyyy-MM-dd}", _app.Phone.Screen());
                // The month header is shown as its resource key with the month number, then the
                // year.
                Assert.Contains($"prometnikoledarview_month{today.Month} {today.Year}", _app.Phone.Screen());
                // SelectedDay is read on the UI thread through the phone's dispatcher.
                var colours = _app.Phone.Ui.Invoke(() => Current<PrometniKoledarViewModel>().SelectedDay);
                var resources = IoC.Get<JallaTro.Resources.ResourcesManager>();
                // Today was fed as red in the morning and yellow in the afternoon, so the day's
                // colours must be those resources.
                Assert.Equal((resources.ColorRed, resources.ColorYellow), (colours.MorningColor, colours.AfternoonColor));
                // A width change (the view's resize) gives each page the height of its six weeks, as the load does.
                var pages = _app.Phone.Ui.Invoke(() => { var vm = Current<PrometniKoledarViewModel>(); vm.DayWidth = 40; return vm.Data.Select(m => m.TotalHeight).ToList(); });
                // Every month page must be 180 high, six rows of 30, once DayWidth is 40.
                Assert.All(pages, h => Assert.Equal(30 * 6, h));

                // Picks a different day of the same month: the 1st, or the 2nd when today is the
                // 1st.
                var other = new DateTime(today.Year, today.Month, today.Day == 1 ? 2 : 1);
                // Days are tapped by the number printed on them.
                _app.Phone.Command("tap " + other.Day);
                Assert.Contains($"am {other:yyyy-MM-dd}", _app.Phone.Screen());

                // A page turn stays within the year: January pages forward, other months back.
                var step = today.Month > 1 ? -1 : 1;
                _app.Phone.Command(step < 0 ? "tap ChevronLeft" : "tap ChevronRight");
                // The expected header comes from the same step. For 15 March the step is -1, which
                // gives February of the same year.
                var turned = today.AddMonths(step);
                Assert.Contains($"prometnikoledarview_month{turned.Month} {turned.Year}", _app.Phone.Screen());

                // The today button returns to today's month and day after the page turn.
                _app.Phone.Command("tap PrometniKoledarView_Now");
                Assert.Contains($"prometnikoledarview_month{today.Month} {today.Year}", _app.Phone.Screen());
                Assert.Contains($"am {today:yyyy-MM-dd}", _app.Phone.Screen());

                // A day chosen two months back is kept, and the next visit adds the months up to today to open on it.
                if (today.Month > 3)
                {
                    _app.Phone.Command("tap ChevronLeft");
                    _app.Phone.Command("tap ChevronLeft");
                    _app.Phone.Command("tap 1");
                    _app.Home();
                    OpenTile("Content_PrometniKoledar");
                    Assert.True(_app.Phone.WaitFor($"am {today:yyyy-MM-dd}"), _app.Phone.Screen());
                }

                // Left while it loads, the calendar does not time out later over another screen.
                var silent = new TcpListener(IPAddress.Loopback, 0);
                silent.Start();
                var settings = IoC.Get<Settings.Settings>();
                var aggSettings = IoC.Get<Lanvatec.AppXam.Aggregators.Settings>();
                // The original values are saved so the finally block can restore them for the
                // other tests.
                var (timeout, url, eachTime) = (settings.ContentTimeout, aggSettings.Url, rt.RequestsEachTime);
                // Counts timeout warnings shown so far, locking the shared list while it is
                // counted.
                int Timeouts() { lock (HostAlerts.Shown) return HostAlerts.Shown.Count(a => a == "Warning: TimeoutMessage"); }
                var shown = Timeouts();
                try
                {
                    (settings.ContentTimeout, aggSettings.Url, rt.RequestsEachTime) = (TimeSpan.FromSeconds(1), "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/agg", true);
                    OpenTile("Content_PrometniKoledar");
                    _app.Phone.Command("back");
                    // Waits 1.5 s, longer than the 1 s timeout, so any late timeout has had time
                    // to appear; the count must not have grown.
                    Thread.Sleep(1500);
                    Assert.Equal(shown, Timeouts());
                }
                finally
                {
                    (settings.ContentTimeout, aggSettings.Url, rt.RequestsEachTime) = (timeout, url, eachTime);
                    silent.Stop();
                }

                // A feed without today's month opens on its first day, and the today button stays there.
                var gap = new DateTime(today.Year, today.Month, 1).AddMonths(today.Month > 1 ? -1 : 1);
                // The feed holds just that one month.
                Feed(gap, gap.AddMonths(1));
                OpenTile("Content_PrometniKoledar");
                Assert.True(_app.Phone.WaitFor($"am {gap:yyyy-MM-dd}"), _app.Phone.Screen());
                _app.Phone.Command("tap PrometniKoledarView_Now");
                Assert.Contains($"am {gap:yyyy-MM-dd}", _app.Phone.Screen());
            }
            finally
            {
                // Restores the shared feed file and reloads it even when an assertion above
                // failed.
                File.WriteAllText(path, original);
                agg.FetchNewDataForType(rt).Wait();
                _app.Home();
            }
        }

        [Fact]
        public void TrafficReportShowsSectionsAndPlaysAndStopsTheRecording()
        {
            // Starts from home, where the report tile is tapped directly.
            _app.Home();
            // A report from 23:30 UTC shows the day and the time it has in Ljubljana.
            var feed = Path.Combine(_app.ServerData, "feeds", "porocilo.json");
            // Sets the write time to 23:30 UTC tomorrow. In Ljubljana, at UTC+1 or UTC+2, that is
            // 00:30 or 01:30 on the day after, so the shown date differs from the UTC date.
            File.SetLastWriteTimeUtc(feed, DateTime.UtcNow.Date.AddDays(1).AddHours(23.5));
            var tz = Environment.GetEnvironmentVariable("TZ");
            // TZ selects the local zone on Unix-like systems. The saved value is put back in the
            // finally block.
            Environment.SetEnvironmentVariable("TZ", "Europe/Ljubljana");
            // Clearing the cache makes TimeZoneInfo.Local be read again under the new TZ.
            TimeZoneInfo.ClearCachedData();
            try
            {
                var agg = IoC.Get<DataAggregator>();
                agg.FetchNewDataForType(agg.GetRegisteredTypes().Single(t => t.ContentName == "porocilo")).Wait();
                _app.Phone.Command("tap Content_PrometnoPorocilo");
                // The expected text uses the current culture's short date and short time of the
                // converted write time.
                var local = TimeZoneInfo.ConvertTimeFromUtc(File.GetLastWriteTimeUtc(feed), TimeZoneInfo.Local);
                Assert.True(_app.Phone.WaitFor($"{local:d} {local:t}"), _app.Phone.Screen());
            }
            finally { Environment.SetEnvironmentVariable("TZ", tz); TimeZoneInfo.ClearCachedData(); }
            Assert.True(_app.Phone.WaitFor("Zastoji"));
            var screen = _app.Phone.Screen();
            // The page title is followed by a time with one or two hour digits and either ':' or
            // '.' as the separator.
            Assert.Matches(new Regex(@"== ContentPage: Content_PrometnoPorocilo \d{1,2}[:.]\d{2}"), screen);
            // Sections by their Sort, HTML turned into text: bold without tags, list items as bullets.
            Assert.True(screen.IndexOf("Pomembno Zaprta je primorska") < screen.IndexOf("Zastoji") && screen.IndexOf("Zastoji") < screen.IndexOf("Vreme • Megla"), screen);
            Assert.DoesNotContain("<b>", screen);

            // The count is taken first, so exactly one more played item can be asserted after the
            // tap.
            var played = HostAudioPlayer.Played.Count;
            _app.Phone.Command("tap btn_play_light");
            Assert.True(_app.Phone.WaitFor("[toolbar Stop]"));
            Assert.True(_app.Phone.WaitFor("btn_stop_light"));
            // The requested recording is the report's audio file.
            Assert.Equal("porocilo-f.wav", AudioFiles.Requested.Last());
            Assert.Equal(played + 1, HostAudioPlayer.Played.Count);

            // Stopping brings back the play icon and removes the toolbar's Stop item.
            _app.Phone.Command("tap Stop");
            Assert.True(_app.Phone.WaitFor("btn_play_light"));
            Assert.DoesNotContain("[toolbar Stop]", _app.Phone.Screen());
            _app.Home();
        }

        [Fact]
        public void ContactTapDialsTheNumber()
        {
            OpenTile("Content_Kontakti");
            Assert.True(_app.Phone.WaitFor("KontaktiView_Police"));
            _app.Phone.Command("tap 112");
            // The tap on the number text must hand "112" to the dialer.
            Assert.Equal("112", Xamarin.Essentials.PhoneDialer.Dialed.Last());
            _app.Home();
        }

        [Fact]
        public void AboutShowsVersionOpensLinksAndLegalPages()
        {
            OpenTile("AboutView");
            Assert.True(_app.Phone.WaitFor("[AccessiblityStatement]"));
            // The version shown must match the app's settings.
            Assert.Contains(IoC.Get<Settings.Settings>().AppVersion, _app.Phone.Screen());
            _app.Phone.Command("tap AboutView_MoreButton");
            // Links open in the browser, which is recorded separately from the launcher.
            Assert.Equal(Url("/kolofon"), Xamarin.Essentials.Browser.Opened.Last().ToString());
            _app.Phone.Command("tap www.lanvatec.example");
            Assert.Equal(Url("/about"), Xamarin.Essentials.Browser.Opened.Last().ToString());

            _app.Phone.Command("tap TermsOfService");
            // Legal pages open in an in-app web view, shown on screen as "[web url]".
            Assert.True(_app.Phone.WaitFor($"[web {Url("/legal/Link_TermsOfService")}]"));
            _app.Phone.Command("back");
            _app.Phone.Command("tap AccessiblityStatement");
            Assert.True(_app.Phone.WaitFor($"[web {Url("/legal/Link_AccessiblityStatement")}]"));
            _app.Home();
        }

        /// <summary>
        /// Returns the last page whose binding context is a T. Failing that, it returns the last
        /// content page whose content is bound to a T. Last throws when neither exists, which fails
        /// the calling test.
        /// </summary>
        static T Current<T>() where T : class =>
            JallaTro.Host.Screen.Pages().Select(p => p.BindingContext).OfType<T>().LastOrDefault()
            ?? JallaTro.Host.Screen.Pages().OfType<Xamarin.Forms.ContentPage>().Select(p => p.Content?.BindingContext).OfType<T>().Last();
    }
}
