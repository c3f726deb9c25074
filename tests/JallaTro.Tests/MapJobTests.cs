/*
 * Exercises the map home screen through the phone host: consent prompts, feed refresh, feature
 * taps, GPS button modes, drive mode, route drawing, layer settings, search, home place, the
 * my-location card and the offline warning. Settings are read, and the map is driven, on the UI
 * thread through Ui.Invoke. TrackingOn goes through the GPS button's consent prompt instead of
 * setting the flag, and FreeMap sets the tracking mode to none so camera moves and taps are not
 * pulled back to the user's position. Tests that change shared settings or server feed files save
 * the old values and restore them in finally, because the fixture is shared by the App collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using JallaTro.Host;
using JallaTro.ViewModels;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Map.Interfaces;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using Xunit;
using static JallaTro.Tests.AppFixture;

namespace JallaTro.Tests
{
    /// <summary>The map home: consent, live layers, detail cards, position, layers, places, my location, warnings.</summary>
    [Collection("App")]
    public class MapJobTests
    {
        readonly AppFixture _app;
        public MapJobTests(AppFixture app) { _app = app; }

        Phone P => _app.Phone;
        /// <summary>
        /// Resolved on the UI thread on each use.
        /// </summary>
        Settings.Settings S => P.Ui.Invoke(() => IoC.Get<Settings.Settings>());
        string Cmd(string line) => P.Command(line);
        string Screen() => P.Screen();

        void CloseDashboard()
        {
            // The calendar tile shows only while the dashboard is open; back closes it.
            if (Screen().Contains("Content_PrometniKoledar")) Cmd("back");
        }

        /// <summary>Location tracking switched on the way the user does it: the GDPR prompt of the GPS button.</summary>
        void TrackingOn()
        {
            if (S.MonitorLocation) return;
            var screen = Screen();
            // The GPS button carries one of three names depending on its mode; whichever is on
            // screen is tapped.
            Cmd("tap " + new[] { "mid_GPS", "mid_3D", "mid_2D" }.First(screen.Contains));
            Assert.True(P.WaitFor("PPTOSPromptView_MonitorLocation_Text"));
            Cmd("tap TrackLocation (off)");
            Cmd("tap OK");
            Assert.True(Until(() => S.MonitorLocation));
        }

        /// <summary>
        /// Returns the text after "tracking " on the summary's user location line, such as Follow
        /// or None.
        /// </summary>
        string Tracking() => P.Map.Command("summary").Split('\n').Single(l => l.StartsWith("user location")).Split("tracking ")[1].Trim();

        void FreeMap() => P.Ui.Invoke(() => IoC.Get<ZemljevidViewModel>().SetUserTrackingMode(RMapUserTrackingMode.None));

        [Fact]
        public void FirstStartNeedsBothPoliciesLinksOpenTheWebViewAndWrongWayNoticeFollows()
        {
            // FirstScreen is the screen captured when the fixture started, before any consent was
            // given.
            Assert.Contains("TermsOfService (off)", _app.FirstScreen);
            Assert.Contains("PrivacyPolicy (off)", _app.FirstScreen);
            _app.Home();
            // Once consent is given, the wrong-way driving notice follows as an alert.
            Assert.Contains(HostAlerts.Shown.ToList(), a => a.Contains("KontraVoznjaAlert_Text"));

            // Withdrawn consent is asked again when the map comes back.
            P.Ui.Invoke(() => { S.PrivacyPolicyAccepted = false; S.TermsOfServiceAccepted = false; });
            Cmd("tap Meni");
            Cmd("tap Settings");
            Cmd("back");
            // Leaving settings for the map brings the consent prompt back.
            Assert.True(P.WaitFor("PPTOSPromptView_LegalNotice_Title"));
            Cmd("tap TermsOfService (off)");
            Cmd("tap OK");
            // With only one policy ticked, neither OK nor back dismisses the prompt.
            Cmd("back");
            Assert.Contains("PPTOSPromptView_LegalNotice_Title", Screen());
            // The popup covers the dashboard: its tiles can't be reached.
            Cmd("tap Settings");
            Assert.DoesNotContain("SettingsView_General", Screen());

            Cmd("tap PrivacyPolicy");
            // The policy link opens a web view on a legal page.
            Assert.True(P.WaitFor("/legal/"));
            Cmd("back");
            Assert.True(P.WaitFor("PPTOSPromptView_LegalNotice_Title"));
            // The earlier tick was not kept across the web view, so it is ticked again below.
            Assert.False(S.TermsOfServiceAccepted);
            Cmd("tap TermsOfService (off)");
            Cmd("tap PrivacyPolicy (off)");
            Cmd("tap OK");
            Assert.DoesNotContain("PPTOSPromptView_LegalNotice_Title", Screen());
            Assert.True(S.PrivacyPolicyAccepted && S.TermsOfServiceAccepted);
            CloseDashboard();
        }

        [Fact]
        public void GpsButtonWithTrackingOffAsksForLocationConsent()
        {
            _app.Home();
            P.Ui.Invoke(() => S.MonitorLocation = false);
            TrackingOn();
            Assert.DoesNotContain("PPTOSPromptView_MonitorLocation_Text", Screen());
        }

        [Fact]
        public void FeedsRefreshAtTheRefreshInterval()
        {
            _app.Home();
            var agg = P.Ui.Invoke(() => IoC.Get<Lanvatec.AppXam.Aggregators.Settings>());
            var interval = agg.RefreshInterval;
            var file = Path.Combine(_app.ServerData, "feeds", "burja.json");
            var original = File.ReadAllText(file);
            // Reads the titles of the bora features on the UI thread; a missing property gives
            // null instead of an exception.
            string[] Titles() => P.Ui.Invoke(() => P.Map.Sources["burja"].Select(f => (string)f["properties"]?["Title"]).ToArray());
            try
            {
                agg.RefreshInterval = TimeSpan.FromSeconds(1);
                // The app is cycled through sleep and resume so the new interval applies.
                Cmd("sleep");
                Cmd("resume");
                File.WriteAllText(file, original.Replace("Podnanos", "Podnanos osvezeno"));
                Assert.True(Until(() => Titles().Contains("Podnanos osvezeno")));
            }
            finally
            {
                File.WriteAllText(file, original);
                // Waits for the original title before restoring the interval, so the next test
                // finds the sample data on the map.
                Until(() => Titles().Contains("Podnanos"));
                agg.RefreshInterval = interval;
                Cmd("sleep");
                Cmd("resume");
            }
        }

        [Fact]
        public void TapOnAFeatureOpensItsCardHighlightsItAndPans()
        {
            _app.Home();
            FreeMap();
            // Puts the camera near the rest area at zoom 13 so the tap below lands on its marker.
            P.Ui.Invoke(() => P.Map.MoveCamera(14.8, 46.15, 13, 0, 0));
            // A map tap returns the id of the feature it hit.
            Assert.Contains("pocivalisca-1", Cmd("map tap 14.86 46.19"));
            Assert.True(P.WaitFor("Počivališče Lopata"));
            var screen = Screen();
            Assert.Contains("[img bencinski_servis]", screen);
            Assert.Contains("[img sanitarije]", screen);
            var summary = P.Map.Command("summary");
            // The tapped feature is the only highlight, and the camera has panned to the tapped
            // point.
            Assert.Contains("rm2-highlights-markers: 1", summary);
            Assert.Contains("camera: 14.86 46.19", summary);
            Cmd("back");
            Assert.DoesNotContain("Počivališče Lopata", Screen());

            Assert.Contains("potovalnicasi-2", Cmd("map tap 13.7301 45.5481"));
            // The travel time card shows the delay both beside the time and on its own.
            Assert.True(P.WaitFor("70 min (+10 min) +10 min"), Screen());
            Cmd("back");
        }

        [Fact]
        public void GpsButtonCyclesFollowModesAndCompassTurnsNorthUp()
        {
            _app.Home();
            TrackingOn();
            // Drive mode off, so no fix takes the camera back to heading mode on its own meanwhile.
            var driveMode = S.DriveMode;
            P.Ui.Invoke(() => S.DriveMode = false);
            try
            {
                // The gps command takes longitude, latitude, speed in m/s and bearing.
                Cmd("gps 14.5 46.05 0 0");
                FreeMap();
                P.Ui.Invoke(() => P.Map.MoveCamera(14.5, 46.05, 14, 0, 0)); // a flat map: the button then starts with 2D follow
                // On a flat map the first tap gives 2D follow; the button then carries the next
                // mode's name: mid_3D, then mid_2D.
                Cmd("tap mid_GPS");
                Assert.Equal("Follow", Tracking());
                Cmd("tap mid_3D");
                Assert.Equal("FollowWithHeading", Tracking());
                Cmd("tap mid_2D");
                Assert.Equal("Follow", Tracking());

                FreeMap();
                // A heading of 90 rotates the map so the compass button is shown.
                P.Ui.Invoke(() => P.Map.MoveCamera(14.5, 46.05, 14, 90, 0));
                Assert.True(P.WaitFor("mid_kompas"));
                Cmd("tap mid_kompas");
                var summary = P.Map.Command("summary");
                // The trailing space keeps a heading such as 0.5 from counting as north.
                Assert.True(summary.Contains("heading 0 "), summary);
                // Then the compass fades out over the second it asks for.
                var compass = (Xamarin.Forms.VisualElement)P.Ui.Invoke(() => Touch.Find(JallaTro.Host.Screen.Draw(), "mid_kompas").Element);
                // Opacity must start falling and still be above zero 400 ms later, which fits a
                // fade over about a second.
                Assert.True(Until(() => P.Ui.Invoke(() => compass.Opacity) < 1));
                Thread.Sleep(400);
                Assert.True(P.Ui.Invoke(() => compass.Opacity) > 0);
            }
            finally
            {
                P.Ui.Invoke(() => S.DriveMode = driveMode);
            }
        }

        [Fact]
        public void DriveModeFollowsWithHeadingOnceSpeedCrossesTheThreshold()
        {
            _app.Home();
            TrackingOn();
            Assert.True(S.DriveMode);
            var pause = S.EnterDrivingModeOverThresholdAfterUserAction;
            // With no pause after a user action, the speed rule applies right after FreeMap.
            P.Ui.Invoke(() => S.EnterDrivingModeOverThresholdAfterUserAction = TimeSpan.Zero);
            try
            {
                // Fixes less than 500 ms apart are dropped, hence the waits.
                Cmd("gps 14.5 46.05 1 0");
                FreeMap();
                Cmd("wait 0.6");
                Cmd("gps 14.5 46.0501 5 0");
                // At 5 m/s (18 km/h) drive mode does not take over the camera.
                Assert.Equal("None", Tracking());
                Cmd("wait 0.6");
                Cmd("gps 14.5 46.0503 20 0");
                // At 20 m/s (72 km/h) drive mode switches to follow with heading on its own.
                Assert.True(Until(() => Tracking() == "FollowWithHeading"));
            }
            finally
            {
                P.Ui.Invoke(() => S.EnterDrivingModeOverThresholdAfterUserAction = pause);
                FreeMap();
            }
        }

        [Fact]
        public void ShownRoutesDrawTheSelectedOnesPointsAndEvents()
        {
            _app.Home();
            // Builds a one-feature collection at a fixed point, titled by the argument.
            FeatureCollection<object, object> One(string title) => new FeatureCollection<object, object> { features = { new Feature<object>(new { Title = title }) { geometry = Point.CreateFromLonLat(14.5, 46.05) } } };
            RMapViewRoute Route(string name) => new RMapViewRoute { Line = One(name), FCD = new(), WayPoints = One(name + " start"), Events = One(name + " event"), Label = new() };
            string[] Titles(string source) => P.Map.Sources[source].Select(f => (string)f["properties"]["Title"]).ToArray();
            var (points, events) = P.Ui.Invoke(() =>
            {
                // Route index 0 is selected, so only route A's waypoints and events may be drawn.
                P.Map.View.ShowRoutes(new List<RMapViewRoute> { Route("A"), Route("B") }, 0);
                var shown = (Titles("way.points"), Titles("way.events"));
                // Cleared inside the same UI call, so the routes do not stay on the map for later
                // tests.
                P.Map.View.ClearRoutes();
                return shown;
            });
            Assert.Equal(new[] { "A start" }, points);
            Assert.Equal(new[] { "A event" }, events);
        }

        [Fact]
        public void MapTabOfSettingsSwitchesLayerGroupsAndTheChoiceStays()
        {
            _app.Home();
            // True when the summary's groups shown line lists the cameras group.
            bool Shown() => P.Map.Command("summary").Split('\n').Single(l => l.StartsWith("groups shown")).Contains("kamere");
            Assert.True(Shown());
            Cmd("tap Meni");
            Cmd("tap Settings");
            Cmd("tap tab SettingsView_Map");
            Cmd("tap kamere (on)");
            // The switch applies on leaving settings, not on the tap: the cameras are still shown
            // until back.
            Assert.True(Shown());
            Cmd("back");
            Assert.False(Shown());
            Assert.False(P.Ui.Invoke(() => P.Map.Layers["kamere"].Visible));
            // The choice is stored in the layer settings kept by the map's database service, so it
            // survives a restart.
            var stored = P.Ui.Invoke(() => ((IRMapViewSharedHandler)P.Map.View).DatabaseService.GetLayersSettings().Single(l => l.Id == "kamere").Visible);
            Assert.False(stored);

            Cmd("tap Settings");
            Cmd("tap tab SettingsView_Map");
            Assert.Contains("kamere (off)", Screen());
            Cmd("tap kamere (off)");
            Cmd("back");
            Assert.True(Shown());
            CloseDashboard();
        }

        [Fact]
        public void SearchFindsPlacesKeepsRecentOnesAndLongPressNamesThePlace()
        {
            _app.Home();
            FreeMap();
            var tracking = S.MonitorLocation;
            P.Ui.Invoke(() => S.MonitorLocation = false);
            try
            {
                Cmd("type Search: = trg");
                Assert.True(P.WaitFor("Glavni trg 1"));
                Assert.Contains("Titov trg 1", Screen());
                Cmd("tap Glavni trg 1");
                // With tracking off, the place card asks to turn on location for navigation, and
                // the camera has moved to the place.
                Assert.True(P.WaitFor("ZemljevidView_TurnOnLocationForNavigation"));
                Assert.Contains("camera: 15.6459 46.5577 ", P.Map.Command("summary"));
                Cmd("back");
                Cmd("type Search: = glavni");
                // The history icon marks the earlier search among the results.
                Assert.True(P.WaitFor("(IconHistory)"));
                Assert.Contains("Glavni trg 1", Screen());
                Assert.Contains(S.RecentSearches.features, f => f.properties.Title == "Glavni trg 1");
                Cmd("back");

                // A long press slightly off the square names the nearest address and moves the
                // camera to it, at 13.7302, 45.5481.
                Cmd("map long 13.7310 45.5490");
                Assert.True(P.WaitFor("Titov trg 1"));
                Assert.Contains("camera: 13.7302 45.5481 ", P.Map.Command("summary"));
                Cmd("back");
            }
            finally
            {
                P.Ui.Invoke(() => S.MonitorLocation = tracking);
            }
        }

        [Fact]
        public void HomePlaceIsSetInThePlaceEditorThenShownOnTheMap()
        {
            _app.Home();
            FreeMap();
            var (tracking, home) = (S.MonitorLocation, S.HomeLocationNew);
            // Home is cleared so the home button opens the editor instead of panning.
            P.Ui.Invoke(() => { S.HomeLocationNew = null; S.MonitorLocation = false; });
            try
            {
                Cmd("tap searchresultsview_home");
                Assert.True(P.WaitFor("SetHomeAddress"));
                Cmd("type PlaceEditorView_SearchPlaceholder = Krekov");
                Assert.True(P.WaitFor("3000 Celje"));
                Cmd("tap Krekov trg 3");
                Assert.True(Until(() => S.HomeLocationNew?.properties.Title == "Krekov trg 3"));
                Assert.DoesNotContain("SetHomeAddress", Screen());

                Cmd("tap searchresultsview_home");
                Assert.True(P.WaitFor("ZemljevidView_TurnOnLocationForNavigation"));
                // With home set, the same button pans to the stored place.
                Assert.Contains("camera: 15.2677 46.2309", P.Map.Command("summary"));
                Cmd("back");
            }
            finally
            {
                P.Ui.Invoke(() => { S.HomeLocationNew = home; S.MonitorLocation = tracking; });
            }
        }

        [Fact]
        public void TapOnMyLocationShowsPositionAddressRoadBearingAndSpeed()
        {
            _app.Home();
            TrackingOn();
            // 20 m/s at bearing 90 should read as 20 × 3.6 = 72 km/h on the card.
            Cmd("gps 14.5 46.05 20 90");
            FreeMap();
            Cmd("tap mid_GPS");
            // A tap on the fix's coordinates hits the location marker, not a feature.
            Assert.Equal("my location tapped", Cmd("map tap 14.5 46.05"));
            Assert.True(P.WaitFor("Prešernov trg 1"));
            var screen = Screen();
            // Latitude is shown with six decimals.
            Assert.Contains("46.050000", screen);
            Assert.Contains("Slovenska cesta (", screen);
            Assert.Contains("MyLocationView_Bearing_", screen);
            Assert.Contains("Accuracy 5 m", screen);
            Assert.Contains("72 km/h", screen);
            Cmd("back");
            FreeMap();
        }

        [Fact]
        public void WarningButtonShowsWithoutInternetAndTellsWhy()
        {
            _app.Home();
            TrackingOn();
            Cmd("gps 14.5 46.05 0 0");
            // Online with a fix, the warning button stays hidden.
            Assert.True(Until(() => !Screen().Contains("mid_warning")));
            try
            {
                Cmd("net off");
                Assert.True(P.WaitFor("mid_warning"));
                Cmd("gps 14.5 46.05 0 0");
                Cmd("tap mid_warning");
                // The latest alert explains that there is no connection.
                Assert.Contains("Info_NotConnected_WiFi", HostAlerts.Shown.Last());
            }
            finally
            {
                Cmd("net on");
            }
            Cmd("gps 14.5 46.05 0 0");
            // Back online, the next fix hides the warning again.
            Assert.True(Until(() => !Screen().Contains("mid_warning")));
        }
    }
}
