// Stand-in for the app's servers, the aggregator endpoint: answers each asked content from <dataDir>/feeds/<name>.json and stores uploads.
using System.Text.Json.Nodes;

namespace Server
{
    static class Aggregator
    {
        public static void Map(WebApplication app, string dataDir)
        {
            app.MapPost("/agg", async (HttpRequest req) =>
            {
                var body = await JsonNode.ParseAsync(req.Body);
                var contents = new JsonArray();
                foreach (var c in body?["Contents"]?.AsArray() ?? new JsonArray())
                {
                    var name = (string)c?["ContentName"];
                    if (string.IsNullOrEmpty(name) || Path.GetFileName(name) != name) continue;
                    if (c["Data"] != null) await SaveUpload(dataDir, name, c["Data"]);
                    var file = Path.Combine(dataDir, "feeds", name + ".json");
                    if (!File.Exists(file)) continue;
                    var modified = File.GetLastWriteTimeUtc(file);
                    var known = c["ModifiedTime"]?.GetValue<DateTime>().ToUniversalTime();
                    var entry = new JsonObject { ["ContentName"] = name, ["ModifiedTime"] = modified, ["Language"] = (string)body["Language"] };
                    var unchanged = known >= modified;
                    entry["IsModified"] = !unchanged;
                    // A feed names this server, whose port is chosen at start, as {server}.
                    if (!unchanged) entry["Data"] = JsonNode.Parse((await File.ReadAllTextAsync(file)).Replace("{server}", $"{req.Scheme}://{req.Host}"));
                    contents.Add(entry);
                }
                return ServerApp.Json(new JsonObject { ["Contents"] = contents, ["ModifiedTime"] = DateTime.UtcNow });
            });
        }

        static Task SaveUpload(string dataDir, string name, JsonNode data)
        {
            var dir = Directory.CreateDirectory(Path.Combine(dataDir, "uploads", name)).FullName;
            return File.WriteAllTextAsync(Path.Combine(dir, $"{DateTime.UtcNow:yyyyMMddHHmmssfff}-{Guid.NewGuid():N}.json"), data.ToJsonString());
        }
    }
}
