// Stand-in for the app's servers, per-user favourites (moje), saved routes (poti) and notification profile (uc), kept in memory.
using System.Text.Json.Nodes;

namespace Server
{
    static class UserData
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/moje", (HttpRequest req) => WithUser(store, req, u =>
                ServerApp.Json(new JsonObject { ["LastModified"] = u.MojeModified, ["features"] = new JsonArray(u.Moje.Select(m => m.DeepClone()).ToArray()) })));
            app.MapPost("/moje", async (HttpRequest req) =>
            {
                var item = await JsonNode.ParseAsync(req.Body) as JsonObject;
                return WithUser(store, req, u =>
                {
                    if (item?["properties"] != null && !u.Moje.Any(m => SameFavourite(m, item))) { u.Moje.Add(item); u.MojeModified = DateTime.UtcNow; }
                    return Results.Ok();
                });
            });
            app.MapDelete("/moje", async (HttpRequest req) =>
            {
                var item = await JsonNode.ParseAsync(req.Body) as JsonObject;
                return WithUser(store, req, u =>
                {
                    if (item != null && u.Moje.RemoveAll(m => SameFavourite(m, item)) > 0) u.MojeModified = DateTime.UtcNow;
                    return Results.Ok();
                });
            });

            app.MapGet("/poti", (HttpRequest req) => WithUser(store, req, RouteList));
            app.MapGet("/poti/{id}", (HttpRequest req, string id) => WithUser(store, req, u =>
                u.Routes.TryGetValue(id, out var r) ? ServerApp.Json(r.DeepClone()) : Results.NotFound()));
            app.MapPost("/poti/sort", async (HttpRequest req) =>
            {
                var ids = (await JsonNode.ParseAsync(req.Body))?["RouteIds"]?.AsArray().Select(x => (string)x).ToList() ?? new List<string>();
                return WithUser(store, req, u =>
                {
                    u.RouteOrder = ids.Where(u.Routes.ContainsKey).Concat(u.RouteOrder.Where(x => !ids.Contains(x))).ToList();
                    u.RoutesModified = DateTime.UtcNow;
                    return RouteList(u);
                });
            });
            app.MapPost("/poti/{id}", async (HttpRequest req, string id) =>
            {
                var route = await JsonNode.ParseAsync(req.Body) as JsonObject;
                return WithUser(store, req, u =>
                {
                    if (route == null) return Results.BadRequest();
                    u.RoutesModified = DateTime.UtcNow;
                    route["LastModified"] = u.RoutesModified;
                    if (!u.Routes.ContainsKey(id)) u.RouteOrder.Add(id);
                    u.Routes[id] = route;
                    return RouteList(u);
                });
            });
            app.MapDelete("/poti/{id?}", (HttpRequest req, string id) => WithUser(store, req, u =>
            {
                // No id deletes every route.
                foreach (var key in id == null ? u.Routes.Keys.ToList() : new List<string> { id }) { u.Routes.Remove(key); u.RouteOrder.Remove(key); }
                u.RoutesModified = DateTime.UtcNow;
                return Results.Ok();
            }));

            app.MapGet("/uc/user/user", (HttpRequest req) => WithUser(store, req, u => ServerApp.Json(UcProfile.Of(u))));
            app.MapPost("/uc/user/user", async (HttpRequest req) =>
            {
                var profile = await JsonNode.ParseAsync(req.Body);
                return WithUser(store, req, u => { u.Uc = profile ?? new JsonObject(); return Results.Ok(); });
            });
        }

        static IResult WithUser(Store store, HttpRequest req, Func<Account, IResult> handler)
        {
            var user = store.UserOf(req);
            if (user == null) return Results.Unauthorized();
            lock (store) return handler(user);
        }

        internal static bool SameFavourite(JsonObject a, JsonObject b) =>
            (string)a["properties"]?["Id"] == (string)b["properties"]?["Id"] && (string)a["properties"]?["ContentName"] == (string)b["properties"]?["ContentName"];

        static IResult RouteList(Account u) => ServerApp.Json(new JsonObject
        {
            ["LastModified"] = u.RoutesModified,
            ["Routes"] = new JsonArray(u.RouteOrder.Select((id, i) => (JsonNode)new JsonObject
            {
                ["EntityId"] = id,
                ["Title"] = (string)u.Routes[id]["Title"],
                ["Order"] = i,
                ["LastModified"] = u.Routes[id]["LastModified"]?.DeepClone(),
            }).ToArray()),
        });
    }
}
