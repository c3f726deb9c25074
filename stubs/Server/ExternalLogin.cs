// Stand-in for the Google and Facebook sign-in pages (plain): each returns at once to the given redirect_uri with a one-time code (+state) that /token/external redeems.
using System.Text.Json.Nodes;

namespace Server
{
    static class ExternalLogin
    {
        static readonly Dictionary<string, (string Provider, string RedirectUri)> Codes = new();

        public static void Map(WebApplication app)
        {
            foreach (var provider in new[] { "google", "facebook" })
                app.MapGet("/oauth/" + provider, (string redirect_uri, string state) =>
                {
                    if (string.IsNullOrEmpty(redirect_uri)) return Results.BadRequest();
                    var code = Guid.NewGuid().ToString("N");
                    lock (Codes) Codes[code] = (provider, redirect_uri);
                    var to = redirect_uri + (redirect_uri.Contains('?') ? "&" : "?") + "code=" + code + (state == null ? "" : "&state=" + Uri.EscapeDataString(state));
                    return Results.Redirect(to);
                });
        }

        // The provider of an unused code issued for the state's provider and redirect_uri, or null.
        public static string Redeem(string code, string state)
        {
            var s = JsonNode.Parse(string.IsNullOrEmpty(state) ? "{}" : state);
            lock (Codes)
            {
                if (code == null || !Codes.Remove(code, out var issued)) return null;
                return string.Equals((string)s?["ExternalLoginType"], issued.Provider, StringComparison.OrdinalIgnoreCase) && (string)s?["redirect_uri"] == issued.RedirectUri ? issued.Provider : null;
            }
        }
    }
}
