/*
 * Data shapes for routing: feature and collection properties of a computed route, instruction and
 * waypoint features, overlay colouring, fragment lists and request bodies.
 * `RoutingNewFeatureCollection` derives start, via and end waypoints lazily from its line
 * geometries and an optional "Waypoints" index list in `AdditionalData`.
 */
using System.Collections.Generic;
using System.Linq;
using Lanvatec.Owin.Common.GeoJSON;
using Newtonsoft.Json.Linq;

namespace JallaTro.Data.DTO.Routing
{
    public static class RouteProfile
    {
        public const string Fastest = "fastest";
    }

    public class RoutingNewFeatureProps
    {
        public string Odsek { get; set; }
        public float StacFrom { get; set; }
        public float StacTo { get; set; }
        public double RouteFractionFrom { get; set; }
        public double RouteFractionTo { get; set; }
        /// <summary>
        /// Defaults to empty, so a feature without segment ids has zero ids rather than null.
        /// </summary>
        public int[] SegmentIds { get; set; } = new int[0];
        public double RealTTMs { get; set; }
        public double OptimalTTMs { get; set; }
        public string Color { get; set; }
    }

    public class RoutingNewCollectionProperties
    {
        public double Length { get; set; }
        public double RealTTMs { get; set; }
        public double OptimalTTMs { get; set; }
        /// <summary>
        /// Keys the server sends beyond the typed fields; "Waypoints" is read from here.
        /// </summary>
        public IDictionary<string, JToken> AdditionalData { get; set; } = new Dictionary<string, JToken>();
    }

    public class RoutingNewInstructionsFeature
    {
        public const string WayPointLabel_Start = "start";
        public const string WayPointLabel_Via = "via";
        public const string WayPointLabel_End = "end";

        public string Type { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
    }

    public class RoutingNewFeatureCollection : FeatureCollection<RoutingNewFeatureProps, RoutingNewCollectionProperties>
    {
        /// <summary>
        /// The waypoints are the route's ends and the joins between its legs (AdditionalData "Waypoints" holds their
        /// indices into features; without it only start and end are given).
        /// </summary>
        public IEnumerable<Feature<RoutingNewInstructionsFeature>> GetStartViaEndWaypoints()
        {
            // Only LineString features with at least one coordinate count as route lines.
            var lines = features.Select(f => f.geometry as Lanvatec.Owin.Common.GeoJSON.Geometry.LineString).Where(l => l?.coordinates?.Any() == true).ToList();
            // With no usable lines nothing is yielded, not even start or end.
            if (lines.Count == 0) yield break;
            // Without a "Waypoints" entry the list is empty and only start and end are produced.
            var vias = AdditionalData != null && AdditionalData.TryGetValue("Waypoints", out var w) ? w.ToObject<List<int>>() : new List<int>();
            yield return Waypoint(RoutingNewInstructionsFeature.WayPointLabel_Start, lines.First().coordinates.First());
            // Indices refer to `features`, not `lines`; 0 is skipped because start covers it. With
            // three LineStrings and Waypoints [0, 2, 5], only index 2 yields a via.
            foreach (var i in vias.Where(i => i > 0 && i < features.Count && features[i].geometry is Lanvatec.Owin.Common.GeoJSON.Geometry.LineString))
                yield return Waypoint(RoutingNewInstructionsFeature.WayPointLabel_Via, ((Lanvatec.Owin.Common.GeoJSON.Geometry.LineString)features[i].geometry).coordinates.First());
            // The end is the last coordinate of the last usable line.
            yield return Waypoint(RoutingNewInstructionsFeature.WayPointLabel_End, lines.Last().coordinates.Last());
        }

        /// <summary>
        /// Coordinates are read as longitude then latitude; the point carries the collection's
        /// `crs`.
        /// </summary>
        private Feature<RoutingNewInstructionsFeature> Waypoint(string type, IEnumerable<double> c) =>
            new Feature<RoutingNewInstructionsFeature>(new RoutingNewInstructionsFeature { Type = type })
            {
                geometry = Lanvatec.Owin.Common.GeoJSON.Geometry.Point.CreateFromLonLat(c.ElementAt(0), c.ElementAt(1)),
                crs = crs
            };
    }

    /// <summary>
    /// Floating car data span drawn over the route, coloured by real against optimal travel time.
    /// </summary>
    public class RoutingFCDProperties
    {
        public string Color { get; set; }
        public double RealTTMs { get; set; }
        public double OptimalTTMs { get; set; }
    }

    public class LinearFragmentsDTO
    {
        public List<Frag> frags { get; set; }

        public class Frag
        {
            public string road { get; set; }
            public double? from { get; set; }
            public double? to { get; set; }
        }
    }

    public class RoutingNewRequestProperties
    {
        public string Profile { get; set; }
        public bool IsDetour { get; set; }
    }

    public class MostProbableRouteRequest
    {
        public Lanvatec.AppXam.Core.Interfaces.ILocationData From { get; set; }
        public Lanvatec.AppXam.Core.Interfaces.ILocationData To { get; set; }
    }

    public class RouteStatusRequest
    {
        public int SegmentId { get; set; }
        public RoutingNewFeatureCollection Route { get; set; }
    }
}
