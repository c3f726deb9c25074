/*
 * Defines the border-crossing feature type registered under "mejniprehodi". GetContentEntry casts
 * the payload to a collection of MejniPrehodi and yields one entry per feature with the fixed
 * content name "mejniprehodi" and the feature's AdditionalInfoUrl. Every entry's description uses
 * word wrap. Point features get X and Y, and they also get the collection's crs name as projection
 * when one is given. The lowercase odsek and stacionaza here are separate properties from the
 * inherited Odsek and Stacionaza; stacionaza has a different type (long? versus double?), and
 * neither is passed into the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanvatec.AppXam.Data.Types;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;
using Xamarin.Forms;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using Point = Lanvatec.Owin.Common.GeoJSON.Geometry.Point;

namespace JallaTro.Data.Types
{
    [Aggregator("mejniprehodi", writeChanges: false, deserializeFromMemoryStream: true, DeserializeType = typeof(FeatureCollection<MejniPrehodi, FeatureCollectionProperties>))]
    public class MejniPrehodi : GenericData
    {
        /// <summary>
        /// Static and shared by all entries; it stays null until assigned.
        /// </summary>
        public static Type DetailViewModelType { get; set; }

        public static FeatureCollection<MejniPrehodi, FeatureCollectionProperties> GetData(object data)
        {
            return data as FeatureCollection<MejniPrehodi, FeatureCollectionProperties>;
        }

        public static IEnumerable<ContentEntry> GetContentEntry(object data)
        {
            var collection = GetData(data);

            // A payload of another type yields no entries rather than an error.
            if (collection == null) yield break;

            foreach (var feature in collection.features)
            {
                var ret = ContentEntry.FormatEntry(
                    feature.properties.Title, feature, feature.properties.Description,
                    feature.properties.Icon, feature.properties.FallbackIcon, "mejniprehodi", feature.properties.Id, feature.properties.NoticeText, feature.properties.NoticeIcon, feature.properties.GetSourceNoticeLink(), feature.properties.ExternalUrl, DetailViewModelType,
                    feature.properties.AdditionalInfoUrl);
                // Always word wrap, whereas Dogodki switches on isMejniPrehod; border descriptions
                // are never truncated.
                ret.DescriptionLineBreakMode = LineBreakMode.WordWrap;
                // Only Point geometries set coordinates, index 0 as X and index 1 as Y.
                var geometry = feature.geometry as Point;
                if (geometry != null)
                {
                    ret.X = geometry.coordinates.ToArray()[0];
                    ret.Y = geometry.coordinates.ToArray()[1];

                    // The projection changes only when crs, its properties and a non-blank name
                    // are all present.
                    if (collection.crs != null && collection.crs.properties != null && !string.IsNullOrWhiteSpace(collection.crs.properties.name))
                    {
                        ret.Projection = collection.crs.properties.name;
                    }
                }
                yield return ret;
            }
        }

        public override string FallbackIcon => "icons_contentMejniprehodi.png";
        public int? id { get; set; }
        public string meja { get; set; }
        public double? gisY { get; set; }
        public double? gisX { get; set; }
        public int? kategorija { get; set; }
        public string oznakaCeste { get; set; }
        public string odsekNaziv { get; set; }
        public string odsek { get; set; }
        public long? stacionaza { get; set; }
        public int? R_aktiven { get; set; }
        public string EntityId { get; set; }
        public string AdditionalInfoUrl { get; set; }
    }
}
