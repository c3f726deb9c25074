/*
 * Models a GeoJSON Feature with a typed properties payload and reads its geometry through a custom
 * converter. When Json.NET reads the geometry member, GeometryConverter loads the JSON object,
 * lowercases its "type" string, looks that up in a static map built from six geometry class names,
 * then converts the object to that class. Any exception in that lookup or conversion is caught and
 * the geometry is left null, so an unrecognised geometry does not fail the whole feature. JSON
 * members the class does not declare are kept in AdditionalData.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using System;
using System.Collections.Generic;

namespace Lanvatec.Owin.Common.GeoJSON
{
    public class Feature<T> : IFeature<T> where T : class
    {
        /// <summary>
        /// Explicit interface implementation that forwards to the public type field, since a field
        /// cannot implement an interface property.
        /// </summary>
        string IFeature<T>.type { get => type; set => type = value; }

        [JsonProperty(DefaultValueHandling=DefaultValueHandling.Ignore)]
        public Crs crs { get; set; }

        // Populate lets the converter's null for an unknown geometry be set; with Ignore alone
        // Json.NET hands the spent member to AdditionalData and the whole read fails.
        [JsonConverter(typeof(GeometryConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public IGeometry geometry { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public T properties { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> AdditionalData { get; set; }

        public string type = "Feature";

        public Feature()
        {
            AdditionalData = new Dictionary<string, JToken>();
        }

        public Feature(T dto) : this()
        {
            properties = dto;
        }
    }

    public class GeometryConverter : JsonConverter
    {
        static Dictionary<string, Type> geometryCache;

        static GeometryConverter()
        {
            List<Type> geometries = new List<Type>();
            geometries.Add(typeof(LineString));
            geometries.Add(typeof(MultiLineString));
            geometries.Add(typeof(MultiPoint));
            geometries.Add(typeof(MultiPolygon));
            geometries.Add(typeof(Point));
            geometries.Add(typeof(Polygon));

            geometryCache = new Dictionary<string, Type>();

            foreach (var geometry in geometries)
            {
                // Keys are lowercased class names, e.g. MultiPolygon becomes multipolygon,
                // matching the lowercased type string that ReadJson looks up.
                geometryCache[geometry.Name.ToLower()] = geometry;
            }
        }

        public override bool CanConvert(System.Type objectType)
        {
            // Returning false keeps this converter from being picked from a converters list; it
            // runs only where an attribute names it, as on Feature.geometry.
            return false;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object retVal = null;
            try
            {
                var jsonObj = JToken.Load(reader);
                var typePropVal = ((string)jsonObj["type"]).ToLower();
                // A missing type, a null type, or a type not in the cache
                // throws here and yields a null geometry.
                retVal = jsonObj.ToObject(geometryCache[typePropVal]);
            }
            catch (Exception)
            {
            }

            return retVal;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }

}
