/*
 * Shows a one-line banner while the device is on a road event, giving the distance left to the
 * event's end in km and, when known, an estimated time. Handle receives each MapEventList from the
 * event aggregator and picks the event segment to follow, the one farthest from its end. It then
 * sets Title, TimeRemaining, TitleDtIcon and Height on the UI thread and raises VisibilityEvent to
 * show or hide the banner. Travel times come from RoutingService but are never awaited on this
 * path. GetTime answers from eventDict, or returns null and starts GetTimeFromService in the
 * background, which fills eventDict under a per-event semaphore so that a later message finds the
 * time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using JallaTro.Data.DTO.MapEvents;
using JallaTro.Data.DTO.Routing;
using JallaTro.Localization.Manager;
using JallaTro.Service;
using JallaTro.Settings;
using JallaTro.ViewModels.Item;
using Lanvatec.Owin.Common.GeoJSON;
using System.Threading;
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Data.Types;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Pages;
using System.Linq;
using Xamarin.Forms;
using Object=System.Object;
using NetTopologySuite.Geometries;
using Xamarin.Essentials;

namespace JallaTro.ViewModels.Other
{
    public class NaDogodkuViewModel : RScreen, IHandleWithTask<MapEventList>
    {
        private readonly RoutingService _routingService;
        private readonly MapEventService _mapEventService;
        /// <summary>
        /// Keyed by event id. An entry is used only for the same direction and while it is no older
        /// than MaxTravelTimeOnEventAgeS seconds.
        /// </summary>
        public ConcurrentDictionary<string, TravelTimeData> eventDict = new ConcurrentDictionary<string, TravelTimeData>();
        /// <summary>
        /// Holds one SemaphoreSlim(1) per event id, so at most one routing query per event runs at
        /// a time. Entries are created on demand and kept.
        /// </summary>
        public ConcurrentDictionary<string, SemaphoreSlim> semaphoreDict = new ConcurrentDictionary<string, SemaphoreSlim>();

        private readonly Settings.Settings _settings;
        private string title;
        private string id = "";
        private string timeRemaining;
        private Color titleColor = Color.Black;
        private DtLabelNames titleIcon;
        /// <summary>
        /// 60 while the banner is shown, 0 while it is hidden.
        /// </summary>
        private int height;
        /// <summary>
        /// Distance to end in km of the followed segment. It is kept across messages together with
        /// id to decide which segment the banner follows, and reset to 0 and "" whenever the banner
        /// hides.
        /// </summary>
        private double furthestEnd;

        public NaDogodkuViewModel(
            IEventAggregator eventAggregator,
            RoutingService service,
            MapEventService eventService,
            Settings.Settings settings,
            string displayName = null)
            : base(eventAggregator, displayName)
        {
            _routingService = service;
            _mapEventService = eventService;
            _settings = settings;
            // Needed for Handle(MapEventList) to receive messages.
            _eventAggregator.Subscribe(this);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
        }

        public override object GetView(object context = null)
        {

            return null;
        }

        protected override void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);
        }


        public string Title
        {
            get => title;
            set
            {
                this.Set(ref title, value);
                NotifyOfPropertyChange(() => Title);
            }
        }

        public string TimeRemaining
        {
            get => timeRemaining;
            set
            {
                this.Set(ref timeRemaining, value);
                NotifyOfPropertyChange(() => TimeRemaining);
            }
        }

        public Color TitleColor
        {
            get => titleColor;
            set => titleColor = value;
        }

        public DtLabelNames TitleDtIcon
        {
            get => titleIcon;
            set
            {
                this.Set(ref titleIcon, value);
                NotifyOfPropertyChange(() => TitleDtIcon);
            }
        }

        public int Height
        {
            get => height;
            set
            {
                this.Set(ref height, value);
                NotifyOfPropertyChange(() => Height);
            }
        }

        public delegate void DogodekVisibilityEventAction(bool visible);
        /// <summary>
        /// Raised on the UI thread, with true when the banner is filled and false when it is
        /// cleared.
        /// </summary>
        public event DogodekVisibilityEventAction VisibilityEvent;
        public class TravelTimeData
        {
            public int? Direction { get; set; }
            /// <summary>
            /// Set when the routing result is stored. It is used both for the age check and to
            /// count down the cached travel time.
            /// </summary>
            public DateTime TimeStamp { get; set; } = DateTime.Now;
            /// <summary>
            /// Kilometres to the event's end at the moment the travel time was fetched. This is the
            /// base for scaling the time to the current distance.
            /// </summary>
            public double? DistanceToEnd { get; set; }
            public double? TravelTime { get; set; }

        }

        /// <summary>
        /// Never waits for routing. It returns a cached entry if one is usable; otherwise it starts
        /// a background fetch and returns null, so the caller shows no time for that message.
        /// Exceptions in the fetch are caught and logged inside GetTimeFromService.
        /// </summary>
        public async Task<TravelTimeData> GetTime(MapEventService.SegmentsFromCurrentLocation eventItem)
        {
            if (eventDict.TryGetValue(eventItem.Dogodek.Id, out TravelTimeData data))
            {
                var now = DateTime.Now;
                if (data.Direction == eventItem.Feature.properties.Direction &&
                    (now - data.TimeStamp).TotalSeconds <= _settings.MaxTravelTimeOnEventAgeS)
                {
                    return data;
                }
            }

            _ = Task.Run(async () => { await GetTimeFromService(eventItem); });

            return null;
        }

        public async Task GetTimeFromService(MapEventService.SegmentsFromCurrentLocation eventItem)
        {
            // Several background calls for the same id can queue here. The check after acquiring
            // the semaphore lets the ones waiting behind the first reuse its result.
            var semafor = semaphoreDict.GetOrAdd(eventItem.Dogodek.Id, k => new SemaphoreSlim(1));
            try
            {
                await semafor.WaitAsync();


                // An entry that GetTime would return (same direction, no older than
                // MaxTravelTimeOnEventAgeS) stops a new query here; a stale one or one for the
                // other direction is refreshed.
                if (eventDict.TryGetValue(eventItem.Dogodek.Id, out TravelTimeData cached) && cached.Direction == eventItem.Feature.properties.Direction &&
                    (DateTime.Now - cached.TimeStamp).TotalSeconds <= _settings.MaxTravelTimeOnEventAgeS)
                {
                    return;
                }

                var snapCoords = eventItem.SnapCoordinate;
                NetTopologySuite.Geometries.Coordinate endCoords = new NetTopologySuite.Geometries.Coordinate();
                // Direction 1 routes to the last point of the event geometry and -1 to the first.
                // Direction 0 stores nothing, so GetTime keeps returning null for that event.
                if (eventItem.Feature.properties.Direction == 1)
                {
                    endCoords.X = eventItem.EventCoordinates.Points.LastOrDefault().Longitude;
                    endCoords.Y = eventItem.EventCoordinates.Points.LastOrDefault().Latitude;
                }
                else if (eventItem.Feature.properties.Direction == -1)
                {
                    endCoords.X = eventItem.EventCoordinates.Points.FirstOrDefault().Longitude;
                    endCoords.Y = eventItem.EventCoordinates.Points.FirstOrDefault().Latitude;
                }
                else if (eventItem.Feature.properties.Direction == 0)
                {
                    return;
                }

                // Routes from the snapped position to the chosen end point, with X as longitude as
                // set above. RealTime is what gets stored as the travel time.
                var travelTime = await _routingService.GetRouteTravelTime(snapCoords.X, snapCoords.Y, endCoords.X, endCoords.Y);

                var distanceToEnd = GetDistanceToEnd(eventItem);
                TravelTimeData data = new TravelTimeData()
                {
                    Direction = eventItem.Feature.properties.Direction,
                    TravelTime = travelTime.RealTime,
                    DistanceToEnd = distanceToEnd
                };
                // Replaces any older entry for the id with the new one.
                eventDict.AddOrUpdate(eventItem.Dogodek.Id, data, (x, y) =>
                {
                    return data;
                });
            }
            catch (Exception e)
            {
                // Logged and not rethrown, because the caller discards the task.
                logger.Error(e, "Error in GetTimeFromService for event {0}", eventItem.Dogodek.Id);
            }
            finally
            {
                semafor.Release();
            }
        }

        public async Task Handle(MapEventList message)
        {
            // With no segments, the banner is hidden and the followed event is forgotten.
            if (message.EventSegmentsOnEvent.Count == 0)
            {
                Execute.OnUIThread(() =>
                {
                    Height = 0;
                    Title = null;
                    TimeRemaining = null;
                    furthestEnd = 0;
                    id = "";
                    VisibilityEvent?.Invoke(false);
                });
                return;
            }

            foreach (var eventItem in message.EventSegmentsOnEvent)
            {
                // With a single segment, a segment is adopted only when it is farther from its end
                // than furthestEnd, so the larger starting value is kept while the user approaches
                // the end. Example: the first message gives 3.2 km, so furthestEnd becomes 3.2. A
                // next message at 3.0 keeps 3.2 and the same id, and it still passes the check
                // below.
                if (message.EventSegmentsOnEvent.Count <= 1 && GetDistanceToEnd(eventItem) > furthestEnd)
                {
                    furthestEnd = GetDistanceToEnd(eventItem);
                    id = eventItem.Dogodek.Id;
                }

                // With several segments, the one with the largest distance to end is picked again
                // on every message; each loop pass gives the same result.
                if (message.EventSegmentsOnEvent.Count > 1)
                {
                    (double furthestEndTmp, string id) = message.EventSegmentsOnEvent.Select(eventItem1 => 
                            (GetDistanceToEnd(eventItem1), eventItem1.Dogodek.Id))
                        .ToList().OrderByDescending(x => x.Item1).FirstOrDefault();
                    this.id = id;
                    furthestEnd = furthestEndTmp;
                }

                // Only the followed segment fills the banner. Every other segment in the loop
                // takes the hide branch, which also resets furthestEnd and id.
                if (GetDistanceToEnd(eventItem) <= furthestEnd && eventItem.Dogodek.Id == id)
                {
                    if (furthestEnd != 0)
                    {
                        var len = GetDistanceToEnd(eventItem);
                        // en-GB gives a dot as the decimal separator. A distance under 0.05 km
                        // formats as 0.0 and hides the banner instead.
                        string display = len.ToString("0.0", System.Globalization.CultureInfo.GetCultureInfo("en-GB"));
                        if (display != "0.0")
                        {
                            double? timeMinutes = null;
                            var time = await GetTime(eventItem);
                            // DistanceToEnd > 0 also keeps the division below from dividing by
                            // zero. Without a usable entry, TimeRemaining is left empty.
                            if (time != null && time.DistanceToEnd > 0)
                            {
                                var travelEst = (len * time.TravelTime.GetValueOrDefault() / time.DistanceToEnd!.Value); //because traveltime may be arrested by event in road mode, we cant just use travetime because it will give 2x the actual speed
                                // The second estimate is the cached routing time minus the seconds
                                // since it was fetched, not below zero, so the travel time is
                                // treated as seconds.
                                var routingEst = Math.Max(0, time.TravelTime.GetValueOrDefault() - (DateTime.Now - time.TimeStamp).TotalSeconds);
                                // Averages both estimates and rounds the result in minutes.
                                // Example: 600 s cached for 5 km, then 4 km and 90 s later gives
                                // travelEst 480 and routingEst 510, and (480 + 510) / 2 / 60 =
                                // 8.25, shown as 8min. A result of 0 shows < 1min.
                                timeMinutes = (int)Math.Round((travelEst + routingEst)/2 / 60);
                            }

                            Execute.OnUIThread(() =>
                            {
                                Height = 60;
                                Title = "še " + display + " km";

                                if (timeMinutes != null)
                                {
                                    TimeRemaining = timeMinutes <= 0 ? $"⋅ < 1min" : $"⋅ {timeMinutes}min";
                                }
                                else
                                {
                                    TimeRemaining = "";
                                }

                                TitleDtIcon = eventItem.Dogodek.Icon.ToDtIcon("icons_contentDogodki.png");
                                VisibilityEvent?.Invoke(true);
                            });
                        }
                        else
                        {
                            Execute.OnUIThread(() =>
                            {
                                Height = 0;
                                Title = null;
                                TimeRemaining = null;
                                furthestEnd = 0;
                                id = "";
                                VisibilityEvent?.Invoke(false);
                            });
                        }
                    }
                }
                else
                {
                    Execute.OnUIThread(() =>
                    {
                        Height = 0;
                        Title = null;
                        TimeRemaining = null;
                        furthestEnd = 0;
                        id = "";
                        VisibilityEvent?.Invoke(false);
                    });
                }

            }

        }

        /// <summary>
        /// Maps SnapStacionaza linearly from the FromStac–ToStac range onto the FromLength–ToLength
        /// range to get metres from the event's start, subtracts that from TotalLength and converts
        /// to km. Example: FromStac 100, ToStac 300, SnapStacionaza 150, FromLength 1000, ToLength
        /// 1400 and TotalLength 5000 give 50/200 × 400 + 1000 = 1100 m, and 5000 − 1100 = 3900 m is
        /// 3.9 km.
        /// </summary>
        public static double GetDistanceToEnd(MapEventService.SegmentsFromCurrentLocation eventItem)
        {
            double eventStationFromStart = (eventItem.SnapStacionaza - eventItem.Feature.properties.FromStac) / (eventItem.Feature.properties.ToStac - eventItem.Feature.properties.FromStac) * (eventItem.Feature.properties.ToLength - eventItem.Feature.properties.FromLength) + eventItem.Feature.properties.FromLength;
            var fullLengthMeters = eventItem.Feature.properties.TotalLength;
            var distanceMeters = fullLengthMeters - eventStationFromStart;
            var distanceKm = distanceMeters / 1000;

            return (double)distanceKm;
        }
    }
}
