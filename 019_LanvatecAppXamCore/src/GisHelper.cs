using System;
using System.Collections.Generic;
using System.Linq;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using Lanvatec.Rmap.Gis.CoordinateSystems.Core;

namespace Lanvatec.AppXam.Core
{
    /// <summary>
    /// Conversions between WGS84 (EPSG:4326) and the D48/GK grid (EPSG:3912, built as 018's
    /// EPSG:3787), plus plane geometry helpers.
    /// </summary>
    public static class GisHelper
    {
        private static readonly RCoordinateSystem Wgs84 = RCoordinateSystemFactory.createFromCrsCode("EPSG:4326");
        private static readonly RCoordinateSystem Epsg3912 = RCoordinateSystemFactory.createFromCrsCode("EPSG:3787");

        public static (double x, double y) Convert2Epsg3912(double lon, double lat) => Transform(Wgs84, Epsg3912, lon, lat);

        public static (double x, double y) ConvertEpsg4326ToEpsg3912(double lon, double lat) => Transform(Wgs84, Epsg3912, lon, lat);

        public static (double x, double y) ConvertEpsg4326ToEpsg3912((double lon, double lat) c) => Transform(Wgs84, Epsg3912, c.lon, c.lat);

        public static (double lon, double lat) Convert2Epsg4326(double x, double y) => Transform(Epsg3912, Wgs84, x, y);

        public static (double lon, double lat) Convert2Epsg4326((double x, double y) c) => Transform(Epsg3912, Wgs84, c.x, c.y);

        public static (double lon, double lat) ConvertEpsg3912ToEpsg4326(double x, double y) => Transform(Epsg3912, Wgs84, x, y);

        public static (double lon, double lat) ConvertEpsg3912ToEpsg4326((double x, double y) c) => Transform(Epsg3912, Wgs84, c.x, c.y);

        /// <summary>Returns a new geometry of the same kind in EPSG:4326; null stays null, other kinds are returned as given.</summary>
        public static IGeometry Convert2Epsg4326(this IGeometry geometry)
        {
            switch (geometry)
            {
                case Point p:
                    var (lon, lat) = Convert2Epsg4326(p.coordinates[0], p.coordinates[1]);
                    return Point.CreateFromLonLat(lon, lat);
                case LineString l:
                    return new LineString { coordinates = ToWgs84(l.coordinates) };
                case MultiLineString ml:
                    return new MultiLineString { coordinates = ml.coordinates.Select(ToWgs84).ToList() };
                case Polygon pg:
                    return new Polygon(pg.coordinates.Select(ToWgs84).ToList());
                case MultiPolygon mp:
                    return new MultiPolygon(mp.coordinates.Select(pg => (IEnumerable<IEnumerable<IEnumerable<double>>>)pg.Select(ToWgs84).ToList()).ToList());
                default:
                    return geometry;
            }
        }

        /// <summary>Plane distance between two grid points, in grid units (metres for EPSG:3912).</summary>
        public static double Length((double x, double y) a, (double x, double y) b)
        {
            double dx = b.x - a.x, dy = b.y - a.y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>Mathematical angle (counter-clockwise from east, radians) to a compass bearing in degrees, 0 to under 360.</summary>
        public static double RadiansToBearing(double rad)
        {
            double bearing = (90d - rad * 180d / Math.PI) % 360d;
            return bearing < 0d ? bearing + 360d : bearing;
        }

        /// <summary>Signed difference b - a in degrees, taken the short way round (-180 to 180).</summary>
        public static double AngleDiffSigned(double a, double b) => Math.IEEERemainder(b - a, 360d);

        private static IEnumerable<IEnumerable<double>> ToWgs84(IEnumerable<IEnumerable<double>> coordinates) =>
            coordinates.Select(c =>
            {
                var (lon, lat) = Convert2Epsg4326(c.First(), c.ElementAt(1));
                return (IEnumerable<double>)new List<double> { lon, lat };
            }).ToList();

        private static (double, double) Transform(RCoordinateSystem from, RCoordinateSystem to, double x, double y)
        {
            var dest = new RCoordinate();
            to.transformFrom(from, new RCoordinate(x, y), dest);
            return (dest.x, dest.y);
        }
    }
}
