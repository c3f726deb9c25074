// Stand-in for the app's text-to-speech servers: a WAV whose length follows the words of the text and whose INFO chunk carries the text.
using System.Text;
using System.Text.Json.Nodes;

namespace Server
{
    static class Speech
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/govorec/text2mp3", (string text, int? tone) => Results.File(Wav(text ?? ""), "audio/wav"));
            // The spoken summary of a drive (NaPotiAmebis): the mode, distance and times, then the titles of the events.
            app.MapPost("/govorec/to", async (HttpRequest req) =>
            {
                var data = (await JsonNode.ParseAsync(req.Body))?["AmebisData"];
                if (data == null) return Results.BadRequest();
                var parts = new[] { "Mode", "Title", "Distance", "ActualTime" }.Select(k => (string)data[k])
                    .Concat(new[] { "ItemsDiff", "ItemsSample" }.SelectMany(k => data[k]?.AsArray() ?? new JsonArray()).Select(i => $"{(string)i?["Title"]} {(string)i?["Distance"]}"))
                    .Where(s => !string.IsNullOrWhiteSpace(s)).Distinct();
                return Results.File(Wav(string.Join(". ", parts)), "audio/wav");
            });
        }

        /// <summary>8 kHz 8-bit mono PCM, 0.2 s of tone per word.</summary>
        static byte[] Wav(string text)
        {
            const int rate = 8000;
            var words = Math.Max(1, text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length);
            var samples = words * rate / 5;
            var info = Encoding.UTF8.GetBytes(text + "\0");
            if (info.Length % 2 == 1) info = info.Append((byte)0).ToArray();
            var ms = new MemoryStream();
            using (var w = new BinaryWriter(ms))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(4 + 24 + 20 + info.Length + 8 + samples); w.Write(Encoding.ASCII.GetBytes("WAVE"));
                w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate); w.Write((short)1); w.Write((short)8);
                w.Write(Encoding.ASCII.GetBytes("LIST")); w.Write(12 + info.Length); w.Write(Encoding.ASCII.GetBytes("INFOINAM")); w.Write(info.Length); w.Write(info);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples);
                for (var i = 0; i < samples; i++) w.Write((byte)(128 + 60 * Math.Sin(2 * Math.PI * 440 * i / rate)));
            }
            return ms.ToArray();
        }
    }
}
