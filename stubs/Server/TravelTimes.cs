// Stand-in for the app's servers, travel times along a saved route's remaining points: POST /traveltimes/custom.
using System.Text.Json.Nodes;

namespace Server
{
    static class TravelTimes
    {
        // At the routing's free-flow speed; <dataDir>/traveltimes.json {"Delay": 1.5} slows the real time down.
        public static void Map(WebApplication app, string dataDir)
        {
            app.MapPost("/traveltimes/custom", async (HttpRequest req) =>
            {
                var points = (await JsonNode.ParseAsync(req.Body))?["Points"]?.AsArray() ?? new JsonArray();
                if (points.Count < 2) return Results.BadRequest();
                double metres = 0;
                for (var i = 1; i < points.Count; i++)
                    metres += Routing.Distance(Routing.ToGrid(null, (double)points[i - 1]["Longitude"], (double)points[i - 1]["Latitude"]), Routing.ToGrid(null, (double)points[i]["Longitude"], (double)points[i]["Latitude"]));
                var file = Path.Combine(dataDir, "traveltimes.json");
                var delay = File.Exists(file) ? (double?)JsonNode.Parse(await File.ReadAllTextAsync(file))?["Delay"] ?? 1 : 1;
                var optimal = Math.Round(metres / Routing.FreeFlowMs);
                var real = Math.Round(optimal * delay);
                return ServerApp.Json(new JsonObject { ["RealTime"] = real, ["OptimalTime"] = optimal, ["Status"] = Routing.StatusName(real, optimal) });
            });
        }
    }
}
