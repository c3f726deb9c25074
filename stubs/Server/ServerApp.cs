// Stand-in for the app's servers: an ASP.NET Core minimal API on loopback, started in-process or by Program.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.StaticFiles;

namespace Server
{
    public static class ServerApp
    {
        public static string SampleDataDir => Path.Combine(AppContext.BaseDirectory, "data");

        public static async Task<WebApplication> StartAsync(string dataDir, string url = "http://127.0.0.1:0")
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddSignalR();
            builder.Services.AddSingleton(new ReportsDir(Path.Combine(dataDir, "uploads", "reports")));
            var app = builder.Build();
            var store = new Store();
            Accounts.Map(app, store);
            UserData.Map(app, store);
            ExternalLogin.Map(app);
            Aggregator.Map(app, dataDir);
            Geocoding.Map(app, dataDir);
            Routing.Map(app, dataDir);
            Speech.Map(app);
            TravelTimes.Map(app, dataDir);
            DataCollector.Map(app, dataDir);
            AudioFiles.Map(app, dataDir);
            app.MapGet("/images/{name}", (string name) => DataFile(dataDir, "images", name));
            app.MapGet("/burja/archive", (string groupKey) => DataFile(dataDir, "burja", groupKey + ".png"));
            app.MapHub<ReportsHub>("/hubs/reports");
            app.MapGet("/map/style.json", () => Results.File(Path.Combine(dataDir, "style.json"), "application/json"));
            app.MapPost("/log", () => Results.Ok());
            foreach (var page in new[] { "/legal/{page}", "/kolofon", "/about", "/survey", "/vinjete/evinjeta", "/vinjete/vozila" })
                app.MapGet(page, (HttpRequest req) => Results.Content($"<html><body><h1>{req.Path}</h1></body></html>", "text/html"));
            await app.StartAsync();
            return app;
        }

        // The URL the server listens on, with the port chosen at start.
        public static string BoundUrl(this WebApplication app) => app.Urls.First();

        // A file the feeds link, from the data folder; 404 for a name it does not hold.
        internal static IResult DataFile(string dataDir, string folder, string name)
        {
            var path = Path.Combine(dataDir, folder, name);
            return File.Exists(path) && new FileExtensionContentTypeProvider().TryGetContentType(path, out var type) ? Results.File(path, type) : Results.NotFound();
        }

        internal static IResult Json(JsonNode node) => Results.Content(node.ToJsonString(), "application/json");
    }
}
