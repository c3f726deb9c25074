// Stand-in for the app's geocoding server: search and reverse over the place list <dataDir>/places.json (TEA-encrypted request body), each place with the section and chainage of the nearest road of <dataDir>/roads.json.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using Lanvatec.Owin.Common;

namespace Server
{
    static class Geocoding
    {
        const string TeaKey = "1234567890123456";

        public static void Map(WebApplication app, string dataDir)
        {
            app.MapPost("/gc/search", async (HttpRequest req) =>
            {
                var body = await new StreamReader(req.Body).ReadToEndAsync();
                var r = JsonNode.Parse(Uri.UnescapeDataString(TEAEncryption.Decrypt(body, TeaKey)));
                var query = (string)r?["query"];
                var inCrs = (string)r?["InCrs"] ?? "EPSG:4326";
                var outCrs = (string)r?["OutCrs"] ?? "EPSG:4326";
                (double x, double y)? at = r?["x"] != null && r["y"] != null ? Routing.ToGrid(inCrs, (double)r["x"], (double)r["y"]) : null;
                var places = Places(dataDir);
                int pageSize = (int?)r?["pageSize"] ?? 10, page = (int?)r?["page"] ?? 0;
                List<JsonObject> found;
                if (string.IsNullOrWhiteSpace(query))
                {
                    // Reverse: the nearest place to x,y, with its distance as the nearest address and road.
                    if (at == null) return Answer(dataDir, new List<JsonObject>(), outCrs, false, 0, pageSize);
                    var near = places.OrderBy(p => Routing.Distance(at.Value, Xy(p))).Take(1).ToList();
                    foreach (var p in near)
                    {
                        var dist = Math.Round(Routing.Distance(at.Value, Xy(p)));
                        p["properties"]!["IsFromXY"] = true;
                        p["properties"]!["Ad"] = new JsonObject { ["descr"] = Describe(p), ["dist"] = dist };
                        if (p["properties"]?["Road"] is JsonNode road)
                            p["properties"]!["Cesta"] = new JsonObject { ["descr"] = (string)road, ["dist"] = dist };
                    }
                    return Answer(dataDir, near, outCrs, false, 0, pageSize);
                }
                var key = Fold(query);
                found = places.Where(p => Fold((string)p["properties"]?["Title"] + " " + (string)p["properties"]?["Description"]).Contains(key)).ToList();
                if (at != null) found = found.OrderBy(p => Routing.Distance(at.Value, Xy(p))).ToList();
                return Answer(dataDir, found.Skip(page * pageSize).Take(pageSize).ToList(), outCrs, found.Count > (page + 1) * pageSize, page, pageSize);
            });
        }

        static IResult Answer(string dataDir, List<JsonObject> features, string outCrs, bool more, int page, int pageSize)
        {
            foreach (var f in features)
            {
                var (x, y) = outCrs.EndsWith("3912") || outCrs.EndsWith("3787") ? Xy(f) : Lonlat(f);
                if (Routing.Chainage(dataDir, Xy(f)) is (string odsek, var stac))
                {
                    f["properties"]!["Odsek"] = odsek;
                    f["properties"]!["Stacionaza"] = Math.Round(stac);
                }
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

        static (double x, double y) Xy(JsonObject f) => Routing.ToGrid(null, Lonlat(f).lon, Lonlat(f).lat);

        // Case- and accent-blind text, so "sentilj" finds "Šentilj".
        static string Fold(string s) => new string((s ?? "").Normalize(NormalizationForm.FormD)
            .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant();
    }
}
