/*
 * Sends geocoding requests as JSON POSTs to the configured search URL and returns the GeoJSON
 * features from the response. Search sends a text query with an optional location. Reverse sends
 * only coordinates plus the model version. Both catch every exception, log it and return an empty
 * list, so callers get a non-null list in every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JallaTro.Data.DTO;
using JallaTro.Localization;
using NLog;
using Lanvatec.AppXam.HttpClient;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Service
{
    public class GeoCodingService
    {
        protected static Logger logger = LogManager.GetCurrentClassLogger();

        protected readonly RHttpClient _httpClient;
        protected readonly Settings.Settings _settings;

        public GeoCodingService(RHttpClient httpClient, Settings.Settings settings)
        {
            _httpClient = httpClient;
            _settings = settings;
        }

        public async Task<List<Feature<GCFeatureProperties>>> Search(string query, (double? x, double? y) location, CancellationTokenSource cts = null)
        {
            try
            {
                // Post with body to allow longer input item.Title

                if (string.IsNullOrWhiteSpace(query) || query.Length < 2)
                    return new List<Feature<GCFeatureProperties>>();

                // This point is reached only for queries of two or more characters that are not
                // all whitespace. "a" or "   " returns an empty list without any request.
                var r = new GCRequest
                {
                    query = query,
                    x = location.x,
                    y = location.y
                };

                var response = await _httpClient.PostJsonObjectAsync<GCRequest, GCResponse>(_settings.GeocodingSearchUrl, r, true, true, cts);

                // A null response gives an empty list. A response with null features throws inside
                // the try and also ends as an empty list.
                return response?.features.ToList() ?? new List<Feature<GCFeatureProperties>>();
            }
            catch (OperationCanceledException e)
            {
                // Cancellation is logged at Info level and, like other failures, yields an empty
                // list.
                logger.Info(e, "Search cancelled");
                return new List<Feature<GCFeatureProperties>>();
            }
            catch (Exception e)
            {
                logger.Warn(e);
                return new List<Feature<GCFeatureProperties>>();
            }
        }

        public async Task<List<Feature<GCFeatureProperties>>> Reverse(double x, double y)
        {
            try
            {
                // No query and no cancellation source here. Any exception, cancellation included,
                // lands in the single catch and is logged as a warning.
                var r = new GCRequest {x = x, y = y, ModelVersion = _settings.ModelVersion};
                var response = await _httpClient.PostJsonObjectAsync<GCRequest, GCResponse>(_settings.GeocodingSearchUrl, r, true, true, null);

                return response?.features.ToList() ?? new List<Feature<GCFeatureProperties>>();
            }
            catch (Exception e)
            {
                logger.Warn(e);
                return new List<Feature<GCFeatureProperties>>();
            }
        }
    }
}
