/*
 * JSON shapes exchanged with the aggregator. AggregatorContents is one requested entry, and
 * AggregatorResponse with its AggregatorResponseContents list is the reply. The generic classes
 * suffixed OLD have the same fields as the reply classes, but with Data typed as T. Nullable
 * fields left null are dropped when serialized, and they stay null when missing from received
 * JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Lanvatec.AppXam.Aggregators.PublishTypes.Register
{
    /// <summary>
    /// Per-content reply whose Data is deserialized directly into T, which must be a reference
    /// type.
    /// </summary>
    public class AggregatorResponseContentsOLD<T> where T : class
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ContentName { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ModifiedTime { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsModified { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public T Data { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Expires { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ETag { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Language { get; set; }
    }

    /// <summary>
    /// The int version fields carry the null-ignore setting, but an int is never null, so they are
    /// always written and read as 0 when missing.
    /// </summary>
    public class AggregatorResponseOLD<T> where T : class
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<AggregatorResponseContentsOLD<T>> Contents { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int RoutingVersion { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int ModelVersion { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int TileVersion { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ModifiedTime { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Expires { get; set; }
    }

    public class AggregatorResponseContents
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ContentName { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ModifiedTime { get; set; }

        /// <summary>
        /// Nullable so that a reply without this flag can be told apart from an explicit false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsModified { get; set; }

        /// <summary>
        /// Typed as object, so Json.NET reads it as a JToken such as a JObject or JArray, and
        /// turning it into a concrete type is left to the caller.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object Data { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Expires { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ETag { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Language { get; set; }
    }

    /// <summary>
    /// Untyped counterpart of AggregatorResponseOLD; RoutingVersion, ModelVersion and TileVersion
    /// default to 0 when the reply lacks them.
    /// </summary>
    public class AggregatorResponse
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<AggregatorResponseContents> Contents { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int RoutingVersion { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int ModelVersion { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int TileVersion { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ModifiedTime { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Expires { get; set; }
    }

    public class AggregatorContents
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ContentName { get; set; }

        /// <summary>
        /// Has no null-ignore setting, though as an int it would be written either way;
        /// CreateRequestForTypes gives every entry the same value.
        /// </summary>
        public int ModelVersion { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? ModifiedTime { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object Data { get; set; }
    }
}
