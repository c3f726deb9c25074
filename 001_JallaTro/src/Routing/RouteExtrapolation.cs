/*
 * Turns a stream of raw location readings into a steady stream of published positions, one per
 * publish interval, that are snapped to a loaded route and extrapolated along it. Update stores
 * readings in a short history and starts a timer. On each tick, PublishLocationData republishes
 * the newest reading when no route is loaded, snaps a lone reading, or extrapolates from the last
 * two readings along the route, and publishes the result through the event aggregator. Route
 * geometry is held three ways in EPSG:3912 plane coordinates: an STR-tree of per-feature lines for
 * nearest-line search, a list in feature order that maps a hit back to its feature, and one merged
 * line for distance along the route. When snapping keeps failing, travel seems to reverse, or no
 * route is loaded, a most-probable route is fetched from the routing service and swapped in
 * through InjectRoute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Data.DTO;
using JallaTro.Data.DTO.Routing;
using JallaTro.Data.UserRoute;
using JallaTro.Localization;
using JallaTro.Service;
using JallaTro.ViewModels;
using NetTopologySuite.Geometries;
using NetTopologySuite.Index.Strtree;
using NetTopologySuite.LinearReferencing;
using Newtonsoft.Json.Linq;
using NLog;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Core.Interfaces;
using Lanvatec.AppXam.Map;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using LineString = Lanvatec.Owin.Common.GeoJSON.Geometry.LineString;

namespace JallaTro.Routing
{
    public class RouteExtrapolation : IRouteExtrapolation
    {
        #region Members
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so it serialises LoadRoute across every instance, not only this one; LoadRoute
        /// is the only method that takes it.
        /// </summary>
        private static readonly object loadRouteLock = new object();
        private readonly IEventAggregator _eventAggregator;
        private readonly RoutingService _routingService;
        /// <summary>
        /// Newest raw readings, oldest first, trimmed to ten by Update; extrapolation reads the
        /// last two and the most-probable-route search scans them all.
        /// </summary>
        private readonly IList<ILocationData> updateHistory = new List<ILocationData>();
        /// <summary>
        /// Published points, oldest first, capped at twenty by Publish; the last entry is the
        /// reference for holding back backward jumps and for capping speed.
        /// </summary>
        private readonly IList<RouteSnapPoint> publishHistory = new List<RouteSnapPoint>();
        /// <summary>
        /// Per-feature lines in EPSG:3912, indexed by bounding box; null whenever no route is
        /// loaded, which PublishLocationData checks before any snapping.
        /// </summary>
        private STRtree<NetTopologySuite.Geometries.LineString> routeSnapData;
        /// <summary>
        /// The same lines in the order of route.Routing.features, so an index found here selects
        /// the matching feature for road and station data.
        /// </summary>
        private List<NetTopologySuite.Geometries.LineString> routeSnapDataLineStrings;
        /// <summary>
        /// All feature coordinates joined end to end into one line, used to convert between a point
        /// and its length from the route start.
        /// </summary>
        private NetTopologySuite.Geometries.LineString routeLineStringsMerged;
        private UserRouteNew? route;
        private Timer publishTimer;
        private bool showDebugMostProbableRoute = false;
        private int failedSnapAttempts = 0;
        private int reverseTravelCount = 0;
        /// <summary>
        /// Cancellation source and task of the in-flight most-probable-route request;
        /// TryUpdateMostProbableRoute starts a new request only when the task is null or completed.
        /// </summary>
        private CancellationTokenSource? mostProbableRouteCts = null;
        private Task<UserRouteNew?>? mostProbableRouteFetchTask = null;

        /// <summary>
        /// Minimum movement, in plane units, below which readings count as standing still and no
        /// extrapolation step is taken.
        /// </summary>
        private double ExtrapolateMinDistance => 4d;
        /// <summary>
        /// Readings older than this are not extrapolated; PublishLocationData clears the history
        /// instead.
        /// </summary>
        private TimeSpan ExtrapolateTimeSpan => TimeSpan.FromSeconds(30);
        /// <summary>
        /// Age after which the newest reading counts as an outage, letting extrapolation move on
        /// where it would otherwise hold or pull back.
        /// </summary>
        private TimeSpan LocationOutageThreshold => TimeSpan.FromMilliseconds(2000);

        public ILocationData LastUpdated { get; private set; }

        /// <summary>
        /// Null until the first Publish.
        /// </summary>
        private RouteSnapPoint? lastPublished => publishHistory.LastOrDefault();
        public ILocationData? LastPublished => lastPublished?.Location;
        /// <summary>
        /// Read only when Start arms the timer, so a change takes effect on the next Start after a
        /// Stop.
        /// </summary>
        public TimeSpan PublishInterval { get; set; } = TimeSpan.FromSeconds(1);
        public bool Enabled { get; private set; }
        public bool ShowDebugMostProbableRoute { get => showDebugMostProbableRoute; set => showDebugMostProbableRoute = value; }
        /// <summary>
        /// When set, points that cannot be snapped get a bearing from recent raw readings instead
        /// of keeping their own.
        /// </summary>
        public bool CalculateBearingForUnsnappedLocations { get; set; }
        /// <summary>
        /// Id of the route last loaded through InjectRoute; a repeated id skips the rebuild.
        /// </summary>
        private string MostProbableRouteId { get; set; }

        #endregion

        #region Diagnostics

        private int FailedSnapAttemptsThreshold => 3;
        /// <summary>
        /// Counts consecutive unsnappable publishes outside navigation; from the fourth failure on,
        /// every further failure requests a most-probable route, which TryUpdateMostProbableRoute
        /// drops while a fetch is unfinished and which resets the count afterwards.
        /// </summary>
        private void LogFailedSnapAttempt()
        {
            if (NavigationActive == false)
            {
                failedSnapAttempts++;

                if (failedSnapAttempts > FailedSnapAttemptsThreshold)
                {
                    Task.Run(async () =>
                    {
                        await TryUpdateMostProbableRoute(true);
                    });
                }
            }
        }
        private void ClearFailedSnapAttempts()
        {
            failedSnapAttempts = 0;
        }


        /// <summary>
        /// Resolved from the container on every access.
        /// </summary>
        private RMapView _mapView => IoC.Get<RMapView>();

        /// <summary>
        /// Read from the view model on every access; snap range, failure counting and route
        /// replacement all depend on it.
        /// </summary>
        private bool NavigationActive => IoC.Get<ZemljevidWrapperViewModel>().NavigationActive;

        private int ReverseTravelThreshold => 2;
        /// <summary>
        /// Counts ticks where the last published point is already beyond the look-ahead; from the
        /// third one on, a new most-probable route is requested, and any forward extrapolation
        /// resets the count.
        /// </summary>
        private void LogReverseTravel()
        {
            reverseTravelCount++;

            if (reverseTravelCount > ReverseTravelThreshold)
            {
                Task.Run(async () =>
                {
                    await TryUpdateMostProbableRoute(true);
                });
            }
        }
        private void ClearReverseTravel()
        {
            reverseTravelCount = 0;
        }

        #endregion

        #region Construction & Destruction
        /// <summary>
        /// The timer is created disarmed and only fires after Start.
        /// </summary>
        public RouteExtrapolation(IEventAggregator eventAggregator, RoutingService routingService)
        {
            _eventAggregator = eventAggregator;
            _routingService = routingService;
            // Callbacks run on thread-pool threads, so PublishLocationData can overlap calls to
            // Update or LoadRoute from other threads.
            publishTimer = new Timer(_ =>
            {
                PublishLocationData();
            });
        }

        /// <summary>
        /// Finaliser disarms the timer, cancels any pending route request and disposes the timer if
        /// it still exists.
        /// </summary>
        ~RouteExtrapolation()
        {
            if (publishTimer != null)
            {
                Stop();
                publishTimer.Dispose();
            }
            publishTimer = null;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Due time zero makes the first publish happen at once, then every PublishInterval;
        /// calling it while enabled does nothing.
        /// </summary>
        public void Start()
        {
            if (!Enabled)
            {
                publishTimer.Change(0, (int)PublishInterval.TotalMilliseconds);
                Enabled = true;
            }
        }
        /// <summary>
        /// Cancels a pending most-probable-route request and disarms the timer with infinite due
        /// time and period; histories and route are kept.
        /// </summary>
        public void Stop()
        {
            if (mostProbableRouteCts != null)
            {
                mostProbableRouteCts.Cancel();
                mostProbableRouteCts = null;
            }
            
            publishTimer.Change(-1, -1);
            Enabled = false;
        }

        /// <summary>
        /// Converts every feature's coordinates from longitude/latitude to EPSG:3912, builds the
        /// snap index, per-feature list and merged line, and swaps them in; failures are logged and
        /// swallowed.
        /// </summary>
        public void LoadRoute(UserRouteNew route)
        {
            try
            {
                lock (loadRouteLock)
                {
                    // Index and list are built in locals and assigned only after Build, so a
                    // concurrent snap never queries a half-filled or unbuilt tree; an STRtree
                    // accepts no inserts after Build.
                    STRtree<NetTopologySuite.Geometries.LineString> newRouteSnapData = new STRtree<NetTopologySuite.Geometries.LineString>();
                    List<NetTopologySuite.Geometries.LineString> newRouteSnapDataLineStrings = new List<NetTopologySuite.Geometries.LineString>();
                    List<NetTopologySuite.Geometries.Coordinate> allRouteCoordinates = new List<NetTopologySuite.Geometries.Coordinate>();

                    // The cast gives null for any geometry type other than LineString.
                    var sublineStrings = route.Routing.features.Select(ft => ft.geometry as LineString);

                    foreach (LineString subLineString in sublineStrings)
                    {
                        var coordinates = subLineString.coordinates.Select(c =>
                        {
                            // Positions are read as longitude then latitude, the GeoJSON order.
                            var (x, y) = GisHelper.ConvertEpsg4326ToEpsg3912(c.ElementAt(0), c.ElementAt(1));
                            return new NetTopologySuite.Geometries.Coordinate(x, y);
                        }).ToArray();

                        allRouteCoordinates = allRouteCoordinates.Concat(coordinates).ToList();

                        NetTopologySuite.Geometries.LineString sublineString = new NetTopologySuite.Geometries.LineString(coordinates);
                        newRouteSnapDataLineStrings.Add(sublineString);
                        newRouteSnapData.Insert(sublineString.EnvelopeInternal, sublineString);
                    }

                    // Coordinates follow feature order, so lengths along this line are measured
                    // from the first coordinate of the first feature.
                    routeLineStringsMerged = new NetTopologySuite.Geometries.LineString(allRouteCoordinates.ToArray());

                    this.route = route;

                    newRouteSnapData.Build();
                    routeSnapData = newRouteSnapData;
                    routeSnapDataLineStrings = newRouteSnapDataLineStrings;

                    // Distances stored in published points belong to the previous route, so they
                    // are reset to zero.
                    foreach (var item in publishHistory)
                        item.DistanceFromRouteStart = 0;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Error in {nameof(LoadRoute)}");
            }
        }
        /// <summary>
        /// Drops the route structures; the timer keeps running, and PublishLocationData falls back
        /// to republishing raw readings and requesting a new route.
        /// </summary>
        public void ClearRoute()
        {
            routeSnapDataLineStrings = null;
            routeSnapData = null;
            route = null;
            routeLineStringsMerged = null;
            MostProbableRouteId = null;
        }

        /// <summary>
        /// Records a raw reading; the timer, not this call, produces the published output.
        /// </summary>
        public void Update(ILocationData input)
        {
            try
            {
                updated = DateTime.UtcNow;

                updateHistory.Add(input);
                // Keeps only the ten newest readings.
                while (updateHistory.Count > 10)
                    updateHistory.RemoveAt(0);

                LastUpdated = input;

                // The first reading after construction, or after PublishLocationData cleared stale
                // history, calls Start, which ignores the call when already enabled.
                if (updateHistory.Count == 1)
                    Start();
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Error in {nameof(Update)}");
            }
        }

        /// <summary>
        /// Replaces the active route with a fetched one, or clears it for null; any pending request
        /// is cancelled first.
        /// </summary>
        public void InjectRoute(UserRouteNew route)
        {
            try
            {
                if (mostProbableRouteCts != null)
                {
                    mostProbableRouteCts.Cancel();
                    mostProbableRouteCts = null;
                }

                if (route != null)
                {
                    // Only a different id triggers LoadRoute, avoiding a rebuild and a reset of
                    // published distances for the same route.
                    if (MostProbableRouteId == null || !MostProbableRouteId.Equals(route.Id))
                    {
                        LoadRoute(route);
                        MostProbableRouteId = route.Id;
                    }
                }
                else
                {
                    routeLineStringsMerged = null;
                    routeSnapDataLineStrings = null;
                    routeSnapData = null;
                    this.route = null;
                    MostProbableRouteId = null;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Error in {nameof(InjectRoute)}");
            }
        }
        public UserRouteNew? GetRoute()
        {
            return route;
        }

        private Feature<RoutingNewFeatureProps>? lastSnappedTo;
        /// <summary>
        /// Returns the feature last matched by SnapToRoute, or null when no route with routing data
        /// is loaded.
        /// </summary>
        public Feature<RoutingNewFeatureProps>? GetRouteLastSnapPoint()
        {
            if (route?.Routing == null)
                return null;

            return lastSnappedTo;
        }

        private DateTime? updated;
        private DateTime? published;

        /// <summary>
        /// Timer callback that decides each tick whether to republish, snap or extrapolate;
        /// exceptions are logged so the timer keeps firing.
        /// </summary>
        private void PublishLocationData()
        {
            try
            {
                published = DateTime.UtcNow;

                // Without route geometry, the newest raw reading is republished with the current
                // time and a route request from raw readings is made each tick;
                // TryUpdateMostProbableRoute skips it while an earlier request is unfinished.
                if (routeSnapData == null || routeLineStringsMerged == null)
                {
                    if (updateHistory != null && updateHistory.Count > 0)
                    {
                        // A copy, so restamping the time leaves the stored reading unchanged.
                        var last = updateHistory.LastOrDefault()!.Copy();
                        last.Time = DateTime.UtcNow;

                        Publish(new RouteSnapPoint(last));

                        Task.Run(() =>
                        {
                            return TryUpdateMostProbableRoute(true);
                        });
                    }

                    return;
                }

                if (updateHistory != null && updateHistory.Count > 0)
                {
                    // A single reading gives no speed, so it is only snapped and stamped with now.
                    if (updateHistory.Count == 1)
                    {
                        var snap = TrySnapLast(DateTime.UtcNow);
                        Publish(snap);
                    }
                    else if (updateHistory.Count >= 2)
                    {
                        // Extrapolation targets one publish interval ahead of now; if the newest
                        // reading is more than 30 seconds old the history is cleared, and the next
                        // Update starts over with a single snapped reading.
                        if (DateTime.UtcNow - LastUpdated.Time.UtcDateTime <= ExtrapolateTimeSpan)
                        {
                            var extrapolated = Extrapolate(DateTime.UtcNow.Add(PublishInterval));
                            Publish(extrapolated);
                        }
                        else
                        {
                            updateHistory.Clear();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Error in {nameof(PublishLocationData)}");
            }
        }

        /// <summary>
        /// Picks two raw or published positions more than 20 apart, asks the routing service for
        /// the most probable route between them, and injects it unless navigation has become
        /// active. A newer request cancels the previous one through its token source.
        /// </summary>
        private async Task UpdateMostProbableRoute(bool useRawData = false)
        {
            try
            {
                var (s1, s2) = GetMostProbableRouteData(useRawData, 20);

                if (s1 != null && s2 != null)
                {
                    mostProbableRouteCts?.Cancel();
                    mostProbableRouteCts = new CancellationTokenSource();

                    mostProbableRouteFetchTask = _routingService.GetMostProbableRoute(s1, s2, mostProbableRouteCts);
                    var alternate = await mostProbableRouteFetchTask;
                    // Cleared after completion so InjectRoute and Stop have nothing left to
                    // cancel.
                    mostProbableRouteCts = null;

                    if (alternate != null && !NavigationActive)
                    {
                        if (ShowDebugMostProbableRoute)
                        {
                            // Draws the fetched route for debugging before it replaces the current
                            // one.
                            var line = Lanvatec.Owin.Common.GeoJSON.Geometry.MultiLineString.FromLineStrings(alternate.Routing.features.Select(ft => ft.geometry as LineString));

                            _mapView.DrawLine(line!, new RMapLineHighlightOptions()
                            {
                                Color = "#0000FF|#00FF00|#FF0000",
                                Opacity = 0.8,
                                Width = 5
                            });
                        }

                        InjectRoute(alternate);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Error in {nameof(UpdateMostProbableRoute)}");
            }
        }

        /// <summary>
        /// Estimates the position at the given time. Both readings are snapped, their distance
        /// along the route gives a speed, that speed is adjusted for acceleration and capped
        /// against the last published speed, and the result is placed on the merged line. Guarded
        /// branches fall back to the last published point or the raw newest reading.
        /// </summary>
        private RouteSnapPoint? Extrapolate(DateTime time)
        {
            try
            {
                // Needs at least two readings, which PublishLocationData ensures before calling.
                var (s1, s2) = GetExtrapolationData();

                if (s1 == null || s2 == null)
                    return TrySnapLast(time);

                var (x1, y1) = GisHelper.ConvertEpsg4326ToEpsg3912((s1.Longitude, s1.Latitude));
                var (x2, y2) = GisHelper.ConvertEpsg4326ToEpsg3912((s2.Longitude, s2.Latitude));

                double d1 = GisHelper.Length((x1, y1), (x2, y2));

                // Movement both within the newest reading's accuracy and under 4 counts as
                // standing still: readings 3 apart with accuracy 10 are only snapped.
                if (d1 < s2.Accuracy && d1 < ExtrapolateMinDistance)
                    return TrySnapLast(time);

                // Snapped results come back in longitude/latitude, which GetDistanceFromRouteStart
                // reprojects itself.
                var s1S = SnapToRoute(s1, "EPSG:4326", "EPSG:4326");
                var s2S = SnapToRoute(s2, "EPSG:4326", "EPSG:4326");

                if (s1S != null && s2S != null)
                {
                    ClearFailedSnapAttempts();

                    // d3 is the newer reading's distance along the route and d4 the older one's;
                    // snap is false because both points already lie on the route.
                    double? distanceFromRouteStart1 = GetDistanceFromRouteStart(s2S, false);
                    double? distanceFromRouteStart2 = GetDistanceFromRouteStart(s1S, false);

                    double d3 = distanceFromRouteStart1!.Value;
                    double d4 = distanceFromRouteStart2!.Value;

                    int edgeCoordinateOffset = 10;

                    // Within 10 of either end of the route, extrapolation is skipped and the raw
                    // newest reading is published, restamped and with an unsnapped bearing.
                    if (d3 < edgeCoordinateOffset || d3 > route!.Routing.properties.Length - edgeCoordinateOffset)
                    {
                        ClearFailedSnapAttempts();
                        s2.Time = time;
                        s2.Bearing = GetUnsnappedBearing(s2.Bearing);
                        return new RouteSnapPoint(s2);
                    }

                    // Along-route speed: d3 = 520, d4 = 500 and readings 2 seconds apart give 10
                    // per second; equal times give 0.
                    double dDist = d3 - d4;
                    var timeDiff = s2.Time - s1.Time;

                    var speed1 = s1.Speed;
                    var speed2 = s2.Speed;

                    var distanceSpeed = timeDiff != TimeSpan.Zero ? dDist / timeDiff.TotalSeconds : 0d;
                    // Look-ahead is three seconds of travel or at least 30: speed 10 gives 30, and
                    // speed 20 gives 60 beyond d3.
                    var finalDistSpeed = Math.Max(distanceSpeed * 3d, 30d);

                    var predictedDistance = d3 + finalDistSpeed;

                    // Proceeds when the last published point is still short of the look-ahead or
                    // the newest reading is at least two seconds old; otherwise that point is held
                    // in place and the tick counts as reverse travel.
                    if (lastPublished!.DistanceFromRouteStart < predictedDistance || DateTime.UtcNow - s2.Time >= LocationOutageThreshold)
                    {
                        // Change of reported speed per second, weighted by a sigmoid of the
                        // along-route speed so it counts little when slow and almost fully when
                        // fast.
                        var acceleration = GetAccelerationFactor(distanceSpeed) * (speed2 - speed1) / (s2.Time - s1.Time).TotalSeconds;
                        var speedAdjusted = distanceSpeed + acceleration * (time - s2.Time).TotalSeconds;
                        // Caps speed-ups against the last published speed L. Above 1.75 L the
                        // speed falls back to L; between 1.2 L and 1.75 L it moves a third of the
                        // way back toward L but stays at most 1.2 L. For L = 10, 15 becomes 12 and
                        // 12.6 becomes about 11.73.
                        if (speedAdjusted > LastPublished!.Speed * 1.2)
                        {
                            if (speedAdjusted > LastPublished!.Speed * 1.75)
                                speedAdjusted = LastPublished!.Speed;
                            else
                                speedAdjusted = Math.Min(speedAdjusted - (speedAdjusted - LastPublished!.Speed) / 3d, LastPublished!.Speed * 1.2);
                        }

                        var timeSinceUpdate = (time - s2.Time).TotalSeconds;
                        // Average of the adjusted and reported speeds times the time since the
                        // reading: 12 and 10 over 1.5 seconds give 16.5 beyond d3.
                        var totalDistance = (speedAdjusted + s2.Speed) / 2d * timeSinceUpdate;

                        // Steps of 4 or less republish the last point with a new time instead of
                        // moving it.
                        if (Math.Abs(totalDistance) > ExtrapolateMinDistance)
                        {
                            var extrapolatedDistance = d3 + totalDistance;

                            var possibleDistance = extrapolatedDistance;
                            double lastPublishedDistanceDiff = possibleDistance - lastPublished.DistanceFromRouteStart!.Value;

                            // Outside an outage, a backward result is not published as is. More
                            // than 100 behind returns the last point untouched, time included; 50
                            // to 100 behind moves a quarter of the gap ahead of the last distance;
                            // under 50 behind moves half the gap ahead. Last 500 and result 440
                            // give 515.
                            if (lastPublishedDistanceDiff < 0 && !(time - LastPublished!.Time - PublishInterval >= LocationOutageThreshold))
                            {
                                if (lastPublishedDistanceDiff < -100)
                                    return lastPublished;
                                else if (lastPublishedDistanceDiff < -50)
                                    extrapolatedDistance = lastPublished.DistanceFromRouteStart!.Value + Math.Abs(lastPublishedDistanceDiff) * 0.25;
                                else if (lastPublishedDistanceDiff < 0)
                                    extrapolatedDistance = lastPublished.DistanceFromRouteStart!.Value + Math.Abs(lastPublishedDistanceDiff) * 0.5;
                            }

                            var properties = route.Routing.properties.AdditionalData;

                            // If the service flagged the route as cut short by its length or depth
                            // limit, passing three quarters of it (1500 of 2000) requests a new
                            // route from published points on each tick; unfinished requests cause
                            // later ones to be ignored.
                            if (!NavigationActive && properties.ContainsKey("ReachedMaxLength") && properties.ContainsKey("ReachedMaxDepth"))
                            {
                                bool reachedMaxLength = (bool)properties["ReachedMaxLength"];
                                bool reachedMaxDepth = (bool)properties["ReachedMaxDepth"];

                                if ((reachedMaxLength || reachedMaxDepth) && extrapolatedDistance >= route.Routing.properties.Length / 4f * 3f)
                                {
                                    Task.Run(async () =>
                                    {
                                        await TryUpdateMostProbableRoute();
                                    });
                                }
                            }

                            // The distance is mapped back to a point on the merged line and
                            // reprojected; the bearing comes from the segment containing it, while
                            // road, station and direction come from the snapped newer reading.
                            var linearLocation = LengthLocationMap.GetLocation(routeLineStringsMerged!, extrapolatedDistance);
                            var snappedExtrapolatedCoord = linearLocation.GetCoordinate(routeLineStringsMerged!);

                            var (long_, lat_) = GisHelper.ConvertEpsg3912ToEpsg4326(snappedExtrapolatedCoord.X, snappedExtrapolatedCoord.Y);
                            var segment = linearLocation.GetSegment(routeLineStringsMerged!);

                            ClearReverseTravel();

                            var loc = new LocationData()
                            {
                                Longitude = long_,
                                Latitude = lat_,
                                Bearing = GisHelper.RadiansToBearing(segment.Angle),
                                Speed = s2.Speed,
                                Accuracy = s2.Accuracy,
                                Altitude = s2.Altitude,
                                AltitudeAccuracy = s2.AltitudeAccuracy,
                                Time = time,
                                Source = GetType().Name,
                                Station = s2S.Station,
                                Road = s2S.Road,
                                Direction = s2S.Direction,
                            };

                            return new RouteSnapPoint(loc) { DistanceFromRouteStart = extrapolatedDistance };
                        }
                        else
                        {
                            // Restamps the stored point in place, so the same instance is
                            // published and added to the history again.
                            lastPublished!.Location.Time = time;
                            return lastPublished;
                        }
                    }
                    else
                    {
                        LogReverseTravel();

                        lastPublished.Location.Time = time;
                        return lastPublished;
                    }
                }
                else
                {
                    // Either reading failed to snap, so the raw newest reading is published with
                    // an unsnapped bearing, and the failure counts toward a route refetch.
                    LogFailedSnapAttempt();
                    s2.Time = time;
                    s2.Bearing = GetUnsnappedBearing(s2.Bearing);
                    return new RouteSnapPoint(s2);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Error in {nameof(Extrapolate)}");
                // On error, falls back to snapping only the newest reading.
                return TrySnapLast(time);
            }
        }

        /// <summary>
        /// Pairs a published location with its distance along the current route; the constructor
        /// sets that distance to 0, so unsnapped points carry 0, not null.
        /// </summary>
        private class RouteSnapPoint
        {
            public ILocationData Location { get; set; }
            public double? DistanceFromRouteStart { get; set; }
            public RouteSnapPoint(ILocationData location)
            {
                Location = location;
                DistanceFromRouteStart = 0d;
            }
        }

        /// <summary>
        /// Sends subscribers a new LocationData built from the point on a background thread, then
        /// records the point itself, keeping the twenty newest.
        /// </summary>
        private void Publish(RouteSnapPoint data)
        {
            _eventAggregator.PublishOnBackgroundThread(new LocationData(data.Location));

            publishHistory.Add(data);
            while (publishHistory.Count > 20)
                publishHistory.RemoveAt(0);
        }

        /// <summary>
        /// Bearing from the latest raw readings more than 5 apart, computed per quadrant of the
        /// longitude and latitude differences; if the option is off, no pair qualifies, or either
        /// difference is exactly zero, the given bearing is kept.
        /// </summary>
        private double GetUnsnappedBearing(double fallback)
        {
            if (CalculateBearingForUnsnappedLocations)
            {
                var (d1, d2) = GetMostProbableRouteData(true, 5);

                if (d1 != null && d2 != null)
                {
                    double deltaLng = d2.Longitude - d1.Longitude;
                    double deltaLat = d2.Latitude - d1.Latitude;

                    if (deltaLng > 0d && deltaLat > 0d)
                        return GisHelper.RadiansToBearing(Math.Atan2(deltaLat, deltaLng));
                    if (deltaLng < 0d && deltaLat < 0d)
                        return 180d + GisHelper.RadiansToBearing(Math.Atan2(-deltaLat, -deltaLng));
                    if (deltaLng > 0d && deltaLat < 0d)
                        return 90d + GisHelper.RadiansToBearing(Math.Atan2(deltaLng, -deltaLat));
                    if (deltaLng < 0d && deltaLat > 0d)
                        return 270d + GisHelper.RadiansToBearing(Math.Atan2(-deltaLng, deltaLat));
                }
            }

            return fallback;
        }

        /// <summary>
        /// Returns the second-newest and newest raw readings; the history must hold at least two.
        /// </summary>
        private (ILocationData?, ILocationData?) GetExtrapolationData()
        {
            // Copies, so a point stamped for publishing leaves the raw fixes' times as they came.
            return (updateHistory[updateHistory.Count - 2].Copy(), updateHistory.Last().Copy())!;
        }
        /// <summary>
        /// Finds an older and a newest position, from raw or published points, for route requests
        /// and bearings. Readings with accuracy 15 or worse are dropped unless fewer than two
        /// remain; the list is then searched backwards for the first point more than minDist away
        /// and more than 1.5 seconds older. No match gives (null, null).
        /// </summary>
        private (ILocationData?, ILocationData?) GetMostProbableRouteData(bool useRawData = false, double minDist = 20)
        {
            int maxAccuracy = 15;

            var collection = useRawData ? updateHistory : publishHistory.Select(x => x.Location);

            List<ILocationData> collectionValid = collection.ToList().Where(x => x.Accuracy < maxAccuracy).ToList();

            if (collectionValid.Count < 2) // fallback
                collectionValid = collection.ToList();

            if (collectionValid.Count > 1)
            {
                var current = collectionValid.Last();
                var (x1, y1) = GisHelper.ConvertEpsg4326ToEpsg3912((current.Longitude, current.Latitude));

                // Stops before index 0: with five readings, indices 3, 2 and 1 are tried in that
                // order.
                for (int i = collectionValid.Count - 2; i > 0; i--)
                {
                    var last = collectionValid[i];
                    var (x2, y2) = GisHelper.ConvertEpsg4326ToEpsg3912((last.Longitude, last.Latitude));

                    double len = GisHelper.Length((x1, y1), (x2, y2));

                    if (len > minDist && current.Time - last.Time > TimeSpan.FromMilliseconds(1500))
                        return (last, current);
                }
            }

            return (null, null);
        }

        /// <summary>
        /// Requests a route only outside navigation and when no request task is unfinished, then
        /// resets both counters whether or not a route was found.
        /// </summary>
        private async Task TryUpdateMostProbableRoute(bool useRawData = false)
        {
            if (!NavigationActive)
            {
                if (mostProbableRouteFetchTask == null || mostProbableRouteFetchTask.IsCompleted)
                {
                    await UpdateMostProbableRoute(useRawData);

                    ClearFailedSnapAttempts();
                    ClearReverseTravel();
                }
            }
        }

        /// <summary>
        /// Logistic curve of speed: 0.5 at 15, about 0.08 at 10 and about 0.92 at 20.
        /// </summary>
        private double GetAccelerationFactor(double speed)
        {
            double k = 0.5;  // Steepness of the sigmoid curve
            int midpoint = 15;    // Speed where acceleration factor is 0.5

            return 1 / (1 + Math.Pow(Math.E, -k * (speed - midpoint)));
        }

        /// <summary>
        /// Length along the merged line up to the point nearest the given longitude/latitude
        /// position. With snap set, the position is first moved onto the nearest feature line in
        /// the plane. Any error gives null.
        /// </summary>
        private double? GetDistanceFromRouteStart(ILocationData data, bool snap = true)
        {
            try
            {
                var (x, y) = GisHelper.ConvertEpsg4326ToEpsg3912(data.Longitude, data.Latitude);

                Coordinate coordinate;

                if (snap)
                {
                    // Plane coordinates travel in the Longitude and Latitude fields with EPSG:3912
                    // on both sides, so SnapToRoute neither converts in nor out.
                    var snapResult = SnapToRoute(new LocationData { Longitude = x, Latitude = y }, "EPSG:3912", "EPSG:3912")!;
                    coordinate = new Coordinate(snapResult.Longitude, snapResult.Latitude);
                }
                else
                {
                    coordinate = new Coordinate(x, y);
                }

                // LocationIndexOfPoint picks the nearest location on the merged line, so an
                // unsnapped point still gets a length.
                double length = LengthLocationMap.GetLength(routeLineStringsMerged!, LocationIndexOfPoint.IndexOf(routeLineStringsMerged!, coordinate));

                return length;
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Error in {nameof(GetDistanceFromRouteStart)}");
                return null;
            }
        }

        /// <summary>
        /// Snaps only the newest raw reading and stamps it with the given time; an unsnappable
        /// reading is returned raw with an unsnapped bearing and distance 0, and any exception
        /// gives null.
        /// </summary>
        private RouteSnapPoint? TrySnapLast(DateTime date)
        {
            try
            {
                var last = updateHistory.Last().Copy();

                var snap = SnapToRoute(last, "EPSG:4326", "EPSG:4326");

                if (snap != null)
                {
                    snap.Time = date;
                    ClearFailedSnapAttempts();
                    return new RouteSnapPoint(snap) { DistanceFromRouteStart = GetDistanceFromRouteStart(snap, true) };
                }
                else
                {
                    LogFailedSnapAttempt();
                    last.Time = date;
                    last.Bearing = GetUnsnappedBearing(last.Bearing);
                    return new RouteSnapPoint(last);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Error in {nameof(TrySnapLast)}");
                return null;
            }
        }

        /// <summary>
        /// Moves a position onto the nearest feature line within a box, 40 around the point while
        /// navigating and 15 otherwise, and adds that feature's road, station and direction.
        /// Returns null when no line's bounding box meets the box, and returns the input unchanged
        /// if an exception occurs.
        /// </summary>
        private ILocationData? SnapToRoute(ILocationData input, string inputProjection = "EPSG:4326", string outputProjection = "EPSG:4326")
        {
            try
            {
                int searchRange = NavigationActive ? 40 : 15;

                double x, y;

                if (!inputProjection.Equals("EPSG:3912"))
                    (x, y) = GisHelper.ConvertEpsg4326ToEpsg3912(input.Longitude, input.Latitude);
                else
                    (x, y) = (input.Longitude, input.Latitude);

                Coordinate pt = new Coordinate(x, y);

                Envelope env = new Envelope(pt);
                env.ExpandBy(searchRange);

                var query = routeSnapData.Query(env); // searches by Envelope intersection, can return multiple results

                Coordinate? pt2 = null;
                double angle = 0;

                int indexOfLineString = -1;

                string? road = null;
                double? station = null;
                bool? direction = null;

                if (query.Any())
                {
                    // Each candidate is projected onto its own line; the nearest projection wins.
                    var mapped = query.Select((q, i) =>
                    {
                        var locIndLine = new LocationIndexedLine(q);
                        var loc = locIndLine.Project(pt);
                        var proj = locIndLine.ExtractPoint(loc);
                        var segment = loc.GetSegment(query[i]);

                        var l = LengthLocationMap.GetLength(routeLineStringsMerged!, LocationIndexOfPoint.IndexOf(routeLineStringsMerged!, proj));

                        double depth;
                        if (lastPublished != null && lastPublished.DistanceFromRouteStart.HasValue)
                            depth = Math.Abs(l - lastPublished.DistanceFromRouteStart.Value);
                        else
                            depth = 0;

                        return (
                            LineString: q,
                            DistanceToInput: proj.Distance(pt),
                            DistanceToRouteStart: depth,
                            Point: proj,
                            Angle: segment.Angle,
                            FractionOnLineString: Math.Max(Math.Min(loc.SegmentFraction, 1d), 0d)
                        );

                    }).ToList();

                    mapped.Sort((a, b) => a.DistanceToInput < b.DistanceToInput ? -1 : 1);

                    var item = mapped.First();
                    pt2 = item.Point;
                    angle = item.Angle;

                    // This index equals the feature's index because LoadRoute fills the list from
                    // the features in order.
                    if (routeSnapDataLineStrings != null)
                        indexOfLineString = routeSnapDataLineStrings.IndexOf(item.LineString);

                    var ft = indexOfLineString != -1 && route != null && route.Routing != null && indexOfLineString < route.Routing.features!.Count ? route.Routing.features[indexOfLineString] : null;
                    if (ft != null)
                    {
                        road = ft.properties.Odsek;
                        // Station is interpolated between StacFrom and StacTo by the projection's
                        // clamped segment fraction: 1000 to 1200 at 0.25 gives 1050. Direction is
                        // true when stations increase.
                        station = ft.properties.StacFrom + (ft.properties.StacTo - ft.properties.StacFrom) * item.FractionOnLineString;
                        direction = ft.properties.StacTo > ft.properties.StacFrom;
                    }
                }

                if (pt2 == null)
                    return null;

                //reprojection
                double x2, y2;

                // Output stays in EPSG:3912 for any projection name other than EPSG:4326.
                if (!outputProjection.Equals("EPSG:4326"))
                    (x2, y2) = (pt2.X, pt2.Y);
                else
                    (x2, y2) = GisHelper.ConvertEpsg3912ToEpsg4326(pt2.X, pt2.Y);

                // Works on a copy, so the caller's reading keeps its raw position.
                var withSnappedLocation = input.Copy();
                withSnappedLocation.Longitude = x2;
                withSnappedLocation.Latitude = y2;
                withSnappedLocation.Bearing = GisHelper.RadiansToBearing(angle);
                withSnappedLocation.Road = road;
                withSnappedLocation.Station = station;
                withSnappedLocation.Direction = direction;

                // Set on every successful snap; null when the index does not map to a feature.
                lastSnappedTo = indexOfLineString != -1 && route != null && route.Routing != null && indexOfLineString < route.Routing.features!.Count ? route.Routing.features[indexOfLineString] : null;

                return withSnappedLocation;
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Error in {nameof(SnapToRoute)}");
                return input;
            }
        }

        #endregion
    }
}
