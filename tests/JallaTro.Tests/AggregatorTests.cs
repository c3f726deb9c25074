// DataAggregator against the replacement server's aggregator endpoint.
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
    public class AggregatorTests
    {
        class Recorder : IHandle<NewData>
        {
            public readonly BlockingCollection<NewData> Received = new BlockingCollection<NewData>();
            public void Handle(NewData message) => Received.Add(message);
        }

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

        static string[] Ids(NewData message) =>
            ((FeatureCollection<JObject, JObject>)message.Data).features.Select(f => (string)f.properties["Id"]).ToArray();

        [Fact]
        public async Task RegisteredFeedArrivesAsNewDataAndUnchangedFeedIsNotRepublished()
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

                agg.RefreshStart(TimeSpan.FromMilliseconds(1));
                Assert.True(recorder.Received.TryTake(out var first, 10000));
                agg.RefreshStop();
                Assert.IsType<NewData<JObject>>(first);
                Assert.Equal("dogodki", first.ContentName);
                Assert.Equal(new[] { "d-1", "d-2" }, Ids(first));
                Assert.Equal(File.GetLastWriteTimeUtc(feed), first.LastModified.Value.UtcDateTime);

                await agg.FetchNewDataForType(registered);
                Assert.False(recorder.Received.TryTake(out _, 500));

                WriteFeed(feed, "d-3");
                File.SetLastWriteTimeUtc(feed, DateTime.UtcNow.AddSeconds(5));
                await agg.FetchNewDataForType(registered);
                Assert.True(recorder.Received.TryTake(out var changed, 10000));
                Assert.Equal(new[] { "d-3" }, Ids(changed));
                GC.KeepAlive(recorder);
            }
            finally
            {
                await server.StopAsync();
            }
        }
    }
}
