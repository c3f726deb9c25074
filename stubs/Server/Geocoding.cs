// Stand-in for the app's geocoding server: search and reverse over the place list <dataDir>/places.json (TEA-encrypted request body).
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using Lanvatec.Owin.Common;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core;

namespace Server
{
    static class Geocoding
    {
        const string TeaKey = "1234567890123456";
        static readonly RCoordinateSystem Wgs84 = RCoordinateSystemFactory.createFromCrsCode("EPSG:4326");
        static readonly RCoordinateSystem Grid = RCoordinateSystemFactory.createFromCrsCode("EPSG:3787");

        public static void Map(WebApplication app, string dataDir)
        {
            app.MapPost("/gc/search", async (HttpRequest req) =>
            {
                var body = await new StreamReader(req.Body).ReadToEndAsync();
                var r = JsonNode.Parse(Uri.UnescapeDataString(TEAEncryption.Decrypt(body, TeaKey)));
                var query = (string)r?["query"];
                var inCrs = (string)r?["InCrs"] ?? "EPSG:4326";
                var outCrs = (string)r?["OutCrs"] ?? "EPSG:4326";
                (double x, double y)? at = r?["x"] != null && r["y"] != null ? ToWgs84(inCrs, (double)r["x"], (double)r["y"]) : null;
                var places = Places(dataDir);
                int pageSize = (int?)r?["pageSize"] ?? 10, page = (int?)r?["page"] ?? 0;
                List<JsonObject> found;
                if (string.IsNullOrWhiteSpace(query))
                {
                    // Reverse: the nearest place to x,y, with its distance as the nearest address and road.
                    if (at == null) return Answer(new List<JsonObject>(), outCrs, false, 0, pageSize);
                    var near = places.OrderBy(p => Meters(at.Value, Lonlat(p))).Take(1).ToList();
                    foreach (var p in near)
                    {
                        var dist = Math.Round(Meters(at.Value, Lonlat(p)));
                        p["properties"]!["IsFromXY"] = true;
                        p["properties"]!["Ad"] = new JsonObject { ["descr"] = Describe(p), ["dist"] = dist };
                        if (p["properties"]?["Road"] is JsonNode road)
                            p["properties"]!["Cesta"] = new JsonObject { ["descr"] = (string)road, ["dist"] = dist };
                    }
                    return Answer(near, outCrs, false, 0, pageSize);
                }
                var key = Fold(query);
                found = places.Where(p => Fold((string)p["properties"]?["Title"] + " " + (string)p["properties"]?["Description"]).Contains(key)).ToList();
                if (at != null) found = found.OrderBy(p => Meters(at.Value, Lonlat(p))).ToList();
                return Answer(found.Skip(page * pageSize).Take(pageSize).ToList(), outCrs, found.Count > (page + 1) * pageSize, page, pageSize);
            });
        }

        static IResult Answer(List<JsonObject> features, string outCrs, bool more, int page, int pageSize)
        {
            foreach (var f in features)
            {
                var (x, y) = Lonlat(f);
                if (outCrs.EndsWith("3912") || outCrs.EndsWith("3787")) (x, y) = Transform(Wgs84, Grid, x, y);
                f["geometry"] = new JsonObject { ["type"] = "Point", ["coordinates"] = new JsonArray(x, y) };
                f["properties"]!.AsObject().Remove("Road");
            }
            return ServerApp.Json(new JsonObject
            {
                ["type"] = "FeatureCollection",
                ["features"] = new JsonArray(features.ToArray<JsonNode>()),
                ["properties"] = new JsonObject { ["ContentName"] = "gc", ["HasMorePages"] = more, ["CurrentPage"] = page, ["PageSize"] = pageSize, ["ModelVersion"] = 1 }
            });
        }

        // places.json: a GeoJSON FeatureCollection of points in WGS 84 with Title, Description, Id and an optional Road.
        static List<JsonObject> Places(string dataDir)
        {
            var file = Path.Combine(dataDir, "places.json");
            if (!File.Exists(file)) return new List<JsonObject>();
            return (JsonNode.Parse(File.ReadAllText(file))?["features"]?.AsArray() ?? new JsonArray()).OfType<JsonObject>().Select(f => (JsonObject)f.DeepClone()).ToList();
        }

        static string Describe(JsonObject p) => string.Join(", ", new[] { (string)p["properties"]?["Title"], (string)p["properties"]?["Description"] }.Where(s => !string.IsNullOrEmpty(s)));

        static (double lon, double lat) Lonlat(JsonObject f) => ((double)f["geometry"]!["coordinates"]![0]!, (double)f["geometry"]!["coordinates"]![1]!);

        static (double, double) ToWgs84(string crs, double x, double y) => crs.EndsWith("3912") || crs.EndsWith("3787") ? Transform(Grid, Wgs84, x, y) : (x, y);

        static (double, double) Transform(RCoordinateSystem from, RCoordinateSystem to, double x, double y)
        {
            var dest = new RCoordinate();
            to.transformFrom(from, new RCoordinate(x, y), dest);
            return (dest.x, dest.y);
        }

        static double Meters((double lon, double lat) a, (double lon, double lat) b)
        {
            double rad = Math.PI / 180, dLat = (b.lat - a.lat) * rad, dLon = (b.lon - a.lon) * rad;
            var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(a.lat * rad) * Math.Cos(b.lat * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(h));
        }

        // Case- and accent-blind text, so "sentilj" finds "Šentilj".
        static string Fold(string s) => new string((s ?? "").Normalize(NormalizationForm.FormD)
            .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant();
    }
}
