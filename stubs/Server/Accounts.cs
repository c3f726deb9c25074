// Stand-in for the app's servers, accounts: in-memory users of one run, the token endpoint (JWT access tokens, refresh tokens) and the account endpoints.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Microsoft.IdentityModel.Tokens;

namespace Server
{
    class Account
    {
        public string Id = Guid.NewGuid().ToString("N"), Email = "", Password = "", Name = "", Language = "sl_SI";
        public bool Anon;
        public List<string> Roles = new() { "user" };
        public List<JsonObject> Moje = new();
        public DateTime MojeModified = DateTime.UtcNow;
        public Dictionary<string, JsonObject> Routes = new();
        public List<string> RouteOrder = new();
        public DateTime RoutesModified = DateTime.UtcNow;
        public JsonNode Uc = new JsonObject();
    }

    class Store
    {
        public readonly Dictionary<string, Account> Users = new();
        public readonly Dictionary<string, string> RefreshTokens = new();
        public readonly SigningCredentials Credentials = new(new SymmetricSecurityKey(RandomNumberGenerator.GetBytes(32)), SecurityAlgorithms.HmacSha256);

        // The user named by the request's bearer token, or null.
        public Account UserOf(HttpRequest req)
        {
            var auth = req.Headers.Authorization.ToString();
            if (!auth.StartsWith("Bearer ")) return null;
            try
            {
                var id = new JwtSecurityTokenHandler().ReadJwtToken(auth.Substring(7)).Payload["nameid"] as string;
                lock (this) return id != null && Users.TryGetValue(id, out var u) ? u : null;
            }
            catch (ArgumentException) { return null; }
        }
    }

    /// <summary>The mails the server sent in this process (password reset: "reset &lt;email&gt; &lt;landing URL&gt;").</summary>
    public static class Mail
    {
        public static readonly List<string> Sent = new();
    }

    static class Accounts
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/token", async (HttpRequest req) =>
            {
                var f = await req.ReadFormAsync();
                Account user = null;
                lock (store)
                {
                    if (f["grant_type"] == "refresh_token" && store.RefreshTokens.TryGetValue(f["refresh_token"].ToString(), out var id))
                        store.Users.TryGetValue(id, out user);
                    else if (f["grant_type"] == "password" && f["anon"] == "1")
                        user = Add(store, new Account { Anon = true });
                    else if (f["grant_type"] == "password")
                        user = store.Users.Values.FirstOrDefault(u => !u.Anon && string.Equals(u.Email, f["username"], StringComparison.OrdinalIgnoreCase) && u.Password == f["password"]);
                    if (user != null) Link(store, user, f["anonUserToken"]);
                }
                return user == null ? Results.BadRequest(new { error = "invalid_grant" }) : Issue(store, user);
            });
            app.MapPost("/token/external", async (HttpRequest req) =>
            {
                // Plain stand-in: a code from /oauth/<provider> stands for that provider's one account.
                var f = await req.ReadFormAsync();
                var provider = ExternalLogin.Redeem(f["code"], f["state"]);
                if (provider == null) return Results.BadRequest(new { error = "invalid_grant" });
                var email = $"{provider}.user@{provider}.example";
                Account user;
                lock (store)
                {
                    user = store.Users.Values.FirstOrDefault(u => u.Email == email) ?? Add(store, new Account { Email = email, Name = provider + " user" });
                    Link(store, user, (string)JsonNode.Parse(f["state"].ToString())?["anonUserToken"]);
                }
                return Issue(store, user);
            });
            app.MapPost("/account/register", async (HttpRequest req) =>
            {
                var b = await JsonNode.ParseAsync(req.Body);
                var email = (string)b?["Email"];
                lock (store)
                {
                    if (string.IsNullOrWhiteSpace(email) || store.Users.Values.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase))) return Results.BadRequest();
                    Add(store, new Account { Email = email, Password = (string)b["Password"] ?? "", Name = (string)b["Name"] ?? "", Language = (string)b["Language"] ?? "sl_SI" });
                }
                return Results.Ok();
            });
            app.MapPost("/account/reset", async (HttpRequest req) =>
            {
                var b = await JsonNode.ParseAsync(req.Body);
                var email = (string)b?["Email"];
                lock (store) if (!store.Users.Values.Any(u => !u.Anon && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase))) return Results.NotFound();
                lock (Mail.Sent) Mail.Sent.Add($"reset {email} {(string)b["RedirectUrl"]}");
                return Results.Ok();
            });
            app.MapDelete("/account/user", (HttpRequest req) =>
            {
                var user = store.UserOf(req);
                if (user == null) return Results.Unauthorized();
                lock (store) store.Users.Remove(user.Id);
                return Results.Ok();
            });
            app.MapPost("/account/role", async (HttpRequest req) =>
            {
                var user = store.UserOf(req);
                var role = (string)(await JsonNode.ParseAsync(req.Body))?["Name"];
                if (user == null || string.IsNullOrWhiteSpace(role)) return Results.BadRequest();
                lock (store) if (!user.Roles.Contains(role)) user.Roles.Add(role);
                return Results.Ok();
            });
        }

        // Signing in from an anonymous session (its refresh token) takes over that session's favourites.
        static void Link(Store store, Account user, string anonRefreshToken)
        {
            if (anonRefreshToken == null || !store.RefreshTokens.TryGetValue(anonRefreshToken, out var id) || !store.Users.TryGetValue(id, out var anon) || !anon.Anon) return;
            foreach (var m in anon.Moje.Where(m => !user.Moje.Any(u => UserData.SameFavourite(u, m))).ToList())
                user.Moje.Add(m);
            anon.Moje.Clear();
            user.MojeModified = DateTime.UtcNow;
        }

        static Account Add(Store store, Account user)
        {
            store.Users[user.Id] = user;
            return user;
        }

        static IResult Issue(Store store, Account user)
        {
            var now = DateTimeOffset.UtcNow;
            var payload = new JwtPayload
            {
                ["nameid"] = user.Id,
                ["http://schemas.xmlsoap.org/ws/2005/05/identity/claims/anonymous"] = user.Anon ? "1" : "0",
                ["email"] = user.Email,
                ["given_name"] = user.Name,
                ["uc.TokenType"] = user.Anon ? "anonymous" : "user",
                ["uc.Language"] = user.Language,
                ["iss"] = "replacement-server",
                ["aud"] = "app",
                ["nbf"] = now.ToUnixTimeSeconds(),
                ["exp"] = now.AddHours(1).ToUnixTimeSeconds(),
                ["role"] = user.Roles.ToArray(),
            };
            var access = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(new JwtHeader(store.Credentials), payload));
            var refresh = Guid.NewGuid().ToString("N");
            lock (store) store.RefreshTokens[refresh] = user.Id;
            return ServerApp.Json(new JsonObject { ["access_token"] = access, ["token_type"] = "bearer", ["expires_in"] = 3600, ["refresh_token"] = refresh });
        }
    }
}
