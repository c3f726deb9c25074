/*
 * Defines the event feature type registered under "dogodki", which Delo also uses as its base.
 * GetContentEntry casts the payload to a collection of Dogodki, builds one entry per feature with
 * the fixed content name "dogodki", and passes AdditionalInfoUrl through. It also picks a
 * description line-break mode from isMejniPrehod. Point features get X and Y, and they also get
 * the collection's crs name as projection when one is given. The trailing properties hold validity
 * dates, priorities, road data and queue information that the deserializer fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using Xamarin.Forms;
using JallaTro.Data.DTO;
using Point = Lanvatec.Owin.Common.GeoJSON.Geometry.Point;

namespace JallaTro.Data.Types
{
    /// <summary>
    /// Unlike the other aggregated types here, this one is registered with
    /// deserializeFromMemoryStream set to false.
    /// </summary>
    [Aggregator("dogodki", deserializeFromMemoryStream: false, writeChanges: false, DeserializeType = typeof(FeatureCollection<Dogodki, FeatureCollectionProperties>))]
    public class Dogodki : GenericData
    {
        /// <summary>
        /// Static and shared by all Dogodki entries; it is separate from the same-named property on
        /// Delo.
        /// </summary>
        public static Type DetailViewModelType { get; set; }
        public static FeatureCollection<Dogodki, FeatureCollectionProperties> GetData(object data)
        {
            return data as FeatureCollection<Dogodki, FeatureCollectionProperties>;
        }

        public static IEnumerable<ContentEntry> GetContentEntry(object data)
        {
            var collection = GetData(data);

            if (collection == null) yield break;

            foreach (var feature in collection.features)
            {
                var ret = ContentEntry.FormatEntry(
                    feature.properties.Title, feature, feature.properties.Description,
                    feature.properties.Icon, feature.properties.FallbackIcon, "dogodki", feature.properties.Id, feature.properties.NoticeText, feature.properties.NoticeIcon, feature.properties.GetSourceNoticeLink(), feature.properties.ExternalUrl, DetailViewModelType, feature.properties.AdditionalInfoUrl);

                // Word wrap is used only when isMejniPrehod is exactly true; false or null gives
                // tail truncation, so long descriptions are cut to one line.
                ret.DescriptionLineBreakMode = feature.properties.isMejniPrehod == true ? LineBreakMode.WordWrap : LineBreakMode.TailTruncation;

                var geometry = feature.geometry as Point;
                if (geometry != null)
                {
                    ret.X = geometry.coordinates.ToArray()[0];
                    ret.Y = geometry.coordinates.ToArray()[1];

                    // The projection is overridden only when crs, its properties and a non-blank
                    // name all exist; otherwise the value from FormatEntry stays.
                    if(collection.crs != null && collection.crs.properties != null && !string.IsNullOrWhiteSpace(collection.crs.properties.name))
                    {
                        ret.Projection = collection.crs.properties.name;
                    }
                }

                yield return ret;
            }
        }

        public override string FallbackIcon => "icons_contentDogodki.png";

        public int? LegacyId { get; set; }
        public int? IconW { get; set; }
        public int? IconH { get; set; }
        public DateTime? VeljavnostOd { get; set; }
        public DateTime? VeljavnostDo { get; set; }
        public DateTime? Updated { get; set; }
        public int? Prioriteta { get; set; }
        public string Kategorija { get; set; }
        public string SideContent { get; set; }
        public string Cesta { get; set; }
        public int? PrioritetaCeste { get; set; }
        public bool? isMejniPrehod { get; set; }
        public bool? IsZastoj { get; set; }
        public long? QueueLength { get; set; }
        public string AdditionalInfoUrl { get; set; }
        public DateTime? PredvidenKonec { get; set; }
        /// <summary>
        /// Excluded from the aggregator attribute map, unlike the surrounding properties.
        /// </summary>
        [AggregatorAttributeMapIgnore]
        public double? WarningDist { get; set; }
        public string VPVzrokName { get; set; }
        
    }
}
