/*
 * Converts between the app's GeoJSON types and Mapbox geometry and coordinate types. Feature
 * collections go through a JSON round trip, while points and lines are rebuilt position by
 * position, with longitude read first.
 */
using Com.Mapbox.Geojson;
using Com.Mapbox.Mapboxsdk.Geometry;
using Newtonsoft.Json;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.Owin.Common.GeoJSON;
using System.Linq;

namespace Lanvatec.AppXam.Map.Android.Extensions
{
    public static class GeometryExtensions
    {
        public static Com.Mapbox.Geojson.FeatureCollection ToMapboxFeatureCollection<T, M>(this FeatureCollection<T, M> fc) where T : class
                                                                                                         where M : class
        {
            // The collection is serialized with Newtonsoft and re-parsed with Mapbox's FromJson,
            // so the property and metadata types T and M reach Mapbox only as the JSON they
            // serialize to.
            var json = JsonConvert.SerializeObject(fc);
            return Com.Mapbox.Geojson.FeatureCollection.FromJson(json);
        }

        public static Point ToMapboxPoint(this Lanvatec.Owin.Common.GeoJSON.Geometry.Point point)
        {
            // Index 0 is longitude and index 1 is latitude; any further value is ignored.
            return Point.FromLngLat(point.coordinates[0], point.coordinates[1]);
        }

        public static LineString ToMapboxLineString(this Lanvatec.Owin.Common.GeoJSON.Geometry.LineString ls)
        {
            return LineString.FromLngLats(ls.coordinates.Select(c =>
            {
                // The first value and the last of the first two are used instead of indices, so a
                // position with a third value such as altitude still yields longitude and latitude,
                // but a one-value position would repeat that value.
                return Point.FromLngLat(c.First(), c.Take(2).Last());
            }).ToList());
        }

        public static MultiLineString ToMapboxMultiLineString(this Lanvatec.Owin.Common.GeoJSON.Geometry.MultiLineString mls)
        {
            return MultiLineString.FromLineStrings(mls.coordinates.Select(ls =>
            {
                // Each inner list becomes one line, and its positions follow the same first-value
                // and second-value rule as ToMapboxLineString.
                return LineString.FromLngLats(ls.Select(c =>
                {
                    return Point.FromLngLat(c.First(), c.Take(2).Last());
                }).ToList());
            }).ToList());
        }

        public static RMapLngLat ToRMapLngLat(this LatLng point)
        {
            return new RMapLngLat(point.Longitude, point.Latitude);
        }

        public static RMapLngLatBounds ToRMapLngLatBounds(this LatLngBounds bounds)
        {
            // Only the south-west and north-east corners are carried over, each reordered to
            // longitude, latitude.
            var sw = bounds.SouthWest.ToRMapLngLat();
            var ne = bounds.NorthEast.ToRMapLngLat();

            return new RMapLngLatBounds(sw, ne); 
        }
    }
}
