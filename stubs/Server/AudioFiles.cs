// Stand-in for the app's servers, recorded audio (the traffic report's voices, the feeds' sounds): GET /audio/{name} answers the WAV the data folder holds, 404 for any other name.
namespace Server
{
    public static class AudioFiles
    {
        /// <summary>Every name asked for by this process, in order.</summary>
        public static readonly List<string> Requested = new();

        public static void Map(WebApplication app, string dataDir)
        {
            app.MapGet("/audio/{name}", (string name) =>
            {
                lock (Requested) Requested.Add(name);
                return ServerApp.DataFile(dataDir, "audio", name);
            });
        }
    }
}
