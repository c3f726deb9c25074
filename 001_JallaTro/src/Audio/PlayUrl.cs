/*
 * Play request that downloads audio from a fixed URL into a rewound memory stream.
 */
using JallaTro.Settings;
using Lanvatec.AppXam.HttpClient;
using System;
using System.IO;
using System.Threading.Tasks;

using Caliburn.Micro;

namespace JallaTro.Audio
{
    public class PlayUrl : Play
    {
        private readonly string _url;

        public PlayUrl(string url)
        {
            _url = url;
        }

        public override async Task<MemoryStream> GetStream()
        {
            var settings = IoC.Get<Settings.Settings>();
            var client = IoC.Get<RHttpClient>();

            var ms = new MemoryStream();
            // The using declaration disposes the HTTP stream when the method returns, after its
            // bytes are copied. A null stream yields an empty result.
            using var httpStream = await client.GetStreamAsync(_url);

            if (httpStream != null)
                await httpStream.CopyToAsync(ms);

            ms.Seek(0, SeekOrigin.Begin);

            return ms;
        }
    }
}
