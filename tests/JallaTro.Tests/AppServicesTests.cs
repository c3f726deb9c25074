/*
 * Checks two of the app's services directly, without the UI: MapEventService, fed a made-up
 * service area, event and positions, and RouteStatusResponseDTO.Apply on a two-feature route. The
 * class joins the App collection so the booted app's container supplies the services, and the
 * event test puts the app's own events back into MapEventService when done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Data.DTO.MapEvents;
using JallaTro.Data.DTO.Routing;
using JallaTro.Data.DTO.ServiceArea;
using JallaTro.Data.Types;
using JallaTro.Service;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using Xunit;
using GeoLineString = Lanvatec.Owin.Common.GeoJSON.Geometry.LineString;
using GeoPolygon = Lanvatec.Owin.Common.GeoJSON.Geometry.Polygon;

namespace JallaTro.Tests
{
    [Collection("App")]
    public class AppServicesTests
    {
        /// <summary>The services are the booted app's, from its container.</summary>
        public AppServicesTests(AppFixture app) { }

        private class Listener : IHandle<List<MapEventMessage>>
        {
            /// <summary>
            /// Replaced before each position so every await gets the answer to that position;
            /// TrySetResult ignores any later message for the same source.
            /// </summary>
            public TaskCompletionSource<List<MapEventMessage>> Next = new TaskCompletionSource<List<MapEventMessage>>();
            public void Handle(List<MapEventMessage> message) => Next.TrySetResult(message);
        }

        // MapEventService reports an event only while the position lies in one of its service areas and the
        // driving direction follows the area's road; the distance runs to the end of the area's reach.
        [Fact]
        public async Task MapEventServiceReportsEventsAheadOfPosition()
        {
            var aggregator = IoC.Get<IEventAggregator>();
            var service = IoC.Get<MapEventService>();
            var listener = new Listener();
            aggregator.Subscribe(listener);

            // One area of direction 1 along a line east from 14.50 to 14.52 at latitude 46.05,
            // 1500 m long, enclosed by a thin band from 46.049 to 46.051.
            var area = new ServiceAreaFC();
            area.features.Add(new Feature<ServiceAreaProperties>(new ServiceAreaProperties
            {
                Direction = 1, FromStac = 0, ToStac = 1500, FromLength = 0, ToLength = 1500, TotalLength = 1500,
                Line = new List<double[]> { new[] { 14.50, 46.05 }, new[] { 14.52, 46.05 } }
            })
            {
                geometry = new GeoPolygon(new[] { new[] { new[] { 14.50, 46.049 }, new[] { 14.52, 46.049 }, new[] { 14.52, 46.051 }, new[] { 14.50, 46.051 }, new[] { 14.50, 46.049 } } })
            });
            var dogodek = new Feature<Dogodki>(new Dogodki { Id = "e1", Title = "Zastoj", Icon = "img/zastoj.png", ServiceArea = area });
            // The event goes in as a NewData message whose single entry carries it together with
            // its area.
            service.Handle(new NewData<Dogodki> { ContentEntrys = new List<ContentEntry> { ContentEntry.FormatEntry("Zastoj", dogodek, null, null, null, "dogodki", "e1", null, null, null, null) } });

            async Task<List<MapEventMessage>> At(double lon, double lat, double bearing)
            {
                listener.Next = new TaskCompletionSource<List<MapEventMessage>>();
                service.Handle(new LocationData { Longitude = lon, Latitude = lat, Bearing = bearing, Time = DateTimeOffset.UtcNow });
                // Fails after five seconds if no list arrives; an empty list still counts as an
                // answer.
                var done = await Task.WhenAny(listener.Next.Task, Task.Delay(5000));
                Assert.Same(listener.Next.Task, done);
                return listener.Next.Task.Result;
            }

            try
            {
                // Midway along the line heading east, with the area's direction, gives one event,
                // and about half of the 1500 m reach remains, inside 700 to 800.
                var ahead = Assert.Single(await At(14.51, 46.05, 90));
                Assert.Equal(("e1", "zastoj", false), (ahead.EventData.EventId, ahead.EventData.Type, ahead.EventData.OnEvent));
                Assert.InRange(ahead.EventData.Distance.Value, 700, 800);
                // Heading west, against the road, reports nothing.
                Assert.Empty(await At(14.51, 46.05, 270));
                // Latitude 46.06 lies outside the band, so nothing is reported either.
                Assert.Empty(await At(14.51, 46.06, 90));
            }
            finally
            {
                // The app's events go back to the service.
                aggregator.Unsubscribe(listener);
                // Reloads the dogodki entries that the app's DataAggregator registered, replacing
                // the test event.
                service.Handle(new NewData<Dogodki> { ContentEntrys = IoC.Get<DataAggregator>().GetRegisteredTypes().Single(t => t.ContentName == "dogodki").ContentEntrys });
            }
        }

        // A route status colours the route from the current segment on: one timeline span per segment, and one
        // FCD feature per route feature with the real and optimal times of its remaining segments.
        [Fact]
        public void RouteStatusColoursRouteFromCurrentSegment()
        {
            // Each feature covers half the route with two segments, so segments 10 to 13 each
            // cover a quarter.
            var routing = new RoutingNewFeatureCollection();
            routing.features.Add(new Feature<RoutingNewFeatureProps>(new RoutingNewFeatureProps { RouteFractionFrom = 0, RouteFractionTo = 0.5, SegmentIds = new[] { 10, 11 } })
            { geometry = new GeoLineString { coordinates = new[] { new[] { 14.50, 46.05 }, new[] { 14.51, 46.05 } } } });
            routing.features.Add(new Feature<RoutingNewFeatureProps>(new RoutingNewFeatureProps { RouteFractionFrom = 0.5, RouteFractionTo = 1, SegmentIds = new[] { 12, 13 } })
            { geometry = new GeoLineString { coordinates = new[] { new[] { 14.51, 46.05 }, new[] { 14.52, 46.05 } } } });
            var status = new RouteStatusResponseDTO
            {
                SegmentRealTTMs = new double[] { 100, 150, 200, 100 },
                SegmentOptimalTTMs = new double[] { 100, 100, 100, 100 }
            };

            // With 1 as the current segment, segment 10 is left out and spans start at the
            // quarters 0.25, 0.5 and 0.75 for segments 11, 12 and 13.
            var applied = status.Apply(routing, 1, true);

            Assert.Equal(new[] { 0.25f, 0.5f, 0.75f }, applied.TimelineColorData.Select(x => x.Start));
            // Real over optimal times are 1.5, 2 and 1 for those segments, expected as colour
            // levels 1, 2 and 0.
            var colours = new[] { 1, 2, 0 }.Select(v => Xamarin.Forms.Color.FromHex(RouteStatusResponseDTO.GetNaPotiRouteColor(v, true)));
            Assert.Equal(colours, applied.TimelineColorData.Select(x => x.Color));
            // The first feature keeps only segment 11, 150 over 100; the second sums segments 12
            // and 13 to 300 over 200.
            Assert.Equal(new[] { (150d, 100d), (300d, 200d) }, applied.FCDOverlay.Select(x => (x.properties.RealTTMs, x.properties.OptimalTTMs)));
            // Its 300 over 200 is again 1.5, and it is expected in level 1's colour, as segment 11
            // is.
            Assert.Equal(RouteStatusResponseDTO.GetNaPotiRouteColor(1, true), applied.FCDOverlay[1].properties.Color);
        }
    }
}
