/*
 * Starts its own server on a temporary folder holding one dogodki feed and runs a DataAggregator
 * against it, checking that the feed reaches subscribers once and that fetching it again unchanged
 * publishes nothing. The Recorder gathers NewData messages so the test can wait for them with a
 * timeout, and the server is stopped in finally.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Data;
using Lanvatec.AppXam.HttpClient;
using Lanvatec.Owin.Common.GeoJSON;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JallaTro.Tests
{
    /// <summary>DataAggregator against the replacement server's aggregator endpoint.</summary>
    public class AggregatorTests
    {
        class Recorder : IHandle<NewData>
        {
            public readonly BlockingCollection<NewData> Received = new BlockingCollection<NewData>();
            public void Handle(NewData message) => Received.Add(message);
        }

        /// <summary>
        /// Writes a FeatureCollection with one point feature per id, all at 14.5, 46.05; for ids
        /// d-1 and d-2 the titles are Zastoj d-1 and Zastoj d-2.
        /// </summary>
        static void WriteFeed(string file, params string[] ids) =>
            File.WriteAllText(file, new JObject
            {
                ["type"] = "FeatureCollection",
                ["features"] = new JArray(ids.Select(id => new JObject
                {
                    ["type"] = "Feature",
                    ["geometry"] = new JObject { ["type"] = "Point", ["coordinates"] = new JArray(14.5, 46.05) },
                    ["properties"] = new JObject { ["Id"] = id, ["ContentName"] = "dogodki", ["Title"] = "Zastoj " + id },
                })),
            }.ToString());

        [Fact]
        public async Task AnUnchangedFeedIsNotPublishedAgain()
        {
            var dir = Directory.CreateTempSubdirectory("agg").FullName;
            var feed = Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "feeds")).FullName, "dogodki.json");
            WriteFeed(feed, "d-1", "d-2");
            var server = await Server.ServerApp.StartAsync(dir);
            try
            {
                var events = new EventAggregator();
                var recorder = new Recorder();
                events.Subscribe(recorder);
                var settings = new Lanvatec.AppXam.Aggregators.Settings { Url = Server.ServerApp.BoundUrl(server) + "/agg", Language = "sl_SI", ModelVersion = 1, getRunId = () => "run", Application = "test", RefreshInterval = TimeSpan.FromMinutes(10) };
                var agg = new DataAggregator(events, settings, new Database(Path.Combine(dir, "app.db")), new RHttpClient());
                var registered = await agg.RegisterType<JObject>(contentName: "dogodki", appendLang: false, type: typeof(FeatureCollection<JObject, JObject>));

                // A 1 ms interval makes the first refresh run at once; refreshing is stopped after
                // the first message so only the manual fetch can publish afterwards.
                agg.RefreshStart(TimeSpan.FromMilliseconds(1));
                Assert.True(recorder.Received.TryTake(out _, 10000));
                agg.RefreshStop();

                await agg.FetchNewDataForType(registered);
                // Half a second with no message counts as not published again.
                Assert.False(recorder.Received.TryTake(out _, 500));
                // Caliburn's EventAggregator holds handlers weakly, so the recorder is kept alive
                // until here; had it been collected, the check above would pass without proving
                // anything.
                GC.KeepAlive(recorder);
            }
            finally
            {
                await server.StopAsync();
            }
        }
    }
}
