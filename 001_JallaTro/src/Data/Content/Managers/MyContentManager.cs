/*
 * Keeps the user's "Moje" feature list in step with a server endpoint. Saving and removing first
 * change the in-memory list on the IoC-resolved UserData, then send the change through one shared
 * HTTP client. For anonymous users they also store the whole UserData locally, and they finish by
 * publishing a MojeResponseData on the event aggregator. Fetching returns the raw response body,
 * or null on any exception. Each method sets the access token on the shared client just before its
 * request.
 */
using Caliburn.Micro;
using JallaTro.Data.Publishing;
using JallaTro.Data.Types.Content;
using JallaTro.Service;
using JallaTro.Settings;
using Newtonsoft.Json;
using NLog;
using Lanvatec.AppXam.HttpClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace JallaTro.Data.Content.Managers
{
    public class MyContentManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Lanvatec.AppXam.HttpClient.RHttpClient _httpClient;
        private readonly JallaTro.Settings.Settings _settings;
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public MyContentManager(IEventAggregator eventAggregator, JallaTro.Settings.Settings settings)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);
            _settings = settings;
            // One client serves every call, so its AccessToken is whatever the most recent call
            // set.
            _httpClient = new RHttpClient();
        }

        public async void SaveContentData(string accessToken, string contentName, string id)
        {
            try
            {
                var userData = IoC.Get<UserData>();
                var listToRemove = userData.Moje.features.Where(e => e.properties.Id.Equals(id)).ToList();
                var feature = new ContentPostFormat(new ContentFormatProperties(id, contentName));

                // The feature is added even if entries with the same id already exist, so several
                // entries can share one id.
                userData.Moje.features.Add(feature);

                _httpClient.AccessToken = accessToken;
                await _httpClient.PostJsonObjectAsync(_settings.MojeUrl, feature);

                // Only anonymous users get a local copy, saved under the AnonLSKey setting.
                if (userData.User.IsAnon)
                {
                    await DTStorage.Save(_settings.AnonLSKey, userData);
                }
                _eventAggregator.PublishOnBackgroundThread(new MojeResponseData(true, userData.Moje));
            }
            catch (Exception ex)
            {
                // Any failure, including the POST, is logged here and not rethrown, and the event
                // below is then not published.
                logger.Error(ex, "Failed to save content with exception: " + ex.Message);
            }
        }


        public async void RemoveContentData(string accessToken, string id)
        {
            try
            {
                var userData = IoC.Get<UserData>();
                var listToRemove = userData.Moje.features.Where(e => e.properties.Id.Equals(id)).ToList();
                // Every entry with a matching id is removed, not just the first.
                listToRemove.ForEach(x => userData.Moje.features.Remove(x));

                // Only the first removed entry is sent; with no match it is null, which
                // JsonConvert serializes as the text "null".
                var feature = listToRemove.FirstOrDefault();
                _httpClient.AccessToken = accessToken;
                await _httpClient.DeleteJsonAsync(_settings.MojeUrl, JsonConvert.SerializeObject(feature));

                if (userData.User.IsAnon)
                {
                    await DTStorage.Save(_settings.AnonLSKey, userData);
                }

                _eventAggregator.PublishOnBackgroundThread(new MojeResponseData(true, userData.Moje));
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Failed to remove content with exception: " + ex.Message);
            }
        }

        public async Task<string> GetContentFromServer(string accessToken)
        {
            try
            {
                _httpClient.AccessToken = accessToken;
                var response = await _httpClient.GetAsync(_settings.MojeUrl);

                // The body is returned without checking the status code here.
                return await response.Content.ReadAsStringAsync();
            }
            catch (WebException ex)
            {
                logger.Warn(ex);
            }
            catch (OperationCanceledException ex)
            {
                logger.Warn(ex);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error in GetContentFromServer.");
            }

            // Reached only after a caught exception, so callers must handle null.
            return null;
        }
    }
}
