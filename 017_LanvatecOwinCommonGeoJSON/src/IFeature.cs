using Newtonsoft.Json.Linq;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using System.Collections.Generic;

namespace Lanvatec.Owin.Common.GeoJSON
{
    // GeoJson Feature interface per RFC 7946 http://geojson.org/geojson-spec.html#feature-objects
    // Feature objects must have a member with the name "geometry"
    // Feature objects may have a member with the name "properties"
    // Feature objects may have other members along with these members
    // Feature objects may have a member named "id".
    // A Feature object may have any other members named "foreign members," which MUST NOT have a name that collides with these members.
    public interface IFeature<T> where T:class
    {
        /// <summary>
        /// The value is not checked here; Feature fixes it to "Feature" and the readers reject
        /// anything else.
        /// </summary>
        string type { get; set; } // Must be 'Feature'
        Crs crs { get; set; }
        IGeometry geometry { get; set; }
        T properties { get; set; }
        IDictionary<string, JToken> AdditionalData { get; set; }
    }
}
