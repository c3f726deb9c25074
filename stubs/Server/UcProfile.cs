// Stand-in for the app's servers, the notification profile a user starts with: the offered sources, areas and highways, nothing chosen.
using System.Text.Json.Nodes;

namespace Server
{
    static class UcProfile
    {
        static readonly (int Value, string Name, string Title)[] Sources =
        {
            (1, "DogodkiMojePoti", "Dogodki na mojih poteh"), (2, "PrometnoPorocilo", "Prometno poročilo"),
            (4, "PosebnoPrometnoOpozorilo", "Posebno prometno opozorilo"), (8, "PrometnaNapoved", "Prometna napoved"), (16, "KontraVoznja", "Voznik v napačni smeri"),
        };
        static readonly (string Name, string Title)[] Areas = { ("ljubljana", "Ljubljana"), ("maribor", "Maribor"), ("primorska", "Primorska"), ("gorenjska", "Gorenjska") };
        static readonly string[] Highways = { "A1", "A2", "A3", "A4", "A5", "H4" };

        // The stored profile, or a new one for this account on its first read.
        public static JsonNode Of(Account u)
        {
            if (u.Uc is JsonObject stored && stored.Count > 0) return u.Uc.DeepClone();
            u.Uc = new JsonObject
            {
                ["EntityId"] = Guid.ParseExact(u.Id, "N").ToString(),
                ["Email"] = u.Email,
                ["Name"] = u.Name,
                ["EnableNotifications"] = false,
                ["NotificationSources"] = 0,
                ["NotificationTargets"] = 1,
                ["PossibleNotificationSources"] = new JsonArray(Sources.Select(s => (JsonNode)new JsonObject
                {
                    ["Value"] = s.Value, ["Name"] = s.Name, ["Title"] = s.Title, ["Description"] = s.Title, ["Allowed"] = true,
                }).ToArray()),
                ["DogodkiSplosnoSettings"] = new JsonObject
                {
                    ["DogodkiNaMojihPoteh"] = false,
                    ["TimeFilters"] = new JsonArray(),
                    ["Obmocja"] = new JsonArray(Areas.Select(a => (JsonNode)new JsonObject { ["Name"] = a.Name, ["Title"] = a.Title, ["IsSelected"] = false, ["IsACHCOnly"] = false }).ToArray()),
                    ["Ceste"] = new JsonArray(Highways.Select(h => (JsonNode)new JsonObject { ["Oznaka"] = h, ["IsSelected"] = false }).ToArray()),
                },
            };
            return u.Uc.DeepClone();
        }
    }
}
