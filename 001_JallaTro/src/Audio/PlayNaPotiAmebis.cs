/*
 * Play request that posts its NaPotiAmebis object as JSON to the settings' GovorecToUrl. The
 * response body is copied into a memory stream, which becomes the audio.
 */
using JallaTro.Data.DTO;
using JallaTro.Settings;
using System;
using System.IO;
using System.Threading.Tasks;

using Caliburn.Micro;
using Lanvatec.AppXam.HttpClient;

namespace JallaTro.Audio
{
    public class PlayNaPotiAmebis : Play<NaPotiAmebis>
    {
        private readonly NaPotiAmebis _data;

        public PlayNaPotiAmebis(NaPotiAmebis data)
        {
            _data = data;
        }

        public override async Task<MemoryStream> GetStream()
        {
            var client = IoC.Get<RHttpClient>();
            var settings = IoC.Get<Settings.Settings>();

            var result = await client.PostJsonObjectAsync<NaPotiAmebis>(settings.GovorecToUrl, _data);

            var ms = new MemoryStream();
            await result.Content.CopyToAsync(ms);

            // Rewind so the caller reads from the first byte.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }
    }
}
