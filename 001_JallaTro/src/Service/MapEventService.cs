/*
 * Keeps the latest entries of two event feeds and fills in their service areas from a database
 * cache. While active, each location fix finds every service area the user is inside and heading
 * along. Two messages follow: a list of MapEventMessage for all matches, and a MapEventList
 * holding only the matches flagged OnEvent. OnSleep stops publishing, while Handle(LocationData)
 * still records the last fix; OnResume turns publishing back on and republishes that fix. The
 * constructor subscribes to the aggregator itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Data.DTO.MapEvents;
using JallaTro.Data.DTO.ServiceArea;
using JallaTro.Data.Types;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Data;
using Lanvatec.AppXam.Data.Types;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using Newtonsoft.Json;
using NLog;

namespace JallaTro.Service
{
    /// <summary>
    /// Matches the current location against the service areas of the event feeds and publishes the
    /// events ahead and the one the user is on.
    /// </summary>
    public class MapEventService : IHandle<NewData<Dogodki>>, IHandle<NewData<Delo>>, IHandle<LocationData>
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IEventAggregator _eventAggregator;
        private readonly Database _database;
        private readonly Settings.Settings _settings;
        /// <summary>
        /// Each list is replaced whole by its feed message. A null message or entry list leaves an
        /// empty list.
        /// </summary>
        private List<ContentEntry> dogodki = new List<ContentEntry>();
        private List<ContentEntry> delo = new List<ContentEntry>();
        private LocationData lastLocation;
        private bool active = true;

        public MapEventService(IEventAggregator eventAggregator, Database database, Settings.Settings settings)
        {
            _eventAggregator = eventAggregator;
            _database = database;
            _settings = settings;
            _eventAggregator.Subscribe(this);
        }

        /// <summary>The user's position on one event's service area.</summary>
        public class SegmentsFromCurrentLocation
        {
            public GenericData Dogodek { get; set; }
            public Feature<ServiceAreaProperties> Feature { get; set; }
            public EventCoordinatesData EventCoordinates { get; set; }
            public Coordinate SnapCoordinate { get; set; }
            public double SnapStacionaza { get; set; }
        }

        public class EventCoordinatesData
        {
            public List<EventPoint> Points { get; set; } = new List<EventPoint>();
        }

        public class EventPoint
        {
            public double Longitude { get; set; }
            public double Latitude { get; set; }
        }

        public IEnumerable<ContentEntry> GetEventContentEntries()
        {
            return dogodki.Concat(delo).ToList();
        }

        public void Handle(NewData<Dogodki> message)
        {
            // LoadServiceAreas runs without being awaited. Until it finishes, entries still
            // lacking a service area are skipped by GetEventEntries.
            dogodki = message?.ContentEntrys?.ToList() ?? new List<ContentEntry>();
            _ = LoadServiceAreas(dogodki);
        }

        public void Handle(NewData<Delo> message)
        {
            delo = message?.ContentEntrys?.ToList() ?? new List<ContentEntry>();
            _ = LoadServiceAreas(delo);
        }

        public void Handle(LocationData message)
        {
            lastLocation = message;
            if (active && message != null)
                Publish(message);
        }

        public void OnResume()
        {
            active = true;
            if (lastLocation != null)
                Publish(lastLocation);
        }

        public void OnSleep()
        {
            active = false;
        }

        /// <summary>
        /// Unwraps the properties of a feature of any of the three handled property types. Other
        /// bound data gives null, which both callers filter out.
        /// </summary>
        private static GenericData GetData(ContentEntry entry)
        {
            switch (entry.BindedData)
            {
                case Feature<Dogodki> f: return f.properties;
                case Feature<Delo> f: return f.properties;
                case Feature<GenericData> f: return f.properties;
                default: return null;
            }
        }

        /// <summary>Feeds send an event's service area when it changes; otherwise the cached copy is used.</summary>
        private async Task LoadServiceAreas(IEnumerable<ContentEntry> entries)
        {
            foreach (var data in entries.Select(GetData).Where(x => x?.Id != null))
            {
                try
                {
                    // A received service area overwrites the cache entry under the event id,
                    // stamped with the current UTC time. A missing one is restored from the cache
                    // when present; otherwise it stays null and GetEventEntries ignores the event.
                    if (data.ServiceArea != null)
                        await _database.SaveDogodekServiceAreaCache(new DogodekServiceAreaCache { Key = data.Id, Timestamp = DateTime.UtcNow, Value = JsonConvert.SerializeObject(data.ServiceArea) });
                    else if ((await _database.GetDogodekServiceAreaCache(data.Id))?.Value is string json)
                        data.ServiceArea = JsonConvert.DeserializeObject<ServiceAreaFC>(json);
                }
                catch (Exception e)
                {
                    // A failing entry is logged and skipped, so the remaining entries are still
                    // processed.
                    logger.Warn(e, "Service area cache failed for event {0}", data.Id);
                }
            }
        }

        private void Publish(LocationData location)
        {
            try
            {
                // Both messages are published on every fix, with empty lists when no area matches.
                var segments = GetEventEntries().SelectMany(x => GetSegments(x, location)).ToList();
                _eventAggregator.PublishOnBackgroundThread(segments.Select(ToMessage).ToList());
                _eventAggregator.PublishOnBackgroundThread(new MapEventList { EventSegmentsOnEvent = segments.Where(x => x.Feature.properties.OnEvent).ToList() });
            }
            catch (Exception e)
            {
                logger.Error(e, "Error publishing map events");
            }
        }

        private IEnumerable<GenericData> GetEventEntries()
        {
            return GetEventContentEntries().Select(GetData).Where(x => x?.ServiceArea?.features != null);
        }

        /// <summary>
        /// An area counts when the location lies inside its polygon and the user drives the area's way along its
        /// line (bearing within 90°; direction 0 serves both ways).
        /// </summary>
        private static IEnumerable<SegmentsFromCurrentLocation> GetSegments(GenericData data, LocationData location)
        {
            var point = new Point(location.Longitude, location.Latitude);
            foreach (var area in data.ServiceArea.features)
            {
                var p = area.properties;
                if (p?.Line == null || p.Line.Count < 2 || !(area.geometry is Lanvatec.Owin.Common.GeoJSON.Geometry.Polygon polygon))
                    continue;
                // The first GeoJSON ring is the outer shell and the rest are holes. Each
                // coordinate is read as x = longitude and y = latitude.
                var rings = polygon.coordinates.Select(r => new LinearRing(r.Select(c => new Coordinate(c.ElementAt(0), c.ElementAt(1))).ToArray())).ToList();
                if (!new Polygon(rings[0], rings.Skip(1).ToArray()).Contains(point))
                    continue;

                var line = new LineString(p.Line.Select(c => new Coordinate(c[0], c[1])).ToArray());
                var indexed = new LengthIndexedLine(line);
                // Project gives the distance along the line to the closest point. The fraction
                // scales the area's station range: for example, FromStac 1000, ToStac 2000 and
                // fraction 0.25 give SnapStacionaza 1250. A zero-length line gets fraction 0.
                var index = indexed.Project(point.Coordinate);
                var fraction = line.Length > 0 ? index / line.Length : 0;
                // The area's local direction is measured between points one hundredth of the line
                // length behind and ahead of the snap, clamped to the line ends. For example, on
                // length 0.5 snapped at 0.2, it runs from 0.195 to 0.205.
                var ahead = indexed.ExtractPoint(Math.Min(line.Length, index + line.Length / 100));
                var behind = indexed.ExtractPoint(Math.Max(0, index - line.Length / 100));
                // For example, with a line bearing of 10°, a heading of 300° differs by 70° and
                // passes, while a heading of 200° differs by 170° and is dropped.
                if (p.Direction != 0 && AngleDifference(Bearing(behind, ahead), location.Bearing) > 90)
                    continue;

                yield return new SegmentsFromCurrentLocation
                {
                    Dogodek = data,
                    Feature = area,
                    EventCoordinates = new EventCoordinatesData { Points = p.Line.Select(c => new EventPoint { Longitude = c[0], Latitude = c[1] }).ToList() },
                    SnapCoordinate = indexed.ExtractPoint(index),
                    SnapStacionaza = p.FromStac + fraction * (p.ToStac - p.FromStac)
                };
            }
        }

        /// <summary>
        /// Approximate bearing in degrees clockwise from north, in [0, 360). The longitude step is
        /// shrunk by the cosine of the start latitude so it compares with the latitude step; a step
        /// due east gives 90.
        /// </summary>
        private static double Bearing(Coordinate from, Coordinate to)
        {
            var dx = (to.X - from.X) * Math.Cos(from.Y * Math.PI / 180);
            return (Math.Atan2(dx, to.Y - from.Y) * 180 / Math.PI + 360) % 360;
        }

        /// <summary>
        /// Smallest angle between two bearings, from 0 to 180; for example, 350 and 10 give 20.
        /// </summary>
        private static double AngleDifference(double a, double b)
        {
            var d = Math.Abs(a - b) % 360;
            return d > 180 ? 360 - d : d;
        }

        private MapEventMessage ToMessage(SegmentsFromCurrentLocation segment)
        {
            var data = segment.Dogodek;
            // Only an icon name containing a dot gets the data's own notification type and image.
            // Otherwise the type is empty and big_ovira_W.png is used.
            var type = data.Icon != null && data.Icon.Contains(".") ? data.GetNotificationType() : string.Empty;
            // The distance to the area's end is floored at 0 and multiplied by 1000 before it sets
            // the priority.
            var distance = Math.Max(0, ViewModels.Other.NaDogodkuViewModel.GetDistanceToEnd(segment)) * 1000;
            var onEvent = segment.Feature.properties.OnEvent;
            // Inside an OnEvent area the priority is OnEvent whatever the distance. ContentName
            // falls back to delo or dogodki by runtime type. ViewContext is WrongWayDriver only
            // when the type equals the settings' KontraVoznjaKey.
            return new MapEventMessage
            {
                EventData = new MapEventData
                {
                    EventId = data.Id,
                    OnEvent = onEvent,
                    Priority = onEvent ? ServiceAreaPriorityEnum.OnEvent : data.GetNotificationPriority(distance),
                    Distance = distance,
                    Delay = data.Delay,
                    Title = data.Title,
                    Type = type,
                    UiIcon = data.Icon != null && data.Icon.Contains(".") ? data.GetNotificationImage() : "big_ovira_W.png",
                    LocationString = (data as Dogodki)?.Cesta ?? data.Odsek,
                    IsRoadClosed = data.IsRoadClosed == true,
                    ContentName = data.ContentName ?? (data is Delo ? "delo" : "dogodki"),
                    // A wrong-way driver has its own layout and sound.
                    SoundUrl = data.AdditionalData != null && data.AdditionalData.TryGetValue("SoundUrl", out var sound) ? (string)sound : null,
                    ViewContext = type == _settings.KontraVoznjaKey ? "WrongWayDriver" : "Dogodki"
                }
            };
        }
    }
}
