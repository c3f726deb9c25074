using System.Linq;
using Lanvatec.AppXam.Core;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using Xunit;

namespace JallaTro.Tests
{
    public class CoreTests
    {
        // Expected grid values worked out apart from 018: 7-parameter shift (position vector) from WGS84 to
        // MGI on Bessel, then a Krueger-series transverse Mercator (lon0 15, k 0.9999, FE 500000, FN -5000000).
        // Near Ljubljana 1 m is about 1.3e-5 degrees of longitude and 0.9e-5 of latitude.
        [Fact]
        public void GisHelperConvertsBetweenWgs84AndD48Grid()
        {
            var (x, y) = GisHelper.Convert2Epsg3912(14.5058, 46.0569);
            Assert.InRange(x, 462130.58, 462132.58);
            Assert.InRange(y, 101531.70, 101533.70);

            var (lon, lat) = GisHelper.ConvertEpsg3912ToEpsg4326((462131.58, 101532.70));
            Assert.InRange(lon, 14.5058 - 1.3e-5, 14.5058 + 1.3e-5);
            Assert.InRange(lat, 46.0569 - 0.9e-5, 46.0569 + 0.9e-5);

            // Map sources in the grid are converted geometry by geometry; a height is dropped.
            var line = Assert.IsType<LineString>(new LineString { coordinates = new[] { new[] { 462131.58, 101532.70, 300d } } }.Convert2Epsg4326());
            var c = line.coordinates.Single().ToArray();
            Assert.Equal(2, c.Length);
            Assert.InRange(c[0], 14.5058 - 1.3e-5, 14.5058 + 1.3e-5);
        }
    }
}
