using System;
using System.IO;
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
