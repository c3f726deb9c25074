/*
 * Play request that downloads the prerecorded audio of a Porocilo, choosing the file by the
 * configured voice tone, and returns it as a rewound memory stream.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using SearchResultItem = JallaTro.Service.SearchResultItem;
using Porocilo = JallaTro.Data.Types.Porocilo;
using Caliburn.Micro;
using Lanvatec.AppXam.HttpClient;

namespace JallaTro.Audio
{
    public class PlayPorocilo : Play<Porocilo>
    {
        private readonly Porocilo _data;

        public PlayPorocilo(Porocilo data)
        {
            _data = data;
        }

        public override async Task<MemoryStream> GetStream()
        {
            var settings = IoC.Get<Settings.Settings>();
            var client = IoC.Get<RHttpClient>();

            // Only GovorecTone.Male selects GovorecPath; every other tone value uses
            // GovorecPathFemale.
            var sound = settings.GovorecTone == GovorecTone.Male ? _data.GovorecPath : _data.GovorecPathFemale;

            var ms = new MemoryStream();
            using var httpStream = await client.GetStreamAsync(sound);

            // A null stream leaves the buffer empty, so the caller gets a zero-length stream.
            if (httpStream != null)
                await httpStream.CopyToAsync(ms);

            ms.Seek(0, SeekOrigin.Begin);

            return ms;
        }
    }
}
