/*
 * Checks that the app opens on the map with every traffic feed loaded as a non-empty map source.
 * It then launches the host twice as a separate dotnet process on one fresh data folder. The
 * second run's map summary must list, for each feed, the same feature count that the in-process
 * app holds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using JallaTro.Host;
using Xunit;

namespace JallaTro.Tests
{
    [Collection("App")]
    public class AppStartTests
    {
        readonly AppFixture _app;
        public AppStartTests(AppFixture app) { _app = app; }

        [Fact]
        public void StartsOnTheMapWithEveryFeedAsASource()
        {
            _app.Home();
            Assert.Contains("ZemljevidWrapperView", _app.Phone.Screen());
            var sources = _app.Phone.Map.Sources;
            var feeds = new[] { "dogodki", "delo", "kamere", "burja", "pocivalisca", "potovalnicasi", "mejniprehodi" };
            foreach (var feed in feeds)
                Assert.True(sources.ContainsKey(feed) && sources[feed].Any(), feed);

            // Started twice on one data folder, as the user does (the second start finds the feeds in its database),
            // the host shows every layer each time.
            var data = Path.Combine(Path.GetTempPath(), "jallatro-restart-" + Guid.NewGuid().ToString("N"));
            string Start()
            {
                var start = new ProcessStartInfo("dotnet", $"\"{typeof(Phone).Assembly.Location}\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
                start.Environment["JALLATRO_DATA_DIR"] = data;
                start.Environment.Remove("JALLATRO_SERVER_URL");
                using var host = Process.Start(start);
                // The host reads script commands from standard input: it waits, prints the map
                // summary and quits. ReadToEnd therefore returns once the process closes its
                // output.
                host.StandardInput.Write("wait 4\nmap summary\nquit\n");
                return host.StandardOutput.ReadToEnd();
            }
            // The first run's output is ignored; only the second start, working from a folder the
            // first one filled, is checked.
            Start();
            var summary = Start();
            foreach (var feed in feeds)
                Assert.Contains($"source {feed}: {sources[feed].Count} ", summary);
        }
    }
}
