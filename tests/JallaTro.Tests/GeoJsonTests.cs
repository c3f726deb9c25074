/*
 * Reads a sample traffic feed with Newtonsoft's ToObject into the typed GeoJSON feature
 * collection. It checks the CRS and the collection properties, and that each geometry type string
 * maps to its class, including an upper-case "LINESTRING" read as LineString. It also checks that
 * a feature's id, which has no typed member, ends up in AdditionalData.
 */
using System;
using System.Linq;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JallaTro.Tests
{
    public class GeoJsonTests
    {
        // The aggregator reads each feed with JToken.ToObject(DeserializeType).
        [Fact]
        public void TrafficFeedReadsIntoTypedFeatureCollection()
        {
            var json = @"{""type"":""FeatureCollection"",
                ""crs"":{""type"":""name"",""properties"":{""name"":""EPSG:3912""}},
                ""properties"":{""ContentName"":""dogodki""},
                ""features"":[
                  {""type"":""Feature"",""id"":""ev1"",""geometry"":{""type"":""Point"",""coordinates"":[462000.5,101000.25]},""properties"":{""ClientSentTs"":""2026-12-13T08:30:00Z""}},
                  {""type"":""Feature"",""geometry"":{""type"":""LINESTRING"",""coordinates"":[[1.5,2.5],[3.5,4.5]]},""properties"":{""ClientSentTs"":""2026-12-13T09:00:00Z""}},
                  {""type"":""Feature"",""geometry"":{""type"":""MultiPoint"",""coordinates"":[[1,2]]},""properties"":{""ClientSentTs"":""2026-12-13T09:30:00Z""}}]}";

            var fc = JToken.Parse(json).ToObject<FeatureCollection<PropertiesClass, JObject>>();

            Assert.Equal("EPSG:3912", fc.crs.properties.name);
            Assert.Equal("dogodki", (string)fc.properties["ContentName"]);
            Assert.Equal(3, fc.features.Count);

            var point = Assert.IsType<Point>(fc.features[0].geometry);
            Assert.Equal(new[] { 462000.5, 101000.25 }, point.coordinates);
            // DateTime equality compares ticks and ignores Kind, so this passes only if the UTC
            // timestamp was read without a shift to local time.
            Assert.Equal(new DateTime(2026, 12, 13, 8, 30, 0), fc.features[0].properties.ClientSentTs);
            Assert.Equal("ev1", (string)fc.features[0].AdditionalData["id"]);

            var line = Assert.IsType<LineString>(fc.features[1].geometry);
            // Coordinates keep their order: the last pair of the line is [3.5, 4.5].
            Assert.Equal(new[] { 3.5, 4.5 }, line.coordinates.Last());

            Assert.IsType<MultiPoint>(fc.features[2].geometry);
            Assert.NotNull(fc.features[2].properties);
        }
    }
}
