using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JallaTro.Host;
using Microsoft.AspNetCore.Builder;
using Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JallaTro.Tests
{
    /// <summary>One replacement server and one booted app for all job tests, as the host starts them.</summary>
    public class AppFixture : IDisposable
    {
        public WebApplication Server { get; }
        public Phone Phone { get; }
        public string ServerData { get; }
        /// <summary>The screen right after the first start, before any test touched it.</summary>
        public string FirstScreen { get; }

        public AppFixture()
        {
            var root = Path.Combine(Path.GetTempPath(), "jallatro-tests-" + Guid.NewGuid().ToString("N"));
            ServerData = Path.Combine(root, "server");
            Copy(ServerApp.SampleDataDir, ServerData);
            Server = ServerApp.StartAsync(ServerData).GetAwaiter().GetResult();
            Phone = Phone.Start(Server.BoundUrl(), Path.Combine(root, "phone"));
            Phone.WaitFor("PPTOSPromptView_LegalNotice_Title");
            FirstScreen = Phone.Screen();
        }

        /// <summary>The map home with the first-run consent given and nothing above it.</summary>
        public void Home()
        {
            if (Phone.Screen().Contains("PPTOSPromptView_LegalNotice_Title"))
                foreach (var command in new[] { "tap TermsOfService (off)", "tap PrivacyPolicy (off)", "tap OK" }) Phone.Command(command);
            var map = Caliburn.Micro.IoC.Get<JallaTro.ViewModels.ZemljevidWrapperViewModel>();
            for (var i = 0; i < 10; i++)
            {
                if (!Phone.Ui.Invoke(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0
                    || Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count > 1
                    || map.GetDashboardVisibility() || map.GetSearchResultsVisibility() || map.ReportEventOverlayOpen
                    || map.IsEventNotificationShown() || map.IsMapInfoOverlayVisible() || map.NavigationActive
                    || map.RouteBuilder != null || map.MapBackground.MapMode != JallaTro.ViewModels.MapMode.Normal)) break;
                Phone.Command("back");
            }
        }

        /// <summary>Polls the condition every 100 ms until it holds or the time is up.</summary>
        public static bool Until(Func<bool> condition, int timeoutMs = 10000)
        {
            for (var waited = 0; waited < timeoutMs; waited += 100)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return condition();
        }

        /// <summary>Switches location tracking on or off until the result is disposed, which puts the setting back.</summary>
        public IDisposable Tracking(bool on)
        {
            var settings = Caliburn.Micro.IoC.Get<JallaTro.Settings.Settings>();
            var was = settings.MonitorLocation;
            Phone.Ui.Invoke(() => settings.MonitorLocation = on);
            return new Restore(() => Phone.Ui.Invoke(() => settings.MonitorLocation = was));
        }

        class Restore : IDisposable
        {
            readonly Action _back;
            public Restore(Action back) { _back = back; }
            public void Dispose() => _back();
        }

        public static int Toasts() { lock (HostNotificationManager.Shown) return HostNotificationManager.Shown.Count; }

        public static List<string> NewToasts(int from) { lock (HostNotificationManager.Shown) return HostNotificationManager.Shown.Skip(from).ToList(); }

        /// <summary>A fix while driving; fixes closer than 0.5 s apart are dropped by the sensor service.</summary>
        public void Gps(double lon, double lat, double bearing = 68)
        {
            Thread.Sleep(550);
            Phone.Command(FormattableString.Invariant($"gps {lon} {lat} 25 {bearing}"));
        }

        /// <summary>The first distance on screen that the pattern's group reads, in km.</summary>
        public double Km(string pattern)
        {
            var m = System.Text.RegularExpressions.Regex.Match(Phone.Screen(), pattern);
            return m.Success ? double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) : double.NaN;
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        public void Dispose() => Server.StopAsync().GetAwaiter().GetResult();
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
