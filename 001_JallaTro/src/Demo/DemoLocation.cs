/*
 * Reads a GeoJSON track from an embedded resource and replays its point features as mock positions
 * through the sensor service. GetTrack finds the resource by name suffix and deserializes it, and
 * GetTrackFeatureCollection rewraps the same features with untyped properties. Start makes this
 * object the sensor service's mock provider. A one-shot timer then sends one point per tick, sets
 * its next due time from the gap between the two points' times, and clears the provider after the
 * last point.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.AppXam.SensorLibrary.Model;
using Lanvatec.Owin.Common.GeoJSON;
using Newtonsoft.Json;
using NLog;
using Plugin.Geolocator.Abstractions;

namespace JallaTro.Demo
{
    /// <summary>
    /// Plays a demo GPS track (embedded Resources.DemoLocation.&lt;name&gt;.json) to the sensor service
    /// as mock locations.
    /// </summary>
    public class DemoLocation : MockLocationProviderBase
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly SensorService _sensorService;
        private Timer timer;

        public DemoLocation(SensorService sensorService)
        {
            _sensorService = sensorService;
        }

        /// <summary>A track point: seconds from the track start, speed (m/s) and heading (degrees).</summary>
        public class TrackPoint
        {
            public double t { get; set; }
            public double speed { get; set; }
            public double heading { get; set; }
        }

        public FeatureCollection<TrackPoint, object> GetTrack(string trackName)
        {
            var assembly = typeof(DemoLocation).GetTypeInfo().Assembly;
            // Matching on the suffix ignores the namespace prefix of the manifest resource names.
            // The first match wins, and null is returned when nothing matches.
            var name = assembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith($"Resources.DemoLocation.{trackName}.json"));
            if (name == null)
                return null;
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                return JsonConvert.DeserializeObject<FeatureCollection<TrackPoint, object>>(reader.ReadToEnd());
        }

        public FeatureCollection<object, object> GetTrackFeatureCollection(string trackName)
        {
            var track = GetTrack(trackName);
            return track == null ? null : new FeatureCollection<object, object> { features = track.features.Select(f => new Feature<object>(f.properties) { geometry = f.geometry }).ToList() };
        }

        /// <summary>
        /// Replaces the real sensors with the track from the given fraction (0..1) of its points on, keeping the
        /// track's timing; the real sensors return when it ends.
        /// </summary>
        public void Start(string trackName, float progress)
        {
            timer?.Dispose();
            var points = GetTrack(trackName)?.features.Where(f => f.geometry is Lanvatec.Owin.Common.GeoJSON.Geometry.Point).ToList();
            if (points == null || points.Count == 0)
                return;
            // A negative progress is clamped to 0, and the index is capped at the last point. For
            // example, 10 points with progress 0.55 give index 5, and progress 1 gives 10, which
            // is capped to 9.
            int index = (int)Math.Min(points.Count - 1, Math.Max(0, progress) * points.Count);
            _sensorService.MockLocationProvider = this;
            timer = new Timer(_ =>
            {
                try
                {
                    var f = points[index];
                    var c = ((Lanvatec.Owin.Common.GeoJSON.Geometry.Point)f.geometry).coordinates;
                    UpdateMockLocation(new Position { Longitude = c[0], Latitude = c[1], Speed = f.properties.speed, Heading = f.properties.heading, Accuracy = 5, Timestamp = DateTimeOffset.UtcNow });
                    // The next tick waits for the difference between the two points' t values, and
                    // at least 0.1 s. For example, t 12 then 15 waits 3 s, while equal or falling
                    // t values wait 0.1 s.
                    if (++index < points.Count)
                        timer.Change(TimeSpan.FromSeconds(Math.Max(0.1, points[index].properties.t - f.properties.t)), Timeout.InfiniteTimeSpan);
                    else
                        _sensorService.MockLocationProvider = null;
                }
                catch (Exception e)
                {
                    logger.Error(e, "Demo track playback failed");
                }
            });
            // The single-argument Timer constructor leaves the timer stopped. It starts here,
            // after the field has been assigned, so the callback's timer.Change acts on this
            // timer, and the first point fires at once.
            timer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
        }
    }
}
