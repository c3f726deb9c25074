// Stand-in for the app's servers, travel times along a saved route's remaining points: POST /traveltimes/custom.
using System.Text.Json.Nodes;

namespace Server
{
    static class TravelTimes
    {
        // Free-flow speed of the stand-in; <dataDir>/traveltimes.json {"Delay": 1.5} slows the real time down.
        const double FreeFlowMs = 80 / 3.6;

        public static void Map(WebApplication app, string dataDir)
        {
            app.MapPost("/traveltimes/custom", async (HttpRequest req) =>
            {
                var points = (await JsonNode.ParseAsync(req.Body))?["Points"]?.AsArray() ?? new JsonArray();
                if (points.Count < 2) return Results.BadRequest();
                double metres = 0;
                for (var i = 1; i < points.Count; i++)
                    metres += Distance((double)points[i - 1]["Longitude"], (double)points[i - 1]["Latitude"], (double)points[i]["Longitude"], (double)points[i]["Latitude"]);
                var file = Path.Combine(dataDir, "traveltimes.json");
                var delay = File.Exists(file) ? (double?)JsonNode.Parse(await File.ReadAllTextAsync(file))?["Delay"] ?? 1 : 1;
                var optimal = Math.Round(metres / FreeFlowMs);
                var real = Math.Round(optimal * delay);
                var status = delay < 1.25 ? "normal" : delay < 1.5 ? "warning" : "critical";
                return ServerApp.Json(new JsonObject { ["RealTime"] = real, ["OptimalTime"] = optimal, ["Status"] = status });
            });
        }

        // Great-circle distance in metres.
        static double Distance(double lon1, double lat1, double lon2, double lat2)
        {
            double Rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
            return 6371000 * 2 * Math.Asin(Math.Sqrt(a));
        }
    }
}
