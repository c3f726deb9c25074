/*
 * Feature properties registered under the pocivalisca data type and deserialized as a feature
 * collection of themselves. GetContentEntry turns such a collection into content entries. Each
 * feature's shared properties go through ContentEntry.FormatEntry, and a Point geometry also
 * supplies X, Y and the collection's projection name. Every entry is marked as addable to
 * favourites. The remaining members are nullable counts, working hours, nullable Has flags, and
 * icon and group fields.
 */
using JallaTro.Localization;
using JallaTro.Localization.Manager;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.AppXam.CaliburnMicro;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JallaTro.Data.Types
{
    [Aggregator(dataType: "pocivalisca", isCached: false, dbSave: false, report: true, DeserializeType = typeof(FeatureCollection<Pocivalisca, FeatureCollectionProperties>))]
    public class Pocivalisca : GenericData
    {

        /// <summary>
        /// Detail view type handed to every entry built here; new hides the base member, so this
        /// class's copy must be set for these entries.
        /// </summary>
        public static new Type DetailViewModelType
        {
            get;
            set;
        }

        /// <summary>
        /// Returns null when data is not this exact collection type.
        /// </summary>
        public static FeatureCollection<Pocivalisca, FeatureCollectionProperties> GetData(object data)
        {
            return data as FeatureCollection<Pocivalisca, FeatureCollectionProperties>;
        }

        public static IEnumerable<ContentEntry> GetContentEntry(object data)
        {
            var collection = Pocivalisca.GetData(data);

            // Null or wrong-typed input yields an empty sequence instead of throwing.
            if (collection == null)
                yield break;

            foreach (var feature in collection.features)
            {
                var en = ContentEntry.FormatEntry(
                        title: feature.properties.Title,
                        data: feature,
                        description: feature.properties.Description,
                        icon: feature.properties.Icon,
                        fallbackIcon: feature.properties.FallbackIcon,
                        contentType: "pocivalisca",
                        id: feature.properties.Id,
                        noticeText: feature.properties.NoticeText,
                        noticeIcon: feature.properties.NoticeIcon,
                        noticeLink: feature.properties.GetSourceNoticeLink(),
                        externalUrl: feature.properties.ExternalUrl,
                        detailViewType: DetailViewModelType
                    );

                // Only point geometries supply coordinates; other geometry types skip this block.
                var point = feature.geometry as Point;

                if (point != null)
                {
                    // The first coordinate becomes X and the second Y, e.g. [14.5, 46.0] gives X
                    // 14.5 and Y 46.0.
                    en.X = point.coordinates.ToArray()[0];
                    en.Y = point.coordinates.ToArray()[1];

                    // Projection is copied only when crs, its properties and a non-blank name are
                    // all present.
                    if (collection.crs != null && collection.crs.properties != null && !String.IsNullOrWhiteSpace(collection.crs.properties.name))
                    {
                        en.Projection = collection.crs.properties.name;
                    }
                }

				en.CanAddToFavourites = true;

				yield return en;

            }
        }

        public override string FallbackIcon
        {
            get
            {
                return "icons_contentPocivalisca.png";
            }
        }

        public string LocationDescription { get; set; }

        public int? ParkingSpaces { get; set; }
        public int? TruckParkingSpaces { get; set; }
        public string WorkingHours { get; set; }

        public bool? HasParkirisce { get; set; }
        public bool? HasBencinskiServis { get; set; }
        public bool? HasAvtoplin { get; set; }
        public bool? HasTrgovina { get; set; }
        public bool? HasBar { get; set; }
        public bool? HasRestavracija { get; set; }
        public bool? HasStranisce { get; set; }
        public bool? HasTelefon { get; set; }
        public bool? HasOskrbaAvtodomov { get; set; }
        public bool? HasOtroskaIgrala { get; set; }
        public bool? HasProstorZaPocitek { get; set; }
        public bool? HasRekreativnePovrsine { get; set; }
        public bool? HasBankomat { get; set; }
        public bool? HasTus { get; set; }
        public bool? HasWiFi { get; set; }

        public string[] PonudbaIcons { get; set; }

        public string GroupId { get; set; }
        public string GroupIcon { get; set; }

    }

}
