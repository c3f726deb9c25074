// Stand-in for the app's routing servers: routes through the given points (a leg follows a road of <dataDir>/roads.json when both its ends lie on it, else runs straight), route status, travel time and most probable route, with the delays of the event feeds.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core;

namespace Server
{
    static class Routing
    {
        internal const double FreeFlowMs = 80 / 3.6;
        const double OnRoadM = 1000, SegmentM = 1000;
        static readonly RCoordinateSystem Wgs84 = RCoordinateSystemFactory.createFromCrsCode("EPSG:4326");
        static readonly RCoordinateSystem Grid = RCoordinateSystemFactory.createFromCrsCode("EPSG:3787");

        record Road(string Odsek, double StacFrom, List<(double x, double y)> Line);
        record Leg(List<(double x, double y)> Line, string Odsek, double StacFrom, double StacTo);

        public static void Map(WebApplication app, string dataDir)
        {
            var posted = new ConcurrentDictionary<string, JsonNode>();
            app.MapPost("/routing/route", async (HttpRequest req) =>
            {
                var body = await JsonNode.ParseAsync(req.Body);
                var crs = (string)body?["crs"]?["properties"]?["name"];
                var points = (body?["features"]?.AsArray() ?? new JsonArray()).Select(f => f?["geometry"]?["coordinates"]).Where(c => c != null)
                    .Select(c => ToGrid(crs, (double)c[0], (double)c[1])).ToList();
                return ServerApp.Json(ToCollection(dataDir, Legs(dataDir, points)));
            });
            app.MapPost("/routing/mostprobable", async (HttpRequest req) =>
            {
                var body = await JsonNode.ParseAsync(req.Body);
                var from = ToGrid(null, (double)body["From"]["Longitude"], (double)body["From"]["Latitude"]);
                var to = ToGrid(null, (double)body["To"]["Longitude"], (double)body["To"]["Latitude"]);
                // The road both fixes lie on, driven on in their direction to its end.
                var road = RoadOf(dataDir, from, to);
                var legs = new List<Leg>();
                if (road != null)
                {
                    var (_, a) = Project(road.Line, from);
                    var (_, b) = Project(road.Line, to);
                    var end = b >= a ? Length(road.Line) : 0;
                    if (Math.Abs(end - a) > 1) legs.Add(new Leg(Cut(road.Line, a, end), road.Odsek, road.StacFrom + a, road.StacFrom + end));
                }
                return ServerApp.Json(ToCollection(dataDir, legs));
            });
            app.MapPost("/routing/status", async (HttpRequest req) =>
            {
                var body = await JsonNode.ParseAsync(req.Body);
                if (body?["Route"]?["features"] == null) return Results.BadRequest();
                var id = Guid.NewGuid().ToString("N");
                posted[id] = body["Route"];
                return ServerApp.Json(Status(dataDir, id, body["Route"], (int?)body["SegmentId"] ?? 0));
            });
            app.MapGet("/routing/status/{id}", (string id, int? segmentId) =>
                posted.TryGetValue(id, out var route) ? ServerApp.Json(Status(dataDir, id, route, segmentId ?? 0)) : Results.NotFound());
            app.MapPost("/routing/traveltime", async (HttpRequest req) =>
            {
                var points = ((await JsonNode.ParseAsync(req.Body))?["Points"]?.AsArray() ?? new JsonArray())
                    .Select(p => ToGrid(null, (double)p["Longitude"], (double)p["Latitude"])).ToList();
                if (points.Count < 2) return Results.BadRequest();
                var events = Events(dataDir);
                double real = 0, optimal = 0;
                foreach (var leg in Legs(dataDir, points))
                {
                    var (r, o) = SegmentTimes(leg.Odsek, leg.StacFrom, leg.StacTo, 1, events);
                    real += r[0]; optimal += o[0];
                }
                return ServerApp.Json(new JsonObject { ["RealTime"] = Math.Round(real / 1000), ["OptimalTime"] = Math.Round(optimal / 1000), ["Status"] = StatusName(real, optimal) });
            });
        }

        /// <summary>One leg per pair of consecutive points.</summary>
        static List<Leg> Legs(string dataDir, List<(double x, double y)> points)
        {
            var legs = new List<Leg>();
            for (var i = 1; i < points.Count; i++)
            {
                var (a, b) = (points[i - 1], points[i]);
                var road = RoadOf(dataDir, a, b);
                if (road != null)
                {
                    var (_, ca) = Project(road.Line, a);
                    var (_, cb) = Project(road.Line, b);
                    if (Math.Abs(cb - ca) > 1)
                    {
                        legs.Add(new Leg(Cut(road.Line, ca, cb), road.Odsek, road.StacFrom + ca, road.StacFrom + cb));
                        continue;
                    }
                }
                legs.Add(new Leg(new List<(double, double)> { a, b }, null, 0, Distance(a, b)));
            }
            return legs;
        }

        static JsonObject ToCollection(string dataDir, List<Leg> legs)
        {
            var events = Events(dataDir);
            var total = legs.Sum(l => Math.Abs(l.StacTo - l.StacFrom));
            var features = new JsonArray();
            double done = 0, real = 0, optimal = 0;
            var segmentId = 0;
            foreach (var leg in legs)
            {
                var length = Math.Abs(leg.StacTo - leg.StacFrom);
                var n = Math.Max(1, (int)Math.Ceiling(length / SegmentM));
                var (r, o) = SegmentTimes(leg.Odsek, leg.StacFrom, leg.StacTo, n, events);
                features.Add(new JsonObject
                {
                    ["type"] = "Feature",
                    ["geometry"] = new JsonObject { ["type"] = "LineString", ["coordinates"] = new JsonArray(leg.Line.Select(p => { var (lon, lat) = ToWgs(p); return (JsonNode)new JsonArray(lon, lat); }).ToArray()) },
                    ["properties"] = new JsonObject
                    {
                        ["Odsek"] = leg.Odsek, ["StacFrom"] = leg.StacFrom, ["StacTo"] = leg.StacTo,
                        ["RouteFractionFrom"] = total > 0 ? done / total : 0, ["RouteFractionTo"] = total > 0 ? (done + length) / total : 1,
                        ["SegmentIds"] = new JsonArray(Enumerable.Range(segmentId, n).Select(x => (JsonNode)x).ToArray()),
                        ["RealTTMs"] = r.Sum(), ["OptimalTTMs"] = o.Sum()
                    }
                });
                done += length; segmentId += n; real += r.Sum(); optimal += o.Sum();
            }
            return new JsonObject
            {
                ["type"] = "FeatureCollection",
                ["crs"] = new JsonObject { ["type"] = "name", ["properties"] = new JsonObject { ["name"] = "EPSG:4326" } },
                ["features"] = features,
                ["properties"] = new JsonObject { ["Length"] = total, ["RealTTMs"] = real, ["OptimalTTMs"] = optimal },
                // Each leg after the first starts at a via point.
                ["Waypoints"] = new JsonArray(Enumerable.Range(1, Math.Max(0, legs.Count - 1)).Select(x => (JsonNode)x).ToArray())
            };
        }

        /// <summary>Times of the route's segments from the feeds as they are now; the sums run from the given segment on.</summary>
        static JsonObject Status(string dataDir, string id, JsonNode route, int segmentId)
        {
            var events = Events(dataDir);
            var real = new List<double>();
            var optimal = new List<double>();
            foreach (var p in route["features"].AsArray().Select(f => f?["properties"]).Where(p => p != null))
            {
                var (r, o) = SegmentTimes((string)p["Odsek"], (double?)p["StacFrom"] ?? 0, (double?)p["StacTo"] ?? 0, Math.Max(1, p["SegmentIds"]?.AsArray().Count ?? 0), events);
                real.AddRange(r); optimal.AddRange(o);
            }
            double realToEnd = real.Skip(segmentId).Sum(), optimalToEnd = optimal.Skip(segmentId).Sum();
            return new JsonObject
            {
                ["RouteId"] = id, ["LocalTs"] = DateTimeOffset.Now,
                ["RealToEndTTMs"] = realToEnd, ["OptimalToEndTTMs"] = optimalToEnd, ["TravelTimeStatus"] = StatusName(realToEnd, optimalToEnd),
                ["SegmentRealTTMs"] = new JsonArray(real.Select(x => (JsonNode)x).ToArray()),
                ["SegmentOptimalTTMs"] = new JsonArray(optimal.Select(x => (JsonNode)x).ToArray())
            };
        }

        /// <summary>The status of every travel-time answer: up to 1.25 times the free-flow time normal, up to 1.75 a warning, as the app colours routes.</summary>
        internal static string StatusName(double real, double optimal) => optimal <= 0 || real <= optimal * 1.25 ? "normal" : real <= optimal * 1.75 ? "warning" : "critical";

        /// <summary>
        /// Free-flow time of each of the n equal parts of a stretch, and that time plus the delays of the events on it
        /// (same section, chainage inside, direction 0 or the stretch's own), in milliseconds.
        /// </summary>
        static (double[] real, double[] optimal) SegmentTimes(string odsek, double from, double to, int n, List<JsonNode> events)
        {
            var part = Math.Abs(to - from) / n;
            var optimal = Enumerable.Repeat(part / FreeFlowMs * 1000, n).ToArray();
            var real = optimal.ToArray();
            if (odsek == null) return (real, optimal);
            foreach (var e in events.Where(e => (string)e["Odsek"] == odsek && (double?)e["Stacionaza"] != null && (double?)e["DelaySeconds"] > 0))
            {
                var stac = (double)e["Stacionaza"];
                var smer = (int?)e["SmerStacionaza"];
                if (stac < Math.Min(from, to) || stac > Math.Max(from, to) || smer == null || (to > from ? smer < 0 : smer > 0)) continue;
                var i = Math.Min(n - 1, (int)(Math.Abs(stac - from) / Math.Max(part, 1e-9)));
                real[i] += (double)e["DelaySeconds"] * 1000;
            }
            return (real, optimal);
        }

        /// <summary>Properties of the features of the event feeds.</summary>
        static List<JsonNode> Events(string dataDir) =>
            new[] { "dogodki", "delo" }.Select(n => Path.Combine(dataDir, "feeds", n + ".json")).Where(File.Exists)
                .SelectMany(f => JsonNode.Parse(File.ReadAllText(f))?["features"]?.AsArray() ?? new JsonArray())
                .Select(f => f?["properties"]).Where(p => p != null).ToList();

        /// <summary>The section and chainage of the point on the nearest road, or null without roads.</summary>
        internal static (string odsek, double stac)? Chainage(string dataDir, (double x, double y) p) =>
            RoadOf(dataDir, p, p, double.MaxValue) is Road road ? (road.Odsek, road.StacFrom + Project(road.Line, p).along) : null;

        /// <summary>The road nearest to both points, when both lie within the given distance (OnRoadM) of it.</summary>
        static Road RoadOf(string dataDir, (double x, double y) a, (double x, double y) b, double within = OnRoadM)
        {
            var file = Path.Combine(dataDir, "roads.json");
            if (!File.Exists(file)) return null;
            var roads = (JsonNode.Parse(File.ReadAllText(file))?["features"]?.AsArray() ?? new JsonArray()).Select(f => new Road(
                (string)f["properties"]?["Odsek"], (double?)f["properties"]?["StacFrom"] ?? 0,
                f["geometry"]["coordinates"].AsArray().Select(c => ToGrid(null, (double)c[0], (double)c[1])).ToList()));
            return roads.Select(r => (road: r, d: Math.Max(Project(r.Line, a).dist, Project(r.Line, b).dist)))
                .Where(x => x.d <= within).OrderBy(x => x.d).Select(x => x.road).FirstOrDefault();
        }

        /// <summary>Distance of the point from the line and the length along the line to its nearest point.</summary>
        static (double dist, double along) Project(List<(double x, double y)> line, (double x, double y) p)
        {
            double best = double.MaxValue, along = 0, run = 0;
            for (var i = 1; i < line.Count; i++)
            {
                var (a, b) = (line[i - 1], line[i]);
                var len = Distance(a, b);
                var t = len == 0 ? 0 : Math.Clamp(((p.x - a.x) * (b.x - a.x) + (p.y - a.y) * (b.y - a.y)) / (len * len), 0, 1);
                var d = Distance(p, (a.x + t * (b.x - a.x), a.y + t * (b.y - a.y)));
                if (d < best) (best, along) = (d, run + t * len);
                run += len;
            }
            return (best, along);
        }

        /// <summary>The part of the line between two lengths along it, in the order from → to.</summary>
        static List<(double x, double y)> Cut(List<(double x, double y)> line, double from, double to)
        {
            if (from > to)
            {
                var back = Cut(line, to, from);
                back.Reverse();
                return back;
            }
            var result = new List<(double x, double y)> { At(line, from) };
            double run = 0;
            for (var i = 1; i < line.Count; i++)
            {
                run += Distance(line[i - 1], line[i]);
                if (run > from && run < to) result.Add(line[i]);
            }
            result.Add(At(line, to));
            return result;
        }

        static (double x, double y) At(List<(double x, double y)> line, double along)
        {
            for (var i = 1; i < line.Count; i++)
            {
                var len = Distance(line[i - 1], line[i]);
                if (along <= len || i == line.Count - 1)
                {
                    var t = len == 0 ? 0 : Math.Clamp(along / len, 0, 1);
                    return (line[i - 1].x + t * (line[i].x - line[i - 1].x), line[i - 1].y + t * (line[i].y - line[i - 1].y));
                }
                along -= len;
            }
            return line[0];
        }

        static double Length(List<(double x, double y)> line) => line.Skip(1).Select((p, i) => Distance(line[i], p)).Sum();

        internal static double Distance((double x, double y) a, (double x, double y) b) => Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));

        /// <summary>A point in the Slovenian grid (metres); the given crs is EPSG:3912 or else WGS 84.</summary>
        internal static (double x, double y) ToGrid(string crs, double x, double y)
        {
            if (crs != null && (crs.EndsWith("3912") || crs.EndsWith("3787"))) return (x, y);
            var dest = new RCoordinate();
            Grid.transformFrom(Wgs84, new RCoordinate(x, y), dest);
            return (dest.x, dest.y);
        }

        static (double lon, double lat) ToWgs((double x, double y) p)
        {
            var dest = new RCoordinate();
            Wgs84.transformFrom(Grid, new RCoordinate(p.x, p.y), dest);
            return (Math.Round(dest.x, 7), Math.Round(dest.y, 7));
        }
    }
}
