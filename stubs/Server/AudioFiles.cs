// Stand-in for the app's servers, recorded audio (the traffic report's voices): GET /audio/{name} answers a short silent WAV.
namespace Server
{
    public static class AudioFiles
    {
        /// <summary>Every name asked for by this process, in order.</summary>
        public static readonly List<string> Requested = new();

        public static void Map(WebApplication app)
        {
            app.MapGet("/audio/{name}", (string name) =>
            {
                lock (Requested) Requested.Add(name);
                return Results.Bytes(SilentWav(2), "audio/wav");
            });
        }

        // 8 kHz 8-bit mono PCM of the given length.
        static byte[] SilentWav(int seconds)
        {
            const int rate = 8000;
            var ms = new MemoryStream();
            using (var w = new BinaryWriter(ms))
            {
                w.Write("RIFF"u8); w.Write(36 + rate * seconds); w.Write("WAVEfmt "u8);
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate); w.Write((short)1); w.Write((short)8);
                w.Write("data"u8); w.Write(rate * seconds);
                w.Write(Enumerable.Repeat((byte)128, rate * seconds).ToArray());
            }
            return ms.ToArray();
        }
    }
}
