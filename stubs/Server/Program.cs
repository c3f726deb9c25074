// Stand-in for the app's servers, standalone run: dotnet run --project stubs/Server -- [dataDir] [url]
namespace Server
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var app = await ServerApp.StartAsync(args.Length > 0 ? args[0] : ServerApp.SampleDataDir, args.Length > 1 ? args[1] : "http://127.0.0.1:0");
            Console.WriteLine(app.BoundUrl());
            await app.WaitForShutdownAsync();
        }
    }
}
