/*
 * Drives the app through its settings and debug screens using text commands to the shared Phone,
 * then checks preferences, audio, alerts and the files the test server writes. The "App"
 * collection gives every test the same AppFixture, so app state carries over from one test to the
 * next. Each test therefore starts from _app.Home() and ends with Done(). Tests that leave
 * location on or push fixes end with SlowFix, so the last fix is a slow one. Uploads reads what
 * the app sent by reading the server's files under uploads/<name>, and Until comes from the static
 * import of AppFixture.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JallaTro.Host;
using Xamarin.Essentials;
using Xunit;
using static JallaTro.Tests.AppFixture;

namespace JallaTro.Tests
{
    /// <summary>
    /// Tests in one xUnit collection share the fixture and never run in parallel with each other.
    /// </summary>
    [Collection("App")]
    public class SettingsJobTests
    {
        readonly AppFixture _app;
        public SettingsJobTests(AppFixture app) { _app = app; }

        Phone Phone => _app.Phone;

        void OpenSettings()
        {
            Phone.Command("tap Meni");
            Phone.Command("tap SettingsView");
            // Later commands assume the settings view is open on its General tab.
            Assert.True(Phone.WaitFor("tab* SettingsView_General"));
        }

        string[] Uploads(string name)
        {
            var dir = Path.Combine(_app.ServerData, "uploads", name);
            // A missing directory gives an empty array, so a count taken before the first upload
            // is zero. File contents are returned, sorted by path.
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];
        }

        /// <summary>Back home with the dashboard closed, as the tests found it.</summary>
        void Done()
        {
            _app.Home();
            // The dashboard content key is only on screen while it is open, and back closes it.
            if (Phone.Screen().Contains("Content_PrometniKoledar")) Phone.Command("back");
        }

        /// <summary>Leaves a slow accurate fix as the last one, so later tests don't start in drive mode.</summary>
        void SlowFix()
        {
            // The fix is only sent once the geolocator is listening. The 600 ms pause keeps it
            // past the 500 ms gap the sensor service needs after its last accepted fix.
            Until(() => ((Plugin.Geolocator.GeolocatorImplementation)Plugin.Geolocator.CrossGeolocator.Current).IsListening);
            Thread.Sleep(600);
            Phone.Command("gps 14.5 46.05 1 0");
        }

        [Fact]
        public void LanguageThemeAndVolumeApplyAndAreSavedOnLeaving()
        {
            _app.Home();
            Assert.Contains("Content_PrometnoPorocilo", Phone.Screen());
            OpenSettings();
            Phone.Command("type SettingsView_Language_Default = English");
            Phone.Command("type SettingsView_AppTheme = SettingsView_AppTheme_Dark");
            // While the user is still on the screen, the language choice is not yet stored.
            Assert.NotEqual("2", Preferences.Get("Language", (string)null));
            Phone.Command("back");
            // Leaving the screen stores both choices.
            Assert.Equal("2", Preferences.Get("Language", (string)null));
            Assert.Equal("2", Preferences.Get("Theme", (string)null));
            var screen = Phone.Screen();
            Assert.DoesNotContain("Content_PrometnoPorocilo", screen);
            Assert.Contains("shortcuts_freeride_D", screen);

            Phone.Command("tap SettingsView");
            Phone.Command("type SettingsView_Language_Default = Auto");
            Phone.Command("type SettingsView_AppTheme = SettingsView_AppTheme_Default");
            Phone.Command("back");
            // Going back to Auto and Default brings back the "_L" shortcut icon on the home
            // screen.
            Assert.True(Phone.WaitFor("shortcuts_porocilo_L"));

            // The volume slider, on with its override, is saved, read again at start and played at.
            Phone.Command("tap SettingsView");
            Phone.Command("tap SettingsView_AudioVolumeOverride");
            Phone.Command("type slider = 40");
            Phone.Command("back");
            // A new Settings instance reads the stored value, so 40 proves the slider value was
            // saved.
            Assert.Equal(40, new Settings.Settings().AudioVolume);
            var played = HostAudioPlayer.Played.Count;
            Phone.Command("tap SettingsView");
            Phone.Command("tap SettingsView_AudioTest");
            // Compares with the count taken before the test sound, to wait for a new clip.
            Assert.True(Until(() => HostAudioPlayer.Played.Count > played));
            // The slider's 40 is played at a volume of 0.4.
            Assert.Equal(0.4, ((HostAudioPlayer)Caliburn.Micro.IoC.Get<Plugin.SimpleAudioPlayer.ISimpleAudioPlayer>()).Volume);
            // Turns the override off again before leaving, for the tests that share the fixture.
            Phone.Command("tap SettingsView_AudioVolumeOverride");
            Phone.Command("back");
            Done();
        }

        [Fact]
        public void NotificationProfileIsFetchedAndSavedOnLeaving()
        {
            _app.Home();
            OpenSettings();
            Phone.Command("tap tab SettingsView_Notifications");
            Assert.True(Phone.WaitFor("NotificationsSettingsView_Enabled"));
            // The tap toggles, so it is only made when the upper-cased sources header is missing.
            if (!Phone.Screen().Contains("NotificationSettingsView_NotificationSources".ToUpper()))
                Phone.Command("tap NotificationsSettingsView_Enabled");
            Phone.Command("tap Prometna napoved");
            Phone.Command("tap A5");
            Phone.Command("tap TimeFilter_Add");
            Phone.Command("tap TimeFilterDaySelectorView_Days");
            Phone.Command("tap Sunday");
            Phone.Command("back");
            Phone.Command("back");
            // The two backs leave the day picker and then settings. The pause gives the save time
            // to finish before the screen is opened again.
            Thread.Sleep(500);

            OpenSettings();
            Phone.Command("tap tab SettingsView_Notifications");
            // Opened again, the screen shows the profile as stored, with the picked items marked
            // on.
            Assert.True(Phone.WaitFor("Prometna napoved (on)"));
            Assert.Contains("A5 (on)", Phone.Screen());
            Phone.Command("tap TimeFilterDaySelectorView_Days");
            Assert.Contains("Sunday (on)", Phone.Screen());
            Done();
        }

        [Fact]
        public void AFailedProfileSaveShowsTheAlert()
        {
            _app.Home();
            OpenSettings();
            Phone.Command("tap tab SettingsView_Notifications");
            Assert.True(Phone.WaitFor("NotificationsSettingsView_Enabled"));
            var settings = Caliburn.Micro.IoC.Get<Settings.Settings>();
            var serverUrl = settings.ServerUrl;
            // The port is taken and then released, so it refuses connections and the save must
            // fail.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            settings.ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            // The finally block restores ServerUrl even when the assertion fails, because later
            // tests share these settings.
            try
            {
                // Leaving the notifications tab triggers the save.
                Phone.Command("back");
                Assert.True(Until(() => { lock (HostAlerts.Shown) return HostAlerts.Shown.Contains("Error: NotificationSettingsView_PersistFailed"); }));
            }
            finally { settings.ServerUrl = serverUrl; }
            Done();
        }

        [Fact]
        public void TrackingUploadsLocationAndAccelerationUntilSleep()
        {
            _app.Home();
            OpenSettings();
            Phone.Command("tap TrackLocation");
            Phone.Command("back");
            var geolocator = (Plugin.Geolocator.GeolocatorImplementation)Plugin.Geolocator.CrossGeolocator.Current;
            Assert.True(Until(() => geolocator.IsListening));
            // Location uploads are counted before any fix is sent.
            var locations = Uploads("UCUserLocation").Length;

            // Sends a fix and an acceleration sample on each poll, until acceleration has been
            // uploaded and the service has taken the 14.51 fix.
            Assert.True(Until(() =>
            {
                Phone.Command("gps 14.51 46.05 6 90");
                Phone.Command("acc 1 0 1");
                return Uploads("agg.acceleration").Length > 0 && Caliburn.Micro.IoC.Get<Lanvatec.AppXam.SensorLibrary.SensorService>().LastKnownPosition?.Longitude == 14.51;
            }));
            // While the app is in the foreground, fixes cause no location upload.
            Assert.Equal(locations, Uploads("UCUserLocation").Length);
            Phone.Command("sleep");
            // After sleep, the last position is uploaded, and it carries longitude 14.51.
            Assert.True(Until(() => Uploads("UCUserLocation").Length > locations));
            Assert.Contains("\"longitude\":14.51", Uploads("UCUserLocation").Last());
            Phone.Command("resume");

            OpenSettings();
            Phone.Command("tap TrackLocation");
            Phone.Command("back");
            // The second tap turns tracking off again and stores "false".
            Assert.Equal("false", Preferences.Get("MonitorLocation", (string)null));
            SlowFix();
            Done();
        }

        [Fact]
        public void StartAndResumeReportStartupWithScreenMetrics()
        {
            _app.Home();
            // Start-up alone must already have sent a startup report.
            Assert.Contains(Uploads("dtstartup"), u => u.Contains("\"Action\":\"startup\""));
            OpenSettings();
            Phone.Command("back");
            Phone.Command("sleep");
            Phone.Command("resume");
            // The resume report must carry PausedTS and name SettingsViewModel, the screen visited
            // just before sleep.
            Assert.True(Until(() => Uploads("dtstartup").Any(u => u.Contains("\"Action\":\"resume\"") && u.Contains("PausedTS") && u.Contains("SettingsViewModel"))));
            Done();
        }

        [Fact]
        public void SensorServiceDropsFixesOutsideTheRegionOrUnder500MsAfterTheLastAccepted()
        {
            _app.Home();
            var geolocator = (Plugin.Geolocator.GeolocatorImplementation)Plugin.Geolocator.CrossGeolocator.Current;
            Assert.True(Until(() => geolocator.IsListening));
            var sensors = Caliburn.Micro.IoC.Get<Lanvatec.AppXam.SensorLibrary.SensorService>();
            // Setting start 600 ms ahead puts the first fix more than 500 ms after any fix
            // accepted just before.
            var start = DateTimeOffset.UtcNow.AddMilliseconds(600);
            // The returned longitude only changes when the service accepts the pushed fix.
            double Fix(double lon, int ms)
            {
                geolocator.Push(new Plugin.Geolocator.Abstractions.Position { Longitude = lon, Latitude = 46.1, Speed = 20, Accuracy = 5, Timestamp = start.AddMilliseconds(ms) });
                return sensors.LastKnownPosition.Longitude;
            }
            // At 0 ms the first fix is accepted, giving 14.61.
            Assert.Equal(14.61, Fix(14.61, 0));
            // Longitude 30 is outside the region and is dropped, so the last accepted fix stays at
            // 0 ms.
            Assert.Equal(14.61, Fix(30.0, 1000));
            // At 200 ms the gap from 0 ms is under 500 ms, so the fix is dropped.
            Assert.Equal(14.61, Fix(14.62, 200));
            // At 1000 ms the gap is 1000 ms, so 14.63 is accepted.
            Assert.Equal(14.63, Fix(14.63, 1000));
            // Later fixes carry the clock's time: let it pass the last accepted one.
            Until(() => DateTimeOffset.UtcNow > start.AddMilliseconds(1100), 3000);
            SlowFix();
            Done();
        }

        [Fact]
        public void DebugScreenShowsLocationRecordsItAndPlaysADemoTrack()
        {
            _app.Home();
            Phone.Command("tap Meni");
            // Ten taps on Welcome open the debug screen.
            for (var i = 0; i < 10; i++) Phone.Command("tap Welcome");
            Assert.True(Phone.WaitFor("Debug DT+"));
            Phone.Command("tap Fina lokacija");
            Phone.Command("tap Start recording location");
            var geolocator = (Plugin.Geolocator.GeolocatorImplementation)Plugin.Geolocator.CrossGeolocator.Current;
            Assert.True(Until(() => geolocator.IsListening));
            Phone.Command("gps 14.52 46.06 20 90");
            // The screen shows the longitude with six decimals.
            Assert.True(Phone.WaitFor("14.520000"));
            Phone.Command("tap Stop recording");
            // Stopping the recording uploads the track under dc/test.xamarin.location.
            Assert.True(Until(() => Uploads(Path.Combine("dc", "test.xamarin.location")).Any(u => u.Contains("14.52"))));

            // The extrapolation switch (shown off until first set) turns the service on, off and on again.
            var extrapolation = Caliburn.Micro.IoC.Get<Lanvatec.AppXam.Core.Interfaces.IRouteExtrapolation>();
            Phone.Command("tap Extrapolation");
            Phone.Command("tap Extrapolation");
            Assert.False(extrapolation.Enabled);
            Assert.Contains("(off) Extrapolation Disabled", Phone.Screen());
            Phone.Command("tap Extrapolation");
            Assert.True(extrapolation.Enabled);

            Phone.Command("type slider = 0.95");
            Phone.Command("tap Demo Location");
            Phone.Command("tap Mesto");
            // The Mesto demo track moves the shown location to 14.508.
            Assert.True(Phone.WaitFor("14.508000"));

            Phone.Command("tap GDPR Prompt");
            Assert.True(Phone.WaitFor("PopupView"));
            Phone.Command("tap OK");
            // OK dismisses the GDPR popup.
            Assert.DoesNotContain("PopupView", Phone.Screen());
            SlowFix();
            Done();
        }
    }
}
