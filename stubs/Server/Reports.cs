// Stand-in for the app's servers, the SignalR hub for users' traffic event reports (/hubs/reports): keeps each report and stores it under <dataDir>/uploads/reports.
using System.Text.Json;
using Microsoft.AspNetCore.SignalR;

namespace Server
{
    public class ReportsHub : Hub
    {
        /// <summary>Every report received by this process, as its JSON.</summary>
        public static readonly List<string> Received = new();

        readonly string _dir;

        public ReportsHub(ReportsDir dir) => _dir = dir.Path;

        public Task ReportMapEvent(JsonElement report)
        {
            var json = report.GetRawText();
            lock (Received) Received.Add(json);
            Directory.CreateDirectory(_dir);
            return File.WriteAllTextAsync(Path.Combine(_dir, $"{DateTime.UtcNow:yyyyMMddHHmmssfff}-{Guid.NewGuid():N}.json"), json);
        }
    }

    public record ReportsDir(string Path);
}
