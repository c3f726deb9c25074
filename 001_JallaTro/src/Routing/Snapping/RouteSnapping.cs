/*
 * Snaps a longitude/latitude reading onto a route made of line pieces, where each piece carries
 * its own stationing range and a route-wide stationing range. LoadPathData puts the pieces into an
 * STRtree by envelope and joins all their coordinates into one LineString. Each piece builds a
 * quadtree of its segments on first use. Snap queries both indexes around the point and projects
 * it onto every nearby segment to get candidates with route stationing and bearing. It then
 * filters them against LastSnapPoints and SnapHistory, which carry state from one call to the next
 * and are rewritten by every call, so LoadPathData must run first or Snap returns null.
 */
using JallaTro.Data.UserRoute;
using NetTopologySuite.Geometries;
using NetTopologySuite.Index.Strtree;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Core.Interfaces;
using NetTopologySuite.LinearReferencing;
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.IO;
using NLog;

namespace JallaTro.Routing.Snapping
{
    /// <summary>
    /// Class handles snapping travel location to the saved route.
    /// Route is referenced with stations.
    /// </summary>

    public class RouteSnapping
    {
        /// <summary>
        /// Static and protected, so every instance and every derived class logs through this one
        /// logger.
        /// </summary>
        protected static readonly Logger logger = LogManager.GetCurrentClassLogger();

        #region Props

        /// <summary>
        /// The first search radius is accuracy times SnapFactor, clamped to
        /// SnapMinDistance..SnapMaxDistance: accuracy 5 gives 10, raised to 20; accuracy 150 gives
        /// 300, capped at 200.
        /// </summary>
        public double SnapFactor { get; set; } = 2;
        public double SnapMinDistance { get; set; } = 20;
        /// <summary>
        /// With more than one previous candidate, the directed filter rejects a best match whose
        /// route stationing advanced by less than this.
        /// </summary>
        public double SnapMinStationChange { get; set; } = .5;
        public double SnapMaxDistance { get; set; } = 200;
        public double SnapFactorMulti { get; set; } = 1;
        public double SnapMinDistanceMulti { get; set; } = 10;
        public double SnapMaxDistanceMulti { get; set; } = 100;
        /// <summary>
        /// Limit on the absolute result of GisHelper.AngleDiffSigned, checked against the driving
        /// bearing taken from history and against the previous candidate's bearing.
        /// </summary>
        public double SnapMaxBearingChange { get; set; } = 100;
        /// <summary>
        /// Route stationing must change by less than coordinateDelta times this factor: a 10 unit
        /// move allows a change below 50.
        /// </summary>
        public double NextSnapRelativeDistanceChangeFactor { get; set; } = 5d;
        /// <summary>
        /// Route stationing must change by more than coordinateDelta times this factor, so a 10
        /// unit move needs more than 5. The check is skipped when there is one previous candidate
        /// and the last history entry was snapped or there is none.
        /// </summary>
        public double FirstSnapRelativeDistanceChangeFactor { get; set; } = .5;
        /// <summary>
        /// Only used when DirectedFilter is false, because Snap tests DirectedFilter first.
        /// </summary>
        public bool Filter { get; set; } = true;
        public bool DirectedFilter { get; set; } = true;
        /// <summary>
        /// FilterTrailMiss counts consecutive misses that reused the previous snap, and reuse stops
        /// once it reaches FilterTrail. Starting at 10, the trail is not used until a successful
        /// snap or a reset sets the counter to 0.
        /// </summary>
        public double FilterTrail { get; set; } = 10;
        public double FilterTrailMiss { get; set; } = 10;
        /// <summary>
        /// Candidates or results kept from the previous Snap call; Snap replaces this list rather
        /// than editing it, except when it clears it in the Filter branch.
        /// </summary>
        public List<RouteSnapPoint> LastSnapPoints { get; set; } = new List<RouteSnapPoint>();

        public RouteSnapPoint LastSnapPoint
        {
            get
            {
                // Candidate with the highest route stationing, or null when the list is empty;
                // ToList orders a copy so the stored list keeps its order.
                return LastSnapPoints?.ToList()?.OrderBy(x => x.RouteStacionazaSnap)?.LastOrDefault();
            }
        }

        /// <summary>
        /// Recent readings in the same converted coordinates that Snap uses, trimmed by age on
        /// every call.
        /// </summary>
        public List<LocationSnapPoint> SnapHistory { get; private set; } = new List<LocationSnapPoint>();
        /// <summary>
        /// Age limit in milliseconds. Snap keeps an entry only while its age is below this, so with
        /// 0 every entry is dropped as soon as it is added.
        /// </summary>
        public uint SnapHistoryTimeLength { get; set; }

        public double LastSnapRouteStacionaza
        {
            get
            {
                return GetLastSnapRouteStacionaza(LastSnapPoint);
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Null until LoadPathData runs; each load replaces it with a new, built tree.
        /// </summary>
        protected STRtree<RouteSnappingDataItem> routeSnapData;

        private static readonly GeometryFactory _geometryFactory = new GeometryFactory();
        /// <summary>
        /// Every piece's coordinates joined in load order; only GetFraction measures along it.
        /// </summary>
        protected LineString routeLineString;

        public RouteSnapping()
        {
        }

        /// <summary>
        /// A null snap point counts as stationing 0, which lets callers start from the beginning of
        /// the route.
        /// </summary>
        protected double GetLastSnapRouteStacionaza(RouteSnapPoint lastSnapPoint)
        {
            if (lastSnapPoint == null)
            {
                return 0;
            }

            return lastSnapPoint.RouteStacionazaSnap;
        }

        /// <summary>
        /// Reads each description's WKT as a LineString and copies its stationing fields into a new
        /// item. Loading also clears LastSnapPoints, so filtering starts again for the new route.
        /// </summary>
        public void LoadPathData(IEnumerable<PathGeometryDescription> data)
        {
            var wktReader = new WKTReader(_geometryFactory);

            routeSnapData = new STRtree<RouteSnappingDataItem>();

            List<Coordinate> coords = new List<Coordinate>();

            LastSnapPoints.Clear();

            if (data != null)
                foreach (var pgd in data)
                {
                    var geom = wktReader.Read(pgd.WKT) as LineString;

                    var item = new RouteSnappingDataItem()
                    {
                        Geometry = geom,
                        Odsek = pgd.Odsek,
                        StacionazaStart = pgd.StacionazaStart,
                        StacionazaStop = pgd.StacionazaStop,
                        RouteStacionazaStart = pgd.RouteStacionazaStart,
                        RouteStacionazaStop = pgd.RouteStacionazaStop,
                        Direction = pgd.Direction
                    };

                    routeSnapData.Insert(item.Geometry.EnvelopeInternal, item);

                    coords.AddRange(geom.Coordinates);
                }

            // The STRtree is queried only after Build, and it accepts no inserts after that, so
            // every item is inserted first.
            routeSnapData.Build();

            // Empty or null data gives an empty line, and GetFraction then has no length to
            // measure along.
            routeLineString = new LineString(coords.ToArray());
        }

        /// <summary>
        /// Same as the WKT overload, but the items are used as given, so any segment quadtree they
        /// already built is reused.
        /// </summary>
        public void LoadPathData(IEnumerable<RouteSnappingDataItem> data)
        {
            routeSnapData = new STRtree<RouteSnappingDataItem>();

            List<Coordinate> coords = new List<Coordinate>();

            LastSnapPoints.Clear();

            if (data != null)
                foreach (RouteSnappingDataItem pgd in data)
                {
                    routeSnapData.Insert(pgd.Geometry.EnvelopeInternal, pgd);

                    coords.AddRange(pgd.Geometry.Coordinates);
                }

            routeSnapData.Build();

            routeLineString = new LineString(coords.ToArray());
        }

        /// <summary>
        /// <div>NOTE: SnapHistory should be resetted on every route request!</div>
        /// <div>NOTE: Initial state for LastSnapPoints and SnapHistory is the clear list.</div>
        /// </summary>
        public IEnumerable<RouteSnapPoint> Snap(double longitude, double latitude, double accuracy)
        {
            if (routeSnapData == null)
                return null;

            // Accuracy is raised to at least 1 before it scales the search radius.
            if (accuracy < 1)
            {
                accuracy = 1;
            }


            (longitude, latitude) = GisHelper.Convert2Epsg3912(longitude, latitude);

            // From here on longitude and latitude hold converted coordinates, and these are the
            // values later stored in SnapHistory.
            Point point = _geometryFactory.CreatePoint(new Coordinate(longitude, latitude));

            var dist = accuracy * SnapFactor;
            if (dist < SnapMinDistance)
                dist = SnapMinDistance;
            if (dist > SnapMaxDistance)
                dist = SnapMaxDistance;

            var dist1 = accuracy * SnapFactorMulti;
            if (dist1 < SnapMinDistanceMulti)
                dist1 = SnapMinDistanceMulti;
            if (dist1 > SnapMaxDistanceMulti)
                dist1 = SnapMaxDistanceMulti;

            // With DirectedFilter off, each accepted candidate becomes the new limit, so later
            // segments are kept only if they are no farther. With it on, every segment within dist
            // is kept.
            var lastMinDist = double.PositiveInfinity;
            var res = new List<RouteSnapPoint>();

            Envelope envelope = point.EnvelopeInternal;
            // The point's envelope is grown by dist on all sides, and both index queries use it.
            // Segments it returns are then checked by their exact distance.
            envelope.ExpandBy(dist);
            foreach (RouteSnappingDataItem item in routeSnapData.Query(envelope))
            {
                foreach (var segment in item.LineSegments.Query(envelope))
                {
                    LineString seg = segment.LineSegment.ToGeometry(_geometryFactory);

                    var rsp = new RouteSnapPoint
                    {
                        Distance = seg.Distance(point),
                                              
                    };

                    if (rsp.Distance <= dist && rsp.Distance <= lastMinDist)
                    {
                        if (!DirectedFilter)
                        {
                            lastMinDist = rsp.Distance;
                        }
                        rsp.Odsek = segment.Item.Odsek;
                        rsp.RouteStacionazaStart = segment.Item.RouteStacionazaStart;
                        rsp.RouteStacionazaStop = segment.Item.RouteStacionazaStop;
                        var snapP = segment.Snap(point, _geometryFactory);
                        rsp.StacionazaStart = segment.Item.StacionazaStart;
                        rsp.StacionazaStop = segment.Item.StacionazaStop;
                        rsp.Geometry = snapP.segmentPoint;
                        rsp.StacionazaSnap = snapP.stacionart;
                        // When stationing falls along the piece, the bearing is turned by pi and
                        // the offset counts back. StacionazaStart 500, snap 470 and
                        // RouteStacionazaStart 1000 give 1030.
                        if (rsp.StacionazaStart > rsp.StacionazaStop)
                        {
                            rsp.Bearing = GisHelper.RadiansToBearing(segment.LineSegment.Angle + Math.PI);
                            rsp.RouteStacionazaSnap = rsp.RouteStacionazaStart + (rsp.StacionazaStart - rsp.StacionazaSnap);
                        }
                        else
                        {
                            rsp.Bearing = GisHelper.RadiansToBearing(segment.LineSegment.Angle);
                            // StacionazaStart 100, snap 130 and RouteStacionazaStart 1000 give
                            // route stationing 1030.
                            rsp.RouteStacionazaSnap = rsp.RouteStacionazaStart + (rsp.StacionazaSnap - rsp.StacionazaStart);
                        }

                        res.Add(rsp);
                    }
                }
            }
            // Nearest first; the Filter branch depends on this when it takes one result.
            res = res.OrderBy(x => x.Distance).ToList();

            bool lastSnapPointsSet = false;

            // are we currently driving in reverse direction
            if (DirectedFilter)
            {
                // The first directed call only stores the candidates and returns nothing, so a
                // later reading can supply movement to compare against.
                if (!LastSnapPoints.Any())
                {
                    // put results to the LastSnapPoints and return no result
                    LastSnapPoints = res.ToList();
                    res.Clear();
                    lastSnapPointsSet = true;
                }
                else
                {
                    double coordinateDelta = 0;
                    double? driveBearing = null;

                    LocationSnapPoint sh = SnapHistory.LastOrDefault();
                    if (sh != null)
                    {
                        // Straight-line move from the last history position. The driving bearing
                        // comes from Atan2(dy, dx), measured from the x axis before conversion to
                        // a bearing.
                        coordinateDelta = Math.Sqrt(Math.Pow(sh.Latitude - latitude, 2) + Math.Pow(sh.Longitude - longitude, 2));
                        driveBearing = GisHelper.RadiansToBearing(Math.Atan2(latitude - sh.Latitude, longitude - sh.Longitude));
                    }

                    // For each previous candidate x0, pick the x1 ahead of it that passes the
                    // distance and bearing checks and has the lowest score, then take the lowest
                    // score overall. Example: a move of 30, x0 at 1000 with distance 2 and x1 at
                    // 1028 with distance 3 give delta 28 and score 2 + 2 + 3 = 7.
                    var snapFilterResults = LastSnapPoints
                      .Select(x0 => {
                          var xx = res
                         .Where(x1 => Math.Abs(x1.RouteStacionazaSnap - x0.RouteStacionazaSnap) < coordinateDelta * NextSnapRelativeDistanceChangeFactor)
                         .Where(x1 => (LastSnapPoints.Count == 1 && (sh == null || sh.SnappedToRoute)) || (Math.Abs(x1.RouteStacionazaSnap - x0.RouteStacionazaSnap) > coordinateDelta * FirstSnapRelativeDistanceChangeFactor))
                         .Where(x1 => (driveBearing == null || Math.Abs(GisHelper.AngleDiffSigned(driveBearing.Value, x1.Bearing)) < SnapMaxBearingChange))
                         .Where(x1 => x1.RouteStacionazaSnap > x0.RouteStacionazaSnap) // only snaps ahead can be accepted
                         .Where(x1 => Math.Abs(GisHelper.AngleDiffSigned(x0.Bearing, x1.Bearing)) < SnapMaxBearingChange) // bearing change should never be too big
                         .Select(x1 => { //best points x, distance, widest stationing diff
                             var stDel = Math.Abs(x1.RouteStacionazaSnap - x0.RouteStacionazaSnap);
                             var d = Math.Abs(stDel - coordinateDelta) + x0.Distance + x1.Distance;
                             return new { Seg = x1, DistanceFactor = d, StationDelta = stDel }; })
                         .OrderBy(x => x.DistanceFactor)
                         .FirstOrDefault();

                          if (xx != null && LastSnapPoints.Count > 1 && (xx.StationDelta < SnapMinStationChange))
                          {
                              return null;
                          }

                          return xx;
                      }) // best fit from any previous position
                      .Where(x => x != null)
                      .OrderBy(x => x.DistanceFactor)
                      .FirstOrDefault();

                    // With no movement, or with no history, delta is 0 and the first check rejects
                    // every candidate. A single previous candidate is then kept as a zero-score
                    // match if the last reading was snapped or there is none.
                    if (coordinateDelta == 0)
                    {
                        snapFilterResults = null;
                        if (LastSnapPoints.Count == 1)
                        {
                            if (sh == null || sh.SnappedToRoute)
                            {
                                snapFilterResults = new { Seg = LastSnapPoints.FirstOrDefault(), DistanceFactor = (double)0, StationDelta = (double)0 };
                            }
                        }
                    }

                    // first find points that dont conflict with backward driving
                    if (snapFilterResults == null)
                    {
                        //no good snap found
                        //We want to get satisfactory result, and recovery from momentary GPS error

                        bool trailKept = false;
                        // Recovery from a GPS glitch: a single previous snap is reused while
                        // misses stay below FilterTrail.
                        if (LastSnapPoints.Count == 1 && FilterTrailMiss < FilterTrail)
                        {
                            if (sh == null || sh.SnappedToRoute)
                            {
                                FilterTrailMiss++;
                                res = LastSnapPoints.ToList();
                                trailKept = true;
                            }
                        }

                        // Without a usable trail, the current candidates become the new base and
                        // this call returns nothing, as on the first call.
                        if (!trailKept)
                        {
                            FilterTrailMiss = 0;
                            LastSnapPoints = res.ToList();
                            res.Clear();
                            lastSnapPointsSet = true;
                            //The snapping is not accurate
                        }
                    }
                    else {
                        // On a match, only the best segment is returned and becomes the next
                        // LastSnapPoints.
                        FilterTrailMiss = 0;
                        res.Clear();
                        res.Add(snapFilterResults.Seg);

                    }
                }
            }
            else if (Filter)
            {
                // Several candidates: keep the nearest one not behind the furthest previous
                // stationing, otherwise the nearest of all.
                if (res.Count > 1)
                {
                    FilterTrailMiss = 0;
                    // get those with the same direction as previous best fit or
                    // all that have bigger route stationing or
                    // all of them

                    var lastRouteStacionazaSnap = LastSnapPoints.Any() ? LastSnapPoints.Max(x => x.RouteStacionazaSnap) : 0;
                    if (res.Any(x => x.RouteStacionazaSnap >= lastRouteStacionazaSnap))
                    {
                            // get first result that moves to the same direction as it was previously...
                        res = res.Where(x => x.RouteStacionazaSnap >= lastRouteStacionazaSnap).Take(1).ToList();
                    }
                    else {
                        res = res.Take(1).ToList();
                    }
                }
                else if (res.Count == 0 && LastSnapPoints.Count > 0)
                {
                    //If driver stopped,or missed the route, assume he is at the last best spot, it covers stopping,

                    if (FilterTrailMiss < FilterTrail)
                    {
                        FilterTrailMiss++;
                        res = LastSnapPoints.ToList();
                    }
                    else {
                        FilterTrailMiss = 0;
                        LastSnapPoints.Clear();
                    }
                }
            }

            // Unless raw candidates were already stored, the returned result becomes the base for
            // the next call.
            if (!lastSnapPointsSet)
            {
                LastSnapPoints = new List<RouteSnapPoint>(res);
            }

            LocationSnapPoint lastSnap = new LocationSnapPoint()
            {
                Longitude = longitude,
                Latitude = latitude,
                SnappedToRoute = res.Count > 0,
                CalculatedOn = DateTime.UtcNow
            };
            // A miss removes earlier snapped entries, so the last history entry is unsnapped and
            // blocks the single-candidate shortcuts on the next call.
            if (!lastSnap.SnappedToRoute)
            {
                SnapHistory = SnapHistory.Where(x => !x.SnappedToRoute).ToList();
            }

            SnapHistory.Add(lastSnap);


            // Entries older than SnapHistoryTimeLength milliseconds are removed; the entry just
            // added is removed too when the limit is 0.
            SnapHistory = SnapHistory.Where(x => x != null && DateTime.UtcNow.Subtract(x.CalculatedOn).TotalMilliseconds < SnapHistoryTimeLength).ToList();

            return res;
        }
        // Vraca udeo (0-1) putanje koji je korisnik presao.
        public double GetFraction(ILocationData location)
        {
            if (routeLineString == null || location == null) { return 0; }
            // Uses accuracy 50, which gives a search radius of 100 with the default settings. Like
            // any Snap call, this updates LastSnapPoints and SnapHistory.
            List<RouteSnapPoint> routeSnaps = Snap(location.Longitude, location.Latitude, 50).ToList();
            if (routeSnaps == null || routeSnaps.Count == 0) { return 0; }
            if (routeSnaps.First().Geometry is Point p)
            {
                // The snapped point is located on the joined line and turned into a length along
                // it, then divided by the total: 250 of 1000 gives 0.25.
                return LengthLocationMap.GetLength(routeLineString, LocationIndexOfPoint.IndexOf(routeLineString, new Coordinate(p.X, p.Y))) / routeLineString.Length;
            }
            return 0;
        }
        #endregion
    }

    /// <summary>
    /// One route piece: its geometry with local and route-wide stationing, and a segment index
    /// built on first use.
    /// </summary>
    public class RouteSnappingDataItem
    {
        NetTopologySuite.Geometries.LineString geometry;
        public NetTopologySuite.Geometries.LineString Geometry
        {
            get { return geometry; }
            set
            {
                if (geometry == value)
                    return;
                geometry = value;
                // Setting a different geometry drops the cached segments so they are rebuilt from
                // the new line.
                lineSegments = null;
            }
        }
        public string Odsek { get; set; }

        public double StacionazaStart { get; set; }

        public double StacionazaStop { get; set; }

        public double RouteStacionazaStart { get; set; }

        public double RouteStacionazaStop { get; set; }

        public int Direction { get; set; }

        public double LengthCorrection
        {
            get
            {
                var length = System.Math.Abs(StacionazaStop - StacionazaStart);
                return length / Geometry.Length;
            }
        }

        /// <summary>
        /// Built on first read. Direction 1 walks the vertices forward when stationing rises, and
        /// the walk turns around when StacionazaStart exceeds StacionazaStop. The counter starts at
        /// the lower stationing and grows by each scaled segment length, so each Ofset is the
        /// stationing at the segment's first point.
        /// </summary>
        NetTopologySuite.Index.Quadtree.Quadtree<RouteSnappingDataItemLineSegment> lineSegments;
        public NetTopologySuite.Index.Quadtree.Quadtree<RouteSnappingDataItemLineSegment> LineSegments
        {
            get
            {
                if (lineSegments == null)
                {
                    lineSegments = new NetTopologySuite.Index.Quadtree.Quadtree<RouteSnappingDataItemLineSegment>();

                    var direction = Direction == 1;

                    var counter = StacionazaStart;
                    if (StacionazaStart > StacionazaStop)
                    {
                        counter = StacionazaStop;
                        direction = Direction != 1;
                    }

                    if (direction)
                    {
                        for (var i = 0; i < geometry.NumPoints - 1; i++)
                        {
                            var segment = new RouteSnappingDataItemLineSegment()
                            {
                                Index = i,
                                Item = this,
                                Ofset = counter,
                                LineSegment = new NetTopologySuite.Geometries.LineSegment(Geometry.GetCoordinateN(i), Geometry.GetCoordinateN(i + 1))
                            };
                            // Each segment's start and stop follow the piece's orientation, even
                            // though Ofset always grows along the walk.
                            if (StacionazaStart > StacionazaStop)
                            {
                                segment.StacionazaStop = segment.Ofset;
                                segment.StacionazaStart = segment.Ofset + segment.Length;
                            }
                            else
                            {
                                segment.StacionazaStart = segment.Ofset;
                                segment.StacionazaStop = segment.Ofset + segment.Length;
                            }

                            lineSegments.Insert(new NetTopologySuite.Geometries.Envelope(segment.LineSegment.P0, segment.LineSegment.P1), segment);
                            counter += segment.Length;
                        }
                    }
                    else
                    {
                        // The reverse walk builds segments from vertex i to i - 1, so each
                        // segment's first point is the later vertex.
                        for (var i = geometry.NumPoints - 1; i > 0; i--)
                        {
                            var segment = new RouteSnappingDataItemLineSegment()
                            {
                                Index = i,
                                Item = this,
                                Ofset = counter,
                                LineSegment = new NetTopologySuite.Geometries.LineSegment(Geometry.GetCoordinateN(i), Geometry.GetCoordinateN(i - 1))
                            };
                            if (StacionazaStart > StacionazaStop)
                            {
                                segment.StacionazaStop = segment.Ofset;
                                segment.StacionazaStart = segment.Ofset + segment.Length;
                            }
                            else
                            {
                                segment.StacionazaStart = segment.Ofset;
                                segment.StacionazaStop = segment.Ofset + segment.Length;
                            }

                            lineSegments.Insert(new NetTopologySuite.Geometries.Envelope(segment.LineSegment.P0, segment.LineSegment.P1), segment);
                            counter += segment.Length;
                        }
                    }

                }

                return lineSegments;
            }
        }
    }
    public class RouteSnappingDataItemLineSegment
    {
        public RouteSnappingDataItem Item { get; set; }

        public NetTopologySuite.Geometries.LineSegment LineSegment { get; set; }

        /// <summary>
        /// Index of the vertex where the segment starts in the piece's geometry.
        /// </summary>
        public double Index { get; set; }

        public double Ofset { get; set; }

        public double StacionazaStart { get; set; }

        public double StacionazaStop { get; set; }
        /// <summary>
        /// Geometric length scaled into stationing units by the piece's LengthCorrection.
        /// </summary>
        public double Length
        {
            get
            {
                return LineSegment.Length * Item.LengthCorrection;
            }
        }

        public (double stacionart, Point segmentPoint) Snap(Point point, GeometryFactory geometryFactory)
        {
            // SegmentFraction projects the point onto the segment and clamps to 0..1. Ofset 100,
            // Length 50 and fraction 0.4 give stationing 120.
            var fraction = LineSegment.SegmentFraction(point.Coordinate);

            var p = geometryFactory.CreatePoint(LineSegment.PointAlong(fraction));
            return (Ofset + Length * fraction, p);
        }
    }

    /// <summary>
    /// Snap candidate: Geometry is the projected point, Distance is the reading's distance to the
    /// segment, and the Stacionaza values are local and route-wide stationing.
    /// </summary>
    public class RouteSnapPoint
    {
        public Geometry Geometry { get; set; }

        public double Bearing { get; set; }

        public int LsIndex { get; set; }

        public double Distance { get; set; }

        public int Factor { get; set; }

        public string Odsek { get; set; }

        public double StacionazaStart { get; set; }
        public double StacionazaSnap { get; set; }
        public double StacionazaStop { get; set; }

        public double RouteStacionazaStart { get; set; }
        public double RouteStacionazaSnap { get; set; }
        public double RouteStacionazaStop { get; set; }
    }
    /// <summary>
    /// One reading in the converted coordinates held in Longitude and Latitude, marked with whether
    /// Snap returned a result for it.
    /// </summary>
    public class LocationSnapPoint
    {
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public bool SnappedToRoute { get; set; }
        public DateTime CalculatedOn { get; set; }
    }
}
