// Starts the replacement server (unless a server URL is given), boots the app and shows the first
// screen, then takes typed commands from standard input and shows the screen after each.
using System;
using System.IO;
using System.Threading.Tasks;
using Server;

namespace JallaTro.Host
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var serverUrl = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("JALLATRO_SERVER_URL");
            if (string.IsNullOrEmpty(serverUrl))
                serverUrl = (await ServerApp.StartAsync(ServerApp.SampleDataDir)).BoundUrl();
            var dataDir = Environment.GetEnvironmentVariable("JALLATRO_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "jallatro-host");
            Console.WriteLine("server: " + serverUrl);
            var phone = Phone.Start(serverUrl, dataDir);
            Console.WriteLine(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line + "\n" + phone.Command(line));
                Console.WriteLine(phone.Screen());
            }
        }
    }
}
