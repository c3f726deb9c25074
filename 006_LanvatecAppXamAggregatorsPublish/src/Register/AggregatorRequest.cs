/*
 * Builds the JSON request body that asks the aggregator for several contents at once.
 * CreateRequestForTypes turns each RegisterType into an AggregatorContents entry, in input order
 * and all with the same model version, then wraps them with the language, application type, run id
 * and device manufacturer. String fields left null are omitted from the serialized JSON. An empty
 * list gives an empty Contents array, while a null list throws on the loop.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Lanvatec.AppXam.Aggregators.PublishTypes.Register
{
    public class AggregatorRequest
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Language { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IList<AggregatorContents> Contents { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string RunId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceManufacturer { get; set; }

        public static AggregatorRequest CreateRequestForTypes(IList<RegisterType> types, int modelVersion, string language, string application, string runId, string deviceManufacturer)
        {
            IList<AggregatorContents> contents = new List<AggregatorContents>();
            foreach (var c in types)
            {
                // ModifiedTime is sent only once the type already holds Data; otherwise it is null
                // and dropped from the JSON, even when ModifiedTime is set. The payload sent is
                // UCData, not the received Data.
                contents.Add(new AggregatorContents()
                {
                    ContentName = c.ContentName,
                    ModelVersion = modelVersion,
                    ModifiedTime = c.Data == null ? null : c.ModifiedTime,
                    Data = c.UCData
                });
            }

            return new AggregatorRequest()
            {
                Language = language,
                Contents = contents,
                Type = application,
                RunId = runId,
                DeviceManufacturer = deviceManufacturer
            };
        }
    }
}
