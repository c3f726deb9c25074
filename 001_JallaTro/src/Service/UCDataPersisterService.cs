/*
 * Reads and writes the user's profile record at one endpoint built from the settings' UcUrl. Fetch
 * returns the record from a JSON GET. Persist posts the record as JSON, logs any exception as a
 * warning and returns null instead of throwing.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using JallaTro.Data.DTO;
using Lanvatec.AppXam.HttpClient;
using NLog;

namespace JallaTro.Service
{
    /// <summary>
    /// Reads and stores the user's notification profile at {UcUrl}/user/user.
    /// </summary>
    public class UCDataPersisterService
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly RHttpClient _httpClient;
        private readonly Settings.Settings _settings;

        public UCDataPersisterService(RHttpClient httpClient, Settings.Settings settings)
        {
            _httpClient = httpClient;
            _settings = settings;
        }

        /// <summary>
        /// The URL is computed on each call, so a ServerUrl changed after construction is picked up
        /// by the next Fetch or Persist.
        /// </summary>
        private string Url => $"{_settings.UcUrl}/user/user";

        /// <summary>Null on any failure.</summary>
        public Task<UCUserEntityDTO> Fetch(CancellationTokenSource cts)
        {
            return _httpClient.GetJsonAsync<UCUserEntityDTO>(Url, cts);
        }

        /// <summary>Null when the request could not be made.</summary>
        public async Task<HttpResponseMessage> Persist(UCUserEntityDTO dto)
        {
            try
            {
                return await _httpClient.PostJsonObjectAsync(Url, dto);
            }
            catch (Exception e)
            {
                logger.Warn(e);
                return null;
            }
        }
    }
}
