// Stand-in for the phone: boots the app as Droid/Application.Configure and the launcher activity
// do (settings, container, platform services, the Forms application), then runs typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Localization.Interfaces;
using JallaTro.Resources;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Controls.Interface;
using Lanvatec.AppXam.Pages;
using Plugin.SimpleAudioPlayer;
using Xamarin.Forms;

namespace JallaTro.Host
{
    public class Phone
    {
        public UiThread Ui { get; } = new UiThread();
        public JallaTroForms App { get; private set; }
        public SimpleContainer Container { get; private set; }

        /// <summary>Boots the app against the server at serverUrl, keeping its files in dataDir.</summary>
        public static Phone Start(string serverUrl, string dataDir)
        {
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("JALLATRO_DATA_DIR", dataDir);
            Environment.SetEnvironmentVariable("JALLATRO_SERVER_URL", serverUrl);
            // The preferences may have been read before the variable was set (tests): they too go in dataDir.
            Xamarin.Essentials.Preferences.FilePath = Path.Combine(dataDir, "preferences.json");
            JallaTroForms.ConfigNLog(new Settings.Settings { ServerUrl = serverUrl }.LogUrl);
            var phone = new Phone();
            FormsPlatform.Init(phone.Ui);
            HostAlerts.Subscribe();
            HostAlerts.SubscribeSheets();
            phone.Ui.Invoke(() =>
            {
                var settings = new Settings.Settings { ServerUrl = serverUrl };
                var container = Init.CreateSimpleContainer<SimpleContainer>(phone, Path.Combine(dataDir, settings.DatabaseFileName), settings, Serializer.Json);
                container.Singleton<IContextManager, HostContextManager>();
                container.Singleton<IPlatformUIElementHelper, HostUIElementHelper>();
                container.Singleton<ILocalizationManager, HostLocalizationManager>();
                container.Singleton<INotificationManager, HostNotificationManager>();
                container.Singleton<ResourcesManager>();
                // The registered player makes no sound, unlike the device player behind
                // Plugin.SimpleAudioPlayer; each clip it is given to play is kept in
                // HostAudioPlayer.Played and reported on the console.
                container.Instance<ISimpleAudioPlayer>(new HostAudioPlayer());
                IoC.GetInstance = container.GetInstance;
                IoC.GetAllInstances = container.GetAllInstances;
                IoC.BuildUp = container.BuildUp;
                phone.Container = container;
                // As the launcher activity does: the UI language is the chosen one, or the device's on "Auto".
                var language = settings.LanguageDictionary.Values.ElementAt(settings.Language);
                Localization.AppResources.Culture = string.IsNullOrEmpty(language) ? IoC.Get<ILocalizationManager>().GetLocalCultureInfo() : new CultureInfo(language);
                phone.App = IoC.Get<JallaTroForms>();
                phone.Map.Attach(phone.App);
                phone.App.SendStart();
            });
            phone.Settle();
            // As the renderer of the shown root page does: alerts it raises then reach the platform (HostAlerts).
            phone.Ui.Invoke(() => typeof(VisualElement).GetProperty("IsPlatformEnabled").SetValue(Application.Current.MainPage, true));
            return phone;
        }

        /// <summary>Waits until the UI queue has been idle for a moment, so pending work has shown.</summary>
        public void Settle(int quietMs = 400)
        {
            var quiet = 0;
            for (var i = 0; i < 200 && quiet < quietMs; i++)
            {
                Thread.Sleep(50);
                quiet = Ui.Idle ? quiet + 50 : 0;
            }
        }

        public string Screen() => Ui.Invoke(() => Host.Screen.Draw().ToString());

        /// <summary>Waits up to the timeout for the screen to show the text.</summary>
        public bool WaitFor(string text, int timeoutMs = 10000)
        {
            for (var waited = 0; waited < timeoutMs; waited += 100)
            {
                if (Screen().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0) return true;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>Runs one typed command and answers what it did.</summary>
        public string Command(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var verb = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            string result;
            switch (verb)
            {
                case "tap": result = OnScreen(rest, Touch.Tap); break;
                case "long": result = OnScreen(rest, Touch.LongTap); break;
                case "type":
                    var field = rest.Split(new[] { '=' }, 2);
                    result = field.Length < 2 ? "usage: type <field> = <text>" : OnScreen(field[0].Trim(), l => Touch.Type(l, field[1].Trim()));
                    break;
                case "back": result = Ui.Invoke(Touch.Back); break;
                case "gps": result = Gps(rest); break;
                case "acc": result = Acceleration(rest); break;
                // Xamarin.Essentials exposes Connectivity.NetworkAccess as read-only, set by the
                // device; here it is assigned directly, and any argument other than "off", even a
                // mistyped one, gives Internet.
                case "net": Xamarin.Essentials.Connectivity.NetworkAccess = rest == "off" ? Xamarin.Essentials.NetworkAccess.None : Xamarin.Essentials.NetworkAccess.Internet; result = "network " + rest; break;
                case "map": result = Map.Command(rest); break;
                case "sleep": Ui.Invoke(() => App.SendSleep()); result = "app asleep"; break;
                case "resume": Ui.Invoke(() => App.SendResume()); result = "app resumed"; break;
                case "wait": Thread.Sleep((int)(double.Parse(rest, CultureInfo.InvariantCulture) * 1000)); result = "waited"; break;
                case "show": result = ""; break;
                default: return "commands: tap <text> | long <text> | type <field> = <text> | back | gps <lon> <lat> [speed bearing] | acc <x> <y> <z> | net on|off | map tap|long <lon> <lat> | sleep | resume | wait <seconds> | show | quit";
            }
            Settle();
            return result;
        }

        string OnScreen(string text, Func<ScreenLine, string> act) => Ui.Invoke(() =>
        {
            var target = Touch.Find(Host.Screen.Draw(), text);
            return target == null ? $"no '{text}' on screen" : act(target);
        });

        /// <summary>An accelerometer reading in g, with the phone lying level (the orientation sensor reports no rotation).</summary>
        static string Acceleration(string args)
        {
            var v = args.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray();
            if (v.Length < 3) return "usage: acc <x> <y> <z>";
            Xamarin.Essentials.OrientationSensor.Push(new Xamarin.Essentials.OrientationSensorData(0, 0, 0, 1));
            Xamarin.Essentials.Accelerometer.Push(new Xamarin.Essentials.AccelerometerData(v[0], v[1], v[2]));
            return "reading fed";
        }

        /// <summary>
        /// Unlike a device receiver, which measures them, each fix fed here has a fixed accuracy of
        /// 5 and the current time, and speed and heading fall to 0 when not given, so "gps 14.5
        /// 46.05" reports a stationary fix heading north.
        /// </summary>
        static string Gps(string args)
        {
            var v = args.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray();
            if (v.Length < 2) return "usage: gps <lon> <lat> [speed bearing]";
            ((Plugin.Geolocator.GeolocatorImplementation)Plugin.Geolocator.CrossGeolocator.Current).Push(new Plugin.Geolocator.Abstractions.Position
            {
                Longitude = v[0], Latitude = v[1], Speed = v.Length > 2 ? v[2] : 0, Heading = v.Length > 3 ? v[3] : 0,
                Accuracy = 5, Timestamp = DateTimeOffset.Now
            });
            return "fix fed";
        }

        public MapRenderer Map { get; } = new MapRenderer();
    }
}
