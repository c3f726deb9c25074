// Stand-in for the app's servers, the data collector: POST /dc/{name} stores the body under <dataDir>/uploads/dc/<name>.
namespace Server
{
    static class DataCollector
    {
        public static void Map(WebApplication app, string dataDir)
        {
            app.MapPost("/dc/{name}", async (HttpRequest req, string name) =>
            {
                if (Path.GetFileName(name) != name) return Results.BadRequest();
                var dir = Directory.CreateDirectory(Path.Combine(dataDir, "uploads", "dc", name)).FullName;
                using (var file = File.Create(Path.Combine(dir, $"{DateTime.UtcNow:yyyyMMddHHmmssfff}-{Guid.NewGuid():N}.json")))
                    await req.Body.CopyToAsync(file);
                return Results.Ok();
            });
        }
    }
}
