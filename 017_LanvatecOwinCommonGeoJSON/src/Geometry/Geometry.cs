using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;


namespace Lanvatec.Owin.Common.GeoJSON.Geometry
{
    /*
     * GeoJSON Feature Object
    {
        "type": "Feature",
        "geometry": {
            "type": "Point",
            "coordinates": [125.6, 10.1]
        },
        "properties": {
            "name": "Dinagat Islands"
        }
    }
    */

    // GeoJson geometry interface per RFC 7946 http://geojson.org/geojson-spec.html#geometry-objects
    // A geometry object represents points, curves (represented by LineStrings), and surfaces (represented by Polygons).
    // JSON Example:
    //     {"type": "Point", "coordinates": [100.0, 0.0]}

    static public class Geometry
    {
        /// <summary>
        /// Overload that leaves the concrete geometry class to the binder.
        /// </summary>
        public static IGeometry DeserializeFromJObject(JObject jdata)
        {
            return DeserializeFromJObject<IGeometry>(jdata);
        }

        public static T DeserializeFromJObject<T>(JObject jdata) where T : IGeometry
        {
            if (jdata == null)
            {
                throw new ArgumentException("data provided cannot be null");
            }

            // This checks for "Feature", so the JObject passed in must be a whole Feature rather
            // than a bare geometry.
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
                geomProp["$type"] = geomProp["type"];
            }

            // gotta admit this is kind of a hail mary that it can figure out the type to deserialize after all
            // this call.  The magic here is in the serializer settings, or better, the bindertype used within the settings
            var jss = JsonSerializer.Create(Feature.JsonSerializerSettings);

            var feature = geomProp != null ? geomProp.ToObject<T>(jss) : default(T);

            return feature;
        }

    }

    public class GeometrySerializationBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
    {
        static ConcurrentDictionary<string, Type> geometryCache;
        public GeometrySerializationBinder() : base()
        {
            // The static cache is rebuilt by every new binder instance, always with the same four
            // types.
            geometryCache = new ConcurrentDictionary<string, Type>(
                    new List<Type>()
                    { typeof(LineString), typeof(MultiPolygon), typeof(Point), typeof(Polygon) }
                    .Select(x => new KeyValuePair<string, Type>(x.Name, x))
                );
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            // Keys here are exact-case class names, unlike GeometryConverter's lowercased keys.
            if (geometryCache.ContainsKey(serializedType.Name))
            {
                // A null assembly name keeps $type as the bare class name, for example "Polygon".
                assemblyName = null;
                typeName = serializedType.Name;
                return;
            }

            base.BindToName(serializedType, out assemblyName, out typeName);
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type result;
            if (geometryCache.TryGetValue(typeName, out result))
            {
                return result;
            }

            result = base.BindToType(assemblyName, typeName);
            // Names outside the cache are accepted only when they resolve to an IGeometry;
            // anything else throws below.
            if (result != null && typeof(IGeometry).IsAssignableFrom(result))
            {
                return result;
            }

            throw new JsonSerializationException($"Type '{typeName}' is not a supported geometry type.");
        }
    }

    // A LineString coordinate array has one or more positions.
    // JSON Examples:
    //     {"type": "LineString",
    //         "coordinates": [[100.0, 0.0], [101.0, 1.0]]}
    public class LineString : IGeometry
    {
        public LineString()
        {
            // A bare LineString has empty coordinates; RFC 7946 requires two or more positions.
            type = "LineString";  // enforce what the type must be
            coordinates = new List<List<double>>();     // default to empty list
        }

        public string type { get; set; }
        public IEnumerable<IEnumerable<double>> coordinates { get; set; }
    }

    // A MultiLineString coordinate array has one or more LineString coordinate arrays.
    // JSON Example:
    //     {"type": "MultiLineString",
    //         "coordinates": [
    //             [[100.0, 0.0], [101.0, 1.0]],
    //             [[102.0, 2.0], [103.0, 3.0]]
    //         ]
    //     }
    public class MultiLineString : IGeometry
    {
        public MultiLineString()
        {
            type = "MultiLineString";  // enforce what the type must be
            coordinates = new List<List<List<double>>>();     // default to empty list
        }

        public static MultiLineString FromLineStrings(IEnumerable<LineString> lineStrings)
        {
            // Each LineString's coordinate list becomes one member of the outer list, in the given
            // order.
            return new MultiLineString() { coordinates = lineStrings.Select(x => x.coordinates).ToList() };
        }

        public string type { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public IList<double> bbox { get; set; }
        public IEnumerable<IEnumerable<IEnumerable<double>>> coordinates { get; set; }
    }

    // Position is an array of numbers. There MUST be two or more elements.
    // The first two elements are longitude and latitude, or easting and northing, precisely in that order and using decimal numbers.
    // Altitude or elevation MAY be included as an optional third element.
    // JSON Example:
    //     "position": [100.0, 0.0]

    /*
     * Other geometries follow same format
    {
        "type": "MultiPoint",
        "coordinates": [
            [0.1, 0.1],
            [0, 1]]
    }
    {
        "type": "Polygon",
        "coordinates": [ 
            [ 
                [-1.0173984879677685, 52.142586326906223], 
                [-1.0157313160567325, 52.142586326906223], 
                [-1.0157313160567325, 52.144086924353008], 
                [-1.0173984879677685, 52.144086924353008], 
                [-1.0173984879677685, 52.1425863260] 
            ]
        ]
    }
    {
        "type": "MultiPolygon",
        "coordinates": [ [[[102.0, 2.0], [103.0, 2.0], [103.0, 3.0], [102.0, 3.0], [102.0, 2.0]]],
                         [[[100.0, 0.0], [101.0, 0.0], [101.0, 1.0], [100.0, 1.0], [100.0, 0.0]],
                         [[100.2, 0.2], [100.8, 0.2], [100.8, 0.8], [100.2, 0.8], [100.2, 0.2]]]]
    }
     */

    public class MultiPoint : IGeometry
    {
        public string type { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public IList<double> bbox { get; set; }
        public IEnumerable<IEnumerable<double>> coordinates { get; set; }

        public MultiPoint()
        {
            type = "MultiPoint";  // enforce what the type must be
            coordinates = new List<List<double>>();     // default to empty list
        }
    }

    // A MultiPolygon coordinate array has one or more Polygon
    // JSON Example:
    //     [
    //         [
    //             [[100.0, 0.0], [101.0, 0.0], [101.0, 1.0], [100.0, 1.0], [100.0, 0.0]]
    //         ],
    // 
    //         [
    //             [[102.0, 2.0], [103.0, 2.0], [103.0, 3.0], [102.0, 3.0], [102.0, 2.0]],
    //             [102.2, 2.2], [102.8, 2.2], [102.8, 2.8], [102.2, 2.8], [102.2, 2.2]]
    //         ]
    //     ]
    public class MultiPolygon : IGeometry
    {
        public MultiPolygon()
        {
            type = "MultiPolygon";  // enforce what the type must be
            coordinates = new List<List<List<List<double>>>>();     // default to empty list
        }

        public MultiPolygon(IEnumerable<IEnumerable<IEnumerable<IEnumerable<double>>>> coordinates) : this()
        {
            this.coordinates = coordinates;
        }

        public string type { get; set; }
        public IEnumerable<IEnumerable<IEnumerable<IEnumerable<double>>>> coordinates { get; set; }
    }

    // A Point contains only 2 coordinates
    // JSON Example:
    //     "coordinates": [100.0, 0.0]
    public class Point : IGeometry
    {
        public Point()
        {
            type = "Point";  // enforce what the type must be
            // Empty until set; IsInsideBoundingBox returns false for anything other than exactly
            // two values.
            coordinates = new double[] { };     // default to order (doubles)
        }

        public Point(double x, double y) : this()
        {
            coordinates = new double[] { x, y };
        }

        public string type { get; set; }
        public double[] coordinates { get; set; }

        /// <summary>
        /// Argument order matters: longitude first becomes coordinates[0], per GeoJSON position
        /// order.
        /// </summary>
        public static Point CreateFromLonLat(double lon, double lat)
        {
            return new Point(lon, lat);
        }

        // note, this bounding box assumes that we _aren't_ crossing the date line
        public bool IsInsideBoundingBox((double lon, double lat) sw, (double lon, double lat) ne)
        {
            if (coordinates != null && coordinates.Length == 2)
            {
                var xCoord = coordinates[0];
                var yCoord = coordinates[1];

                // Strict comparisons: a point lying exactly on an edge counts as outside. Example:
                // sw (0,0), ne (10,10) gives (5,5) inside and (0,5) outside.
                return ((xCoord > sw.lon) && (xCoord < ne.lon)) && ((yCoord > sw.lat) && (yCoord < ne.lat));
            }

            return false;
        }
    }

    // A Polygon coordinate array has 1+ linear rings as arrays of numbers
    // JSON Example:
    //     [
    //         [[100.0, 0.0], [101.0, 0.0], [101.0, 1.0], [100.0, 1.0], [100.0, 0.0]],
    //         [[100.2, 0.2], [100.8, 0.2], [100.8, 0.8], [100.2, 0.8], [100.2, 0.2]]
    //     ]
    public class Polygon : IGeometry
    {
        public Polygon()
        {
            type = "Polygon";  // enforce what the type must be
            coordinates = new List<List<List<double>>>();     // default to empty list
        }

        /// <summary>
        /// The given sequence is stored as is; the rings are not checked for closure or count.
        /// </summary>
        public Polygon(IEnumerable<IEnumerable<IEnumerable<double>>> coordinates) : this()
        {
            this.coordinates = coordinates;
        }

        public string type { get; set; }
        public IEnumerable<IEnumerable<IEnumerable<double>>> coordinates { get; set; }
    }
}
