/*
 * Play request that fetches spoken audio for a text and tone. It issues a GET to a URL built by
 * the settings, then copies the response body into memory.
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
    public class PlayGovorecSpeech : Play<String>
    {
        private readonly string _text;
        private readonly GovorecTone _tone;

        public PlayGovorecSpeech(string text, GovorecTone tone)
        {
            _text = text;
            _tone = tone;
        }

        public override async Task<MemoryStream> GetStream()
        {
            var client = IoC.Get<RHttpClient>();
            var url = IoC.Get<Settings.Settings>().GovorecText2Mp3Url(_text, _tone);

            var result = await client.GetAsync(url);
            var ms = new MemoryStream();
            await result.Content.CopyToAsync(ms);

            // Rewinds the buffer, because copying leaves the position at the end and a reader
            // would otherwise see no data.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }
    }
}
