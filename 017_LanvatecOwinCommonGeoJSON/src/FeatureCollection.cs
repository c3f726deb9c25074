/*
 * Builds and reads GeoJSON Features and FeatureCollections with typed properties. Static factories
 * wrap DTOs in Feature<T> objects. Lazily created, shared serializer settings pair
 * GeometrySerializationBinder with TypeNameHandling.Auto and ReadAhead metadata handling, so a
 * "$type" copied from a geometry's "type" can choose the geometry class. A collection read removes
 * the "features" array from the input JObject, deserializes the remaining members, then reads each
 * feature through the single-Feature path and drops null results.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanvatec.Owin.Common.GeoJSON
{
    public class PropertiesClass
    {
        public DateTime ClientSentTs { get; set; }

        public PropertiesClass(DateTime ClientSentTs)
        {
            this.ClientSentTs = ClientSentTs;
        }

    }
    public static class Feature
    {
        private static JsonSerializerSettings _jsonSerializerSettings;

        /// <summary>
        /// Built on first read and then shared by every later caller, including
        /// Geometry.DeserializeFromJObject.
        /// </summary>
        public static JsonSerializerSettings JsonSerializerSettings
        {
            get
            {
                if (_jsonSerializerSettings == null)
                {
                    _jsonSerializerSettings = new JsonSerializerSettings
                    {
                        SerializationBinder = new GeometrySerializationBinder(),
                        Formatting = Newtonsoft.Json.Formatting.Indented,
                        TypeNameHandling = TypeNameHandling.Auto,
                        MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead
                    };

                    // Enums are written and read as their names rather than as numbers.
                    _jsonSerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
                }

                return _jsonSerializerSettings;
            }
        }

        public static Feature<D> CreateFrom<D>(D dto) where D : class
        {
            return new Feature<D>(dto);
        }

        public static Feature<T> DeserializeFromJObject<T>(JObject jdata) where T : class
        {
            if (jdata == null)
            {
                throw new ArgumentException("data provided cannot be null");
            }

            // Value<string> returns null when "type" is missing, so such input is rejected the
            // same way as a wrong type.
            if (jdata.Value<string>("type") != "Feature")
            {
                throw new ArgumentException("data provided is not a Feature: {0}", jdata.ToString());
            }

            // ** THIS IS IMPORTANT **
            // we need to move the type into the $type property (see binder notes in tests)
            // if this isn't done, we can't resolve the type from the binder because there is 
            // no assembly information in the incoming json
            JToken geomProp = jdata["geometry"];

            if (geomProp != null)
            {
                // The copy is added as the geometry object's last member and changes the caller's
                // JObject.
                geomProp["$type"] = geomProp["type"];
            }


            // gotta admit this is kind of a hail mary that it can figure out the type to deserialize after all
            // this call.  The magic here is in the serializer settings, or better, the bindertype used within the settings
            var jss = JsonSerializer.Create(JsonSerializerSettings);

            // Because geometry goes through GeometryConverter, an unknown geometry type gives a
            // feature with a null geometry rather than an exception.
            var feature = jdata.ToObject<Feature<T>>(jss);

            return feature;
        }

    }



    public class FeatureCollection<T, M>
        where T:class
        where M:class
    {
        public string type = "FeatureCollection";

        public FeatureCollection()
        {
            features = new List<Feature<T>>();
            AdditionalData = new Dictionary<string, JToken>();
        }

        /// <summary>
        /// Features built here carry only their properties; geometry stays null.
        /// </summary>
        public FeatureCollection(IEnumerable<T> DTOs)
        {
            features = DTOs.Select(d => Feature.CreateFrom(d)).ToList();
        }

        public FeatureCollection(IEnumerable<T> DTOs, M Meta) : this(DTOs)
        {
            properties = Meta;
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public IList<double> bbox { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Crs crs { get; set; }

        public List<Feature<T>> features { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public M properties { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> AdditionalData { get; set; }
    }

    public static class FeatureCollection
    {
        public static FeatureCollection<T,M> CreateFrom<T,M>(IEnumerable<T> DTOs, M Meta)
            where T: class
            where M: class
        {
            return new FeatureCollection<T,M>(DTOs, Meta);
        }

        /// <summary>
        /// Uses the given features as they are, copied into a new list, without touching their
        /// geometry or properties.
        /// </summary>
        public static FeatureCollection<T, M> CreateFromFeatures<T, M>(IEnumerable<Feature<T>> features, M Meta)
            where T: class
            where M: class
        {
            var fc = new FeatureCollection<T, M>();
            fc.properties = Meta;
            fc.features = features.ToList();

            return fc;
        }

        public static FeatureCollection<T, M> DeserializeFromJObject<T, M>(JObject jdata)
            where T:class
            where M:class
        {
            if (jdata == null)
            {
                throw new ArgumentException("data provided cannot be null");
            }

            if (jdata.Value<string>("type") != "FeatureCollection")
            {
                throw new ArgumentException("data provided is not a FeatureCollection: {0}", jdata.ToString());
            }

            JToken features = jdata["features"];
            // Removing the array keeps the first read from binding features without the
            // per-feature "$type" step; the caller's JObject loses its features member.
            jdata.Remove("features");

            // ** Get the featurecollection without the features **
            FeatureCollection<T,M> featureCollection = jdata.ToObject<FeatureCollection<T, M>>(JsonSerializer.Create(Feature.JsonSerializerSettings));

            // ** Get the features separately **
            featureCollection.features =
                                     features
                                     .Select(jtftr => Feature.DeserializeFromJObject<T>((JObject)jtftr))
                                     .Where(x => x != null)
                                     .ToList();

            return featureCollection;
        }
    }

}
